using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Gives the item the scale set for the tag of the container that accepts it.
	/// </summary>
	public class ScaleAcceptedObject : MonoBehaviour
	{
		[System.Serializable]
		public class Settings
		{
			public TagName tagname;
			public Vector3 scale;
		}
		public List<Settings> containers;

		void Start ()
		{
			GetComponent<PickController>().OnWasAccepted += HandleAcceptedObject;
		}

		/// <summary>
		/// The first matching tag wins; with no match the scale is left as it is.
		/// </summary>
		public void HandleAcceptedObject (Container container)
		{
			foreach (Settings s in containers)
			{
				if (s.tagname == container.tagName)
				{
					transform.localScale = s.scale;
					return;
				}
			}
		}
	}
}
