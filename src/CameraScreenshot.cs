/*
 * Renders one frame of the studio camera into a 380×520 texture and turns it into a poster that
 * flies into the studio over one second. StudioCamera activates this object and calls
 * TakeScreenshot. Capture renders the frame, builds the poster and adds it to posters. When the
 * flight ends it clears the StudioCamera cooldown and deactivates this object again. StudioCamera
 * reads posters to cap the count, and an entry leaves the list after its poster's SelfDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Photo Area and poster part
/// </summary>
using Zalmera;

namespace Zalmera
{
	public class CameraScreenshot : MonoBehaviour {
		
		private Camera cam;
		public Transform studioAssets;
		public RenderTexture texture;
		public GameObject PosterPrefab;
		public Sprite PosterFoldedState;
		public List<SpriteRenderer> posterDupPlaces;
		public Transform Printer;
		public AudioClip printerSound;
		public StudioCamera photoCamera;

		public List<GameObject> posters = new List<GameObject>();
		void Awake() {
			// Deactivates the object 0.1 s after Awake, so the camera is idle until StudioCamera
			// switches it on.
			Invoke("Disable",0.1f);
			cam = this.gameObject.GetComponent<Camera>();
		}

		void Disable() {
			this.gameObject.SetActive(false);
		}

		public void TakeScreenshot() {
			cam.enabled = true;
			// No poster is made until StudioScreenManager has set PosterFoldedState.
			if(PosterFoldedState != null)
				StartCoroutine(Capture());
		}				


		IEnumerator Capture() {
			if(null != printerSound)
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, printerSound.name, 0.3f, false, false, true, 0f, null, false);


			GC.Collect();
			texture = new RenderTexture(380,520, 0, RenderTextureFormat.Default);
			cam.targetTexture = texture;
			cam.Render();
			// The camera is rendered by hand once, then switched off so it does not keep drawing
			// every frame.
			cam.enabled = false;
			cam.targetTexture = null;
			
			// Convert reads from RenderTexture.active, which it sets to this texture; the texture
			// is freed once copied.
			Texture2D photo = Convert(texture);
			RenderTexture.active = null;
			Destroy(texture);
			
								
			GameObject Poster = Instantiate(PosterPrefab,Vector3.zero,Quaternion.Euler(0,0,0)) as GameObject;
			Poster.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Sprite.Create(photo,new Rect(0,0, photo.width, photo.height),new Vector2(0.5f,0.5f));
			Poster.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 0;
			
			Poster.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = PosterFoldedState;              
			Poster.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 0;
		       
			Poster.GetComponent<ShowPosterPlaces>().places = posterDupPlaces;
			
			posters.Add(Poster);
			
			Poster.GetComponent<PickController>().OnSelfDestroy += HandleSelfDestroy;
		
		
			// Calculate target positions
			Vector3 startPosition = new Vector3(24.07f, 5.44f, 100.4f);
			Vector3 endPosition = new Vector3(24.56f, 8.254f, 99.57f);
			
			Poster.transform.parent = studioAssets;
			
			Poster.transform.rotation = Quaternion.Euler(-16f, 2f, -10f);
			Poster.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
			// The collider stays off during the flight, so the poster cannot be picked up while it
			// moves.
			Poster.GetComponent<BoxCollider2D>().enabled = false;
			Poster.GetComponentInChildren<SpriteRenderer>().sortingOrder= 1;
			Poster.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "S_PICK";
			// Set end time of animation at now + 1s
			float endTime = Time.realtimeSinceStartup + 1f;
			// Gently move item to target
			while (Time.realtimeSinceStartup < endTime)
			{
				// The blend factor is 1 minus the time left: 0 at the start, 0.5 after half a
				// second, 1 at the end. Real time is used, so Time.timeScale does not slow the
				// flight.
				Poster.transform.localPosition = Vector3.Lerp(startPosition, endPosition, 1f - (endTime - Time.realtimeSinceStartup));
				yield return null;
			}
			Poster.transform.localPosition = endPosition;
			Poster.GetComponent<BoxCollider2D>().enabled = true;
			Poster.GetComponentInChildren<SpriteRenderer>().sortingOrder= 0;
			
			photoCamera.onCooldown = false;
			this.gameObject.SetActive(false);
			photo = null;
		}
		
		public Texture2D Convert(RenderTexture rTex)
		{
			Texture2D tex = new Texture2D(rTex.width, rTex.height);
			RenderTexture.active = rTex;
			tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
			// Reads from RenderTexture.active, which stays set to rTex afterwards. Apply(false,
			// true) uploads without rebuilding mipmaps and drops the CPU copy, so script can no
			// longer read the texture.
			tex.Apply(false, true);
			
			return tex;
		}
		
		private void HandleSelfDestroy()
		{
			// The call is delayed so the destroyed poster already compares equal to null when the
			// list is searched.
			Invoke("RemoveItem",0.01f);
		}
		
		private void RemoveItem()
		{
			// Removes the last entry that now reads as null; if there is none, nothing is removed.
			posters.Remove(posters.FindLast(item => item == null));
		}
	}
}
