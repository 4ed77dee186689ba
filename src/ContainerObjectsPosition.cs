/*
 * Sets the local position of whatever lands in this Container by character type. Kids, teens, mom
 * and dad each have their own offset, and any other type takes objectPosition. Start applies this
 * to an object already held, then subscribes for later arrivals.
 */
using UnityEngine;
using Zalmera;

namespace Zalmera
{
public class ContainerObjectsPosition : MonoBehaviour {

	private Container cont;

	public Vector3 kidPosition = new Vector3(0, -0.8f, 0);
	public Vector3 teenPosition = new Vector3(0, -1.1f, 0);
	public Vector3 momPosition = new Vector3(0, 0, 0);
	public Vector3 dadPosition = new Vector3(0, 0.32f, 0);
	public Vector3 objectPosition = Vector3.zero;

	private void Start () {
		cont = GetComponent<Container>();

		if (!cont.IsEmpty && null != cont.GetComponentInChildren<PickController>()) {
			HandleReceivedObject(cont.GetComponentInChildren<PickController>());				
		}
		
		cont.OnReceivedObject += HandleReceivedObject;
	}

	public void HandleReceivedObject(PickController pc)
	  {
	      // Reads CharType from a CharController on the received object. BOY and GIRL share
	      // kidPosition, and TEENBOY and TEENGIRL share teenPosition.
	      switch (pc.GetComponent<CharController>().CharType)
	      {
			case CharController.CharacterType.BOY:
			case CharController.CharacterType.GIRL:
				SetCharacterPosition(pc.transform, kidPosition);
				break;

			case CharController.CharacterType.TEENBOY:
			case CharController.CharacterType.TEENGIRL:
				SetCharacterPosition(pc.transform, teenPosition);
				break;

			case CharController.CharacterType.MOM:
				SetCharacterPosition(pc.transform, momPosition);
				break;

			case CharController.CharacterType.DAD:
				SetCharacterPosition(pc.transform, dadPosition);
				break;

			default:
				SetCharacterPosition(pc.transform, objectPosition);
				break;

		}
	}

	void SetCharacterPosition(Transform character, Vector3 newPosition) {
		//leave the character scale intact in case it was set in the editor
		character.localPosition = newPosition;
	}
}
}
