using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Blocks the listed buttons while a chosen gift flies to its place.
	/// </summary>
	public class DisableOnGiftReceive : MonoBehaviour
	{
		public List<Button> buttons;

		public void DisableButtons ()
		{
			SetInteractable(false);
			// GiftPlace.BringAnim moves the gift for about one second.
			Invoke("EnableButtons", 1f);
		}

		void EnableButtons ()
		{
			SetInteractable(true);
		}

		void SetInteractable (bool value)
		{
			foreach (Button button in buttons)
			{
				button.interactable = value;
			}
		}
	}
}
