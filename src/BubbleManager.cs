/*
 * Runs a pick-one-of-three gift reveal. Awake registers the static Instance and hides the panel.
 * Begin drops already-unlocked entries from both pools and marks their places unlocked. Generate
 * hides slot markers beyond the number of remaining objects, shows the panel and moves to the
 * FlowerShop scene. Click(n) draws a random entry from objects into slot n, avoiding indexes shown
 * in other active slots. Chose(n) keeps that slot's gift, records and saves it, flies it to its
 * GiftPlace, destroys the other slots' gifts, resets slot state and spends 7 hearts. GetOneGift
 * hands out one otherGifts entry directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Zalmera
{
	public class BubbleManager : MonoBehaviour
	{
		public static BubbleManager Instance;
		public List<GameObject> sets;
		public WheelButton wheelButton;
		public DisableOnGiftReceive disableOnReceiveGift;

		/// <summary>
		/// Links a gift prefab to its saved unlock id. Entries with destroyOnSelect are removed
		/// from their pool once unlocked; others are never recorded and can be drawn again.
		/// </summary>
		[System.Serializable]
		public class Pair
		{
			public GameObject obj;
			public int id;
			public bool destroyOnSelect = true;
		}

		/// <summary>
		/// Pool drawn from by the three reveal slots; otherGifts is the pool for GetOneGift.
		/// </summary>
		public List<Pair> objects;

		public List<Pair> otherGifts;

		public UnityEvent onEnable;

		public GameObject obj_one;
		public GameObject obj_two;
		public GameObject obj_three;

		public GameObject Particles;

		/// <summary>
		/// Instances currently shown in slots 1, 2 and 3.
		/// </summary>
		private GameObject unu;
		private GameObject doi;
		private GameObject trei;

		/// <summary>
		/// Index into objects drawn for each slot. These fields start at 0 and Chose resets them to
		/// -1. In Click's retry loops, -1 means "no draw".
		/// </summary>
		private int iunu, idoi, itrei;

		private StarItem it;

		void Awake()
		{
			// Hiding in Awake keeps the panel invisible until Generate activates it.
			Instance = this;
			gameObject.SetActive(false);
		}


		public void Begin()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				// After RemoveAt, i-- revisits the same index, which now holds the next entry.
				if (objects[i].destroyOnSelect == true && GameManager.Instance.UnlockedItemsID.Contains(objects[i].id))
				{
					foreach (GiftPlace x in GameManager.Instance.Places)
					{
						x.Unlocked(objects[i].obj);
					}

					objects.RemoveAt(i);
					i--;
				}
			}

			for (int i = 0; i < otherGifts.Count; i++)
			{
				if (otherGifts[i].destroyOnSelect == true && GameManager.Instance.UnlockedItemsID.Contains(otherGifts[i].id))
				{
					foreach (GiftPlace x in GameManager.Instance.Places)
					{
						x.Unlocked(otherGifts[i].obj);
					}

					otherGifts.RemoveAt(i);
					i--;
				}
			}

			// With no undrawn gifts left, heart generation is stopped.
			if (objects.Count == 0)
			{
				GameManager.Instance.StopGenerateHearts();
			}
		}

		public void Generate()
		{
			// Hides slot markers that have no distinct object to show; for example, 2 objects hide
			// the third marker. With 0 objects it returns before showing the panel. Markers hidden
			// here are not re-enabled by this method.
			if (objects.Count == 2)
			{
				obj_three.SetActive(false);
			}
			else if (objects.Count == 1)
			{
				obj_two.SetActive(false);
				obj_three.SetActive(false);
			}
			else if (objects.Count == 0)
			{
				obj_one.SetActive(false);
				obj_two.SetActive(false);
				obj_three.SetActive(false);

				return;
			}


			gameObject.SetActive(true);
			if (onEnable != null)
			{
				onEnable.Invoke();
			}
			// The scene change is requested with a 0.8 s wait, and only when not already in
			// FlowerShop.
			if (ScreenManager.Instance.SelectedScene != Scene.Type.FlowerShop)
			{
				ScreenManager.Instance.GoToScene(Scene.Type.FlowerShop, waitTime: 0.8f);
			}

		}

		/// <summary>
		/// Reparents the gift under the slot or position transform and sets every child
		/// SpriteRenderer to order 999 on the S_OVERUI sorting layer.
		/// </summary>
		private void pushup(GameObject gift, Transform parent)
		{
			gift.transform.parent = parent;

			SpriteRenderer[] renderers = gift.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer child in renderers)
			{
				child.sortingOrder = 999;
				child.sortingLayerName = "S_OVERUI";
			}
		}

		public void GetOneGift(Transform pos, int positionInArray = 0)
		{
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, "selected_prize", 1f, false, false, true);
			// positionInArray must be a valid index into otherGifts. The entry is removed at the
			// end whether or not it was recorded as unlocked.
			GameObject gift = (GameObject)Instantiate(otherGifts[positionInArray].obj, pos.position, Quaternion.identity);

			pushup(gift, pos);

			StarItem it = gift.GetComponent<StarItem>();

			if (it != null)
			{
				it.StarGo();
			}


			// Instantiated clones keep the prefab's name plus "(Clone)", so the "Mask" test
			// matches the prefab name.
			if (gift.GetComponent<GiftItem>() || gift.name.Contains("Mask"))
			{
				GameManager.Instance.UnlockedItemsID.Add(otherGifts[positionInArray].id);
				SaveManager.Instance.SaveGame();
				foreach (GiftPlace x in GameManager.Instance.Places)
				{
					if (x.ob == otherGifts[positionInArray].obj)
					{
						GameObject parts = Instantiate(Particles);
						parts.transform.position = x.transform.position;

						x.Bring(gift, otherGifts[positionInArray].obj);
						x.Unlocked(otherGifts[positionInArray].obj);
					}
				}
			}

			otherGifts.RemoveAt(positionInArray);
		}

		public void Click(int val)
		{
			switch (val)
			{
				case 1:
					// Redraws while the index equals that of another slot that has a draw and is
					// still active. For example, with 3 objects and slot 2 active on index 1, a
					// draw of 1 repeats until 0 or 2 comes up. Enough distinct objects must exist
					// for the active slots, which Generate keeps by hiding surplus markers.
					iunu = Random.Range(0, objects.Count);
					while (idoi != -1 && idoi == iunu && obj_two.activeInHierarchy ||
					       itrei != -1 && itrei == iunu && obj_three.activeInHierarchy)
					{
						iunu = Random.Range(0, objects.Count);
					}
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, "reveal_prize1", 1f, false, false, true);
					unu = (GameObject)Instantiate(objects[iunu].obj, obj_one.transform.position, Quaternion.identity);
					// Slot 1 only gets an offset; slots 2 and 3 are also rescaled.
					unu.GetComponent<GiftItem>().SetOffset();
					pushup(unu, obj_one.transform);
					break;
				case 2:
					idoi = Random.Range(0, objects.Count);
					while (iunu != -1 && iunu == idoi && obj_one.activeInHierarchy ||
					       itrei != -1 && itrei == idoi && obj_three.activeInHierarchy)
					{
						idoi = Random.Range(0, objects.Count);
					}
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, "reveal_prize2", 1f, false, false, true);
					doi = (GameObject)Instantiate(objects[idoi].obj, obj_two.transform.position, Quaternion.identity);
					doi.GetComponent<GiftItem>().SetScale();
					doi.GetComponent<GiftItem>().SetOffset();
					pushup(doi, obj_two.transform);
					break;
				case 3:
					itrei = Random.Range(0, objects.Count);
					while (idoi != -1 && idoi == itrei && obj_two.activeInHierarchy ||
					       iunu != -1 && iunu == itrei && obj_one.activeInHierarchy)
					{
						itrei = Random.Range(0, objects.Count);
					}
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, "reveal_prize3", 1f, false, false, true);
					trei = (GameObject)Instantiate(objects[itrei].obj, obj_three.transform.position, Quaternion.identity);
					trei.GetComponent<GiftItem>().SetScale();
					trei.GetComponent<GiftItem>().SetOffset();
					pushup(trei, obj_three.transform);
					break;
			}


			if (objects.Count == 0)
			{
				GameManager.Instance.StopGenerateHearts();
			}
		}

		/// <summary>
		/// Activates the scroller (and moves it to the desired set so the unlocked item remains on the set.
		/// </summary>
		/// <param name="giftNumber">Gift number.</param>
		private void ActivateScroller(int giftNumber)
		{
			// Shows only the set containing the GiftPlace for objects[giftNumber] and records it
			// as the scroller's active set. It reads objects[giftNumber], so it must run before
			// Chose removes that entry.
			ObjectScroller os = sets[0].GetComponentInParent<ObjectScroller>();

			sets[os.activeSet].SetActive(false);

			int counter         = 0;

			foreach (GameObject set in sets)
			{
				set.SetActive (false);

				foreach (var giftPlace in set.GetComponentsInChildren<GiftPlace>(true))
				{
					if (giftPlace.ob == objects [giftNumber].obj)
					{
						set.SetActive (true);
						os.activeSet 		    = counter;
						os.current              = set.gameObject;

						// Picks the highest category whose starting set index is at most this
						// set's index. For example, categoryIndexes {0, 3, 6} with set 4 gives i =
						// 1, so the wheel turns 90°.
						for(int i = wheelButton.categoryIndexes.Count - 1 ; i >= 0; i-- )
						{
							if( counter >= wheelButton.categoryIndexes[i] )
							{
								wheelButton.GetComponentInChildren<SpriteRenderer>().transform.localRotation = Quaternion.Euler( 0, 0, i * 90 );
								break;
							}
						}

						set.transform.localPosition = new Vector3( 0, -4, 0);
					}
				}
				counter++;
			}
		}

		public void Chose(int val)
		{
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Select_Fish_Tank_Prize", 1f, false, false, true);
			switch (val)
			{
				case 1:
					// Only destroyOnSelect gifts are recorded, saved and flown to their place.
					// Others stay in the pool, but the picked instance is still detached.
					if (objects[iunu].destroyOnSelect)
					{
						GameManager.Instance.UnlockedItemsID.Add(objects[iunu].id);
						SaveManager.Instance.SaveGame();

						if (unu.GetComponent<GiftItem>() || unu.name.Contains("Flower"))
						{
							ActivateScroller(iunu);

							foreach (GiftPlace x in GameManager.Instance.Places)
							{
								if (x.ob == objects[iunu].obj)
								{
									GameObject parts = Instantiate(Particles);
									parts.transform.parent = unu.transform;
									parts.transform.localPosition = Vector3.zero;

									// Only slot 1 also activates the place's parent object before
									// the flight.
									x.transform.parent.gameObject.SetActive(true);
									disableOnReceiveGift.DisableButtons();
									x.Bring(unu, objects[iunu].obj);

									SoundManager.Instance.Play(SoundManager.SoundType.Effect, "selected_gift_flying_to_place", 1f, false, false, true);
									SoundManager.Instance.Play(SoundManager.SoundType.Effect, "gift_selected", 1f, false, false, true);
								}
							}
						}


						// Removal comes after ActivateScroller and the place loop, which both
						// still read objects[iunu].
						objects.RemoveAt(iunu);
					}
					// Detaching keeps the picked gift alive when the panel is hidden;
					// GiftPlace.BringAnim destroys it after the flight.
					unu.transform.parent = null;

					StarItem it = unu.GetComponent<StarItem>();

					if (it != null)
					{
						it.StarGo();
					}

					// The gifts in the slots that were not picked are discarded.
					if (doi != null)
					{
						Destroy(doi);
					}
					if (trei != null)
					{
						Destroy(trei);
					}
					break;
				case 2:
					if (objects[idoi].destroyOnSelect)
					{
						GameManager.Instance.UnlockedItemsID.Add(objects[idoi].id);
						SaveManager.Instance.SaveGame();

						if (doi.GetComponent<GiftItem>() || doi.name.Contains("Flower"))
						{
							ActivateScroller(idoi);

							foreach (GiftPlace x in GameManager.Instance.Places)
							{
								if (x.ob == objects[idoi].obj)
								{
									GameObject parts = Instantiate(Particles);
									parts.transform.parent = doi.transform;
									parts.transform.localPosition = Vector3.zero;

									disableOnReceiveGift.DisableButtons();
									x.Bring(doi, objects[idoi].obj);

									SoundManager.Instance.Play(SoundManager.SoundType.Effect, "selected_gift_flying_to_place", 1f, false, false, true);
									SoundManager.Instance.Play(SoundManager.SoundType.Effect, "gift_selected", 1f, false, false, true);
								}
							}
						}
						objects.RemoveAt(idoi);
					}

					doi.transform.parent = null;
					StarItem itdoi = doi.GetComponent<StarItem>();

					if (itdoi != null)
					{
						itdoi.StarGo();
					}

					if (unu != null)
					{
						Destroy(unu);
					}
					if (trei != null)
					{
						Destroy(trei);
					}
					break;
				case 3:
					
					if (objects[itrei].destroyOnSelect)
					{
						GameManager.Instance.UnlockedItemsID.Add(objects[itrei].id);
						SaveManager.Instance.SaveGame();

						if (trei.GetComponent<GiftItem>() || trei.name.Contains("Flower"))
						{
							ActivateScroller(itrei);

							foreach (GiftPlace x in GameManager.Instance.Places)
							{
								if (x.ob == objects[itrei].obj)
								{
									GameObject parts = Instantiate(Particles);
									parts.transform.parent = trei.transform;
									parts.transform.localPosition = Vector3.zero;

									disableOnReceiveGift.DisableButtons();
									x.Bring(trei, objects[itrei].obj);

									SoundManager.Instance.Play(SoundManager.SoundType.Effect, "selected_gift_flying_to_place", 1f, false, false, true);
									SoundManager.Instance.Play(SoundManager.SoundType.Effect, "gift_selected", 1f, false, false, true);
								}
							}
						}
						objects.RemoveAt(itrei);
					}

					trei.transform.parent = null;
					StarItem ittrei = trei.GetComponent<StarItem>();

					if (ittrei != null)
					{
						ittrei.StarGo();
					}

					if (unu != null)
					{
						Destroy(unu);
					}
					if (doi != null)
					{
						Destroy(doi);
					}
					break;
			}
			// Resetting to -1 marks every slot as empty for the next round of Click retry loops.
			unu = null;
			doi = null;
			trei = null;
			iunu = -1;
			idoi = -1;
			itrei = -1;

			gameObject.SetActive(false);

			if (objects.Count == 0)
			{
				HideAllHearts();
			}

			// Each choice costs 7 hearts. If 7 or more remain, for example 15 becoming 8, the gift
			// bar animates again; 10 becoming 3 does not.
			GameManager.Instance.HeartsCollected -= 7;

			SaveManager.Instance.SaveGame();

			if (GameManager.Instance.HeartsCollected >= 7)
			{
				Giftbar.Instance.Animate();
			}

			Giftbar.Instance.UpdateHearts();
		}

		public void HideAllHearts()
		{
			// Hides every collected heart and empties the list.
			foreach (HeartItem x in GameManager.Instance.heartsList)
			{
				x.HideHeart();
			}

			GameManager.Instance.heartsList.Clear();
		}


	}
}
