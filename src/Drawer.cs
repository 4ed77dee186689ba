/*
 * Toggles a drawer on each PickController mouse-down. Each click plays a sound, slides this object
 * down or up by a fixed amount, and swaps which of the open and closed objects is active.
 */
using UnityEngine;
using MobileNative;
using DarkTonic;

namespace Zalmera
{
	public class Drawer : MonoBehaviour 
	{
		public GameObject open, closed;
		public bool openDrawer = true;
		public AudioClip openSound;
		public AudioClip closeSound;
		private PickController pc;

		Vector3 moveDistance;

		private void Start ()
		{
			// The slide amount is the straight-line distance to the open object, applied only on
			// y. For example, an offset of (3,4) gives a 5-unit drop.
			moveDistance = new Vector3 (0, Vector3.Distance (transform.position, open.transform.position), 0);

			pc = GetComponent<PickController> ();
			
			pc.OnMouseDown += HandleMouseDown;
		}

		private void HandleMouseDown()
		{
			if (openDrawer) 
			{
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, openSound.name);

				transform.position -= moveDistance;
				open.SetActive (true);
				closed.SetActive (false);
			} 
			else 
			{
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, closeSound.name);

				transform.position += moveDistance;
				open.SetActive (false);
				closed.SetActive (true);
			}

			// Flipping the flag after every click keeps moves paired: each down is followed by an
			// equal up.
			openDrawer = !openDrawer;
		}
	}
}
