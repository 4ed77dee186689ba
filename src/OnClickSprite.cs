/*
 * Shows the pressed sprite while the object is held and the default sprite otherwise. Each swap
 * copies the shown child's BoxCollider2D size and offset, and its PolygonCollider2D offset, onto
 * this object's colliders so the hit area follows the visible sprite.
 */
using UnityEngine;

namespace Zalmera {
	public class OnClickSprite : MonoBehaviour {
		public GameObject defaultSprite;
		public GameObject clickSprite;
		PickController pc;
		BoxCollider2D boxColl;
		PolygonCollider2D polColl;
		bool changeSprite = true;

		// Use this for initialization
		void Start () {
			boxColl = GetComponent<BoxCollider2D>();
			polColl = GetComponent<PolygonCollider2D>();
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnWasDiscarded += HandleWasDiscarded;
			pc.OnMouseDragCollHit += HandleMouseDragCollHit;
		}
		
		void HandleMouseDown() {
			changeSprite = true;
			clickSprite.SetActive(true);
			defaultSprite.SetActive(false);
			boxColl.size = clickSprite.GetComponent<BoxCollider2D>().size;
			boxColl.offset = clickSprite.GetComponent<BoxCollider2D>().offset;
			polColl.offset = clickSprite.GetComponent<PolygonCollider2D>().offset;

		}
		
		void HandleMouseUp() {
			// The pressed look stays after release only if a drag touched a container and the
			// object now sits under a Container parent; in every other case the default sprite
			// returns.
			if(changeSprite || null == transform.parent || null == transform.parent.GetComponent<Container>()) {
				defaultSprite.SetActive(true);
				clickSprite.SetActive(false);
				boxColl.size = defaultSprite.GetComponent<BoxCollider2D>().size;
				boxColl.offset = defaultSprite.GetComponent<BoxCollider2D>().offset;
				polColl.offset = defaultSprite.GetComponent<PolygonCollider2D>().offset;
			}
		}

		/// <summary>
		/// Discarding restores the default sprite whatever changeSprite holds.
		/// </summary>
		void HandleWasDiscarded(Container cont) {
			defaultSprite.SetActive(true);
			clickSprite.SetActive(false);
			boxColl.size = defaultSprite.GetComponent<BoxCollider2D>().size;
			boxColl.offset = defaultSprite.GetComponent<BoxCollider2D>().offset;
			polColl.offset = defaultSprite.GetComponent<PolygonCollider2D>().offset;
		}

		/// <summary>
		/// Any container hit during a drag clears changeSprite until the next mouse-down sets it
		/// again.
		/// </summary>
		void HandleMouseDragCollHit(Container cont) {
			if(changeSprite) {
				changeSprite = false;
			}
		}
	}
}
