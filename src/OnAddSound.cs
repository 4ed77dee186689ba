/*
 * Plays acceptSound when the object's PickController is accepted by a container whose tag is in
 * tagnames. It plays removeSound when the object is removed from or discarded by such a container.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera {
	public class OnAddSound : MonoBehaviour {
		public AudioClip acceptSound;
		public AudioClip removeSound;

		public List<TagName> tagnames;
		PickController pc;
		Vector3 defaultRotation;
		Vector3 defaultScale;
		
		// Use this for initialization
		void Start () {
			pc = GetComponent<PickController>();
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnWasRemoved += HandleWasRemoved;
			// Discarding is handled exactly like removal.
			pc.OnWasDiscarded += HandleWasRemoved;
		}

		void HandleWasAccepted(Container cont) {
			// A tag listed twice matches twice, so the sound plays twice.
			foreach(TagName tagname in tagnames) {
				if (tagname == cont.tagName && null != acceptSound) {
					SoundManager.Instance.Play (SoundManager.SoundType.Effect, acceptSound.name, 1.0f, false, false, true, 0.0f, null, false);
				}
			}
		}

		void HandleWasRemoved(Container cont) {
			foreach(TagName tagname in tagnames) {
				if (tagname == cont.tagName && null != removeSound) {
					SoundManager.Instance.Play (SoundManager.SoundType.Effect, removeSound.name, 1.0f, false, false, true, 0.0f, null, false);
				}
			}
		}
	}
}
