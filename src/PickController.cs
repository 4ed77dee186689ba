using UnityEngine;
using System;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// The drag-and-drop item: InputManager presses, drags and releases it. On release over a
	/// target container it is received there; otherwise it falls and lands.
	/// </summary>
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(BoxCollider2D))]
	public class PickController : MonoBehaviour
	{
		public Action OnMouseDown;
		public Action OnMouseUp;
		public Action OnMouseDrag;
		public Action<Container> OnMouseDragCollHit;
		public Action OnMouseDragNoCollHit;
		public Action<Container> OnWasAccepted;
		public Action<Container> OnWasRemoved;
		public Action<Container> OnWasDiscarded;
		public Action<Collision2D> OnHitGround;
		public Action<Collider2D> OnGround;
		public Action OnSelfDestroy;

		public List<TagName> targetContainers = new List<TagName>();
		public bool disableMove;
		public bool onFreezeLayer;
		public float HoldingOffsetX;
		public float HoldingOffsetY;
		public AudioClip DropSound;

		[HideInInspector] public float PolyCollBasePoint;
		[HideInInspector] public Vector4 spritesBound;

		public SpriteRenderer MainSprite { get { SpriteRenderer r = GetComponent<SpriteRenderer>(); return r != null ? r : GetComponentInChildren<SpriteRenderer>(true); } }
		public PolygonCollider2D PolyColliderObj { get { return GetComponent<PolygonCollider2D>(); } }
		public Rigidbody2D RigidbodyObj { get { return GetComponent<Rigidbody2D>(); } }
		public BoxCollider2D BoxColliderObj { get { return GetComponent<BoxCollider2D>(); } }

		int defaultOrder;
		string defaultLayer = "Default";
		Vector3 grabOffset;
		bool dragging;
		Container overContainer;

		void Awake ()
		{
			gameObject.layer = LayerMask.NameToLayer("L_PICK");
			RigidbodyObj.isKinematic = true;
			if (MainSprite != null)
			{
				defaultOrder = MainSprite.sortingOrder;
				defaultLayer = MainSprite.sortingLayerName;
			}
			RecalculateBounds();
		}

		public bool DoeasTargetContainersContainThis (TagName tagName)
		{
			return targetContainers.Contains(tagName);
		}

		/// <summary>
		/// Pressed: a held item is taken out of its container and drawn on the drag layer.
		/// A disableMove item only reports the press, as does one that its container's removal
		/// blocks (a card in a reader).
		/// </summary>
		public void MouseDown ()
		{
			Container container = !disableMove && transform.parent != null ? transform.parent.GetComponent<Container>() : null;
			if (container != null) container.Remove(this);
			dragging = !disableMove;
			if (dragging)
			{
				transform.parent = null;
				RigidbodyObj.isKinematic = true;
				RigidbodyObj.velocity = Vector2.zero;
				onFreezeLayer = false;
				grabOffset = transform.position - InputManager.Instance.GetMousePosition;
				grabOffset.z = 0;
				SetSortingOrderTo(defaultOrder, "S_DRAG");
			}
			if (OnMouseDown != null) OnMouseDown();
		}

		public void MouseDrag ()
		{
			if (dragging && !disableMove)
			{
				Vector3 pos = InputManager.Instance.GetMousePosition + grabOffset;
				transform.position = new Vector3(pos.x, pos.y, transform.position.z);
			}
			if (OnMouseDrag != null) OnMouseDrag();
			if (!dragging) return;
			overContainer = ContainerUnderPointer(false);
			if (overContainer != null) { if (OnMouseDragCollHit != null) OnMouseDragCollHit(overContainer); }
			else if (OnMouseDragNoCollHit != null) OnMouseDragNoCollHit();
		}

		/// <summary>
		/// Released: received by the target container under the pointer, or let fall.
		/// </summary>
		public void MouseUp ()
		{
			if (dragging)
			{
				dragging = false;
				// Let go it falls; a container that takes it makes it kinematic again.
				RigidbodyObj.isKinematic = false;
				Container container = ContainerUnderPointer(true);
				if (container != null) container.Receive(this);
			}
			if (OnMouseUp != null) OnMouseUp();
		}

		/// <summary>
		/// The container under the pointer, not inside this item: one whose tag is a target first;
		/// with targetsOnly false (hovering) any other one after that.
		/// </summary>
		Container ContainerUnderPointer (bool targetsOnly)
		{
			Container other = null;
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(InputManager.Instance.GetMousePosition, Vector2.down, 0f, LayerMask.GetMask("L_INTERACT")))
			{
				Container c = hit.collider.GetComponent<Container>();
				if (c == null || c.transform.IsChildOf(transform)) continue;
				if (targetContainers.Contains(c.tagName)) return c;
				if (other == null) other = c;
			}
			return targetsOnly ? null : other;
		}

		void OnCollisionEnter2D (Collision2D collision)
		{
			if (collision.otherCollider == null || collision.otherCollider.attachedRigidbody != RigidbodyObj) return;
			if (!onFreezeLayer) SetSpritesSortingOrders();
			if (OnHitGround != null) OnHitGround(collision);
			if (OnGround != null) OnGround(collision.collider);
		}

		public void SelfDestroy ()
		{
			if (OnSelfDestroy != null) OnSelfDestroy();
			Destroy(gameObject);
		}

		/// <summary>
		/// Puts the main sprite at order on layer; every other renderer keeps its distance to it.
		/// </summary>
		public void SetSortingOrderTo (int order, string sortingLayerName)
		{
			SpriteRenderer main = MainSprite;
			int baseOrder = main != null ? main.sortingOrder : 0;
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			{
				r.sortingOrder = order + r.sortingOrder - baseOrder;
				r.sortingLayerName = sortingLayerName;
			}
		}

		public void SetSpritesSortingOrders ()
		{
			SetSortingOrderTo(defaultOrder, defaultLayer);
		}

		public void RecalculateBounds ()
		{
			spritesBound = CalculateSpritesBound();
			PolygonCollider2D poly = PolyColliderObj;
			if (poly != null && poly.points.Length > 0)
			{
				float min = float.MaxValue;
				foreach (Vector2 p in poly.points) min = Mathf.Min(min, p.y);
				PolyCollBasePoint = (min + poly.offset.y) * transform.localScale.y;
			}
		}

		/// <summary>
		/// Extents of the sprites around the pivot: x right and y left edge as x offsets (y is negative), z down, w up.
		/// </summary>
		public Vector4 CalculateSpritesBound ()
		{
			Vector3 p = transform.position;
			Vector4 b = Vector4.zero;
			foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>())
			{
				if (r.sprite == null) continue;
				Bounds rb = r.bounds;
				b = new Vector4(Mathf.Max(b.x, rb.max.x - p.x), Mathf.Min(b.y, rb.min.x - p.x), Mathf.Max(b.z, p.y - rb.min.y), Mathf.Max(b.w, rb.max.y - p.y));
			}
			return b;
		}

		public void TriggerWasAccepted (Container container)
		{
			onFreezeLayer = true;
			if (OnWasAccepted != null) OnWasAccepted(container);
		}

		public void TriggerWasRemoved (Container container)
		{
			if (OnWasRemoved != null) OnWasRemoved(container);
		}

		public void TriggerWasDiscarded (Container container)
		{
			if (OnWasDiscarded != null) OnWasDiscarded(container);
		}
	}
}
