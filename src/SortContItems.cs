/*
 * Keeps the container's items ordered by descending world x and assigns sorting orders 1 to n. The
 * items start from child PickControllers and are updated through the Container's receive, remove
 * and discard events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Zalmera
{
	public class SortContItems : MonoBehaviour 
	{
		public List<PickController> items;

		private PickController pc;
		private Container cont;

		void Start () 
		{
			Init ();
			cont = GetComponent<Container> ();
			cont.OnReceivedObject += HandleReceivedObject;
			cont.OnRemovedObject += HandleRemovedObject;
			cont.OnDiscardObject += HandleRemovedObject;

		}

		private void Init ()
		{
			foreach (PickController pc in GetComponentsInChildren<PickController> ())
			{
				items.Add (pc);
			}
			SortItems ();
		}

		private void HandleReceivedObject (PickController pc)
		{
			items.Add (pc);
			SortItems ();
		}

		private void HandleRemovedObject (PickController pc)
		{
			items.Remove (pc);
			SortItems ();
		}

		private void SortItems ()
		{
			// For items at x 3, -1 and 2, the order is 3, 2, -1, giving sorting orders 1, 2 and 3.
			// The leftmost item gets the highest order.
			items = items.OrderBy (item => -item.transform.position.x).ToList ();
			int i = 0;
			foreach (PickController item in items)
				item.SetSortingOrderTo (++i, "Default");
		}
	}
}
