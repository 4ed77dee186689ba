/*
 * Whenever this Container receives an object, plays that object's DropSound as a one-shot effect,
 * skipping objects that have none.
 */
using UnityEngine;

namespace Zalmera {
	public class OnReceiveDropSound : MonoBehaviour {
		Container cont;

		// Use this for initialization
		void Start () {
			cont = GetComponent<Container>();
			cont.OnReceivedObject += HandleReceivedObject;
		}
		
		void HandleReceivedObject(PickController pc) {
			if (null != pc.DropSound) {
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, pc.DropSound.name, 1.0f, false, false, true, 0.0f, null, false);
			}
		}
	}
}
