/*
 * Reparents the object 0.2 seconds after Start, to parent when set, or else to the nearest
 * Container above it.
 */
using UnityEngine;

namespace Zalmera {
	public class OnStartAttachTo : MonoBehaviour {
		public Transform parent;

		// Use this for initialization
		void Start () {
			Invoke ("Attach", 0.2f);
		}

		void Attach() {
			if (null == parent) {
				transform.parent = GetComponentInParent<Container> ().transform;
			} else {
				transform.parent = parent;
			}
		}
	}
}
