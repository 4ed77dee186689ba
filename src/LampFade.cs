/*
 * Toggles a lamp sprite's alpha between lampBrightness and zero on each click. The click handler
 * stops any running fade, flips turnOn, plays the optional click sound and starts the matching
 * one-second fade coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class LampFade : MonoBehaviour
    {
        public SpriteRenderer texture;
        public float lampBrightness = 1f;

		public AudioClip onClickSound;

        public bool turnOn;

        private PickController pc;
        private float fadeValue;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
        }

        void HandleMouseDown()
        {
            StopAllCoroutines();
            turnOn = !turnOn;

			if (onClickSound != null) {
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, onClickSound.name);
			}
            if (turnOn)
            {
                StartCoroutine(TurnOnLight());
            }
            else
            {
                StartCoroutine(TurnOffLight());
            }
        }

        IEnumerator TurnOnLight()
        {
            float endTime = Time.time + 1f;

            while (Time.time < endTime)
            {
                // Each frame lerps from the current colour toward the target with t = 1 - time
                // left, so t rises from 0 to 1 over the second. Because the start point moves each
                // frame, the fade eases out: with 0.5 s left, alpha moves halfway from its current
                // value to the target. Only alpha changes.
                texture.color = Vector4.Lerp(new Vector4(texture.color.r, texture.color.g, texture.color.b, texture.color.a), new Vector4(texture.color.r, texture.color.g, texture.color.b, lampBrightness), 1f - (endTime - Time.time));
                yield return null;
            }
        }
        IEnumerator TurnOffLight()
        {
            float endTime = Time.time + 1f;

            while (Time.time < endTime)
            {
                texture.color = Vector4.Lerp(new Vector4(texture.color.r, texture.color.g, texture.color.b, texture.color.a), new Vector4(texture.color.r, texture.color.g, texture.color.b, 0f), 1f - (endTime - Time.time));
                fadeValue = texture.color.a;
                yield return null;
            }
        }
    }
}
