/*
 * Data for one menu layout: its kind, hidden flag (initially true) and filed items.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	public class MenuLayout : MonoBehaviour
	{
		public enum LayoutType
		{
			CharactersLayout,
			GamesLayout
		}

		public LayoutType layoutType;
		public bool isHidden = true;
		public List<GameObject> layoutItems = new List<GameObject> ();
	}
}
