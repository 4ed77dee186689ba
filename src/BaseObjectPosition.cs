/*
 * On a mouse-down from either button, walks every PickController, inactive ones included, under
 * each listed collider transform. Objects whose direct parent has an EdgeCollider2D are shifted
 * along local x so their sprite bounds sit inside plus or minus limit. An object that still sticks
 * out after the shift is centred at x 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	public class BaseObjectPosition : MonoBehaviour {
		public List<Transform> colliders;
		public PickController buttonProproom;
		public PickController buttonStage;

		/// <summary>
		/// Half-width of the allowed band along local x.
		/// </summary>
		public float limit = 3.0f;

		// Use this for initialization
		void Start () {
			buttonProproom.OnMouseDown += HandleMouseDown;
			buttonStage.OnMouseDown += HandleMouseDown;
		}

		void HandleMouseDown() {
            colliders.ForEach(PositionObjects);
		}

		void PositionObjects(Transform collider) {
			foreach(PickController pc in collider.GetComponentsInChildren<PickController>(true)) {

				if(pc.transform.parent.GetComponent<EdgeCollider2D>() != null) {
					// spritesBound.y acts as the left edge and .x as the right. With limit 3 and
					// bound (1, -1), x -5 gives a left edge of -6, and x moves to -3 - (-1) = -2.
					if(pc.transform.localPosition.x + pc.spritesBound.y < -limit ) {
						// Objects already at x 0 are left where they are, even when they overflow.
						if(pc.transform.transform.localPosition.x != 0) {
							pc.transform.localPosition += new Vector3(-limit - pc.transform.localPosition.x - pc.spritesBound.y, 0.0f, 0.0f);
							// Only an object wider than twice limit can still overflow after the
							// shift, so it is centred.
							if(pc.transform.localPosition.x + pc.spritesBound.y < -limit || pc.transform.localPosition.x + pc.spritesBound.x > limit){
								pc.transform.localPosition = new Vector3(0.0f, pc.transform.localPosition.y, pc.transform.localPosition.z);
							}
							// Skips the right-edge check once the left edge has been corrected.
							continue;
						}
					}
					if(pc.transform.localPosition.x + pc.spritesBound.x > limit) {
						if(pc.transform.transform.localPosition.x != 0) {
							pc.transform.localPosition += new Vector3(limit - pc.transform.localPosition.x - pc.spritesBound.x, 0.0f, 0.0f);
							if(pc.transform.localPosition.x + pc.spritesBound.y < -limit || pc.transform.localPosition.x + pc.spritesBound.x > limit){
								pc.transform.localPosition = new Vector3(0.0f, pc.transform.localPosition.y, pc.transform.localPosition.z);
							}
						}
					}
				}
			}
		}
	}
}
