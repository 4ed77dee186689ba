/*
 * Switches between two child visual states on PickController events. Mouse down shows
 * nonGroundState and subscribes to OnGround. Touching ground shows groundState and unsubscribes,
 * so it reacts once per pickup. Acceptance by a container whose tagName is in groundTagnames also
 * shows groundState. Each state child must carry a BoxCollider2D and a PolygonCollider2D, whose
 * shapes Set copies onto this object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	public class SpriteManager : MonoBehaviour 
	{
		public Transform nonGroundState;
		public Transform groundState;
		public List<TagName> groundTagnames;

		private BoxCollider2D boxCollider;
		private PolygonCollider2D polygonCollider;
		private PickController pc;

		void Start () 
		{
			boxCollider = GetComponent<BoxCollider2D>();
			polygonCollider = GetComponent<PolygonCollider2D>();

			pc = GetComponent<PickController> ();
			pc.OnGround += HandleGround;
			pc.OnMouseDown += HandleMouseDown;
			pc.OnWasAccepted += HandleAcceptedObject;
		}

		private void HandleHitGround (Collision2D collision)
		{
			StopAllCoroutines ();
			groundState.gameObject.SetActive (true);
			nonGroundState.gameObject.SetActive (false);
			Set (groundState);
		}

		private void HandleGround (Collider2D collider)
		{
				CancelInvoke();
				groundState.gameObject.SetActive (true);
				nonGroundState.gameObject.SetActive (false);
				Set (groundState);
				pc.OnGround -= HandleGround;
		}

		
		
		private void HandleMouseDown ()
		{
			// This subscription pairs with the unsubscribe in HandleGround.
			pc.OnGround += HandleGround;
			SetOnGroundState ();
		}

		private void SetOnGroundState ()
		{
			groundState.gameObject.SetActive (false);
			nonGroundState.gameObject.SetActive (true);
			Set (nonGroundState);
			pc.RecalculateBounds();
		}

		private void SetNonGroundState ()
		{
			groundState.gameObject.SetActive (true);
			nonGroundState.gameObject.SetActive (false);
			Set (groundState);
			pc.RecalculateBounds();
		}

		private void HandleMouseDrag ()
		{
			pc.OnMouseDrag -= HandleMouseDrag;
			CancelInvoke ();
			SetOnGroundState ();
		}

		private void Set (Transform state)
		{
			// The shift reads the old polygon offset before it is overwritten, so the order
			// matters. With old offset 0.5 and new offset 0.2, the object moves up 0.3, keeping
			// the polygon's world height unchanged when unscaled and unrotated.
			transform.position += new Vector3 (0, polygonCollider.offset.y - state.GetComponent<PolygonCollider2D> ().offset.y);
			boxCollider.offset = state.GetComponent<BoxCollider2D> ().offset;
			boxCollider.size = state.GetComponent<BoxCollider2D> ().size;
			polygonCollider.offset = state.GetComponent<PolygonCollider2D> ().offset;
		}

		private void HandleAcceptedObject (Container cont)
		{
			if (groundTagnames.Contains (cont.tagName))
				SetNonGroundState ();
		}
	}
}
