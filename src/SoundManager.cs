using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
	public class SoundManager : MonoBehaviour
	{
		public static SoundManager Instance;

		public enum SoundType
		{
			Effect,
			Music
		}

		// Sounds are addressed by clip name.
		public List<AudioClip> clips = new List<AudioClip> ();

		void Awake ()
		{
			Instance = this;
		}

		AudioClip FindClip (string clipName)
		{
			foreach (AudioClip clip in clips) {
				if (clip.name == clipName) {
					return clip;
				}
			}
			return null;
		}

		// A new sound object, not yet playing, under parent if given, else under the manager.
		public AudioController Init (SoundType type, string clipName, float volume = 1f, bool loop = false, Transform parent = null, bool attachToParent = false)
		{
			GameObject go = new GameObject (clipName);
			go.transform.SetParent (parent != null ? parent : transform);
			go.transform.localPosition = Vector3.zero;
			AudioSource source = go.AddComponent<AudioSource> ();
			source.clip = FindClip (clipName);
			source.volume = volume;
			source.loop = loop;
			return go.AddComponent<AudioController> ();
		}

		// Fire and forget: plays after delay; unless looping, the sound object is destroyed when
		// the clip ends. An unknown name plays nothing.
		public void Play (SoundType type, string clipName, float volume = 1f, bool loop = false, bool arg5 = false, bool arg6 = true, float delay = 0f, Transform parent = null, bool arg9 = false)
		{
			if (FindClip (clipName) == null) {
				return;
			}
			AudioController controller = Init (type, clipName, volume, loop, parent);
			if (delay <= 0f) {
				controller.Play ();
			}
			StartCoroutine (PlayAndRelease (controller, delay, loop));
		}

		IEnumerator PlayAndRelease (AudioController controller, float delay, bool loop)
		{
			if (delay > 0f) {
				yield return new WaitForSeconds (delay);
				if (controller == null) {
					yield break;
				}
				controller.Play ();
			}
			if (loop) {
				yield break;
			}
			yield return new WaitForSeconds (controller.SoundClip.length);
			if (controller != null) {
				Destroy (controller.gameObject);
			}
		}
	}
}
