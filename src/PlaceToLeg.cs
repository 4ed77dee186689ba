/*
 * Keeps an item vertically aligned to a character's legs. Once accepted by a container under a
 * CharController, it snaps to the current stance. It then follows stance changes and objects
 * landing in the feet container. Removal, discard or destruction unsubscribes it.
 */
using UnityEngine;

namespace Zalmera {
	public class PlaceToLeg : MonoBehaviour {
		
		PickController pc;
		Container cont;
		CharController charController;
		
		// Use this for initialization
		void Start () {
			pc = GetComponent<PickController>();
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnWasRemoved += HandleWasRemoved;
			pc.OnWasDiscarded += HandleWasRemoved;
		}
		
		void HandleWasAccepted(Container cont) {
			charController = cont.GetComponentInParent<CharController>();
			if (null != charController) {
				HandleChangeState(charController.CurrentStance);
				charController.Feet.container.OnReceivedObject += HandleReceivedShoe;
				charController.OnChangeState += HandleChangeState;
			}
		}

		/// <summary>
		/// Uses the cached charController rather than cont, so OnDestroy can pass null.
		/// </summary>
		void HandleWasRemoved(Container cont) {
			if (null != charController) {
				charController.Feet.container.OnReceivedObject -= HandleReceivedShoe;
				charController.OnChangeState -= HandleChangeState;
			}
		}

		void OnDestroy() {
			HandleWasRemoved(null);
		}

		void HandleChangeState(CharController.StanceTypes stance) {
			if(stance == CharController.StanceTypes.STANDING) {
				// Standing lines up the two PolygonCollider2D offsets: y = character y + character
				// offset - own offset, for example 0 + 3 - 1 = 2.
				transform.position = new Vector3(transform.position.x, charController.transform.position.y + charController.GetComponent<PolygonCollider2D>().offset.y - GetComponent<PolygonCollider2D>().offset.y, transform.position.z);
			} else if(stance == CharController.StanceTypes.SITTING) {
				// Character types not listed in the switch keep a correction of 0.
				float sitCorrectionValue = 0.0f;
				switch(charController.CharType) {
				case CharController.CharacterType.DAD:
					sitCorrectionValue = -4.02700037574768f;
					break;
				case CharController.CharacterType.MOM:
					sitCorrectionValue = -3.69800019264221f;
					break;
				case CharController.CharacterType.TEENBOY:
				case CharController.CharacterType.TEENGIRL:
					sitCorrectionValue = -2.67f;
					break;
				case CharController.CharacterType.BOY:
				case CharController.CharacterType.GIRL:
					sitCorrectionValue = -2.0f;
					break;
				}
				// Sitting adds -(sitCorrectionValue - Feet.sitOffset.y) to the standing y: for DAD
				// with sitOffset.y -1 and a standing y of 2, y = 2 - (-4.027 + 1) = 5.027.
				transform.position = new Vector3(transform.position.x, charController.transform.position.y + charController.GetComponent<PolygonCollider2D>().offset.y - GetComponent<PolygonCollider2D>().offset.y - (sitCorrectionValue - charController.Feet.sitOffset.y), transform.position.z);
			}
		}

		/// <summary>
		/// An object arriving at the feet resets the item to the standing alignment whatever the
		/// stance.
		/// </summary>
		void HandleReceivedShoe(PickController pc) {
			transform.position = new Vector3(transform.position.x, charController.transform.position.y + charController.GetComponent<PolygonCollider2D>().offset.y - GetComponent<PolygonCollider2D>().offset.y, transform.position.z);
		}
	}
}
