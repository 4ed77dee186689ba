using UnityEngine;

namespace Zalmera
{
	public static class Help
	{
		public enum Fill
		{
			Default
		}

		// Fills the reference from the object's own component when it is still null.
		public static void FillComponent<T> (GameObject gameObject, ref T component, Fill fill) where T : Component
		{
			if (component == null) {
				component = gameObject.GetComponent<T> ();
			}
		}
	}
}
