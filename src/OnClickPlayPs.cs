/*
 * On each mouse-down, plays a particle system and, when set, a one-shot sound.
 */
using UnityEngine;

namespace Zalmera {
	public class OnClickPlayPs : MonoBehaviour {
		public ParticleSystem ps;
		public AudioClip sound;

		PickController pc;
		
		// Use this for initialization
		void Start () {
			// With none assigned, uses the first ParticleSystem on this object or its children.
			if (null == ps) {
				ps = GetComponentInChildren<ParticleSystem> ();
			}
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}
		
		void HandleMouseDown() {
			if (null != ps) {
				ps.Play ();
			}
			if (sound != null) {
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound.name, 1.0f, false, false, true, 0.0f, null, false);
			}
		}
	}
}
