/*
 * Previews the seed's flower on every empty plant while the pack is held. On mouse-down, each
 * listed container whose Plant has no seed shows the flower sprite at half alpha and shows its
 * glow. On mouse-up, those sprites drop to 0.005 alpha and the glow is hidden. HideSeedPlant
 * applies the same hiding to a single container. Every step relies on a fixed child layout: child
 * 0 holds the flower sprites, and child 1's child 3 is the glow.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	public class ShowFlowers : MonoBehaviour
	{
		public List<Container> plantContainer;

		private PickController pc;
		private Container cont;
		private Sprite seedFlowerSprite;

		void Start()
		{
			// Requires a Seed component on the same object whose Flower has a SpriteRenderer
			// child.
			seedFlowerSprite = GetComponent<Seed>().Flower.GetComponentInChildren<SpriteRenderer>().sprite;
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
		}

		private void HandleMouseDown(){
			foreach(Container cont in plantContainer){
				if(!cont.GetComponentInParent<Plant>().HasSeed){
					SpriteRenderer[] spr = cont.transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
					foreach(SpriteRenderer sp in spr){
						sp.sprite = seedFlowerSprite;
						// Keeps each sprite's RGB and sets alpha to 0.5 so the flower appears as a
						// faint preview.
						sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, 0.5f);
					}
					SpriteRenderer glowSpr = cont.transform.GetChild(1).GetChild(3).GetComponent<SpriteRenderer>();
					glowSpr.gameObject.SetActive(true);
					glowSpr.color = new Color(glowSpr.color.r, glowSpr.color.g, glowSpr.color.b, 0.5f);
				}
			}
		}

		private void HandleMouseUp(){
			foreach(Container cont in plantContainer){
				if(!cont.GetComponentInParent<Plant>().HasSeed){
					SpriteRenderer[] spr = cont.transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
					foreach(SpriteRenderer sp in spr){
						sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, 0.005f);
					}
					SpriteRenderer glowSpr = cont.transform.GetChild(1).GetChild(3).GetComponent<SpriteRenderer>();
					// The glow's alpha goes back to 1 before it is hidden, so it shows fully
					// opaque the next time it is activated.
					glowSpr.color = new Color(glowSpr.color.r, glowSpr.color.g, glowSpr.color.b, 1f);
					glowSpr.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Called by Seed when it plants, to hide the preview on the chosen container regardless of
		/// its HasSeed flag.
		/// </summary>
		public void HideSeedPlant(Container plant){
			SpriteRenderer[] spr = plant.transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer sp in spr){
				sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, 0.005f);
			}
			SpriteRenderer glowSpr = plant.transform.GetChild(1).GetChild(3).GetComponent<SpriteRenderer>();
			glowSpr.color = new Color(glowSpr.color.r, glowSpr.color.g, glowSpr.color.b, 1f);
			glowSpr.gameObject.SetActive(false);
		}
	}
}
