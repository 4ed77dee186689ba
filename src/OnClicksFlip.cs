/*
 * Mirrors the object horizontally on every clicksToFlip-th mouse-down, counting only clicks that
 * follow each other within refreshCooldown seconds.
 */
using UnityEngine;

namespace Zalmera {
	public class OnClicksFlip : MonoBehaviour {
		PickController pc;
		public int clicksToFlip = 2;
		public float refreshCooldown = 0.5f;
		public int clicksDone;

		// Use this for initialization
		void Start () {
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}
		
		void HandleMouseDown() {
			// Each click restarts the reset timer; with clicksToFlip 2, a quick double click flips
			// once.
			CancelInvoke();
			Invoke("Reset", refreshCooldown);
			if((clicksDone += 1) % clicksToFlip == 0 ){
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
		}

		void Reset() {
			clicksDone = 0;
		}
	}
}
