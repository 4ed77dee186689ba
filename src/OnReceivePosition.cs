/*
 * When the object is accepted by a container whose tag is listed, moves it to a fixed local x and
 * y and keeps its z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera {
	public class OnReceivePosition : MonoBehaviour {
		public Vector2 position;
		public List<TagName> tagnames;
		PickController pc;
		// Use this for initialization
		void Start () {
			pc = GetComponent<PickController>();
			pc.OnWasAccepted += HandleWasAccepted;
		}

		void HandleWasAccepted(Container cont) {
			if (tagnames.Contains (cont.tagName)) {
				StartCoroutine (SetPosition ());
			}
		}

		IEnumerator SetPosition() {
			// Waits for the end of the frame, so the position is applied after the rest of this
			// frame's updates.
			yield return new WaitForEndOfFrame ();
			pc.transform.localPosition = new Vector3(position.x, position.y, pc.transform.localPosition.z);
		}
	}
}
