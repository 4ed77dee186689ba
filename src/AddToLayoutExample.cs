/*
 * Fills a cross-promotion strip with one prefab item per downloaded game icon. On Start it
 * subscribes to the ParseController icon-download event and the scene-load event. If icons are
 * already downloaded, it builds the strip at once. Each build empties the games layout's item list
 * and destroys the old children, sorts icons and game ids together by descending game_id, sizes
 * the scroll area and container at 150 units per item, then instantiates one item per id. Entering
 * the main menu asks the ParseController to clear its data and fetch the cross-marketing objects
 * again.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	public class AddToLayoutExample : MonoBehaviour
	{
		public GameObject prefab;
		public Transform itemsContainer;
		public MenuLayoutScroll menuScroll;

		private float crosspromoDownloadedTime;

		private void Start ()
		{
			print (name);
			// Any exception while subscribing, for example if a singleton is unavailable, is
			// caught and only logged, so the strip simply stays empty.
			try {
				Singleton<ParseController>.instance.OnDownloadedIcons += HandleDownloadedIcons;
				EventsManager.Instance.OnLoadScene += HandleLoadScene;

				// Covers icons that finished downloading before this component subscribed to the
				// event.
				if (Singleton<ParseController>.instance.IconsDownloaded) {
					HandleDownloadedIcons (Singleton<ParseController>.instance.Icons, Singleton<ParseController>.instance.gamesIds);
				}
			} catch {
				print ("PARSE NOT WORKING!!!!!!");
			}
		}

		private void OnDestroy ()
		{
			// Exceptions while unsubscribing are deliberately ignored.
			try {
				Singleton<ParseController>.instance.OnDownloadedIcons -= HandleDownloadedIcons;
				EventsManager.Instance.OnLoadScene -= HandleLoadScene;
			} catch{
			}
		}

		private void DeleteCrossPromoObjects ()
		{
			MenuLayout LayoutGames = MenuCanvas.Instance.GetLayout (MenuLayout.LayoutType.GamesLayout);
			LayoutGames.layoutItems.Clear ();
			if (itemsContainer.childCount > 0) {
				// Destroy takes effect at the end of the frame, so the old children are still
				// under itemsContainer while HandleDownloadedIcons adds the new items in the same
				// call.
				foreach (Transform child in itemsContainer) {
					Destroy (child.gameObject);
				}
			}
		}

		private void HandleDownloadedIcons (List<Sprite> icons, List<games_id> gameIDs)
		{
			// Returns before clearing anything, so an empty download leaves the previous items in
			// place.
			if (icons.Count == 0 || gameIDs.Count == 0) {
				print ("#### AddToLayoutExample: 0 icons || 0 IDs");
				return;
			}

			DeleteCrossPromoObjects ();

			MenuLayout LayoutGames = MenuCanvas.Instance.GetLayout (MenuLayout.LayoutType.GamesLayout);

			games_id game_id_temp = null;
			Sprite sprite_temp;

			// The lists are copied into arrays so the sort below reorders only these copies, not
			// the caller's lists.
			games_id[] gameIDArray = new games_id[gameIDs.Count];
			for (int index = 0; index < gameIDs.Count; index++) {
				gameIDArray [index] = gameIDs [index];
			}

			Sprite[] iconArray = new Sprite[icons.Count];
			for (int index = 0; index < icons.Count; index++) {
				iconArray [index] = icons [index];
			}

			// A bubble sort by ascending game_id that swaps the icon at the same index, keeping
			// each icon paired with its id. icons must have at least as many entries as gameIDs,
			// or iconArray is indexed out of range.
			for (int write = 0; write < gameIDArray.Length; write++) {
				for (int sort = 0; sort < gameIDArray.Length - 1; sort++) {
					if (gameIDArray [sort].game_id > gameIDArray [sort + 1].game_id) {
						game_id_temp = gameIDArray [sort + 1];
						gameIDArray [sort + 1] = gameIDArray [sort];
						gameIDArray [sort] = game_id_temp;

						sprite_temp = iconArray [sort + 1];
						iconArray [sort + 1] = iconArray [sort];
						iconArray [sort] = sprite_temp;
					}
				}
			}

			// Reversing both arrays turns the order into descending. For example, ids 5, 2, 9 sort
			// to 2, 5, 9 and reverse to 9, 5, 2, with their icons following when both arrays have
			// the same length.
			System.Array.Reverse(gameIDArray);
			System.Array.Reverse(iconArray);

			int itemCount = gameIDArray.Length;

			// The width is 150 per item, so 4 items give a 600-wide scroll and a 600×170
			// container. Both are also moved back to the start horizontally.
			menuScroll.SetWidth (150 * itemCount);
			menuScroll.rect.anchoredPosition = new Vector2 (0, menuScroll.rect.anchoredPosition.y);
			itemsContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (150 * itemCount, 170);
			itemsContainer.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;

			for (int i = 0; i < itemCount; i++) {
				GameObject o;

				o = Instantiate (prefab) as GameObject;
				o.name = "game_id_" + gameIDArray [i].game_id;
				o.GetComponent<Image> ().sprite = iconArray [i];
				o.GetComponent<UIButtonIconCrossPromo> ().GameID = gameIDArray [i];
				// SetParent keeps the world transform by default, so the anchored position and
				// scale are reset afterwards to place the item inside the container.
				o.transform.SetParent (itemsContainer);
				o.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;
				o.transform.localScale = Vector3.one;
			}
		}

		private void HandleLoadScene (Scene.Type type)
		{
			// Only entering the main menu triggers a refetch.
			if (type == Scene.Type.MainMenu) {
				if (Singleton<ParseController>.instance != null) {
					Singleton<ParseController>.instance.ClearForReload ();
					Singleton<ParseController>.instance.GetCrossMarketingObjects ();
				}
			}
		}
	}
}
