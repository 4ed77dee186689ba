/*
 * Keeps the character's hair collider disabled while this container holds something. Receiving an
 * object disables it, and removing or discarding one re-enables it, each after a 0.01 s delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MobileNative;
using DarkTonic;

namespace Zalmera
{
	public class HairHatRelation : MonoBehaviour 
	{
		private Container cont;
		private BoxCollider2D dissableCollider;
		
		private void Start ()
		{
			cont = GetComponent<Container> ();
			dissableCollider = GetComponentInParent<CharController> ().Hair.container.GetComponent<BoxCollider2D> ();

			// Start applies the initial state, because the events only report later changes.
			if (!cont.IsEmpty) 
			{
				dissableCollider.enabled = false;
			}

			cont.OnReceivedObject += HandleReceivedObject;
			cont.OnRemovedObject += HandleRemovedObject; 

			cont.OnDiscardObject += HandleRemovedObject;
		}

		private void HandleReceivedObject (PickController pc)
		{
			StartCoroutine (SetBoxCollider2D (false));
		}

		private void HandleRemovedObject (PickController pc)
		{
			StartCoroutine (SetBoxCollider2D (true));
		}

		IEnumerator SetBoxCollider2D (bool enable)
		{
			yield return new WaitForSeconds (.01f);
			dissableCollider.enabled = enable;
		}
	}
}
