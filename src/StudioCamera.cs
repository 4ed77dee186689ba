/*
 * Drives a draggable camera that turns toward the subjects it is dragged over and fires a flash.
 * Over a PhotoArea standing area that holds a character, it also activates TargetCamera to print a
 * poster. onCooldown blocks repeat shots until CameraScreenshot finishes or a 1.1 s timer runs
 * out.
 */
using UnityEngine;


/// <summary>
/// Studio camera
/// </summary>

using Zalmera;

namespace Zalmera
{
	public class StudioCamera : MonoBehaviour {

		public Camera TargetCamera; // this camera renders to screenshot
		
		public ParticleSystem flash;
		public AudioClip flashSound;

		private PickController pc;

		public bool onCooldown; // cooldown for make picture
		
		private void Start () {
			pc = GetComponent<PickController>();
			

			pc.OnMouseDragCollHit += MakePicture;
			pc.OnMouseDragNoCollHit += FlipBack;
			pc.OnMouseUp += FlipBack;
	
		}

		private void MakePicture(Container cont)
		{	
			
			// FLIP Camera, when looking to the right
			if ( ( cont.tagName == TagName.StandingArea && null != cont.GetComponentInChildren<CharController>() ) || (cont.tagName == TagName.CharOutfit || cont.tagName == TagName.Face)) {
				// Mirrors the camera on x so it faces a container to its right; a container to its
				// left restores normal scale.
				if(this.transform.position.x < cont.transform.position.x)
				{
					if(this.transform.localScale.x > 0)
						this.transform.localScale = new Vector3(-1f,1,1);
				} 
				
				if(this.transform.position.x > cont.transform.position.x)
				{
					if(this.transform.localScale.x < 0)
						this.transform.localScale = Vector3.one;
				}
			} else if(this.transform.localScale != Vector3.one) {
				this.transform.localScale = Vector3.one;
			}
			if (!onCooldown) {
				if (cont.tagName == TagName.StandingArea && null != cont.GetComponentInChildren<CharController>() && null != cont.GetComponent<PhotoArea>()) {
					flash.Play();
					TargetCamera.gameObject.SetActive (true);
					// Printing stops at 10 posters. After that only the flash runs, and the
					// cooldown clears after 1.1 s instead of at the end of a print.
					if (TargetCamera.GetComponent<CameraScreenshot> ().posters.Count < 10)
						TargetCamera.GetComponent<CameraScreenshot> ().TakeScreenshot ();
					else
						Invoke ("ResetCooldown", 1.1f);
						
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, flashSound.name, 1f, false, false, true, 0f, null, false);
					onCooldown = true;
				} else if (cont.tagName == TagName.CharOutfit || cont.tagName == TagName.Face) {
					flash.Play();
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, flashSound.name, 1f, false, false, true, 0f, null, false);
					onCooldown = true;
					Invoke("ResetCooldown", 1.1f);
				}
			}
		}

		/// <summary>
		/// Runs when the drag is over nothing or the camera is released, so a released camera ends
		/// up unmirrored.
		/// </summary>
		private void FlipBack()
		{
			if(this.transform.localScale != Vector3.one)
				this.transform.localScale = Vector3.one;
		}

		private void ResetCooldown()
		{
			onCooldown = false;
		}

		private void CameraOff(){
			TargetCamera.gameObject.SetActive(false);
		}

	}
}
