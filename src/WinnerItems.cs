/*
 * Builds prizes for competition winners by cloning randomly chosen prefabs: a crown, a cup, a
 * banner chosen by character type, or a flower assembled from parts. Crown leaves out crowns whose
 * id is listed in the bubble manager's otherGifts. MakeFlower clones a base, then places two
 * petals, a leaf, a bouquet and a bow into its Containers by tag. Each method returns the
 * PickController of the new object.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalmera;

namespace Zalmera
{
	public class WinnerItems : MonoBehaviour {

				public PickController basePrefab;
				public List<PickController> flowers;
				public List<PickController> leafs;
				public List<PickController> bouquets;
				public List<PickController> bows;
				public List<PickController> crowns;
				public List<PickController> cups;

				public PickController bannerMale;
				public PickController bannerFemale;
				public List<PickController> crownGifts;
		
		
				// The bubble manager which displays the gifts for competition winners.
				public BubbleManager bubbleManager;
		
				// Return a crown for the player which has won the competition
				public PickController Crown()
				{
						List<PickController> crowns = new List<PickController> ();
						for (int i = 0; i < this.crowns.Count; i++) {
								// The crown at index i has id i + 100. With three crowns and id
								// 101 in otherGifts, only indexes 0 and 2 remain candidates.
								if (!ContainsThat (bubbleManager.otherGifts, i + 100))
										crowns.Add (this.crowns [i]);
						}
		
						// Random.Range with ints excludes the upper bound, so every candidate can
						// be picked. If all crowns are excluded, the list is empty and indexing it
						// throws.
						return Instantiate(crowns[Random.Range(0, crowns.Count)].gameObject).GetComponent<PickController>();
						

				}
		
				private bool ContainsThat(List<BubbleManager.Pair> otherGifts,int id)
				{
						foreach (BubbleManager.Pair p in otherGifts) {
							if (p.id == id)
								return true;
						}
		
						return false;
				}
		
				// Return a cup for the player which has won the competition

				public PickController Cup()
				{
					return Instantiate(cups[Random.Range(0,cups.Count)].gameObject).GetComponent<PickController>();
				}
		
				// Return a banner for the player which has won the competition

				public PickController Banner(CharController.CharacterType charType)
				{
					// DAD, TEENBOY and BOY get the male banner; every other type gets the female
					// one.
					switch(charType)
					{
					case CharController.CharacterType.DAD:
					case CharController.CharacterType.TEENBOY:
					case CharController.CharacterType.BOY:
						return Instantiate(bannerMale);
					default:
						return Instantiate(bannerFemale);
					}
				}
		
				// Return a flower set for the players which has won the competition
				public PickController MakeFlower()
				{
					GameObject result = Instantiate(basePrefab.gameObject);
					PickController petal1 = Instantiate(this.flowers[Random.Range(0, flowers.Count)].gameObject).GetComponent<PickController>();
					// The two petals are drawn independently and can be the same prefab.
					PickController petal2 = Instantiate(this.flowers[Random.Range(0, flowers.Count)].gameObject).GetComponent<PickController>();
					PickController leaf = Instantiate(this.leafs[Random.Range(0, leafs.Count)].gameObject).GetComponent<PickController>();
					PickController bouquet = Instantiate(this.bouquets[Random.Range(0, bouquets.Count)].gameObject).GetComponent<PickController>();
					PickController bow = Instantiate(this.bows[Random.Range(0, bows.Count)].gameObject).GetComponent<PickController>();
					
					petal1.SetSortingOrderTo(4, "S_LIGHT");
					petal2.SetSortingOrderTo(4, "S_LIGHT");

					// Each container is filled according to its tag, and the containers' receive
					// handlers are called directly on the part. Containers with any other tag stay
					// empty.
					foreach (Container c in result.GetComponentsInChildren<Container>()){
						switch (c.tagName){
						case TagName.Flower:
							c.Receive(petal1);
							c.GetComponent<FlowerPositions>().HandleReceivedObject(petal1);
							c.Receive(petal2);
							c.GetComponent<FlowerPositions>().HandleReceivedObject(petal2);
							break;
						case TagName.Leaf:
							c.Receive(leaf);
							c.GetComponent<DisableReceivedObject>().HandleReceivedObject(leaf);
							break;
						case TagName.Bouquet:
							c.Receive(bouquet);
							c.GetComponent<DisableReceivedObject>().HandleReceivedObject(bouquet);
							bouquet.GetComponentInChildren<Bouquet>().HandleWasAccepted(c);
							break;
						case TagName.Bow:
							c.Receive(bow);
							c.GetComponent<DisableReceivedObject>().HandleReceivedObject(bow);
							// Start is called by hand because the Start of a freshly cloned object
							// has not run yet; this sets SetPolyColl up before its handler is
							// called.
							c.GetComponentInParent<SetPolyColl>().Start();
							c.GetComponentInParent<SetPolyColl>().HandleReceivedObject(bow);
							break;
						default:
							break;
						}
					}
					// Returns the base's PickController, with the parts held in its containers.
					return result.GetComponent<PickController>();
				}
				
	}
}
