using System;
using UnityEngine;

namespace Zalmera
{
	// Holds a filed character's old place. isVisible is kept by MenuCanvas.
	public class Visibiliti : MonoBehaviour
	{
		public Action<bool> OnVisibility;
		public bool isVisible = true;

		// UI button of the character's entry in the characters layout.
		public void Show ()
		{
			if (OnVisibility != null) {
				OnVisibility (true);
			}
		}

		public void Hide ()
		{
			if (OnVisibility != null) {
				OnVisibility (false);
			}
		}
	}
}
