/*
 * Holds PickController items as child objects of a 2D trigger object and places them. Start
 * registers the container with GameManager and can re-place existing children. Receive checks its
 * accept flags, reparents the item, applies sorting, snaps its position by the anchor flags
 * (optionally animated by the YMove coroutine), then notifies the item, raises OnReceivedObject
 * and plays a sound. Remove and Discard notify and raise their own callbacks, and Discard also
 * detaches the item and restores its physics. The lastPC field is shared by Receive, Discard,
 * YMove and DestroyRecivedObj to track the newest item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Zalmera
{
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(BoxCollider2D))]

	public class Container : MonoBehaviour
	{
	/// <summary>
	/// OnReceivedObject is raised at the end of Receive, OnRemovedObject by Remove, and
	/// OnDiscardObject by Discard only when the item is non-null.
	/// </summary>
	public Action<PickController> OnReceivedObject;
	public Action<PickController> OnRemovedObject;
	public Action<PickController> OnDiscardObject;

	public TagName tagName;


	

	public bool AcceptMultipleObj;
	public bool DoNotAcceptAnything;
	/// <summary>
	/// When set together with AcceptMultipleObj false, Receive discards the previous item and takes
	/// the new one instead of refusing it.
	/// </summary>
	public bool descardLastItem;
	public bool moveAnimation;
	public bool setZtoZero = true;
	public bool goToAnchorY;
	public bool goToAnchorX;
	public bool destroyObj;
	/// <summary>
	/// When true, Start calls RefreshObjPositon to place children that already sit under the
	/// container.
	/// </summary>
	public bool scanOnStart = true;
	public bool CalcFromBase;
	public bool setRotationtoZero;

	/// <summary>
	/// When nonzero, YMove first moves the item to a point this far above its target and then down
	/// onto it.
	/// </summary>
	public float insertFromAboveDistance;

	public Vector2 dropPoint;
	public AudioClip ClipOnAdd;
	public AudioClip ClipOnRemoved;
	public bool IgnoreBack;
	/// <summary>
	/// Only acts when AcceptMultipleObj is true, descardLastItem is false and the container has
	/// children; Receive then calls SelfDestroy on the first child PickController before taking the
	/// new item.
	/// </summary>
	public bool destroyLastItem;

	/// <summary>
	/// True only while a YMove coroutine is running.
	/// </summary>
	[HideInInspector]
		public bool isAnimating;

	/// <summary>
	/// Receive returns at once for any item in this list.
	/// </summary>
	public List<PickController> doNotAcceptThese;             

		float sitOffset;

		Collider2D _coll;
		/// <summary>
		/// Newest item. It is set by Receive and RefreshObjPositon and cleared by Remove, Discard
		/// and DestroyRecivedObj.
		/// </summary>
		PickController lastPC = null;

		/// <summary>
		/// Colliders that HideContent switched off, kept so the same ones can be switched back on.
		/// </summary>
		List<BoxCollider2D> BoxCol2DList;

		//Public values

		public bool          ContentHidden { get { return _contentHidden; } }

		/// <summary>
		/// Counts any child transform, not only children that carry a PickController.
		/// </summary>
		public bool         IsEmpty { get { return transform.childCount>0 ? false:true;}}				//True if the container has no children
		/// <summary>
		/// Uses the collider cached in Awake, so it must not be read before Awake runs.
		/// </summary>
		public bool         Disabled { get { return !_coll.enabled; } set { _coll.enabled = !value; } }	//Disable and Enable collider

		//FUNCTIONS//////////////////////////////////////////
		void Awake()
		{
			// Kinematic so the container is not moved by gravity or collisions.
			GetComponent<Rigidbody2D>().isKinematic = true;
			_coll = GetComponent<Collider2D>();
		}
            
		void Start()
		{
			GameManager.Instance.allContainers.Add(this);

			// Hat containers that belong to a character are also tracked in a second GameManager
			// list.
			if (tagName == TagName.CharHat && GetComponentInParent<CharController>() != null)
			{
				GameManager.Instance.allTopCharacterContainers.Add(this);
			}
			gameObject.layer = LayerMask.NameToLayer("L_INTERACT");
			if (scanOnStart == true) RefreshObjPositon();
		}

		void OnDestroy()
		{
			GameManager.Instance.allContainers.Remove(this);
		}

	void OnDrawGizmosSelected()
	{
		// Sets the layer as well whenever the object is selected in the editor.
		gameObject.layer = LayerMask.NameToLayer("L_INTERACT");
	}

	//This function goes through all childs of the container and sets their position and PickController Instance to the last PickController in the chain
	void RefreshObjPositon()
	{
            //Set childs to the center of container

            foreach (Transform child in transform)
            {
                Vector3 newPos = child.localPosition;

                float yPos=0;
                // The base point is negated, so a PolyCollBasePoint of 0.5 gives y = -0.5. This
                // value is used only when goToAnchorY is set.
                if (CalcFromBase == true) yPos = -child.GetComponent<PickController>().PolyCollBasePoint;
                
                // Checks every descendant of the container, not only this child. If any descendant
                // has OnDoll, the position flags are skipped for all children, while rotation is
                // still reset.
                if (GetComponentInChildren<OnDoll>() == null)		//If this is not a doll container
                {
                    if (goToAnchorX == true)
                    {
                        newPos = new Vector3(0, newPos.y, newPos.z);
                    }

                    if (goToAnchorY == true)
                    {
                        newPos = new Vector3(newPos.x, yPos, newPos.z);
                    }

                    if (setZtoZero == true) newPos = new Vector3(newPos.x, newPos.y, 0);

                }

                if (setRotationtoZero == true)
                {
                    child.localRotation = Quaternion.Euler(0, 0, 0);
                }

                child.localPosition = newPos;

                // After the loop, this holds the last child's PickController, or null if that
                // child has none.
                lastPC = child.GetComponent<PickController>();
            }

            // Sorting is applied to every child PickController. The OverriderSortOrder block runs
            // afterwards, so it wins when both components exist.
            if (GetComponent<SpriteRenderer>() != null)
		{
			    foreach (Transform child in transform)
				{
					if (null != child.GetComponent<PickController>())
					child.GetComponent<PickController>().SetSortingOrderTo(GetComponent<SpriteRenderer>().sortingOrder,
                                                                           GetComponent<SpriteRenderer>().sortingLayerName);
			    }
		    }	

            if (GetComponent<OverriderSortOrder>() != null)
            {
                foreach (Transform child in transform)
                {
                    if (null != child.GetComponent<PickController>())
                    {
                        child.GetComponent<PickController>().SetSortingOrderTo(GetComponent<OverriderSortOrder>().sortingOrder,
                                                                                GetComponent<OverriderSortOrder>().sortingLayerName.ToString());
                    }
                }
            }

        }

	public void Receive(PickController pc)
	{
            // A single-item container that already holds something refuses new items unless it is
            // set to discard the old one.
            if (descardLastItem == false && IsEmpty == false && AcceptMultipleObj == false) return;
            if (DoNotAcceptAnything == true) return;

            if (doNotAcceptThese.Contains(pc) == true)
            {
                return;
            }
                
            if (destroyLastItem == true && descardLastItem == false && AcceptMultipleObj == true && this.transform.childCount > 0)
            {
                if (GetComponentInChildren<PickController>() != null)
                {
                    GetComponentInChildren<PickController>().SelfDestroy();
                }
            }

            // Runs before lastPC is overwritten; Discard ignores a null lastPC.
            if (descardLastItem == true && AcceptMultipleObj == false)
            {
                Discard(lastPC);
            }

            lastPC = pc;

            // Parenting comes first, so the localPosition read below is relative to the container.
            pc.transform.SetParent(transform);
            pc.RigidbodyObj.isKinematic = true;
            if (GetComponent<SpriteRenderer>() != null)
            {
                pc.SetSortingOrderTo(GetComponent<SpriteRenderer>().sortingOrder, GetComponent<SpriteRenderer>().sortingLayerName);
            }
            if (GetComponent<OverriderSortOrder>() != null)
            {
                pc.SetSortingOrderTo(GetComponent<OverriderSortOrder>().sortingOrder, GetComponent<OverriderSortOrder>().sortingLayerName.ToString());
            }

            // Uses the same snapping as RefreshObjPositon, but without the OnDoll check.
            Vector3 newPos = pc.transform.localPosition;
            float yPos = 0;
            if (CalcFromBase == true) yPos = -pc.GetComponent<PickController>().PolyCollBasePoint;

            if (goToAnchorX == true)
            {
                newPos = new Vector3(0, newPos.y, newPos.z);
            }

            if (goToAnchorY == true)
            {
                newPos = new Vector3(newPos.x, yPos, newPos.z);
            }

            if (setZtoZero == true)
            {
                newPos = new Vector3(newPos.x, newPos.y, 0);
            }

            if (setRotationtoZero == true)
            {
                pc.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            // Hat and right-hand containers add the item's own offsets. For example, with
            // goToAnchorY set, yPos 0 and HoldingOffsetY 0.2, the item ends at y = 0.2.
            if (tagName == TagName.CharHat || tagName == TagName.CharHandR)
            {
                //Change offset from inspector by changing value in PickController
                newPos.y += pc.HoldingOffsetY;
                newPos.x += pc.HoldingOffsetX;
            }

            // When animated, any destroyObj destruction is left to the end of YMove.
            if (moveAnimation == true)
            {
                StartCoroutine(YMove(pc.transform, newPos));
            }
            else
            {
                pc.transform.localPosition = newPos;
            }

            pc.TriggerWasAccepted(this);

            if (OnReceivedObject != null) OnReceivedObject(pc);

            if (ClipOnAdd != null) SoundManager.Instance.Play(SoundManager.SoundType.Effect, ClipOnAdd.name);

            if (destroyObj == true)
            {
                // Without animation, the item is destroyed right after the callbacks and sound.
                if (moveAnimation == false) DestroyRecivedObj();
            }
        }

        /// <summary>
        /// Does not unparent the item or change its physics; it only clears lastPC, notifies the
        /// item and raises the callback.
        /// </summary>
        public void Remove(PickController pc)
		{
			lastPC = null;
			pc.TriggerWasRemoved(this);

			if (OnRemovedObject != null) OnRemovedObject(pc);


			if (ClipOnRemoved != null) SoundManager.Instance.Play(SoundManager.SoundType.Effect, ClipOnRemoved.name);
		}

		public void Discard(PickController pc)
		{
			if (pc!=null)
			{
				pc.TriggerWasDiscarded(this);

				//Fold shoes if a shoe is removed from the container
				if (tagName == TagName.CharFeet && GetComponentInChildren<ShoeController>())
				{
					GetComponentInChildren<ShoeController>().ChangeToFolded();
				}

				// Detaches the item and turns its physics and box collider back on.
				pc.transform.parent = null;
				pc.RigidbodyObj.isKinematic=false;
				pc.BoxColliderObj.enabled = true;

				lastPC = null;

				if (OnDiscardObject!=null) OnDiscardObject(pc);
			}
		}

    /// <summary>
    /// Each phase adds 0.1 to the interpolation factor per frame, so a phase takes about ten
    /// frames. The item's box collider stays off during the move.
    /// </summary>
    IEnumerator YMove(Transform obj, Vector3 to)
    {
        isAnimating = true;
        BoxCollider2D objBoxColl = obj.GetComponent<BoxCollider2D>();
        objBoxColl.enabled = false;

        Vector3 from = obj.localPosition;

        float counter = 0f;
        float speed = .1f;

			//Move item upward
			if (insertFromAboveDistance!=0)
			{
				while (counter < 1)
				{
					counter += speed;
					// First phase aims at the target raised by insertFromAboveDistance.
					obj.localPosition = Vector3.Lerp(from, new Vector3(to.x, to.y+insertFromAboveDistance, to.z), counter);
					yield return null;
				}

				// Resets the factor and starts the second phase from wherever the first one ended.
				counter=0;

				from = obj.localPosition;
			}

			while (counter < 1)
			{
				counter += speed;
				// Vector2.Lerp drops z, so the next line restores the target z.
				obj.localPosition = Vector2.Lerp(from, to, counter);
				obj.localPosition = new Vector3(obj.localPosition.x, obj.localPosition.y, to.z);
				yield return null;
			}
				
			//You cant use an outfit that wasnt inside the OnDoll
			if (tagName != TagName.CharOutfit) {
				objBoxColl.enabled = true;
			} 

        if (destroyObj == true)
        {
            // Points lastPC back at the animated object, so DestroyRecivedObj destroys this item
            // rather than whatever lastPC refers to now.
            lastPC = obj.GetComponent<PickController>();
            DestroyRecivedObj();
        }

        if (GetComponent<SpriteRenderer>() != null)
        {
            obj.GetComponent<PickController>().SetSortingOrderTo(GetComponent<SpriteRenderer>().sortingOrder, GetComponent<SpriteRenderer>().sortingLayerName);
        }

        isAnimating = false;
    }

    /// <summary>
    /// Requires lastPC to be non-null. It calls SelfDestroy on every PickController found under
    /// lastPC, then on lastPC itself.
    /// </summary>
    private void DestroyRecivedObj()
    {
		PickController[] pcList = lastPC.GetComponentsInChildren<PickController>();
		foreach(PickController p in pcList)
		{
			p.SelfDestroy();
		}
        
        lastPC.SelfDestroy();
        lastPC = null;
    }

	private bool _contentHidden=false;
		/// <summary>
		/// Hiding records only the child colliders that are enabled at that moment, so colliders
		/// that were already off stay off after unhiding. Hiding twice in a row replaces the list
		/// with one holding no child colliders, and the container's own BoxCollider2D is always
		/// switched back on when unhiding.
		/// </summary>
		public void HideContent(bool hide)
		{
			if (hide == true)
			{
				BoxCol2DList = new List<BoxCollider2D>();

				foreach (BoxCollider2D coll in GetComponentsInChildren<BoxCollider2D>())
				{
					if (coll.enabled == true)
					{
						BoxCol2DList.Add(coll);
						coll.enabled = false;
					}
				}

				GetComponent<BoxCollider2D>().enabled = false;

				_contentHidden = true;
			}
			else
			{
				if (BoxCol2DList != null)
				{
					foreach (BoxCollider2D coll in BoxCol2DList)
					{
						coll.enabled = true;
					}
				}

				GetComponent<BoxCollider2D>().enabled = true;

				_contentHidden = false;
			}


		}
	}
}
