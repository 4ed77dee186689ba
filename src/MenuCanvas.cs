/*
 * Menu front end over the MenuLayout children: looks layouts up by kind, flips their hidden flag
 * for the menu buttons, and files items into or out of a layout. AddIfOverUI tests an item's
 * screen point against each visible layout's box and on a hit hands it to AddItemToLayout, which
 * either hides a character through its Visibiliti or reparents and deactivates the item.
 * RemoveFromLayout undoes the filing bookkeeping: the list entry, the entry button and the
 * visibility flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
	public class MenuCanvas : MonoBehaviour
	{
		public static MenuCanvas Instance;

		public Action StarsAmmountChanged;
		public Image StarsImage;

		void Awake ()
		{
			Instance = this;
		}

		public MenuLayout GetLayout (MenuLayout.LayoutType type)
		{
			// Inactive children count too; the first layout of the type wins, and null comes back
			// when none matches.
			foreach (MenuLayout layout in GetComponentsInChildren<MenuLayout> (true)) {
				if (layout.layoutType == type) {
					return layout;
				}
			}
			return null;
		}

		public bool IsAnyLayoutVisible ()
		{
			foreach (MenuLayout layout in GetComponentsInChildren<MenuLayout> (true)) {
				if (!layout.isHidden) {
					return true;
				}
			}
			return false;
		}

		// A character still carrying its Visibiliti is hidden through it: CharController.VisChanged
		// leaves the Visibiliti at the old place, saves the stance and calls back here. A filed
		// item is inactive under its layout.
		public void AddItemToLayout (GameObject item, MenuLayout.LayoutType type, bool animate, float offset)
		{
			Visibiliti visibility = VisibilityOf (item);
			if (visibility != null && visibility.transform.parent == item.transform) {
				visibility.Hide ();
				return;
			}
			if (visibility != null) {
				visibility.isVisible = false;
			}
			MenuLayout layout = GetLayout (type);
			item.transform.SetParent (layout.transform);
			item.transform.localPosition = new Vector3 (0, offset, 0);
			item.SetActive (false);
			layout.layoutItems.Add (item);
			// The player takes a filed character out again through its entry's button.
			if (visibility != null) {
				// The entry button takes the item's name, which is how RemoveFromLayout finds it
				// again.
				GameObject entry = new GameObject (item.name);
				entry.transform.SetParent (layout.transform, false);
				entry.AddComponent<Button> ().onClick.AddListener (visibility.Show);
			}
		}

		// The canvas is in screen space: a layout covers its RectTransform's box in pixels.
		public bool AddIfOverUI (GameObject item, MenuLayout.LayoutType type, float offset)
		{
			Vector2 point = Camera.main.WorldToScreenPoint (item.transform.position);
			// Only active layouts are listed here, and hidden ones are skipped below; a box
			// centred at (512, 48) sized 1024 by 96 takes a point at (900, 20), since local is
			// (388, -28) and 388 ≤ 512, 28 ≤ 48.
			foreach (MenuLayout layout in GetComponentsInChildren<MenuLayout> ()) {
				RectTransform rect = layout.GetComponent<RectTransform> ();
				Vector2 local = point - (Vector2)rect.position;
				if (!layout.isHidden && Mathf.Abs (local.x) <= rect.sizeDelta.x / 2 && Mathf.Abs (local.y) <= rect.sizeDelta.y / 2) {
					AddItemToLayout (item, type, true, offset);
					return true;
				}
			}
			return false;
		}

		public void RemoveFromLayout (GameObject item, MenuLayout.LayoutType type)
		{
			MenuLayout layout = GetLayout (type);
			layout.layoutItems.Remove (item);
			// The Button check spares the filed item itself, which shares the name and stays under
			// the layout; every matching entry button goes.
			foreach (Transform child in layout.transform) {
				if (child.name == item.name && child.GetComponent<Button> () != null) {
					Destroy (child.gameObject);
				}
			}
			Visibiliti visibility = VisibilityOf (item);
			if (visibility != null) {
				visibility.isVisible = true;
			}
		}

		public void PressedCharacters ()
		{
			Toggle (MenuLayout.LayoutType.CharactersLayout);
		}

		public void PressedGames ()
		{
			Toggle (MenuLayout.LayoutType.GamesLayout);
		}

		void Toggle (MenuLayout.LayoutType type)
		{
			MenuLayout layout = GetLayout (type);
			layout.isHidden = !layout.isHidden;
		}

		Visibiliti VisibilityOf (GameObject item)
		{
			CharController character = item.GetComponent<CharController> ();
			return character != null ? character.visibilityObject : null;
		}
	}
}
