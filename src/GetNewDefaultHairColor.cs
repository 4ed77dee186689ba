/*
 * When this item is accepted by a container tagged targetContainer, and it was flagged as
 * decolored, its child sprite takes the parent character's hair tint.
 */
using UnityEngine;
using DarkTonic;

namespace Zalmera
{
	public class GetNewDefaultHairColor : MonoBehaviour 
	{
		public TagName targetContainer;
		public bool wasDecolored;
		private PickController pc;
		
		private void Start ()
		{
			pc = GetComponent<PickController> ();
			
			pc.OnWasAccepted += HandleWasAccepted;
		}

		private void HandleWasAccepted(Container cont)
		{
			if (cont.tagName == targetContainer && wasDecolored) 
			{
				GetComponentInChildren<SpriteRenderer> ().color = GetComponentInParent<CharController> ().Hair.container.GetComponent<SpriteRenderer> ().color;
			}
		}

	}
}
