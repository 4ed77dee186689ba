/*
 * Moves a machine down onto the character seated in HairMachineChair and lets two buttons cycle
 * hairstyles. A click works only when someone is seated, the hat and band containers are empty and
 * no move is running. Going down picks the start index from the current hair sprite, or 0 after
 * discarding a child pickable. It then copies the hair color onto every style sprite and animates
 * for one second; going up animates back. Each chosen style is written into the character's hair
 * sprite. Removing the character from the chair restores its colliders and raises the machine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MobileNative;
using DarkTonic;

namespace Zalmera
{
	public class HairMachine : MonoBehaviour 
	{
		public GameObject Hairs;
		private PickController pc;
		
		/// <summary>
		/// Index into the children of Hairs; the buttons wrap it at both ends.
		/// </summary>
		private int CurrentHair;
		/// <summary>
		/// isPlaying ignores clicks during a move; isDown decides which way the next click goes.
		/// </summary>
		private bool isPlaying,isDown;
		
		public PickController ButtonLeft;
		public PickController ButtonRight;
		public Container HairMachineChair;

		public AudioClip moveDownSound;
		public AudioClip moveUpSound;

		/// <summary>
		/// HandleRemovedObject raises by the last value set, which is the height chosen when the
		/// machine went down.
		/// </summary>
		private Vector3 machineMoveParameter;
		private CharController character;

		private void Start ()
		{
			CurrentHair = 0;

			pc = GetComponent<PickController> ();
			
			pc.OnMouseDown += HandleMouseDown; //der torus-shampoo wird auf den char gemacht oder von dem kopf abgenommen
			ButtonLeft.OnMouseDown += HandleMouseDownButtonLeft;
			ButtonRight.OnMouseDown += HandleMouseDownButtonRight;

			HairMachineChair.OnRemovedObject += HandleRemovedObject;
		}
		
		private void HandleMouseDown()
		{	
			if (!HairMachineChair.IsEmpty && HairMachineChair.GetComponentInChildren<CharController> ().Hat.container.IsEmpty
				&& HairMachineChair.GetComponentInChildren<CharController> ().Band.container.IsEmpty && !isPlaying)
			{				
				SetMachineMoveParameter();

				if (isDown)  //ist shampoo schonmal auf char?
				{
					if(null != moveUpSound)
					{
						SoundManager.Instance.Play (SoundManager.SoundType.Effect, moveUpSound.name);			
					}

					//hochfahren
					StartCoroutine (HairMachineMovement (transform.position, transform.position + machineMoveParameter, false, 0.0f));
					isDown = false;
				}
				else //auf den kopf setzen
				{
					Container charHairContainer = HairMachineChair.GetComponentInChildren<CharController> ().Hair.container;

					// The true argument includes inactive children. A found pickable is discarded
					// after one second and styles restart at index 0.
					PickController hairroller = charHairContainer.GetComponentInChildren<PickController>(true);

					if(hairroller != null)
					{
					
						StartCoroutine(DropHairroller(hairroller,charHairContainer));
						CurrentHair = 0;

					}
					else
					{	
						// HairIndex gives 0 when the current sprite is not one of the styles.
						CurrentHair = HairIndex (charHairContainer.GetComponent<SpriteRenderer> ().sprite);
					}
	
					foreach (SpriteRenderer hairChildren in Hairs.GetComponentsInChildren<SpriteRenderer>(true))//fix hair color for hair machine hairs
					{
						hairChildren.color = HairMachineChair.GetComponentInChildren<CharController>().Hair.container.GetComponent<SpriteRenderer> ().color;
					}

					if(null != moveDownSound)
					{
						SoundManager.Instance.Play (SoundManager.SoundType.Effect, moveDownSound.name);			
					}

					//runterfahren
					StartCoroutine (HairMachineMovement (transform.position, transform.position - machineMoveParameter, true, 0.0f));
					isDown = true;
				}
			}
		}
		//links
		private void HandleMouseDownButtonLeft()
		{
			// Only the current style child is shown, so it is hidden before the index moves.
			Hairs.transform.GetChild (CurrentHair).gameObject.SetActive (false);//deaktiviere dieses hair object				
			
			// Wraps from the first style to the last. With 5 children, index 0 becomes 4.
			if(CurrentHair == 0)
			{
				CurrentHair = Hairs.transform.childCount-1;
			}
			else
			{
				CurrentHair --;//setze den index eins runter
			}
			
			Hairs.transform.GetChild (CurrentHair).gameObject.SetActive (true);//aktiviere diese hair object
			AddNewHair ();
		}
		//rechts
		private void HandleMouseDownButtonRight()
		{
			Hairs.transform.GetChild (CurrentHair).gameObject.SetActive (false);//deaktiviere dieses hair object		
			
			// With 5 children, index 4 wraps to 0.
			if(CurrentHair == Hairs.transform.childCount-1)
			{
				CurrentHair = 0;
			}
			else
			{
				CurrentHair ++;//setze den index eins hoch
			}
			
			Hairs.transform.GetChild (CurrentHair).gameObject.SetActive (true);//aktiviere dieses hair object	
			AddNewHair ();
		}

		/// <summary>
		/// Re-enables every collider that lowering disabled, on the character that just left, then
		/// raises the machine if it is still down.
		/// </summary>
		private void HandleRemovedObject(PickController SatCharacter)
		{
			character = SatCharacter.GetComponent<CharController> ();

			SatCharacter.GetComponent<BoxCollider2D> ().enabled = true;
			character.Hat.container.GetComponent<BoxCollider2D> ().enabled = true;
			character.Band.container.GetComponent<BoxCollider2D> ().enabled = true;
			character.Hair.container.GetComponent<BoxCollider2D> ().enabled = true;

			if (isDown)
			{
				StartCoroutine (HairMachineMovement (transform.position, transform.position + machineMoveParameter, false, 0.0f));
				isDown = false;
			}
		}
		
		/// <summary>
		/// Sets isPlaying, waits delay, applies the pre-move collider and UI changes, and lerps
		/// over exactly one second. It then snaps to EndPos, applies the post-move changes and
		/// clears isPlaying.
		/// </summary>
		private IEnumerator HairMachineMovement (Vector3 StartPos, Vector3 EndPos, bool Activate, float delay)
		{	
			character = HairMachineChair.GetComponentInChildren<CharController> (true);

			isPlaying = true;

			yield return new WaitForSeconds (delay);
			float EndTime = Time.time + 1.0f;

			// so we can change the parenting of characters and its items
			if (HairMachineChair.GetComponentInChildren<PickController> ()) 
			{
				// Raising: the buttons and styles hide, and the head colliders come back before
				// the move starts.
				if(!Activate)
				{
					SetShampooSound(false); //set shampoo sound volume to loud

					ActivateHairAndButtons(Activate);

					character.Hat.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
					character.Band.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
					character.Hair.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
				}
				else
				{
					// Lowering: the seated pickable's collider, the hat and band containers with
					// any first child, and the hair collider stay off while the machine is down.
					HairMachineChair.GetComponentInChildren<PickController> ().gameObject.GetComponent<BoxCollider2D> ().enabled = !Activate;
					
					character.Hat.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
					character.Band.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
					
					if(character.Hat.container.transform.childCount > 0)
					{
						character.Hat.container.transform.GetChild(0).GetComponent<BoxCollider2D> ().enabled = !Activate;
					}
					
					if(character.Band.container.transform.childCount > 0)
					{
						character.Band.container.transform.GetChild(0).GetComponent<BoxCollider2D> ().enabled = !Activate;
					}

					character.Hair.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
				}
			}
			else
			{
				// With no pickable seated, only the buttons and styles change.
				ActivateHairAndButtons(Activate);
			}



			while (Time.time < EndTime)
			{	
				// The factor grows from 0 to 1 over the second. For example, 0.25 s in, 0.75 s
				// remain, so the factor is 0.25.
				transform.position = Vector3.Lerp (StartPos, EndPos, 1.0f - (EndTime - Time.time));
				yield return null;
			}
			transform.position = EndPos;

			if (HairMachineChair.GetComponentInChildren<PickController> ()) 
			{
				// The buttons appear and a style is applied only after arrival, so they are
				// inactive during the move.
				if(Activate)
				{
					SetShampooSound(true); //set shampoo sound volume to quiet
			
					ActivateHairAndButtons(Activate);

					AddNewHair ();
				}
				else
				{
					// Raising finishes by re-enabling what lowering disabled; the hair collider
					// was already restored before the move.
					HairMachineChair.GetComponentInChildren<PickController> ().gameObject.GetComponent<BoxCollider2D> ().enabled = !Activate;

					character.Hat.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
					character.Band.container.GetComponent<BoxCollider2D> ().enabled = !Activate;
					
					if(character.Hat.container.transform.childCount > 0)
					{
						character.Hat.container.transform.GetChild(0).GetComponent<BoxCollider2D> ().enabled = !Activate;
					}
					
					if(character.Band.container.transform.childCount > 0)
					{
						character.Band.container.transform.GetChild(0).GetComponent<BoxCollider2D> ().enabled = !Activate;
					}
				}
			}

			isPlaying = false;
		}

		/// <summary>
		/// Shows or hides both buttons, the Hairs parent and its current style child together.
		/// </summary>
		private void ActivateHairAndButtons(bool Activate)
		{
			ButtonLeft.gameObject.SetActive (Activate);
			ButtonRight.gameObject.SetActive (Activate);

			if(Hairs)
			{
				Hairs.SetActive (Activate);
				Hairs.transform.GetChild (CurrentHair).gameObject.SetActive (Activate);	
			}
		}

		/// <summary>
		/// Copies the current style's sprite onto the seated character's hair container.
		/// </summary>
		private void AddNewHair()
		{	
			HairMachineChair.GetComponentInChildren<CharController>().Hair.container.GetComponent<SpriteRenderer>().sprite = Hairs.transform.GetChild(CurrentHair).transform.GetComponent<SpriteRenderer>().sprite;
		}

		/// <summary>
		/// When muffle is true, every CharBubbles container under the chair that holds a
		/// ParticleSystem gets volume 0.03; when false, it gets 0.3.
		/// </summary>
		private void SetShampooSound(bool muffle)
		{
			foreach (Container cont in HairMachineChair.GetComponentsInChildren<Container>())	
			{
				if(cont.tagName == TagName.CharBubbles && cont.GetComponentInChildren<ParticleSystem> ()!= null)
				{
					if(muffle)
					{						
						cont.GetComponentInChildren<ParticleSystem> ().GetComponent<PsSouns> ().soundController.Volume = .03f;
					}
					else
					{
						cont.GetComponentInChildren<ParticleSystem> ().GetComponent<PsSouns> ().soundController.Volume = .3f;
					}
				}
			}
		}

		/// <summary>
		/// DAD, TEENBOY and BOY give true; every other value gives false.
		/// </summary>
		private bool IsMale(CharController.CharacterType charType)
		{
			switch(charType)
			{
			case CharController.CharacterType.DAD:
			case CharController.CharacterType.TEENBOY:
			case CharController.CharacterType.BOY:
				return true;
			case CharController.CharacterType.MOM:
			case CharController.CharacterType.TEENGIRL:
			case CharController.CharacterType.GIRL:
				return false;
			default:
				return false;
			}
			
		}
		
		/// <summary>
		/// Counts every SpriteRenderer under Hairs, including inactive ones, and returns the
		/// position of the first match, or 0 if none match. This equals a child index only while
		/// each child has exactly one renderer.
		/// </summary>
		private int HairIndex(Sprite charHairSprite)
		{
			int currentIndex = 0;
			
			foreach (SpriteRenderer hair in Hairs.GetComponentsInChildren<SpriteRenderer>(true))
			{
				if(hair.sprite == charHairSprite)
				{
					return currentIndex;
				}
				currentIndex++;
			}
			return 0;
		}
		
		private IEnumerator DropHairroller(PickController hairroller, Container charHairCont)
		{
			yield return new WaitForSeconds(1.0f);
			charHairCont.Discard(hairroller);
		}


		/// <summary>
		/// Sets the drop by character type. For example, TEENGIRL moves 1.8 units, and adults or
		/// any unlisted type move 1.4.
		/// </summary>
		private void SetMachineMoveParameter()
		{
			CharController character = HairMachineChair.GetComponentInChildren<CharController> ();

			switch (character.CharType)
			{			
			case CharController.CharacterType.TEENBOY:
			case CharController.CharacterType.TEENGIRL:
				
				machineMoveParameter = new Vector3(0,1.8f,0);
				break;

			case CharController.CharacterType.BOY:
			case CharController.CharacterType.GIRL:
				
				machineMoveParameter = new Vector3(0,2.2f,0);
				break;

			default: // adults

				machineMoveParameter = new Vector3(0,1.4f,0);
				break;
			}
		}
	}
}
