/*
 * Marks the spot where an unlocked gift is shown. Start registers the place in GameManager.Places
 * and deactivates it. Bring reactivates it, hides its enabled child sprites and runs a coroutine
 * that moves the flying object here, then calls Unlocked and destroys that object. Unlocked acts
 * only when given this place's own prefab: it resets the scale, re-enables the remembered sprites
 * and shows the place.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
	public class GiftPlace : MonoBehaviour
	{

		public GameObject ob;
		public Action done;

		/// <summary>
		/// Sprites hidden by Bring, which Unlocked turns back on.
		/// </summary>
		private List<SpriteRenderer> activeSprites = new List<SpriteRenderer>();


		private IEnumerator BringAnim(GameObject obj, GameObject o)
		{
			Vector3 start = obj.transform.position;
			float factor = 0;
			while (factor < 1)
			{
				// factor grows by frame time, so the flight lasts about one second. Lerp clamps
				// any overshoot past 1 on the last frame.
				factor += Time.deltaTime;
				obj.transform.position = Vector3.Lerp(start, transform.position, factor);
				yield return null;
			}
			Unlocked(o);
			Destroy(obj);
		}

		public void Bring(GameObject obj, GameObject o)
		{
			gameObject.SetActive(true);
			var sprites = GetComponentsInChildren<SpriteRenderer>();
			foreach (var sprite in sprites)
			{
				if (sprite.enabled)
				{
					activeSprites.Add(sprite);
					sprite.enabled = false;
				}
			}

			StartCoroutine(BringAnim(obj, o));
		}

		public void Unlocked(GameObject obj)
		{
			// ob is compared by reference to the prefab, so calls for other gifts, such as those
			// from Begin to every place, do nothing.
			if (ob == obj)
			{
				transform.localScale = Vector3.one;

				foreach (var activeSprite in activeSprites)
				{
					activeSprite.enabled = true;
				}

				gameObject.SetActive(true);
			}
		}

		void Start()
		{
			GameManager.Instance.Places.Add(this);
			gameObject.SetActive(false);

			activeSprites = new List<SpriteRenderer>();
		}
	}
}
