using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Adds the outline of each received item to the holder's polygon collider, so the holder can
	/// be picked by its parts.
	/// </summary>
	public class SetPolyColl : MonoBehaviour
	{
		private PolygonCollider2D poly;
		private int basePathCount;
		private List<PickController> items;

		/// <summary>
		/// Public so a fresh copy can be set up by hand. A later call keeps the paths added so far
		/// as part of the base.
		/// </summary>
		public void Start ()
		{
			poly = GetComponent<PolygonCollider2D>();
			basePathCount = poly.pathCount;
			items = new List<PickController>();
		}

		/// <summary>
		/// The same item received again (a re-skinned copy) replaces its own path.
		/// </summary>
		public void HandleReceivedObject (PickController pc)
		{
			if (!items.Contains(pc))
			{
				items.Add(pc);
			}
			PolygonCollider2D itemColl = pc.GetComponent<PolygonCollider2D>();
			Vector2[] points = itemColl.GetPath(0);
			for (int i = 0; i < points.Length; i++)
			{
				Vector2 local = transform.InverseTransformPoint(pc.transform.TransformPoint(points[i] + itemColl.offset));
				points[i] = local - poly.offset;
			}
			poly.pathCount = basePathCount + items.Count;
			poly.SetPath(basePathCount + items.IndexOf(pc), points);
		}
	}
}
