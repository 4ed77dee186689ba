using UnityEngine;
using System.Collections;

namespace Zalmera
{
	/// <summary>
	/// Saves and loads the unlocked item ids, hearts and stars, and starts the gift picker once the
	/// gift places have registered.
	/// </summary>
	public class SaveManager : MonoBehaviour
	{
		public static SaveManager Instance;

		private string KEY_UNLOCKED = "UNLOCKED_ITEMS";
		private string KEY_HEARTS = "HEARTS";
		private string KEY_STARS = "STARS";

		void Awake ()
		{
			Instance = this;
		}

		void Start ()
		{
			LoadGame();
			StartCoroutine(BeginGifts());
		}

		// Leaving the level (GameManager.Reset reloads it) stores what the game holds then.
		void OnDestroy ()
		{
			SaveGame();
		}

		void LoadGame ()
		{
			if (!PlayerPrefs.HasKey(KEY_HEARTS))
			{
				return;
			}
			string ids = PlayerPrefs.GetString(KEY_UNLOCKED);
			if (!string.IsNullOrEmpty(ids))
			{
				foreach (string id in ids.Split(','))
				{
					GameManager.Instance.UnlockedItemsID.Add(int.Parse(id));
				}
			}
			GameManager.Instance.HeartsCollected = PlayerPrefs.GetInt(KEY_HEARTS);
			GameManager.Instance.StarsColected = PlayerPrefs.GetInt(KEY_STARS);
		}

		IEnumerator BeginGifts ()
		{
			// Every GiftPlace adds itself to GameManager.Places in its Start, so Begin waits one frame.
			yield return null;
			BubbleManager.Instance.Begin();
		}

		public void SaveGame ()
		{
			PlayerPrefs.SetString(KEY_UNLOCKED, string.Join(",", GameManager.Instance.UnlockedItemsID));
			PlayerPrefs.SetInt(KEY_HEARTS, GameManager.Instance.HeartsCollected);
			PlayerPrefs.SetInt(KEY_STARS, GameManager.Instance.StarsColected);
		}
	}
}
