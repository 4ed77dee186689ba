/*
 * On each mouse-down on its PickController, plays a sound prepared once in Start. It also spawns a
 * copy of the particle effect at the mouse position, parented to this object and drawn one order
 * above its sprite.
 */
using UnityEngine;

namespace Zalmera {
	public class OnClickEffect : MonoBehaviour {
		public ParticleSystem effect;
		public AudioClip sound;

		PickController pc;
		AudioController soundController;
		SpriteRenderer spriteRenderer;
    
		// Use this for initialization
		void Start () {
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			if (null != sound) {
				soundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound.name, 1.0f, false, null, false);
			}
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}

		void HandleMouseDown() {
			if (null != sound) {
				soundController.Play();
			}
			if (null != effect) {
				// The prefab's renderer is set before Instantiate, so the new copy takes the
				// sprite's layer and its order plus one.
				effect.GetComponent<ParticleSystemRenderer>().sortingOrder = spriteRenderer.sortingOrder + 1;
				effect.GetComponent<ParticleSystemRenderer>().sortingLayerName = spriteRenderer.sortingLayerName;
				Instantiate (effect, new Vector3 (InputManager.Instance.GetMousePosition.x, InputManager.Instance.GetMousePosition.y, 0.0f), Quaternion.Euler (0.0f, 0.0f, 0.0f), transform);
			}
		}
	}
}
