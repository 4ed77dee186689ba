/*
 * Runs an effect while the dragged tool is over character hair that has no Hairroler child: it
 * tilts spriteToOpen to 4 degrees and plays the particle system and the sound. Leaving that target
 * or releasing stops both. InUse keeps start and stop from repeating on every drag frame. Pressing
 * sets the tilt to 0, and releasing sets it back to 4.
 */
using UnityEngine;
using DarkTonic;

namespace Zalmera
{
	public class HairStraightener : MonoBehaviour 
	{
		public Transform Raycast;
		public Transform spriteToOpen;
		public ParticleSystem ps;
		public AudioClip sound;
		private PickController pc;

		private bool InUse;
		private AudioController soundController;

		private void Start ()
		{
			if(null != sound)
			{
				// Created once and reused for every Play and Stop. It stays null without a clip,
				// so each use is guarded by the sound check.
				soundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound.name, 1.0f, true);
			}
			
			pc = GetComponent<PickController> ();

			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnMouseDown += HandleMouseDown;

			InUse = false;
		}

		private void HandleMouseDrag ()
		{
			// A single Raycast takes only the first L_INTERACT hit at the probe point.
			RaycastHit2D hitContainer = Physics2D.Raycast (transform.position + Raycast.localPosition, Vector2.down, 0.0f, LayerMask.GetMask ("L_INTERACT"));

			if (hitContainer.transform != null && hitContainer.transform.GetComponent<Container>() != null)
			{
				if (hitContainer.transform.GetComponent<Container> ().tagName == TagName.CharHair && hitContainer.transform.GetComponentInChildren<Hairroler> () == null)
				{
					if (!InUse) 
					{
						InUse = true;
	
						spriteToOpen.localRotation = Quaternion.Euler (0.0f, 0.0f, 4.0f);
						
						ps.Play();

						if(null != sound)
						{
							soundController.Play();
						}
					}
				}
				else
				{
					// Any other container tag, or hair holding a Hairroler, stops the effect the
					// same way as hitting nothing.
					if (InUse) 
					{
						spriteToOpen.localRotation = Quaternion.Euler (0.0f, 0.0f, 0.0f);

						InUse = false; 
						ps.Stop();

						if(null != sound)
						{
							soundController.Stop();
						}
					}
				}
			} 
			else 
			{
				if(InUse)
				{
					spriteToOpen.localRotation = Quaternion.Euler (0.0f, 0.0f, 0.0f);
					
					InUse = false; 
					ps.Stop();
					
					if(null != sound)
					{
						soundController.Stop();
					}
				}
			}
		}

		private void HandleMouseUp()
		{
			spriteToOpen.localRotation = Quaternion.Euler (0.0f, 0.0f, 4.0f);
			if(InUse)
			{
				InUse = false; 
				ps.Stop();
				
				if(null != sound)
				{
					soundController.Stop();
				}
			}
		}

		private void HandleMouseDown()
		{
			spriteToOpen.localRotation = Quaternion.Euler (0.0f, 0.0f, 0.0f);
		}
	}
}
