/*
 * Plays the optional sound, then instantiates prefab at parent's world position with parent's
 * local rotation.
 */
using UnityEngine;

namespace Zalmera
{
	public class SpawnEvent : MonoBehaviour 
	{
		public Transform prefab;
		public Transform parent;
		public AudioClip sound;
		private bool spawn = true;

		public void SpawnObject ()
		{
			if (null != sound)
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound.name, 1f, false);
			Instantiate (prefab, parent.position, parent.localRotation);
			spawn = !spawn; 
		}
	}
}
