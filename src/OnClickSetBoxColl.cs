/*
 * Resizes the BoxCollider2D to onDragSize while the object is pressed, and restores the size
 * captured in Start on mouse-up.
 */
using UnityEngine;

namespace Zalmera {
	public class OnClickSetBoxColl : MonoBehaviour {
		public Vector2 onDragSize;
		PickController pc;
		BoxCollider2D boxCollider;
		Vector2 defaultSize;
		
		// Use this for initialization
		void Start () {
			boxCollider = GetComponent<BoxCollider2D>();
			// Captured once, so mouse-up always returns to this starting size.
			defaultSize = boxCollider.size;
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
		}
		
		void HandleMouseDown() {
			boxCollider.size = onDragSize;
		}
		
		void HandleMouseUp() {
			boxCollider.size = defaultSize;
		}
	}
}
