/*
 * Plays one clip whenever any listed button is pressed, and a coroutine stops it 1.7 s later. The
 * AudioController is built once in Start. With no clip assigned, presses still start the timer but
 * nothing plays or stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Holds elevator buttons references.
/// </summary>

	using Zalmera;
namespace Zalmera
{
	public class ElevatorSound : MonoBehaviour {

		public List<PickController> buttons;
		public AudioClip sound;

		AudioController soundController;

		bool stopIt;
		private void Start () {
			if( null != sound )
		    	soundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect,sound.name, 1f, false, null, false);

			foreach(PickController button in buttons)
				button.OnMouseDown += PlaySound;
			
		}

		void PlaySound() {
			if( null != sound ) {
				stopIt = true;
				soundController.Play();
			}

			StartCoroutine(StopSound());
		}

		IEnumerator StopSound() {
			yield return new WaitForSeconds(1.7f);
			if( null != sound ) soundController.Stop();
			yield return null;
		}
	}
}
