/*
 * Switches this object's sprite renderer to the folded sprite when ChangeToFolded is called.
 */
using UnityEngine;

namespace Zalmera
{
	public class ShoeController : MonoBehaviour
	{
		public Sprite folded;

		public void ChangeToFolded ()
		{
			GetComponent<SpriteRenderer> ().sprite = folded;
		}
	}
}
