using UnityEngine;

/// <summary>
/// Receive only one Objekt! If an new Objekt will be received /placed the old Objekt will be destroyed.
/// </summary>

using Zalmera;

namespace Zalmera
{
	public class SwitchObject : MonoBehaviour
	{
		private Container cont;

		private void Start()
		{
			cont = GetComponent<Container>();
			cont.OnReceivedObject += HandleReceivedObject;
		}

		/// <summary>
		/// GetComponentInChildren returns the first match in hierarchy order, so child order
		/// decides which object is destroyed.
		/// </summary>
		private void HandleReceivedObject(PickController pc)
		{
			// If container is not empty, destroy the unpicked Objekt
			if ( cont.transform.childCount > 1 ) {
				GetComponentInChildren<PickController>().SelfDestroy();
			}
		}
	}
}
