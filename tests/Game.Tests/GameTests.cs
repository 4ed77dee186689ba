/*
 * Tests the menu, scene switching, heart, gift and reset behaviour with xunit facts that build
 * each level in code through the Play and EngineHost helpers. Each fact then drives frames, taps
 * or timed runs and checks the resulting scene state. The static fields are filled by the builders
 * Screens, Gifts and Heart when Play.Level runs them, so facts can inspect the built objects
 * afterwards. Each build overwrites the fields, so they only describe the latest level. Facts that
 * span a restart pass one Prefs path to two Play.Level calls, and the second level reads what the
 * first one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalmera;

public class GameTests
{
	/// <summary>
	/// Written by the builder helpers and read by the facts; every Gifts or Screens call replaces
	/// them.
	/// </summary>
	static Giftbar bar; static BubbleManager picker; static ScreenManager screens; static Animator stars; static ObjectScroller scroller; static List<GiftPlace> places;

	/// <summary>
	/// Two scenes: MainMenu viewed at x 0 and the given scene at x 40, optionally with its own
	/// clip. The facts expect the main camera's x to follow the selected scene's Navigator, for
	/// example 40 after going to Studio.
	/// </summary>
	static ScreenManager Screens (Scene.Type other, AudioClip clip = null)
	{
		screens = Play.Obj ("Screens", Vector2.zero).AddComponent<ScreenManager> ();
		screens.scenes = new List<Scene> { new Scene { currentScene = Scene.Type.MainMenu, Navigator = Play.Obj ("Menu view", Vector2.zero).transform },
			new Scene { currentScene = other, Navigator = Play.Obj ("Other view", new Vector2 (40, 0)).transform, sceneClip = clip } };
		return screens;
	}

	// The gift side of a level: bar, save, menu stars, the bubble picker with prizes Prize1..n
	// (ids 1..n, a place each in the scroller's set) or one star prize.
	static void Gifts (int prizes, bool star = false)
	{
		GameObject go = Play.Obj ("Giftbar", Vector2.zero);
		// The bar gets its own Animator because M02 reads the states it played.
		go.AddComponent<Animator> ();
		bar = go.AddComponent<Giftbar> ();
		bar.heartsText = go.AddComponent<Text> ();
		Play.Obj ("Save", Vector2.zero).AddComponent<SaveManager> ();
		MenuCanvas menu = Play.Obj ("Menu", Vector2.zero).AddComponent<MenuCanvas> ();
		// M04 checks this Animator's current state for the star gain.
		stars = Play.Obj ("Stars", new Vector2 (-5, 4), menu.transform).AddComponent<Animator> ();
		menu.StarsImage = Play.Obj ("StarsImage", new Vector2 (-5, 4), stars.transform).AddComponent<Image> ();
		Screens (Scene.Type.FlowerShop);
		// The picker sits at x 40 like the second scene's view, with its three bubbles at x 38, 40
		// and 42.
		go = Play.Obj ("Picker", new Vector2 (40, 0));
		picker = go.AddComponent<BubbleManager> ();
		picker.obj_one = Play.Obj ("Bubble1", new Vector2 (38, 0), go.transform);
		picker.obj_two = Play.Obj ("Bubble2", new Vector2 (40, 0), go.transform);
		picker.obj_three = Play.Obj ("Bubble3", new Vector2 (42, 0), go.transform);
		picker.Particles = EngineHost.MakePrefab (new GameObject ("Sparkles"));
		picker.objects = new List<BubbleManager.Pair> ();
		picker.otherGifts = new List<BubbleManager.Pair> ();
		scroller = Play.Obj ("Scroller", new Vector2 (40, -3)).AddComponent<ObjectScroller> ();
		scroller.rightButton = Play.Item ("Right", new Vector2 (43, -3));
		scroller.leftButton = Play.Item ("Left", new Vector2 (37, -3));
		GameObject set = Play.Obj ("Set", new Vector2 (40, -3), scroller.transform);
		// The picker and the scroller share one list with a single set, so the places added below
		// are seen by both.
		picker.sets = scroller.objects = new List<GameObject> { set };
		picker.wheelButton = Play.Item ("Wheel", new Vector2 (40, -4)).gameObject.AddComponent<WheelButton> ();
		picker.wheelButton.categoryIndexes = new List<int> { 0 };
		// M03 expects the scroller's buttons to be switched off from the choice until the gift
		// lands, then switched back on.
		picker.disableOnReceiveGift = scroller.gameObject.AddComponent<DisableOnGiftReceive> ();
		picker.disableOnReceiveGift.buttons = new List<PickController> { scroller.rightButton, scroller.leftButton };
		places = new List<GiftPlace> ();
		// Prize i gets id i and a place at x 36 + 2i (prize 3 sits at x 42). Places are stored at
		// index i - 1, so places[id - 1] is the place for an id.
		for (int i = 1; i <= prizes; i++)
		{
			GameObject prize = EngineHost.MakePrefab (Play.Obj ("Prize" + i, Vector2.zero));
			prize.AddComponent<GiftItem> ();
			picker.objects.Add (new BubbleManager.Pair { obj = prize, id = i });
			places.Add (Play.Obj ("Place" + i, new Vector2 (36 + 2 * i, -3), set.transform).AddComponent<GiftPlace> ());
			places[i - 1].ob = prize;
		}
		if (star)
		{
			GameObject prize = EngineHost.MakePrefab (Play.Obj ("Star", Vector2.zero));
			prize.AddComponent<GiftItem> ();
			prize.AddComponent<StarItem> ();
			// The star uses id 50 and is flagged not to be destroyed on select.
			picker.objects.Add (new BubbleManager.Pair { obj = prize, id = 50, destroyOnSelect = false });
		}
	}

	static HeartItem Heart (Vector2 pos)
	{
		// Movement is disabled, so the item only responds where it stands.
		PickController pc = Play.Item ("Heart", pos);
		pc.disableMove = true;
		return pc.gameObject.AddComponent<HeartItem> ();
	}

	/// <summary>
	/// Only a fresh, unique path under the temp folder is built; each call gives a fact its own
	/// saved data.
	/// </summary>
	static string Prefs () { return Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ()); }

	[Fact]
	public void M01_GoToSceneMovesViewAfterWaitAndSwitchesMusic ()
	{
		Play.Level (() =>
		{
			// Play.Level has already created the sound and game managers, so they are looked up
			// rather than added.
			SoundManager sound = UnityEngine.Object.FindObjectOfType<SoundManager> ();
			sound.clips.Add (EngineHost.MakeClip ("theme", 60f));
			UnityEngine.Object.FindObjectOfType<GameManager> ().audioStartMusic = sound.clips.Last ();
			// The second scene takes the "loop" clip, which is found among the sound manager's
			// existing clips.
			Screens (Scene.Type.Studio, sound.clips.Find (c => c.name == "loop"));
		});
		EngineHost.Step ();
		Assert.True (Play.Playing ("theme"));
		List<Scene.Type> loaded = new List<Scene.Type> ();
		// Subscribed after the first step, so only loads from here on are recorded.
		EventsManager.Instance.OnLoadScene += t => loaded.Add (t);
		// With a 0.5 s delay, nothing has loaded at 0.4 s and the camera is still at x 0. By 0.6 s
		// exactly one Studio load has fired, the camera is at x 40 and the music has changed.
		screens.GoToScene (Scene.Type.Studio, 0.5f);
		Play.Run (0.4f);
		Assert.Empty (loaded);
		Assert.Equal (0f, Camera.main.transform.position.x);
		Play.Run (0.2f);
		Assert.Equal (new[] { Scene.Type.Studio }, loaded);
		Assert.Equal (Scene.Type.Studio, screens.SelectedScene);
		Assert.Equal (40f, Camera.main.transform.position.x);
		Assert.False (Play.Playing ("theme"));
		Assert.True (Play.Playing ("loop"));
	}

	[Fact]
	public void M01_SceneButtonInTheMainMenuLeadsToItsScene ()
	{
		ButtonGoToScene button = null;
		Play.Level (() =>
		{
			Screens (Scene.Type.Studio);
			(button = Play.Obj ("To studio", Vector2.zero).AddComponent<ButtonGoToScene> ()).scene = Scene.Type.Studio;
		});
		EngineHost.Step ();
		Assert.Equal (Scene.Type.MainMenu, screens.SelectedScene);
		List<Scene.Type> loaded = new List<Scene.Type> ();
		EventsManager.Instance.OnLoadScene += t => loaded.Add (t);
		// Without a delay, a single step is enough for the load and the camera move.
		button.GoToScene ();
		EngineHost.Step ();
		Assert.Equal (new[] { Scene.Type.Studio }, loaded);
		Assert.Equal (40f, Camera.main.transform.position.x);
	}

	[Fact]
	public void M02_HeartsAppearOnTimerAndTapsFillGiftbar ()
	{
		List<HeartItem> hearts = new List<HeartItem> ();
		// Eight hearts at x -7, -5, … 7.
		Play.Level (() => { Gifts (1); for (int i = 0; i < 8; i++) hearts.Add (Heart (new Vector2 (i * 2 - 7, 0))); });
		EngineHost.Run (59f, 0.5f);
		// After the first run no heart is active or visible and the bar stays hidden; after the
		// next run exactly one heart is shown.
		Assert.DoesNotContain (hearts, h => h.Active || h.gameObject.activeSelf);
		Assert.False (bar.gameObject.activeSelf);
		EngineHost.Run (120f, 0.5f);
		Assert.Single (hearts, h => h.Active && h.gameObject.activeSelf);
		EngineHost.Run (2f, 0.5f);
		Assert.Equal (2, hearts.Count (h => h.Active));
		// The timer's later calls: at most 7 are shown.
		for (int i = 0; i < 6; i++) GameManager.Instance.GenerateHearts ();
		List<HeartItem> shown = hearts.Where (h => h.Active).ToList ();
		// The earlier runs showed 2 hearts and six more calls would make 8, but the count stops at
		// 7.
		Assert.Equal (7, shown.Count);
		Animator anim = bar.GetComponent<Animator> ();
		foreach (HeartItem h in shown)
		{
			// Checked before every tap, so the bar may only animate after the seventh tap.
			Assert.Empty (anim.playedStates);
			Play.Tap (h.transform.position);
		}
		// Seven taps give 7 hearts and the text "7", hide every heart, show the bar and play
		// "Animate" once.
		Assert.Equal (7, GameManager.Instance.HeartsCollected);
		Assert.DoesNotContain (hearts, h => h.gameObject.activeSelf);
		Assert.True (bar.gameObject.activeSelf);
		Assert.Equal ("7", bar.heartsText.text);
		Assert.Equal (new[] { "Animate" }, anim.playedStates);
	}

	[Fact]
	public void M02_TimerWithEveryHeartShownShowsNoMore ()
	{
		HeartItem heart = null;
		Play.Level (() => heart = Heart (Vector2.zero));
		// With a single heart, the second call finds nothing hidden and must leave that heart
		// active.
		GameManager.Instance.GenerateHearts (); GameManager.Instance.GenerateHearts ();
		Assert.True (heart.Active);
	}

	[Fact]
	public void M03_ChosenPrizeIsUnlockedSavedAndNotOfferedAfterRestart ()
	{
		string prefs = Prefs ();
		Play.Level (() => Gifts (3), prefs);
		// Hearts are set directly so the bar can be pressed at once.
		GameManager.Instance.HeartsCollected = 7;
		bar.Pressed ();
		Assert.True (picker.gameObject.activeSelf);
		// Clicking each bubble gives it a child prize, and the three prizes must differ.
		picker.Click (1); picker.Click (2); picker.Click (3);
		GameObject[] shown = new[] { picker.obj_one, picker.obj_two, picker.obj_three }.Select (b => b.transform.GetChild (0).gameObject).ToArray ();
		Assert.Equal (3, shown.Select (g => g.name).Distinct ().Count ());
		// Names look like Prize2(Clone); the character at index 5 is the id, a single digit
		// because only three prizes exist.
		int id = int.Parse (shown[1].name.Substring (5, 1));
		// Choosing the middle bubble unlocks only its id, hides the picker, zeroes the hearts and
		// disables the scroller buttons.
		picker.Chose (2);
		Assert.Equal (new[] { id }, GameManager.Instance.UnlockedItemsID);
		Assert.False (picker.gameObject.activeSelf);
		Assert.Equal (0, GameManager.Instance.HeartsCollected);
		Assert.False (scroller.rightButton.BoxColliderObj.enabled);
		// After 1.2 s all three bubble prizes are destroyed, the chosen place is shown and the
		// buttons work again.
		Play.Run (1.2f);
		Assert.True (shown[0] == null && shown[1] == null && shown[2] == null);
		Assert.True (places[id - 1].gameObject.activeSelf);
		Assert.True (scroller.rightButton.BoxColliderObj.enabled);

		// Same prefs, so the restarted level offers only the two other prizes and shows only the
		// unlocked place.
		Play.Level (() => Gifts (3), prefs);
		EngineHost.Step ();
		Assert.Equal (2, picker.objects.Count);
		Assert.DoesNotContain (picker.objects, p => p.id == id);
		Assert.Equal (new[] { id }, places.Where (p => p.gameObject.activeSelf).Select (p => places.IndexOf (p) + 1));
		// A gift from the list shows and unlocks the entry asked for.
		picker.otherGifts.AddRange (picker.objects);
		// Entry 1 is cloned as the picker's fourth child, after the three bubbles, and its id
		// becomes the second unlocked id.
		picker.GetOneGift (picker.transform, 1);
		Assert.Equal (picker.objects[1].obj.name + "(Clone)", picker.transform.GetChild (3).name);
		Assert.Equal (picker.objects[1].id, GameManager.Instance.UnlockedItemsID[1]);
	}

	[Fact]
	public void M04_StarPrizeFliesToCounterAndAddsStar ()
	{
		string prefs = Prefs ();
		// No regular prizes, so the only choice is the star.
		Play.Level (() => Gifts (0, true), prefs);
		GameManager.Instance.HeartsCollected = 7;
		bar.Pressed ();
		picker.Click (1);
		GameObject star = picker.obj_one.transform.GetChild (0).gameObject;
		picker.Chose (1);
		// At 0.5 s the star is not yet counted; by 1.1 s it is destroyed, counted, the menu stars
		// play "StarGain" and the sound plays.
		Play.Run (0.5f);
		Assert.Equal (0, GameManager.Instance.StarsColected);
		Play.Run (0.6f);
		Assert.True (star == null);
		Assert.Equal (1, GameManager.Instance.StarsColected);
		Assert.Equal ("StarGain", stars.currentState);
		Assert.True (Play.Playing ("star_added_to_menu"));

		// The saved star comes back at the next start, in the main menu: animation, no sound.
		Play.Level (() => Gifts (0, true), prefs);
		Assert.Equal (1, GameManager.Instance.StarsColected);
		Assert.Equal ("StarGain", stars.currentState);
		Assert.False (Play.Playing ("star_added_to_menu"));
	}

	[Fact]
	public void M05_ResetZeroesHeartsDropsSubscribersAndReloads ()
	{
		HeartItem heart = null;
		// The builder also assigns heart, so a non-null heart after Reset shows that the level was
		// built again.
		Play.Level (() => { Gifts (1); heart = Heart (Vector2.zero); Play.Obj ("Lock", Vector2.zero).AddComponent<MenuLockItem> (); });
		Assert.True (GameManager.Instance.FirstLaunch);
		// The first-launch flag and 5 hearts are saved before Reset. The flag must survive the
		// reset, while the hearts drop to 0.
		GameManager.Instance.SetFirstLaunch ();
		GameManager.Instance.HeartsCollected = 5;
		SaveManager.Instance.SaveGame ();
		HeartItem old = heart;
		bool oldHeard = false;
		// Subscribed before Reset; the fact expects this handler never to run, even when the main
		// menu loads again.
		EventsManager.Instance.OnLoadScene += t => oldHeard = true;
		GameManager.Instance.Reset ();
		EngineHost.Step ();
		EngineHost.Step ();
		Assert.True (old == null && heart != null);
		Assert.Equal (0, GameManager.Instance.HeartsCollected);
		Assert.Equal ("0", bar.heartsText.text);
		// The reset flag is up and the "Reset" sound plays until the 0.3 s run below, which clears
		// the flag.
		Assert.True (GameManager.Instance.WasReseted && Play.Playing ("Reset"));
		EngineHost.Step ();
		Assert.Equal (Scene.Type.MainMenu, screens.SelectedScene);
		Assert.False (oldHeard);
		Play.Run (0.3f);
		Assert.False (GameManager.Instance.WasReseted);
		Assert.False (GameManager.Instance.FirstLaunch);
	}

	[Fact]
	public void M07_CrossPromoIconsBecomeButtonsByIdDescending ()
	{
		ParseController parse = null; Transform items = null; MenuLayoutScroll scroll = null;
		Play.Level (() =>
		{
			Screens (Scene.Type.Studio);
			MenuCanvas menu = Play.Obj ("Menu", Vector2.zero).AddComponent<MenuCanvas> ();
			Play.Obj ("Games", Vector2.zero, menu.transform).AddComponent<MenuLayout> ().layoutType = MenuLayout.LayoutType.GamesLayout;
			parse = Play.Obj ("Parse", Vector2.zero).AddComponent<ParseController> ();
			// Ids are added as 3, 9, 5, with each icon at the same index as its id.
			foreach (int id in new[] { 3, 9, 5 })
			{
				parse.gamesIds.Add (new games_id { game_id = id });
				parse.Icons.Add (EngineHost.MakeSprite ("icon" + id, 1, 1));
			}
			AddToLayoutExample strip = Play.Obj ("Strip", Vector2.zero, menu.transform).AddComponent<AddToLayoutExample> ();
			GameObject icon = Play.Obj ("Icon", Vector2.zero);
			icon.AddComponent<Image> ();
			icon.AddComponent<UIButtonIconCrossPromo> ();
			strip.prefab = EngineHost.MakePrefab (icon);
			items = strip.itemsContainer = Play.Obj ("Items", Vector2.zero, strip.transform).AddComponent<RectTransform> ();
			scroll = strip.menuScroll = Play.Obj ("Scroll", Vector2.zero, strip.transform).AddComponent<MenuLayoutScroll> ();
			scroll.rect = scroll.gameObject.AddComponent<RectTransform> ();
		});
		Func<string[]> strip = () => items.Cast<Transform> ().Select (t => t.name).ToArray ();
		// Leaves for Studio and returns to the main menu with no delay, 0.05 s each way, so the
		// strip is built again.
		Action menuAgain = () => { screens.GoToScene (Scene.Type.Studio, 0f); Play.Run (0.05f); screens.GoToScene (Scene.Type.MainMenu, 0f); Play.Run (0.05f); };
		EngineHost.Step ();
		// The buttons come out by id descending, named game_id_N, and each keeps the icon and id
		// it was added with. The scroll width is 450 for the three icons.
		Assert.Equal (new[] { "game_id_9", "game_id_5", "game_id_3" }, strip ());
		Assert.Equal ("icon9", items.GetChild (0).GetComponent<Image> ().sprite.name);
		Assert.Equal (5, items.GetChild (1).GetComponent<UIButtonIconCrossPromo> ().GameID.game_id);
		Assert.Equal (450f, scroll.rect.sizeDelta.x);
		// With empty lists, returning to the menu leaves the old strip as it was.
		parse.gamesIds.Clear ();
		parse.Icons.Clear ();
		menuAgain ();
		Assert.Equal (new[] { "game_id_9", "game_id_5", "game_id_3" }, strip ());
		// A single new id then replaces the whole strip.
		parse.gamesIds.Add (new games_id { game_id = 7 });
		parse.Icons.Add (EngineHost.MakeSprite ("icon7", 1, 1));
		menuAgain ();
		Assert.Equal (new[] { "game_id_7" }, strip ());
	}
}
