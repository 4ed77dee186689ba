/*
 * Keeps a lock flag and its starting value: Start records it and registers with GameManager, and
 * ResetToDefault restores it.
 */
using UnityEngine;

namespace Zalmera
{
	public class MenuLockItem : MonoBehaviour
	{
		public bool locked;
		bool defaultLocked;

		public bool IsLocked { get { return locked; } }

		void Start ()
		{
			defaultLocked = locked;
			GameManager.Instance.AddLockItem (this);
		}

		public void ResetToDefault ()
		{
			locked = defaultLocked;
		}
	}
}
