/*
 * Switches a poster between a folded look while carried and a hanging look over a poster stand.
 * Each switch swaps the active child objects, the scale and the collider size. PickController
 * events drive every change. sameCont stops the unfold from repeating while a drag stays over the
 * same stand.
 */
using UnityEngine;

/// <summary>
/// The Poster for poster stand in the Studio
/// </summary>
using Zalmera;

namespace Zalmera
{
	public class Poster : MonoBehaviour {
		//FolderState - open / Close
		public GameObject HangingState;
		public GameObject FoldedState;

		private PickController pc;
		private Vector2 HangingBoxColSize;
		private Vector2 FoldedBoxColSize;
		private bool sameCont;

		public AudioClip openSound;

		void Start()
		{	
			HangingBoxColSize = GetComponent<BoxCollider2D>().size;
			// The folded collider keeps the width and takes a fifth of the height, so 2×5 becomes
			// 2×1.
			FoldedBoxColSize = new Vector2(HangingBoxColSize.x, HangingBoxColSize.y /5);

			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;

			pc.OnMouseDragNoCollHit += HandleMouseNoCollHit;
			pc.OnMouseDragCollHit += HandleCollHit;
			pc.OnWasDiscarded += HandleWasDiscarded;
			pc.OnWasAccepted += HandleWasAccepted;

			pc.OnSelfDestroy += HandleSelfDestroy;
		}

		public void HandleMouseDown()
		{   
			// Clears the tilt the poster got when it was printed. The handler then unsubscribes,
			// so this runs only once until a PosterShelf accepts the poster again.
			transform.localRotation = Quaternion.Euler(0,0,0);
			HandleMouseNoCollHit();
			pc.OnMouseDown -= HandleMouseDown;
		}

		void HandleMouseNoCollHit()
		{	
			sameCont = false;
			this.transform.localScale = Vector3.one;
			this.GetComponent<BoxCollider2D>().size = FoldedBoxColSize;
			this.HangingState.SetActive(false);
			this.FoldedState.SetActive(true);
		}
		
		void HandleCollHit(Container cont)
		{	
			if(cont.tagName == TagName.Poster)
			{
				// Only the first hit after entering a stand plays the sound and unfolds the
				// poster. Moving over another container, or over none, clears sameCont.
				if(!sameCont)
				{  sameCont = true;
					if(null != openSound)
						SoundManager.Instance.Play(SoundManager.SoundType.Effect, openSound.name, 1f, false, false, true, 0f, null, false);
					this.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
					this.GetComponent<BoxCollider2D>().size = HangingBoxColSize;
				this.HangingState.SetActive(true);
				this.FoldedState.SetActive(false);
				}
			} else {
				sameCont = false;
			}
		}
		
		void HandleWasDiscarded(Container cont)
		{
			if(cont.tagName == TagName.Poster)
			{
			this.transform.localScale = Vector3.one;
			this.GetComponent<BoxCollider2D>().size = FoldedBoxColSize;
			this.HangingState.SetActive(false);
			this.FoldedState.SetActive(true);
			}
		}
		void HandleWasAccepted(Container cont)
		{

			if(cont.tagName == TagName.PosterShelf)
			{
				sameCont = false;
				pc.OnMouseDown += HandleMouseDown;
			}
			
		}

		private void HandleSelfDestroy()
		{
			// Asks Unity to free assets that nothing references any more.
			Resources.UnloadUnusedAssets();
		}
	}
}
