using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Blocks taps on the listed buttons while a chosen gift flies to its place.
	/// </summary>
	public class DisableOnGiftReceive : MonoBehaviour
	{
		public List<PickController> buttons;

		public void DisableButtons ()
		{
			SetTappable(false);
			// GiftPlace.BringAnim moves the gift for about one second.
			Invoke("EnableButtons", 1f);
		}

		void EnableButtons ()
		{
			SetTappable(true);
		}

		void SetTappable (bool value)
		{
			foreach (PickController button in buttons)
			{
				button.BoxColliderObj.enabled = value;
			}
		}
	}
}
