/*
 * Holds game-wide state as a singleton: heart and star counters that drive the gift bar and menu
 * star feedback, lists that other objects register into, and first-launch and reset flags kept in
 * PlayerPrefs. Awake creates the run-time lists. Start schedules heart spawning, statically
 * batches sprites, starts the music and subscribes to scene loads. HandleLoadScene keeps the music
 * playing only in the main menu. Reset clears this state, marks a reset in PlayerPrefs and reloads
 * the level; the next Start plays a sound and removes the mark.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zalmera;
using UnityEngine.UI;

namespace Zalmera
{
	public class GameManager : MonoBehaviour 
	{
		public static GameManager Instance;

		public AudioClip audioStartMusic;
		public AudioController soundAC { get; set; }

		/// <summary>
		/// Assigning new lists here drops anything set in the Inspector for allContainers and
		/// allObjectSpawners, so they are filled only at run time.
		/// </summary>
		void Awake()	{
			Instance = this;
			UnlockedItemsID = new List<int> ();
			allContainers = new List<Container> ();
			allObjectSpawners = new List<ObjectSpawner> ();

			// Disable multitouch.
			Input.multiTouchEnabled = false;
		}

		public List<GiftPlace> Places = new List<GiftPlace>();
		public List<ButtonGoToScene> buttons = new List<ButtonGoToScene>();
		public List<ItemSupport> supports = new List<ItemSupport>();
		public List<CharController> allCharacters = new List<CharController>();
		public List<Container> allContainers;
		public List<Container> allTopCharacterContainers = new List<Container>();
		public List<ObjectSpawner> allObjectSpawners;
		public List<HeartItem> heartsList;
		public List<MenuLockItem> lockedItems;
		public GameObject CCcount;
		private int heartsCollected = 0;
		private int starsCollected = 0;
		private int __IAPCollected = 0;
		private int currentDay;
		private int lastDay  = 0;
		private int lastRecv = 0;

		/// <summary>
		/// A count of 7 or more animates the gift bar, for example 7 or 8. Every assignment shows
		/// and refreshes the bar, including the 0 set by Reset.
		/// </summary>
		public int HeartsCollected { 
			get { return heartsCollected; } 
			set {
				heartsCollected = value;
				if (heartsCollected >= 7) {
					Giftbar.Instance.Animate();
				}
				Giftbar.Instance.Show();
				Giftbar.Instance.UpdateHearts();
			}
		}
	
		/// <summary>
		/// StarGain plays on every assignment, even an unchanged value. The sound plays only
		/// outside the main menu and only when the value rises, so 3 to 4 plays it and 4 to 3 is
		/// silent.
		/// </summary>
		public int StarsColected
		{
			get { return starsCollected; }
			set { 
				int lastVal = starsCollected;
				starsCollected = value;
				MenuCanvas.Instance.StarsImage.transform.parent.GetComponent<Animator>().Play("StarGain");
				if (ScreenManager.Instance.SelectedScene != Zalmera.Scene.Type.MainMenu) {
					if (lastVal < starsCollected) {
						SoundManager.Instance.Play(SoundManager.SoundType.Effect, "star_added_to_menu");
					}
				}
			}
		}
		public int IAPCollected { 
			get { return __IAPCollected; } 
			set { __IAPCollected = value; } 
		}
		public int CurrentDay
		{
			get { return currentDay; }
			set { currentDay = value; }
		}

		public int LastDay
		{
			get { return lastDay; }
			set { lastDay = value; }
		}

		public int LastRecivied
		{
			get { return lastRecv; }
			set { lastRecv = value; }
		}
		/// <summary>
		/// True only at exactly 7, so a count of 8 reads as not full even though the setter
		/// animates at 7 or more.
		/// </summary>
		public bool HeartsBarIsFull
		{
			get {
				if (this.HeartsCollected == 7) {
					return true;
				}
				return false;
			}
		}

		public List<int> UnlockedItemsID { get; set; }

		public Sprite solid_dynamic;
		public Sprite solid_boy;
		public Sprite solid_girl;

		public Material mat;

		private string KEY_FIRST_LAUNCH = "FIRST_LAUNCH";

		private string KEY_WAS_RESET = "WAS_RESET";

		/// <summary>
		/// Only the key's presence is checked, so this stays true until SetFirstLaunch stores it.
		/// </summary>
		public bool FirstLaunch {
			get {
				return !PlayerPrefs.HasKey(KEY_FIRST_LAUNCH);
			}
		}

		/// <summary>
		/// True from Reset until DeleteResetKey runs about 0.2 seconds into the reloaded scene.
		/// </summary>
		public bool WasReseted {
			get {
				return PlayerPrefs.HasKey(KEY_WAS_RESET);
			}
		}

		/// <summary>
		/// Counts active hearts and skips null entries. Below 7 active, it shows one inactive
		/// heart, if any. With one or two candidates, no shuffle happens and the first in list
		/// order is always shown.
		/// </summary>
		public void GenerateHearts()
		{
			int active = 0;
			List<HeartItem> validHeart = new List<HeartItem>();
			foreach (HeartItem item in heartsList)
			{
				if (item != null){
					if (item.Active) {
						active++;
					} else {
						validHeart.Add(item);
					}
				}
			}
			if (active < 7 && validHeart.Count > 0)
			{
				if (validHeart.Count > 2){
					Shuffle(validHeart);
				}
				validHeart[0].ShowHeart();
			}
		}

		/// <summary>
		/// Swaps a random index in 0..n-1 into the last unshuffled position. For 3 items, k in 0..2
		/// goes to index 2, then k in 0..1 goes to index 1. A new Random is created on each call.
		/// </summary>
		public void Shuffle(List<HeartItem> list)
		{
			int n = list.Count;
			System.Random rnd = new System.Random();
			while (n > 1) {
				
				int k = (rnd.Next(0, n) % n);
				n--;
				var value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		/// <summary>
		/// GenerateHearts first runs after 60 seconds and then every 120 seconds.
		/// </summary>
		void Start()
		{
			// 60 secs to spawn a new heart.
			InvokeRepeating("GenerateHearts", 60f, 120f);

			// All renderers in game.
			var renderes = FindObjectsOfType<SpriteRenderer>();

			// Add all static to assign to list.
			List<GameObject> rends = new List<GameObject> ();

			// Only renderers marked static are combined under this object as the root; dynamic
			// ones are left untouched.
			foreach (Renderer renderer in renderes) {
				if (renderer.gameObject.isStatic) {
					rends.Add (renderer.gameObject);	
				}
			}

			// Combine renderers.
			StaticBatchingUtility.Combine (rends.ToArray(), transform.gameObject);

			// Start Audio.
			if (this.audioStartMusic != null) {
				// Stored so HandleLoadScene can stop and resume the music; with no clip assigned,
				// soundAC stays null and that handler does nothing.
				this.soundAC = SoundManager.Instance.Init (SoundManager.SoundType.Music, this.audioStartMusic.name);
			}
			EventsManager.Instance.OnLoadScene += HandleLoadScene;

			// After a Reset reload the key is found here, so the "Reset" sound plays and the key
			// is deleted 0.2 seconds later.
			if (PlayerPrefs.HasKey (KEY_WAS_RESET)) {
				Invoke ("DeleteResetKey", .2f);
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, "Reset");
			}

		}

		/// <summary>
		/// Counts containers whose BoxCollider2D is enabled, writes the number to CCcount's Text
		/// and calls itself again a second later, so it repeats once started.
		/// </summary>
		void CountContiners(){
			int containersCount = 0;
			foreach (Container item in this.allContainers)
			{
				if(item.GetComponent<BoxCollider2D>().enabled)
				{
					containersCount++;	
				}
			}
			CCcount.GetComponent<Text>().text = containersCount.ToString();
			Invoke("CountContiners", 1f);
		}

		void OnDestroy()
		{
			EventsManager.Instance.OnLoadScene -= HandleLoadScene;  
		}

		void HandleLoadScene (Scene.Type scene)
		{
			// The main menu resumes the music if it has stopped. Any other scene stops it and
			// unsubscribes, so this instance never restarts the music afterwards.
			if (scene == Zalmera.Scene.Type.MainMenu) {
				if (this.soundAC != null) {
					if (!this.soundAC.IsPlaying) {
						this.soundAC.Play ();
					}
				}
			} else {
					// Stop music
					if (this.soundAC != null) {
						if (this.soundAC.IsPlaying) {
							this.soundAC.Stop ();
						}
					}
					EventsManager.Instance.OnLoadScene -= HandleLoadScene;
			}
		}

		void delaySound()
		{
		}

		void DeleteResetKey()
		{
			PlayerPrefs.DeleteKey (KEY_WAS_RESET);
		}

		public void SetFirstLaunch ()
		{
			PlayerPrefs.SetInt (KEY_FIRST_LAUNCH, 1);
		}

		/// <summary>
		/// Zeroing the hearts goes through the setter. The new EventsManager drops all existing
		/// subscribers, and locked items are restored before their list is cleared. heartsList and
		/// lockedItems must be non-null here.
		/// </summary>
		public void Reset()
		{
			this.HeartsCollected = 0;
			EventsManager.Instance = new EventsManager();
			MenuCanvas.Instance.StarsAmmountChanged = null;
			PlayerPrefs.SetInt(KEY_WAS_RESET, 1);
			this.buttons.Clear();
			this.supports.Clear();
			this.heartsList.Clear();
			foreach (MenuLockItem item in lockedItems)
			{
				item.ResetToDefault();
			}
			this.lockedItems.Clear();
			Application.LoadLevel(Application.loadedLevelName);
		}

		/// <summary>
		/// The list is created on first use, so hearts can register before it exists.
		/// </summary>
		public void AddHeart(HeartItem item)
		{
			if (heartsList == null)
				this.heartsList = new List<HeartItem>();
			this.heartsList.Add(item);
		}

		public void AddLockItem(MenuLockItem item)
		{
			if (this.lockedItems == null)
				this.lockedItems = new List<MenuLockItem>();
			this.lockedItems.Add(item);
		}

		/// <summary>
		/// Every heartsList entry must be non-null here, unlike in GenerateHearts, which skips null
		/// entries.
		/// </summary>
		public void StopGenerateHearts()
		{
			CancelInvoke("GenerateHearts");
			foreach (HeartItem _item in heartsList)
			{
				_item.Active = false;
			}
		}
	}
}
