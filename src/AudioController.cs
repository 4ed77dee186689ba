/*
 * Thin wrapper over the object's AudioSource: the Source property looks it up on first use and
 * caches it, and every member forwards to it.
 */
using UnityEngine;

namespace Zalmera
{
	public class AudioController : MonoBehaviour
	{
		AudioSource source;

		AudioSource Source
		{
			get {
				// A lookup that finds nothing is repeated on the next access.
				if (source == null) {
					source = GetComponent<AudioSource> ();
				}
				return source;
			}
		}

		public bool IsPlaying { get { return Source.isPlaying; } }
		public float Volume { get { return Source.volume; } set { Source.volume = value; } }
		public bool Mute { get { return Source.mute; } set { Source.mute = value; } }
		public AudioClip SoundClip { get { return Source.clip; } }

		public void Play ()
		{
			Source.Play ();
		}

		public void Stop ()
		{
			Source.Stop ();
		}
	}
}
