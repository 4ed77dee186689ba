/*
 * A Unity component that lets a character be dragged, dressed and posed. On Start it registers
 * with the game manager and caches the local position of each attachment container. It then
 * subscribes to drag events from the PickController on the same object and to receive and remove
 * events from each container. While the character is dragged, hovering over a sitting or sleeping
 * area changes its stance. A stance change swaps the main sprite, moves the hand and feet anchors,
 * and notifies the clothing and OnChangeState listeners. When its visibility object reports
 * hidden, the character is set standing and placed in the characters menu layout; when visible,
 * its saved local position and stance are restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Zalmera
{
	public class CharController : MonoBehaviour
	{
		/// <summary>
		/// Invoked at the end of ChangeStance with the new stance, and only when the stance
		/// actually changed, because ChangeStance returns early for the current stance.
		/// </summary>
		public Action<StanceTypes> OnChangeState;
		/// <summary>
		/// Static, so it is shared by every character: OnMouseDownHandler sets it true and
		/// OnMouseUpHandler sets it false.
		/// </summary>
		public static bool HoldingCharacter = false;
		/// <summary>
		/// Re-enables every collider stored in disableStack and then empties the list, so a second
		/// call does nothing.
		/// </summary>
		public void RestoreStack ()
		{
			foreach (BoxCollider2D col in disableStack) {
				col.enabled = true;
			}
			disableStack.Clear ();
		}

		/// <summary>
		/// Passed to each MenuCanvas call that puts this character into the characters layout.
		/// </summary>
		public float MenuOffset;
		/// <summary>
		/// The type picks the baby tilt in OverContainer, the hand behaviour when another character
		/// is dropped in a hand, whether sitting moves the anchors, and the slot used in OnEnable.
		/// </summary>
		public enum CharacterType
		{
			DAD,
			MOM,
			TEENBOY,
			TEENGIRL,
			BOY,
			GIRL,
			BABYBOY,
			BABAYGIRL
		}

		#region Container Class

		/// <summary>
		/// One attachment point: the receiving Container, plus offsets applied to its local
		/// position when the stance changes.
		/// </summary>
		[System.Serializable]
		public class CharContainer {
			//Object that receive
			public Container container;
			/// <summary>
			/// Only the x and y are used, and only for LeftHand, RightHand and Feet; the
			/// container's current z is kept.
			/// </summary>
			public Vector3 sitOffset;
			/// <summary>
			/// Only Feet uses this, again keeping the container's current z.
			/// </summary>
			public Vector3 sleepOffset;
			internal Vector3  defaultPos;
		}
		#endregion

		#region Getters and Setters
		/// <summary>
		/// Created from visibilityPrefab in Start and parented to this character. While the
		/// character is hidden it is moved to the character's former parent, so VisChanged can
		/// later read where to return.
		/// </summary>
		public Visibiliti visibilityObject {get; set;}										//Set when the Charcter is Added to the Ordering Bar
		#endregion

		// utilised to bypass drag methods
		public bool		isDummy = false;
		#region State
		/// <summary>
		/// Each stance chooses one of the three sprites below and a set of anchor positions in
		/// ChangeStance.
		/// </summary>
		public enum StanceTypes
		{
			STANDING,							//normal
			SITTING,							//Sitting on something
			SLEEPING							//Sitting on the Bed
		}

		//Stance
		public CharacterType CharType;
		/// <summary>
		/// ChangeStance copies one of these sprites into pc.MainSprite.
		/// </summary>
		[Header("Stance Options")]
		public StanceTypes CurrentStance = StanceTypes.STANDING;
		public Sprite Standing;
		public Sprite Sitting;
		public Sprite Sleeping;
		#endregion
		#region Options
		[Header ("")]
		public CharContainer LeftHand;
		public CharContainer RightHand;
		public CharContainer Glasess;
		public CharContainer Hat;
		public CharContainer Hair;
		public CharContainer BraidFront;
		public CharContainer BraindBehind;
		public CharContainer Mouth;
		public CharContainer Neck;
		public CharContainer Outfit;
		public CharContainer Band;
		public CharContainer Feet;
		public CharContainer Instrument;
		public CharContainer Shoulder;
		#endregion

		//Char Components
		Rigidbody2D rigid;
		/// <summary>
		/// In the shown code it is only touched by GoToMenu, which forces it enabled.
		/// </summary>
		BoxCollider2D box;

		/// <summary>
		/// Colliders collected here are re-enabled and cleared by RestoreStack.
		/// </summary>
		[HideInInspector]  public List<BoxCollider2D>	disableStack = new List<BoxCollider2D> (); 

		/// <summary>
		/// GoToMenu parents the character here. OnMouseUpHandler skips the drop sound for a
		/// non-kinematic character whose parent is this transform.
		/// </summary>
		public Transform	menuPosition;

		public GameObject visibilityPrefab;

		//On Draggin
		PickController pc;
		
		//Init Values
		Vector3 savedPos;
		/// <summary>
		/// Stored when the character is hidden and applied again when it becomes visible.
		/// </summary>
		StanceTypes savedStance;
		/// <summary>
		/// Recorded once in Start, and only for non-dummy characters that have a visibility prefab.
		/// </summary>
		public Vector3 initialPosition;

		MenuLockItem lockItem;
		Clothing	 clothing;
		/// <summary>
		/// Layer mask for the GroundColliders layer, set in Start and reassigned in
		/// OnMouseUpHandler before its raycast.
		/// </summary>
		LayerMask mask;

		/// <summary>
		/// Holds the last sorting order given to the hand particle renderers in OnDragg.
		/// </summary>
		int lastParticleOrder;

		/// <summary>
		/// Start subscribes handlers and caches anchors. It must run before any stance change,
		/// because ChangeStance reads the cached default positions and the pc and clothing
		/// references.
		/// </summary>
		void Start ()
		{
			GameManager.Instance.allCharacters.Add (this);
			
			// Overwritten with the local position when the character is first hidden, so restoring
			// uses local coordinates.
			savedPos = transform.position;
			//Components Init
			Help.FillComponent<Rigidbody2D> (gameObject, ref rigid, Help.Fill.Default);
			Help.FillComponent<BoxCollider2D> (gameObject, ref box, Help.Fill.Default);
			Help.FillComponent<MenuLockItem> (gameObject, ref lockItem, Help.Fill.Default);
			// clothing is taken from the Outfit container's object, so Outfit.container must be
			// assigned; ChangeStance calls clothing.StanceChanged on every change.
			Help.FillComponent<Clothing> (Outfit.container.gameObject, ref clothing, Help.Fill.Default);

			// Needed even for dummies, since ChangeStance reads pc.MainSprite and calls
			// pc.RecalculateBounds.
			pc = GetComponent<PickController>();
			if(!isDummy) {
				pc.OnMouseDragCollHit += OverContainer;
				pc.OnMouseDrag += OnDragg;
			}

			//Default Sprite anchor
			if (LeftHand.container != null && !isDummy) {
				// The default anchors are captured before any stance change, so that STANDING can
				// return the containers to these exact positions.
				LeftHand.defaultPos = LeftHand.container.transform.localPosition;
			}
			if (RightHand.container != null && !isDummy) {
				RightHand.defaultPos = RightHand.container.transform.localPosition;
			}
			if (Glasess.container != null) {
				Glasess.defaultPos = Glasess.container.transform.localPosition;
			}
			if (Hat.container != null) {
				Hat.defaultPos = Hat.container.transform.localPosition;
			}
			if (Mouth.container != null && !isDummy) {
				Mouth.defaultPos = Mouth.container.transform.localPosition;
			}
			if (Neck.container != null) {
				Neck.defaultPos = Neck.container.transform.localPosition;
			}
			if (Outfit.container != null) {
				Outfit.defaultPos = Outfit.container.transform.localPosition;
			}
			// A Unity object used as a bool is false when null or destroyed, the same as the
			// explicit null checks above.
			if (Band.container) {
				Band.defaultPos = Band.container.transform.localPosition;
			}
			if (Instrument.container) {
				Instrument.defaultPos = Instrument.container.transform.localPosition;
			}
			if (Shoulder.container) {
				Shoulder.defaultPos = Shoulder.container.transform.localPosition;
			}
			if (Hair.container != null && !isDummy) {
				Hair.defaultPos = Hair.container.transform.localPosition;
			}
			if (Feet.container != null) {
				Feet.defaultPos = Feet.container.transform.localPosition;
			}
			//Events
			if(!isDummy ) {
				// Added after OverContainer on the same event, so it runs second. The baby tilt
				// set by OverContainer survives the STANDING case, because standing does not reset
				// rotation.
				pc.OnMouseDragCollHit += HandleOnMouseDragCollHit;
			}
			
			if(!isDummy) {
				pc.OnMouseDragNoCollHit += HandleOnMouseDragNoCollHit;
				pc.OnMouseDown += OnMouseDownHandler;
				pc.OnMouseUp += OnMouseUpHandler;
			}
			
			if (!isDummy) {
				if (LeftHand.container != null) {
					LeftHand.container.OnReceivedObject += HandleLeftHandRecived;
					LeftHand.container.OnRemovedObject += HandleLeftHandRemoved;
				}
				if (RightHand.container != null) {
					RightHand.container.OnReceivedObject += HandleRightHandRecived;
					RightHand.container.OnRemovedObject += HandleRightHandRemoved;
				}
			}
			if (Glasess.container != null) {
				Glasess.container.OnReceivedObject += HandleGlasessRecived;
				Glasess.container.OnRemovedObject += HandleGlasessRemoved;
			}
			
			if (Hat.container != null) {
				Hat.container.OnReceivedObject += HandleHatRecived;
				Hat.container.OnRemovedObject += HandleHatRemoved;
			}
			
			if (!isDummy && Mouth.container != null) {
				Mouth.container.OnReceivedObject += HandleMouthRecived;
				Mouth.container.OnRemovedObject += HandleMouthRemoved;
			}
			
			if (Neck.container != null) {
				Neck.container.OnReceivedObject += HandleNeckRecived;
				Neck.container.OnRemovedObject += HandleNeckRemoved;
			}
			if (Outfit.container != null) {
				Outfit.container.OnReceivedObject += HandleOutfitRecived;
				Outfit.container.OnRemovedObject += HandleOutfitRemoved;
			}
			if (Band.container != null) {
				// The Band container uses the generic accessory handlers.
				Band.container.OnReceivedObject += HandleAccesoriesRecived;
				Band.container.OnRemovedObject += HandleAccesoriesRemoved;
				
			}
			if (Instrument.container != null) {
				Instrument.container.OnReceivedObject += HandleInstrumentRecived;
				Instrument.container.OnRemovedObject += HandleInstrumentRemoved;
			}
			if (Shoulder.container != null) {
				Shoulder.container.OnReceivedObject += HandleShoulderReceived;
				Shoulder.container.OnRemovedObject += HandleShoudlerRemoved;
			}
			if (!isDummy) {
				// Sets the starting stance from the container, if any, that the character is
				// placed in.
				RefreshStance();
			}
			if(!isDummy && visibilityPrefab != null) {
				visibilityObject = (Instantiate(visibilityPrefab,transform.position,Quaternion.identity) as GameObject).GetComponent<Visibiliti>();
				visibilityObject.transform.parent = transform;
				visibilityObject.OnVisibility += VisChanged;
				visibilityObject.gameObject.SetActive(true);
				initialPosition = transform.position;

				// Waits until the end of the first frame, then hides the character, so it starts
				// out in the characters menu layout.
				StartCoroutine(begin());
			}

			// utilised for GO over UI for children or other characters
			mask = 1 << LayerMask.NameToLayer("GroundColliders");
		}

		IEnumerator begin()
		{
			// Lets the rest of the scene finish its first frame before VisChanged(false) is
			// called.
			yield return new WaitForEndOfFrame();
			VisChanged(false);
		}
		//This is called to reset visibility values (ex: in new classes)
		public void ResetVis ()
		{
			// Reactivates the character, puts the visibility object back at its origin, and takes
			// it out of the characters layout.
			gameObject.SetActive (true);
			visibilityObject.transform.parent = transform;
			visibilityObject.transform.localPosition = Vector3.zero;
			MenuCanvas.Instance.RemoveFromLayout (gameObject, MenuLayout.LayoutType.CharactersLayout);
		}
		#region Events Methods
		private void VisChanged(bool visible)
		{
			// Ignores a hide request when the character is already inactive, and a show request
			// while its lock item is locked.
			if(!gameObject.activeInHierarchy && !visible) {return;}
			if(visible && lockItem.IsLocked) {return;}
			if(visible) {
				if(!gameObject.activeInHierarchy) {
					// The visibility object's parent is the character's former parent, recorded
					// when it was hidden. A null parent returns the character to the scene root.
					if(visibilityObject.transform.parent == null) {
						transform.parent = null;
					}
					else {
						transform.parent = visibilityObject.transform.parent;
					}
					visibilityObject.transform.parent = transform;
					transform.localPosition = savedPos;
					// The stance is restored while the object may still be inactive; ResetVis then
					// activates it.
					ChangeStance(savedStance);
					ResetVis();
				}
			}
			else {
				// Leaves the visibility object at the old parent, to remember where the character
				// belongs, before saving the local position and stance.
				visibilityObject.transform.parent = transform.parent;
				savedPos = transform.localPosition;
				savedStance = CurrentStance;
				// The character always enters the menu standing, and its real stance is kept in
				// savedStance.
				ChangeStance(StanceTypes.STANDING);
				MenuCanvas.Instance.AddItemToLayout(gameObject,MenuLayout.LayoutType.CharactersLayout,false,MenuOffset);
			}
		}

		private void OnDragg()
		{
			// If the bounds test passes and a 100-unit downward ray from the bottom of the polygon
			// collider hits no GroundColliders, the character is moved to sorting order 1011 on
			// the S_UI layer, drawing it above the UI.
			Vector4 bounds = pc.CalculateSpritesBound();
			if (this.transform.position.y - bounds.z < 0) {
				RaycastHit2D hit;
				Vector2 raycastPos = transform.position;
				Vector2 bottomCenter = pc.PolyColliderObj.bounds.center - new Vector3 (0, pc.PolyColliderObj.bounds.extents.y);
				raycastPos.y = bottomCenter.y;
				LayerMask mask = 1 << LayerMask.NameToLayer ("GroundColliders");
				hit = Physics2D.Raycast (raycastPos, Vector2.down, 100f, mask);
				if (hit.collider == null) {
					pc.SetSortingOrderTo (1011, "S_UI");
				}
			}
			// lastParticleOrder caches the last sorting order pushed to the particle renderers in both
			// hands, so they are updated only when it changes. It starts at 0, so an order of 0 is
			// not pushed by this check.
			if (lastParticleOrder != pc.MainSprite.sortingOrder) {
				lastParticleOrder = pc.MainSprite.sortingOrder;
				// Particle renderers under both hand containers follow the main sprite's order, so
				// particles from held items draw with the character.
				ParticleSystemRenderer[] renderes = LeftHand.container.GetComponentsInChildren<ParticleSystemRenderer> ();
				foreach (ParticleSystemRenderer r in renderes) {
					r.sortingOrder = pc.MainSprite.sortingOrder;
				}
				renderes = RightHand.container.GetComponentsInChildren<ParticleSystemRenderer> ();
				foreach (ParticleSystemRenderer r in renderes) {
					r.sortingOrder = pc.MainSprite.sortingOrder;
				}
			}



		}

		void OverContainer(Container container)
		{
			// Returns when the container belongs to a character that is not the mom. Only the
			// mom's containers, or containers not on a character, can tilt a baby.
			CharController contControll = container.GetComponentInParent<CharController>();
			if(contControll != null && contControll.CharType != CharacterType.MOM) { return;}
			//Consider the case where the kid is flipped for clapping
			if(container.tagName == TagName.CharHandR || container.tagName == TagName.CharHandL) {
				if(CharType == CharacterType.BABYBOY || CharType == CharacterType.BABAYGIRL) {
					// For example, a baby hovering over a right hand is rotated to +30 degrees on
					// z, and over a left hand to -30 degrees; other character types are not
					// rotated.
					if(container.tagName == TagName.CharHandR) {

						transform.rotation = Quaternion.Euler(new Vector3(0,0,30));
					}
					else {
						transform.rotation = Quaternion.Euler(new Vector3(0,0,-30));
					}
				}
				else {
					
				}
			}
		}
		bool wasEnabled;

		public void GoToMenu()
		{

			// Saves the collider's previous state before forcing it on. The character is then set
			// upright and kinematic at the menu position's origin.
			wasEnabled = box.enabled;
			box.enabled = true;

			transform.rotation = Quaternion.identity;
			transform.parent = menuPosition;
			transform.localPosition = Vector3.zero;
			rigid.isKinematic = true;
		}

		private void OnMouseDownHandler()
		{
			HoldingCharacter = true;
			EventsManager.Instance.TriggerCharacterDragState(true);
			// The root is scaled to 1.015 and its first child to 1.006, so the child appears at
			// about 1.015 × 1.006 ≈ 1.021 of its normal size while held. Both scales are reset to
			// 1 on release.
			transform.localScale = new Vector3(1.015f,1.015f,1);
			transform.GetChild(0).localScale = new Vector3(1.006f,1.006f,1);
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "grab character", 0.8f);

		}

		private void OnMouseUpHandler()
		{
			HoldingCharacter = false;
			EventsManager.Instance.TriggerCharacterDragState(false);

            // Dropping onto a visible characters layout stores the character there, makes it
            // kinematic, resets scale and returns without a drop sound.
            if (MenuCanvas.Instance.IsAnyLayoutVisible())
			{

				if(MenuCanvas.Instance.AddIfOverUI(gameObject,MenuLayout.LayoutType.CharactersLayout,MenuOffset)) 
				{ 
					pc.RigidbodyObj.isKinematic = true; 
					transform.GetChild(0).localScale = new Vector3(1,1,1);
					transform.localScale = new Vector3(1,1,1);
					return;
				}
				// or a child of it is onover ui
				else {
					Vector4 bounds = pc.CalculateSpritesBound();
					// Otherwise, a non-kinematic character that passes the bounds test and has no
					// ground below is also added to the layout. The method then goes on to reset
					// scale and play the sound.
					if (this.transform.position.y - bounds.z < 0 && !pc.RigidbodyObj.isKinematic){
						RaycastHit2D hit;
						Vector2 raycastPos = transform.position;
						Vector2 bottomCenter = pc.PolyColliderObj.bounds.center - new Vector3 (0, pc.PolyColliderObj.bounds.extents.y);
						raycastPos.y = bottomCenter.y;
						mask = 1 << LayerMask.NameToLayer ("GroundColliders");
						hit = Physics2D.Raycast (raycastPos, Vector2.down, 100f, mask);
						if (hit.collider == null) {
							MenuCanvas.Instance.AddItemToLayout(gameObject, MenuLayout.LayoutType.CharactersLayout, true, MenuOffset);
						}
					}

				}
			
			}

			//Return Normal Scale
			transform.GetChild(0).localScale = new Vector3(1,1,1);
			transform.localScale = new Vector3(1,1,1);


			// A kinematic character plays the drop sound only if its parent is not a Container. A
			// non-kinematic one plays it unless it is parented to menuPosition.
			if(rigid.isKinematic) {
				Container parentContainer = null;
				if(transform.parent != null) {
					parentContainer = transform.parent.GetComponent<Container>();
				}
				if(parentContainer == null) {
		            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Drop Sound", 0.8f);
				}
			}
			else {
				if(transform.parent != menuPosition) {
		            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Drop Sound", 0.8f);
				}
			}
		}

		#region Containers Select
		void HandleLeftHandRecived (PickController Obj)
		{
			// Only reacts when the received object is a character. Non-mom characters discard it
			// and restore its sorting and rotation. The mom tilts it -30 degrees and moves it by
			// (-0.2, 0.5) in its own local space.
			if(Obj.GetComponent<CharController>() != null) {
				if(CharType != CharacterType.MOM) {

					LeftHand.container.Discard(Obj);
					Obj.onFreezeLayer = false;
					Obj.SetSpritesSortingOrders();
					Obj.transform.rotation = Quaternion.identity;
				}
				else {
					Obj.transform.rotation = Quaternion.Euler(new Vector3(0,0,-30));
					Obj.transform.Translate(-0.2f,0.5f,0);
				}
			}
		}
		void HandleLeftHandRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		/// <summary>
		/// Waits until the end of the frame, then detaches p and returns it to its normal sorting.
		/// </summary>
		IEnumerator waitRem(PickController p) {
			yield return new WaitForEndOfFrame();
			p.transform.parent = null;
			p.onFreezeLayer = false;
			p.SetSpritesSortingOrders();
		}
		/// <summary>
		/// Waits until the end of the frame, then hands p to c.Receive.
		/// </summary>
		IEnumerator waitRcv(Container c, PickController p) {
			yield return new WaitForEndOfFrame();
			c.Receive(p);
		}
		void HandleRightHandRecived (PickController Obj)
		{
			// Mirror of the left hand: the mom tilts a received character +30 degrees and moves it
			// by (0.2, 0.5) locally.
			if(Obj.GetComponent<CharController>() != null) {
				if(CharType != CharacterType.MOM) {
					RightHand.container.Discard(Obj);
					Obj.onFreezeLayer = false;
					Obj.SetSpritesSortingOrders();
					Obj.transform.rotation = Quaternion.identity;
				}
				else {
					Obj.transform.rotation = Quaternion.Euler(new Vector3(0,0,30));
					Obj.transform.Translate(0.2f,0.5f,0);
				}
			}
		}
		void HandleRightHandRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		void HandleGlasessRecived (PickController Obj)
		{
			// Received items take the container's orientation. Removed items are set upright in
			// world space, so an item taken off a sleeping character, rotated 90 degrees, is not
			// left sideways.
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleGlasessRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.identity;
		}
		void HandleHatRecived (PickController Obj)
		{
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Put on Hat",1);
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleHatRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.identity;
		}
		void HandleMouthRecived (PickController Obj)
		{
		}
		void HandleMouthRemoved (PickController Obj)
		{
		}
		void HandleNeckRecived (PickController Obj)
		{
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleNeckRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.identity;
		}
		void HandleOutfitRecived (PickController Obj)
		{
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleOutfitRemoved (PickController Obj)
		{
			// just keep older rot for compatibility
		}
		void HandleAccesoriesRecived (PickController Obj)
		{
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleAccesoriesRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.identity;
		}
		void HandleInstrumentRecived (PickController Obj)
		{
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleInstrumentRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.identity;
		}
		void HandleShoulderReceived (PickController Obj)
		{
			Obj.transform.localRotation = Quaternion.identity;
		}
		void HandleShoudlerRemoved (PickController Obj)
		{
			Obj.transform.rotation = Quaternion.identity;
		}
		void HandleCurrentClothesRecived (PickController Obj)
		{
		}
		void HandleCurrentClothesRemoved (PickController Obj)
		{
		}
		#endregion
		#region Stance
		void RefreshStance()
		{
			// The SITTING case needs a SittingArea that accepts a single object and has exactly
			// one child, this character. A container with any other tag leaves the stance
			// unchanged, and no container gives STANDING.
			Container parentContainer = null;
			if(transform.parent != null) {
				parentContainer = transform.parent.GetComponent<Container>();
			}

			if(parentContainer != null) {
				if (parentContainer.tagName == TagName.SittingArea && !parentContainer.AcceptMultipleObj &&  parentContainer.GetComponent<Transform>().childCount == 1) {
					ChangeStance(StanceTypes.SITTING);
				}
				else if(parentContainer.tagName == TagName.SleepingArea) {
					ChangeStance(StanceTypes.SLEEPING);
				}
			}
			else {
				ChangeStance(StanceTypes.STANDING);
			}
		}
		private void HandleOnMouseDragCollHit (Container HoveringOver)
		{
			// A childCount of 0 means the area is free. An occupied seat or bed falls through to
			// STANDING. In every case, a SpriteRenderer on the hovered container supplies the
			// sorting order and layer.
			if(HoveringOver.tagName == TagName.SittingArea && HoveringOver.GetComponent<Transform>().childCount == 0) {
				ChangeStance(StanceTypes.SITTING);
				if(HoveringOver.GetComponent<SpriteRenderer>() != null) {
					GetComponent<PickController>().SetSortingOrderTo(HoveringOver.GetComponent<SpriteRenderer>().sortingOrder, HoveringOver.GetComponent<SpriteRenderer>().sortingLayerName);
				}
			}
			else if(HoveringOver.tagName == TagName.SleepingArea && HoveringOver.GetComponent<Transform>().childCount == 0) {
				ChangeStance(StanceTypes.SLEEPING);
				if(HoveringOver.GetComponent<SpriteRenderer>() != null) {
					GetComponent<PickController>().SetSortingOrderTo(HoveringOver.GetComponent<SpriteRenderer>().sortingOrder, HoveringOver.GetComponent<SpriteRenderer>().sortingLayerName);
				}
			}
			else {
				ChangeStance(StanceTypes.STANDING);
				if(HoveringOver.GetComponent<SpriteRenderer>() != null) {
					GetComponent<PickController>().SetSortingOrderTo(HoveringOver.GetComponent<SpriteRenderer>().sortingOrder, HoveringOver.GetComponent<SpriteRenderer>().sortingLayerName);
				}
			}
		}
		private void HandleOnMouseDragNoCollHit ()
		{
			//Restore Rotation
			if(transform.rotation.eulerAngles.z != 0) {
				transform.rotation = Quaternion.identity;
			}
			ChangeStance(StanceTypes.STANDING);
		}
		//Change sprite and Anchor of Containers
		public void ChangeStance(StanceTypes ChangeTo)
		{
			// The early return keeps repeated hover events from resetting anchors, swapping
			// sprites or firing OnChangeState again.
			if(CurrentStance == ChangeTo) return;
			//Init Values
			CurrentStance = ChangeTo;
			Sprite NewSprite = null;

			//Components Default On
			LeftHand.container.gameObject.SetActive (true);
			RightHand.container.gameObject.SetActive (true);

			switch(ChangeTo)
			{
				case StanceTypes.STANDING:
					LeftHand.container.transform.localPosition = LeftHand.defaultPos;
					RightHand.container.transform.localPosition = RightHand.defaultPos;
					Feet.container.transform.localPosition = Feet.defaultPos;
					NewSprite = Standing;
					break;
				case StanceTypes.SITTING:
				// Babies keep their current hand and feet anchors when sitting, but still get the
				// sitting sprite and upright rotation.
				if(CharType != CharacterType.BABYBOY && CharType != CharacterType.BABAYGIRL) {
					LeftHand.container.transform.localPosition = new Vector3(LeftHand.sitOffset.x,LeftHand.sitOffset.y,LeftHand.container.transform.localPosition.z);
					RightHand.container.transform.localPosition = new Vector3(RightHand.sitOffset.x,RightHand.sitOffset.y,RightHand.container.transform.localPosition.z);
					Feet.container.transform.localPosition = new Vector3(Feet.sitOffset.x,Feet.sitOffset.y,Feet.container.transform.localPosition.z);
				}
					NewSprite = Sitting;
					transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
					break;
				case StanceTypes.SLEEPING:
					Feet.container.transform.localPosition = new Vector3(Feet.sleepOffset.x,Feet.sleepOffset.y,Feet.container.transform.localPosition.z);
					LeftHand.container.gameObject.SetActive(false);
					RightHand.container.gameObject.SetActive(false);
					NewSprite = Sleeping;
					// Sleeping lays the character flat by rotating it 90 degrees on z; STANDING
					// does not undo this, but the no-hit drag handler does.
					transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
					break;
			}
			pc.MainSprite.sprite = NewSprite;
			clothing.StanceChanged();
			//Events
			if(OnChangeState != null) {
				OnChangeState(ChangeTo);
			}
			// Runs after the sprite swap so the bounds match the new sprite.
			pc.RecalculateBounds();
		}
		
		#endregion
		#endregion

		void OnEnable ()
		{ 
			// Under a Container, a parent ContainerObjectsPosition supplies a slot for each
			// character type. Babies have no case and keep their position, and a container without
			// it places the character at its origin.
			if(GetComponentInParent<Container>() != null) {
				if(GetComponentInParent<ContainerObjectsPosition>() != null) {
					ContainerObjectsPosition co = GetComponentInParent<ContainerObjectsPosition>();
					switch (CharType) {
						case CharacterType.BOY:
						case CharacterType.GIRL:
							transform.localPosition = co.kidPosition;
							break;
						case CharacterType.TEENBOY:
						case CharacterType.TEENGIRL:
							transform.localPosition = co.teenPosition;
							break;
						case CharacterType.MOM:
							transform.localPosition = co.momPosition;
							break;
						case CharacterType.DAD:
							transform.localPosition = co.dadPosition;
							break;
					}
				}
				else {
					transform.localPosition = Vector3.zero;
				}
			}
		}
	}
}
