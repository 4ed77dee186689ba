/*
 * Seed pack that is planted into a Plant's container tagged Seed. While it is dragged over such a
 * container whose Plant has no seed, it snaps 0.5 units above the container and sets seedPlant.
 * Releasing it then parents it to the container, freezes its physics, plays the "Seed" state and
 * marks the Plant as seeded. The remaining public methods use plantCont, so they need that
 * planting step to have run first.
 */
using UnityEngine;
using System;

namespace Zalmera
{
	public class Seed : MonoBehaviour
	{
		public PickController Flower;
		public ParticleSystem psOnDestroy, psSeed;
		public AudioClip soundPouring;
		public bool seedPlant;

		private PickController pc;
		private Container plantCont;
		private AudioController soundControllerPouring;

		void Start()
		{
			if (null != soundPouring){
				soundControllerPouring = SoundManager.Instance.Init(SoundManager.SoundType.Effect, soundPouring.name, 1f, false, transform, true);
			}
			pc = GetComponent<PickController>();
			pc.OnMouseDragCollHit += HandleMouseDragCollHit;
			pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
			pc.OnMouseUp += HandleMouseUp;
		}

		private void HandleMouseDragCollHit(Container cont){
			// Any other container, or a plant that already has a seed, clears seedPlant, so a
			// release there plants nothing.
			if(cont.tagName == TagName.Seed && !cont.GetComponentInParent<Plant>().HasSeed){
				plantCont = cont;
				transform.position = cont.transform.position + new Vector3(0f, 0.5f, 0f);
				if(!seedPlant){
					seedPlant = true;
				}
			} else {
				if(seedPlant){
					seedPlant = false;
				}
			}
		}

		private void HandleMouseDragNoCollHit(){
			if(seedPlant){
				seedPlant = false;
			}
		}

		private void HandleMouseUp() {
			if(seedPlant){
				GetComponent<ShowFlowers>().HideSeedPlant(plantCont);
				// Zero gravity and a disabled collider keep the planted pack fixed under its new
				// parent.
				GetComponent<Rigidbody2D>().gravityScale = 0f;
				GetComponent<BoxCollider2D>().enabled = false;
				transform.SetParent(plantCont.transform);
				transform.localPosition = Vector3.zero;
				GetComponent<Animator>().Play("Seed");
				plantCont.GetComponentInParent<Plant>().HasSeed = true;
			}
		}

		public void PlaceSeed(){
			// Gives the Plant its Flower object and enables watering, which WateringCan checks
			// before it waters.
			plantCont.GetComponentInParent<Plant>().Flower = Flower.gameObject;
			plantCont.GetComponentInParent<Plant>().wateringEnabled = true;
		}

		public void SetSeedActive(){
			plantCont.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
		}

		public void DestroyPack() {
			// Random.Range with int arguments excludes the maximum, so the burst is rotated
			// between 0 and 179 degrees.
			Instantiate(psOnDestroy, transform.position + new Vector3(0.45f, 0.6f, 0f), Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 180)));
			pc.SelfDestroy();
		}

		public void PlaySeedPs(){
			if(null != psSeed){
				psSeed.Play();
			}
			if(null != soundPouring){
				soundControllerPouring.Play();
			}
		}
		public void StopSeedPs(){
			if(null != psSeed){
				psSeed.Stop();
			}
		}
	}
}
