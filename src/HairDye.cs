/*
 * While dragged, tints hair under a point probe at the Raycast child's offset with DyeColor, and
 * plays the sound only when a color actually changes. On L_INTERACT it dyes character hair
 * containers, or the first child of a non-empty Braid container. On L_PICK it dyes Braid pickables
 * that are not under a CharController. Dyed braids have wasDecolored cleared, which undoes
 * HairBleach's flag so GetNewDefaultHairColor no longer retints them on acceptance.
 */
using UnityEngine;
using DarkTonic;

namespace Zalmera
{
	public class HairDye : MonoBehaviour 
	{
		public Transform Raycast;
		public Color DyeColor;
		public AudioClip sound;
		private PickController pc;
		
		private void Start ()
		{
			pc = GetComponent<PickController> ();

			pc.OnMouseDrag += HandleMouseDrag;
		}

		private void HandleMouseDrag ()
		{
			RaycastHit2D[] hitsContainer = Physics2D.RaycastAll (transform.position + Raycast.localPosition, Vector2.down, 0.0f, LayerMask.GetMask ("L_INTERACT"));
			RaycastHit2D[] hitsPicker = Physics2D.RaycastAll (transform.position + Raycast.localPosition, Vector2.down, 0.0f, LayerMask.GetMask ("L_PICK"));
			

			foreach (RaycastHit2D hit in hitsContainer) 
			{
				if (hit.transform != null) 
				{
					if (hit.transform.GetComponent<Container>() != null) 
					{
						// Character hair is checked first; the Braid branch below runs only for
						// other container tags.
						if (hit.transform.GetComponent<Container>().tagName == TagName.CharHair && hit.transform.GetComponent<SpriteRenderer>().color != DyeColor)
						{
							hit.transform.GetComponent<SpriteRenderer>().color = DyeColor;

							if(null != sound)
							{
								SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound.name);
							}
						}
						else if(hit.transform.GetComponent<Container>().tagName == TagName.Braid && hit.transform.GetComponent<Container>().IsEmpty == false && hit.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color != DyeColor)
						{
							// The && chain tests IsEmpty before GetChild(0) is reached, so an
							// empty braid container is never indexed.
							hit.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color = DyeColor;
							hit.transform.GetComponentInChildren<GetNewDefaultHairColor>().wasDecolored = false;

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
							if(hit.transform.GetComponentInChildren<SpriteRenderer>().color != DyeColor)
							{
								hit.transform.GetComponentInChildren<SpriteRenderer>().color = DyeColor;

								if(null != sound)
								{
									SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound.name);
								}
							}
						}
						// Cleared for every Braid hit, including one on a character whose color
						// was left unchanged.
						hit.transform.GetComponent<GetNewDefaultHairColor> ().wasDecolored = false;
					}
				}
			}
		}
	}
}
