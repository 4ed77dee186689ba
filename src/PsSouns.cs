/*
 * Creates a sound controller for its clip at Start, and plays it again whenever the parent
 * character's Visibiliti reports becoming visible. OnDestroy destroys the controller's GameObject
 * and unsubscribes. HairMachine switches soundController.Volume between 0.03 and 0.3.
 */
using UnityEngine;
using DarkTonic;

namespace Zalmera
{
	public class PsSouns : MonoBehaviour 
	{
		public AudioClip sound;
		public AudioController soundController;

		private Visibiliti visibility;

		private void Start ()
		{
			if(null != sound)
			{
				soundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound.name, 0.3f, true, transform.parent, true);
				soundController.Play();
			}

			visibility = GetComponentInParent<CharController> ().GetComponentInChildren<Visibiliti> ();
			visibility.OnVisibility += HandleVisibility;
		}

		private void HandleVisibility(bool becomeVisibil)
		{
			if(becomeVisibil)
			{
				if(null != sound)
				{
					soundController.Play();
				}
			}
		}
		
		private void OnDestroy()
		{
			if(null != soundController)
			{
				Destroy(soundController.gameObject);
			}
			visibility.OnVisibility -= HandleVisibility;
		}
		
	}
}
