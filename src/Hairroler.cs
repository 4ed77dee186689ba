/*
 * Previews the hair sprite on a character's empty, accepting hair container while this pickable is
 * dragged, and attaches to that container on release. Hovering it saves its sprite in charHair and
 * shows hair. HandleLastContainer restores the saved sprite when the drag leaves. On mouse up the
 * container receives this object, which switches to the hairRoller sprite, removes any front braid
 * pickable and blocks BraidFront. BraidFront stays blocked until this is discarded or destroys
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic;

namespace Zalmera
{
	public class Hairroler : MonoBehaviour 
	{
		public Sprite hair;
		public Sprite hairRoller;
		public Container lastCont;
		private PickController pc;
		private Sprite charHair;
		private Sprite roller;

		private void Start ()
		{
			// Saved so the original sprite can be restored when this is discarded from hair.
			roller = GetComponentInChildren<SpriteRenderer>().sprite;

			pc = GetComponent<PickController> ();

			pc.OnMouseDragCollHit += HandleMouseDragCollHit;
			pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;

			pc.OnMouseUp += HandleMouseUp;

			pc.OnWasDiscarded += HandleWasDiscarded;

			pc.OnSelfDestroy += HandleSelfDestroy;
		}

		private void HandleMouseDragCollHit (Container cont)
		{
			if (cont.tagName == TagName.CharHair && cont.IsEmpty && !cont.DoNotAcceptAnything)
			{		
				// Hash comparison skips repeat hits on the same container, so charHair is captured
				// once instead of being overwritten with the preview sprite.
				if(lastCont == null || cont.GetHashCode() != lastCont.GetHashCode())
				{
					HandleLastContainer();
					SpriteRenderer sr = cont.GetComponent<SpriteRenderer>();
					charHair = sr.sprite;
					sr.sprite = hair;

					lastCont = cont;

				}
			} 
			else if(cont.tagName != TagName.CharHair)
			{
				// Hovering a hair container that takes no roller keeps the preview; any other target restores it.
				HandleLastContainer();
			}	
		}

		private void HandleMouseDragNoCollHit ()
		{
			HandleLastContainer();
		}

		private void HandleWasDiscarded(Container cont)
		{
			if (cont.tagName == TagName.CharHair) 
			{
				// Undoes the hairRoller sprite set on mouse up.
				pc.GetComponentInChildren<SpriteRenderer> ().sprite = roller;
				lastCont = null;

				Container braidCont = cont.GetComponentInParent<CharController> ().BraidFront.container;

				if(null != braidCont)
				{
					braidCont.DoNotAcceptAnything = false; //to be able to receive braid rollers (front -facing) again
				}
			}
		}

		private void HandleSelfDestroy()
		{

			if(null != GetComponentInParent<CharController> ())
			{
				Container braidCont = GetComponentInParent<CharController> ().BraidFront.container;
				
				if(null != braidCont)
				{
					braidCont.DoNotAcceptAnything = false; //to be able to receive braid rollers (front -facing) again
				}
			}
		}

		/// <summary>
		/// Puts back the saved sprite and clears lastCont, so a later call does nothing.
		/// </summary>
		private void HandleLastContainer()
		{
			if (lastCont != null) 
			{
				lastCont.GetComponent<SpriteRenderer>().sprite = charHair;
				lastCont = null;
			}
		}

		private void HandleMouseUp()
		{
			if (lastCont != null) 
			{
				if(lastCont.transform.childCount <= 1 && !lastCont.DoNotAcceptAnything)
				{
					lastCont.Receive(pc);
					
					GetComponent<BoxCollider2D>().enabled = false;
					pc.GetComponentInChildren<SpriteRenderer>().sprite = hairRoller;

					//remove optional braid rollers on the front of the char
					Container braidCont = lastCont.GetComponentInParent<CharController> ().BraidFront.container;

					if(!braidCont.IsEmpty)
					{	
						PickController pick = braidCont.transform.GetChild(0).GetComponent<PickController>();
	
						if(null != pick)
						{
							braidCont.Remove(pick);
							pick.SelfDestroy();
						}
					}

					braidCont.DoNotAcceptAnything = true;
				}
			}
		}	
	}
}
