/*
 * Each mouse-down toggles the animator on or off, with isTurnedOff flipped alongside it.
 */
using UnityEngine;

namespace Zalmera {
	public class OnMouseDownAnimation : MonoBehaviour {
		public Animator anim;
		PickController pc;
		public bool isTurnedOff;
		
		// Use this for initialization
		void Start () {
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}
		
		void HandleMouseDown() {
			anim.enabled = !anim.enabled;
			isTurnedOff = !isTurnedOff;
		}
	}
}
