/*
 * Toggles the animator between "up" and "down" on each mouse-down from either of two pick
 * controllers, ignoring further clicks for 1.1 seconds while one move plays.
 */
using UnityEngine;

namespace Zalmera {
	public class BaseButton : MonoBehaviour {
		public Animator Anim;
		public BaseObjectPosition Base;
		public PickController ButtonPropRoom;
		public PickController ButtonStage;
		public Transform baseCollider;
		public bool MoveUp;
		public bool IsMoving;

		// Use this for initialization
		void Start () {
			ButtonPropRoom.OnMouseDown += HandleMouseDown;
			ButtonStage.OnMouseDown += HandleMouseDown;
		}
	
		void HandleMouseDown() {
			if(!IsMoving) {
				// IsMoving blocks clicks until EnableButton runs and clears it.
				Invoke("EnableButton", 1.1f);
				IsMoving = true;
				if(!MoveUp) {
					MoveUp = true;
					Anim.Play("up");
				} else {
					MoveUp = false;
					Anim.Play("down");
				}
			}
		}

		void EnableButton() {
			IsMoving = false;
		}
	}
}
