using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// A part received by this container is locked in: its own colliders go off and it cannot move,
	/// so it is no longer picked on its own.
	/// </summary>
	public class DisableReceivedObject : MonoBehaviour
	{
		void Start ()
		{
			GetComponent<Container>().OnReceivedObject += HandleReceivedObject;
		}

		public void HandleReceivedObject (PickController pc)
		{
			pc.disableMove = true;
			foreach (Collider2D coll in pc.GetComponents<Collider2D>())
			{
				coll.enabled = false;
			}
		}
	}
}
