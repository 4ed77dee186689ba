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
		// World-space area the open layout covers on screen.
		public Rect area;
		public List<GameObject> layoutItems = new List<GameObject> ();
	}
}
