/*
 * On mouse-down, enables or disables the DecorAnimation Animator according to turnOnDecor, unless
 * the decor's OnMouseDownAnimation reports isTurnedOff.
 */
using UnityEngine;

namespace Zalmera
{
	public class PlayDefaultAnimation : MonoBehaviour
	{
		public Animator DecorAnimation;
		public bool turnOnDecor;

		private PickController pc;

		void Start()
		{
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}

		private void HandleMouseDown(){
			if(DecorAnimation.GetComponent<OnMouseDownAnimation>().isTurnedOff == false){
				if(turnOnDecor){
					DecorAnimation.enabled = true;
				}
				else {
					DecorAnimation.enabled = false;
				}
			}
		}
	}
}
