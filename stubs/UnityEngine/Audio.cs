// Stand-in for the game engine (not the real engine): audio clips and sources. No sound is
// produced: a source tracks its clip, volume, mute and loop, and plays until the clip's length
// has passed on the game clock (or until stopped, when looping).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		// Host helper: a silent clip of the given length in seconds.
		internal static AudioClip Create (string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && isActiveAndEnabled && (loop || Time.time - startTime < clip.length); }
		}

		public void Play ()
		{
			playing = true;
			startTime = Time.time;
		}
		public void Stop () { playing = false; }
	}
}
