/*
 * On each mouse-down, tilts the child sprite to pokeRotation over half of moveDuration. It then
 * swings the sprite back and forth with shrinking size and time, stopping once a swing's time is
 * no longer above a tenth of moveDuration.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera {
	public class PosterPin : MonoBehaviour {
		
		public float moveDuration = 1f;
		public Vector3 pokeRotation;
		
		PickController pc;
		Transform picture;
		
		// Use this for initialization
		void Start () {
			picture = GetComponentInChildren<SpriteRenderer>().transform;
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}
		
		void HandleMouseDown() {
			StartCoroutine(Pin());
		}
		
		IEnumerator Pin() {
			Vector3 startRotation = transform.localEulerAngles;
			float endtime = Time.time + (moveDuration/2);
			while(endtime > Time.time) {
				// The lerp fraction rises from 0 to 1 as half of moveDuration elapses.
				picture.localEulerAngles = Vector3.Lerp(startRotation, pokeRotation, ((moveDuration/2) - (endtime- Time.time))/(moveDuration/2));
				yield return null;
			}
			
			picture.localEulerAngles = pokeRotation;
			StartCoroutine(Moves(pokeRotation, moveDuration));
			yield return null;
		}
		
		IEnumerator Moves(Vector3 startRotation, float duration) {
			
			
			// Each swing mirrors x and y and reverses z at 70% of its size.
			Vector3 endRotation = new Vector3(-startRotation.x, -startRotation.y, -startRotation.z * 0.7f);
			float endtime = Time.time + duration;
			while(endtime > Time.time) {
				picture.localEulerAngles = Vector3.Lerp(startRotation,endRotation, (duration - (endtime- Time.time))/duration);
				yield return null;
			}
			picture.localEulerAngles = endRotation;
			// Times shrink by 0.7 each swing: with moveDuration 1 they run 1, 0.7, 0.49 and so on,
			// and end after the swing of about 0.082, the first not above 0.1.
			if(duration > moveDuration/10) {
				StartCoroutine(Moves(endRotation, duration * 0.7f));
			}
			yield return null;
		}
	}
}
