/*
 * Fades the object's child sprite to transparent after a delay and then removes the object, driven
 * by pick events. Pressing the mouse on it cancels any running fade and restores the saved colour.
 * Releasing it outside a container or onto a shelf container restarts the fade, and so does being
 * discarded. Acceptance by a container that is not a shelf container cancels the fade.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
	public class FadeObject : MonoBehaviour {
		public bool fadeOnStart;

		private PickController pc;
		/// <summary>
		/// Colour restored on mouse-down; its RGB is kept while the fade lowers only alpha.
		/// </summary>
		private Color DefaultColor = new Color();

		public float fadeDelayTime = 2f;
		public float fadeTime = 2f;

		void Start () {
			DefaultColor = GetComponentInChildren<SpriteRenderer>().color;
			pc = GetComponent<PickController>();
			// Without a PickController no handlers are attached, so the object can only fade
			// through fadeOnStart.
			if(pc != null)
			{
				pc.OnMouseUp += HandleMouseUp;
				pc.OnMouseDown += HandleMouseDown;
				pc.OnWasAccepted += HandleOnWasAccepted;
				pc.OnWasDiscarded += HandleOnWasDiscarded;
			}
			if(fadeOnStart){
				StartCoroutine(Fade());
			}
		}

		#region Handlers
		private void HandleMouseUp(){
			//if object is not inside container or shelf container
			if(GetComponentInParent<Container>() == null || transform.parent.GetComponent<ShelfContainer>() != null){
				DefaultColor = GetComponentInChildren<SpriteRenderer>().color;
				StartCoroutine(Fade());
			}
		}
		private void HandleMouseDown(){
			StopAllCoroutines();
			GetComponentInChildren<SpriteRenderer>().color = DefaultColor;
		}

		private void HandleOnWasAccepted(Container cont){
			//if object is not shelf container stop fade
			if(null == cont.GetComponent<ShelfContainer>()){
				DefaultColor = GetComponentInChildren<SpriteRenderer>().color;
				StopAllCoroutines();
			}
		}

		private void HandleOnWasDiscarded(Container cont){
			DefaultColor = GetComponentInChildren<SpriteRenderer>().color;
			StartCoroutine(Fade());
		}
		#endregion

		IEnumerator Fade()
		{
			yield return new WaitForSeconds(fadeDelayTime);
			// The starting alpha is ignored: alpha is the remaining time divided by fadeTime, so
			// with fadeTime 2 and 0.5 s elapsed it is 0.75.
			float DestroyTime = Time.time + fadeTime;
			float alpha = DefaultColor.a;

			while (Time.time < DestroyTime) {
				alpha = (DestroyTime - Time.time) / fadeTime;
				GetComponentInChildren<SpriteRenderer>().color = new Vector4(DefaultColor.r, DefaultColor.g, DefaultColor.b, alpha);
				yield return null;
			}

			// A picked object is removed through its PickController rather than destroyed
			// directly.
			if(pc != null){
				pc.SelfDestroy();
			}
			else{
				Destroy(gameObject);
			}
		}
	}
}
