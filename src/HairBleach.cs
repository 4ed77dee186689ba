/*
 * While dragged, probes a point at the Raycast child's offset and resets hair there to its
 * DefaultHairColor. Character hair containers on L_INTERACT are recolored directly. Braid
 * pickables on L_PICK are recolored only when not under a CharController, and get flagged
 * wasDecolored either way.
 */
using UnityEngine;
using DarkTonic;

namespace Zalmera
{
	public class HairBleach : MonoBehaviour 
	{
		public Transform Raycast;
		public AudioClip sound;
		private PickController pc;
		
		private void Start ()
		{
			pc = GetComponent<PickController> ();

			pc.OnMouseDrag += HandleMouseDrag;
		}

		private void HandleMouseDrag ()
		{
			// A zero distance makes RaycastAll a point test at the origin. The origin adds the
			// child's localPosition to the world position without applying rotation or scale.
			RaycastHit2D[] hitsContainer = Physics2D.RaycastAll (transform.position + Raycast.localPosition, Vector2.down, 0.0f, LayerMask.GetMask ("L_INTERACT"));
			RaycastHit2D[] hitsPicker = Physics2D.RaycastAll (transform.position + Raycast.localPosition, Vector2.down, 0.0f, LayerMask.GetMask ("L_PICK"));

			foreach (RaycastHit2D hit in hitsContainer) 
			{
				if (hit.transform != null)
				{
					if (hit.transform.GetComponent<Container>() != null && hit.transform.GetComponent<Container>().tagName == TagName.CharHair)
					{
						// Comparing first means the sound plays only when the color actually
						// changes, not on every drag frame.
						if(hit.transform.GetComponent<SpriteRenderer>().color != hit.transform.GetComponent<DefaultHairColor>().defaultHairColor)
						{
							hit.transform.GetComponent<SpriteRenderer>().color = hit.transform.GetComponent<DefaultHairColor>().defaultHairColor;

							if(null != sound)
							{
								SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound.name);
							}
						}	
					}
				}
			}

			foreach (RaycastHit2D hit in hitsPicker) 
			{
				if (hit.transform != null)
				{
					if(null != hit.transform.GetComponent<Braid>())
					{
						if(null == hit.transform.GetComponentInParent<CharController>())
						{
							if(hit.transform.GetComponentInChildren<SpriteRenderer>().color != hit.transform.GetComponent<DefaultHairColor>().defaultHairColor)
							{
								hit.transform.GetComponentInChildren<SpriteRenderer>().color = hit.transform.GetComponent<DefaultHairColor>().defaultHairColor;
							
								if(null != sound)
								{
									SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound.name);
								}
							}	
						}

						// Set even for braids on a character, so GetNewDefaultHairColor retints
						// them to that character's hair once they are accepted.
						hit.transform.GetComponent<GetNewDefaultHairColor> ().wasDecolored = true;
					}
				}
			}
		}
	}
}
