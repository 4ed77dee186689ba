/*
 * Runs a whole stage contest from start to finish. Three contestants are dragged onto podium
 * bases, then game time is stepped forward and the stage is checked after each phase. Three, One
 * and Prefab build the scene parts in bulk, and Contestant gives each character the timer, face
 * parts and towels that the contest reads. All scene objects are built inside Play.Level. After
 * that the test waits about 0.6 s, 3.2 s, 9.5 s and 10.5 s in turn, checking the stage setup, the
 * vote count, the winner's rewards and the restored stage. Each check assumes the earlier waits
 * have already run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalmera;

public class CompetitionTests
{
	/// <summary>
	/// Builds three objects named name0..name2 at x = 4*i - 4, which gives x = -4, 0 and 4. This
	/// lines them up with the three bases and contestants, so index i means the same slot
	/// everywhere. It returns the existing T on each object, or adds a new one.
	/// </summary>
	static List<T> Three<T> (string name, float y, Transform parent, bool active = true) where T : Component
	{
		return Enumerable.Range (0, 3).Select (i =>
		{
			GameObject go = Play.Obj (name + i, new Vector2 (4 * i - 4, y), parent);
			go.SetActive (active);
			return go.GetComponent<T> () ?? go.AddComponent (typeof (T)) as T;
		}).ToList ();
	}

	/// <summary>
	/// Builds an item with a polygon collider and passes it to EngineHost.MakePrefab. The winner
	/// item lists below use the result as their source objects.
	/// </summary>
	static PickController Prefab (string name)
	{
		PickController pc = Play.Item (name, Vector2.zero);
		pc.gameObject.AddComponent<PolygonCollider2D> ();
		EngineHost.MakePrefab (pc.gameObject);
		return pc;
	}

	/// <summary>
	/// Wraps a single prefab in a list, for WinnerItems fields that take a list of candidates.
	/// </summary>
	static List<PickController> One (string name) { return new List<PickController> { Prefab (name) }; }

	// A contestant: a character whose timer has run out, with face parts and blinking eyes.
	static CharController Contestant (string name, float x, CharController.CharacterType type)
	{
		CharController ch = Play.Character (name, new Vector2 (x, -3), type);
		// Lets the contestant be dropped on the StandingArea bases that the test drags it onto.
		ch.GetComponent<PickController> ().targetContainers.Add (TagName.StandingArea);
		ch.gameObject.AddComponent<CompetitionTimer> ();
		Emotion e = ch.gameObject.AddComponent<Emotion> ();
		// Six face and six mouth sprites, named face00..face05 and mouth00..mouth05. The test
		// later expects the winner to show face01 and the others not to.
		e.faces = Enumerable.Range (0, 6).Select (i => EngineHost.MakeSprite ("face0" + i, 1, 1)).ToArray ();
		e.mouths = Enumerable.Range (0, 6).Select (i => EngineHost.MakeSprite ("mouth0" + i, 1, 1)).ToArray ();
		// Five renderers are created in this order, so r[0]..r[4] are Face, Mouth, Eyes, Makeup
		// and Closed. The assignments below depend on that order.
		SpriteRenderer[] r = new[] { "Face", "Mouth", "Eyes", "Makeup", "Closed" }.Select (n => Play.Sprite (Play.Obj (n, new Vector2 (x, -2), ch.transform))).ToArray ();
		e.characterFace = r[0]; e.characterMouth = r[1]; e.CharacterEyes = r[2]; e.CharacterEyeMakeup = r[3];
		e.LaughingEyes = EngineHost.MakeSprite ("laugh", 1, 1); e.NormalEyes = EngineHost.MakeSprite ("eyes", 1, 1);
		r[4].gameObject.AddComponent<EyeBlinking> ().closedEyes = r[4];
		// Puts a towel in both the glasses and neck containers. The test later expects the winner
		// to have no Towel left anywhere under it.
		foreach (Container c in new[] { ch.Glasess.container, ch.Neck.container }) Play.Item ("Towel", Vector2.zero).gameObject.AddComponent<Towel> ().transform.SetParent (c.transform, false);
		return ch;
	}

	[Fact]
	public void M06_ContestCrownsHighestVotedCharacterAndRestoresStage ()
	{
		Competition comp = null; CharController[] chars = null; PickController chair = null; GameObject home = null; Button heart = null;
		Play.Level (() =>
		{
			MenuCanvas menu = Play.Menu ();
			menu.GetLayout (MenuLayout.LayoutType.GamesLayout).gameObject.AddComponent<AddToLayoutExample> ();
			home = Play.Obj ("HomeButtons", Vector2.zero, menu.transform);
			Play.Obj ("Home", Vector2.zero, home.transform).AddComponent<MenuButton> ().buttonType = MenuButton.ButtonType.GoHome;
			heart = Play.Obj ("HeartBar", Vector2.zero, menu.transform).AddComponent<HeartBar> ().gameObject.AddComponent<Button> ();
			EmotionManager em = Play.Obj ("Emotions", Vector2.zero).AddComponent<EmotionManager> ();
			em.enabled = false;
			// Enumerable.Repeat reuses the same EmotionSound instance six times, so all six
			// entries share one set of clips.
			em.maleSound = em.femaleSound = Enumerable.Repeat (new EmotionManager.EmotionSound { Adult = EngineHost.MakeClip ("add", 1), Teen = EngineHost.MakeClip ("remove", 1), Kid = EngineHost.MakeClip ("drop", 1) }, 6).ToList ();
			Transform nav = Play.Obj ("Navigator", Vector2.zero).transform;
			Play.Obj ("Screens", Vector2.zero).AddComponent<ScreenManager> ().scenes = new List<Scene> { new Scene { currentScene = Scene.Type.Stage, Navigator = nav } };
			GameObject stage = Play.Obj ("Stage", Vector2.zero);
			WinnerItems wi = stage.AddComponent<WinnerItems> ();
			wi.bubbleManager = Play.Obj ("Bubbles", Vector2.zero).AddComponent<BubbleManager> ();
			wi.bubbleManager.otherGifts = new List<BubbleManager.Pair> ();
			PickController holder = wi.basePrefab = Prefab ("FlowerHolder");
			holder.gameObject.AddComponent<SetPolyColl> ();
			// Of these tags, only the Flower slot gets FlowerPositions, with two positions and a
			// stage limit of 1. The other slots get DisableReceivedObject. All slots accept
			// several objects.
			foreach (TagName t in new[] { TagName.Flower, TagName.Leaf, TagName.Bouquet, TagName.Bow })
			{
				Container c = Play.Cont (t + "Slot", Vector2.zero, t, holder.transform);
				c.AcceptMultipleObj = true;
				if (t != TagName.Flower) { c.gameObject.AddComponent<DisableReceivedObject> (); continue; }
				FlowerPositions fp = c.gameObject.AddComponent<FlowerPositions> ();
				fp.Position = new List<Transform> { Play.Obj ("P0", Vector2.zero, c.transform).transform, Play.Obj ("P1", Vector2.one, c.transform).transform };
				fp.FlowerStageLimit = 1;
			}
			wi.flowers = One ("Rose"); wi.leafs = One ("Leaf"); wi.bows = One ("Bow"); wi.crowns = One ("Crown"); wi.cups = One ("Cup"); wi.bouquets = One ("Wrap");
			Play.Cont ("WrapSlot", Vector2.zero, TagName.Flower, wi.bouquets[0].transform).gameObject.AddComponent<Bouquet> ();
			wi.cups[0].gameObject.AddComponent<ScaleAcceptedObject> ().containers = new List<ScaleAcceptedObject.Settings> { new ScaleAcceptedObject.Settings { tagname = TagName.CharHandR, scale = new Vector3 (0.5f, 0.5f, 1) } };
			wi.bannerMale = Prefab ("BannerMale"); wi.bannerFemale = Prefab ("BannerFemale");

			comp = stage.AddComponent<Competition> ();
			comp.BasesContainer = Play.Obj ("BasesContainer", Vector2.zero, stage.transform).transform;
			// Bases sit at x = -4, 0 and 4 and y = 0. Dragging a contestant from (x, -3) straight
			// up to y = 0 lands it on its own base.
			List<Container> bases = Enumerable.Range (0, 3).Select (i => Play.Cont ("Base" + i, new Vector2 (4 * i - 4, 0), TagName.StandingArea, comp.BasesContainer, 1.5f)).ToList ();
			comp.BaseLeft = bases[0]; comp.BaseMiddle = bases[1]; comp.BaseRight = bases[2];
			comp.Bases = Play.Obj ("Bases", Vector2.zero, stage.transform).transform;
			// The podium sprites start inactive. The final check expects every one of them to be
			// colored white again.
			Three<SpriteRenderer> ("Podium", 0, comp.Bases, false);
			comp.Monitors = Play.Obj ("Monitors", new Vector2 (0, 4), stage.transform).transform;
			foreach (Text text in Three<Text> ("Monitor", 4, comp.Monitors)) { Play.Obj ("Normal", Vector2.zero, text.transform); Play.Obj ("Winner", Vector2.zero, text.transform).SetActive (false); }
			comp.CeilingLights = Play.Obj ("Ceiling", Vector2.zero, stage.transform).transform;
			Three<Transform> ("Light", 6, comp.CeilingLights, false);
			comp.BaseLights = Three<Transform> ("BaseLight", 0, stage.transform, false).Select (t => t.gameObject).ToList ();
			(comp.Darkness = Play.Obj ("Darkness", Vector2.zero, stage.transform)).SetActive (false);
			comp.MainCamera = Object.FindObjectOfType<InputManager> ();
			comp.ArrowsForDisable = new List<GameObject> { Play.Obj ("Arrow", Vector2.zero, stage.transform) };
			comp.CleaneCollider = new List<Transform> { Play.Obj ("Crowd", new Vector2 (8, -3), stage.transform).transform };
			(chair = Play.Item ("Chair", new Vector2 (8, -3))).transform.SetParent (comp.CleaneCollider[0]);
			comp.FloorLeft = Play.Obj ("FloorLeft", new Vector2 (-10, -3)).transform;
			comp.FloorRight = Play.Obj ("FloorRight", new Vector2 (10, -3)).transform;
			comp.FloorMiddle = Play.Obj ("FloorMiddle", Vector2.zero);
			comp.smokes = Three<ParticleSystem> ("Smoke", 0, stage.transform); comp.confetties = Three<ParticleSystem> ("Confetti", 0, stage.transform);
			comp.flash = Three<ParticleSystem> ("Flash", 0, stage.transform); comp.aura = Three<ParticleSystem> ("Aura", 0, stage.transform);
			comp.UI = menu.transform;
			// Camera limits start 40 units apart (-20 and 20). The test expects the gap to narrow
			// to 20 during the contest and return to 40 afterwards.
			comp.leftCameraLimit = Play.Obj ("LeftLimit", new Vector2 (-20, 0)).transform;
			comp.rightCameraLimit = Play.Obj ("RightLimit", new Vector2 (20, 0)).transform;
			comp.navigator = nav;
			comp.winnerSound = EngineHost.MakeClip ("ding", 1); comp.applauseSound = EngineHost.MakeClip ("music", 1); comp.countVotesSound = EngineHost.MakeClip ("loop", 1);
			comp.emotionManager = em;
			chars = new[] { Contestant ("Dad", -4, CharController.CharacterType.DAD), Contestant ("Girl", 0, CharController.CharacterType.GIRL), Contestant ("Mom", 4, CharController.CharacterType.MOM) };
		});
		// Each contestant is moved onto its base in turn, with 0.6 s allowed after each drop.
		foreach (CharController ch in chars) { Vector2 p = ch.transform.position; Play.Drag (p, new Vector2 (p.x, 0)); Play.Run (0.6f); }
		Assert.All (chars, ch => Assert.Equal ("Base", ch.transform.parent.name.Substring (0, 4)));
		Play.Run (0.6f);
		// During the contest, the arrow, middle floor, home buttons and heart bar button are all
		// expected to be switched off.
		Assert.False (comp.ArrowsForDisable[0].activeSelf || comp.FloorMiddle.activeSelf || home.activeSelf || heart.enabled);
		Assert.Equal (0, comp.CleaneCollider[0].childCount);
		Assert.Contains (chair.transform.parent, new[] { comp.FloorLeft, comp.FloorRight });
		Assert.Equal (-20f, comp.leftCameraLimit.position.x - comp.rightCameraLimit.position.x, 3);
		Play.Run (3.2f);
		Assert.True (comp.Monitors.gameObject.activeSelf && Play.Playing ("loop"));
		// The monitors start at y = 4 and are expected to have risen to y = 7 while the vote-count
		// sound plays.
		Assert.Equal (7f, comp.Monitors.position.y, 3);
		Play.Run (9.5f);
		int[] votes = comp.Monitors.GetComponentsInChildren<Text> ().Select (t => int.Parse (t.text)).ToArray ();
		// Monitor i holds contestant i's vote count. IndexOf picks the lowest index on a tie, and
		// a max of 0 falls back to index 0. For example, votes {3, 5, 5} give w = 1 (the Girl).
		int w = votes.Max () > 0 ? System.Array.IndexOf (votes, votes.Max ()) : 0;
		CharController winner = chars[w];
		Assert.True (comp.Darkness.activeSelf && comp.BaseLights[w].activeSelf && comp.CeilingLights.GetChild (w).gameObject.activeSelf);
		// The winner's base is expected to rise from y = 0 to y = 3.
		Assert.Equal (3f, comp.BasesContainer.GetChild (w).position.y, 3);
		// Child 1 of each monitor is the "Winner" object created inactive above.
		Assert.True (comp.Monitors.GetChild (w).GetChild (1).gameObject.activeSelf);
		Assert.StartsWith ("Crown", winner.Hat.container.GetComponentInChildren<PickController> ().name);
		Assert.Null (winner.GetComponentInChildren<Towel> ());
		Assert.Equal (new Vector3 (0.5f, 0.5f, 1), winner.RightHand.container.GetComponentInChildren<PickController> ().transform.localScale);
		// Index 0 is the Dad, so only a Dad winner expects the male banner.
		Assert.StartsWith (w == 0 ? "BannerMale" : "BannerFemale", winner.Shoulder.container.GetComponentInChildren<PickController> ().name);
		PickController bunch = winner.LeftHand.container.transform.GetChild (0).GetComponent<PickController> ();
		Assert.StartsWith ("FlowerHolder", bunch.name);
		// GetComponentsInChildren returns the holder itself first, and Skip(1) drops it. The rest
		// must come in this order: two roses (the FlowerPositions limit), leaf, wrap and bow.
		Assert.Equal (new[] { "Rose", "Rose", "Leaf", "Wrap", "Bow" }, bunch.GetComponentsInChildren<PickController> ().Skip (1).Select (p => p.MainSprite.sprite.name));
		Assert.All (bunch.GetComponentsInChildren<PickController> ().Skip (1), p => Assert.False (p.BoxColliderObj.enabled));
		Assert.Equal ("face01", winner.GetComponent<Emotion> ().characterFace.sprite.name);
		Assert.Equal ("laugh", winner.GetComponent<Emotion> ().CharacterEyes.sprite.name);
		Assert.All (chars.Where (c => c != winner), c => Assert.NotEqual ("face01", c.GetComponent<Emotion> ().characterFace.sprite.name));
		// After the contest, every setting is checked for a return to its pre-contest value.
		Play.Run (10.5f);
		Assert.False (comp.Darkness.activeSelf || comp.BaseLights[w].activeSelf || comp.Monitors.gameObject.activeSelf);
		Assert.Equal (0f, comp.BasesContainer.GetChild (w).position.y, 3);
		Assert.True (comp.ArrowsForDisable[0].activeSelf && comp.FloorMiddle.activeSelf && home.activeSelf && heart.enabled);
		Assert.Equal (-40f, comp.leftCameraLimit.position.x - comp.rightCameraLimit.position.x, 3);
		Assert.Equal (LayerMask.GetMask ("L_PICK"), (int)comp.MainCamera.pickLayer);
		// Each contestant's timer is expected to be reset to between 50 and 60.
		Assert.All (chars, c => Assert.InRange (c.GetComponent<CompetitionTimer> ().getTimer (), 50f, 60f));
		Assert.All (comp.Bases.GetComponentsInChildren<SpriteRenderer> (), r => Assert.True (r.color == Color.white));
	}
}
