using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Zalmera;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

// Builds small scenes in code with the game's own classes and drives them through the pointer.
static class Play
{
	public static readonly string[] Clips = { "grab character", "General Drop Sound", "Put on Hat", "Reset", "star_added_to_menu", "add", "remove", "drop", "music", "ding", "loop" };

	// Resets the engine and loads a level holding the camera with its InputManager, the
	// GameManager and a SoundManager with blank clips, plus what build adds.
	public static void Level (Action build, string prefs = null)
	{
		EngineHost.Reset ();
		EngineHost.PrefsFolder = prefs ?? Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ());
		EventsManager.Instance = new EventsManager ();
		EngineHost.RegisterLevel ("Test", () =>
		{
			GameObject cam = Obj ("Main Camera", Vector2.zero);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera> ();
			cam.AddComponent<InputManager> ();
			Obj ("GameManager", Vector2.zero).AddComponent<GameManager> ();
			SoundManager sound = Obj ("SoundManager", Vector2.zero).AddComponent<SoundManager> ();
			foreach (string c in Clips) sound.clips.Add (EngineHost.MakeClip (c, 0.5f));
			build ();
		});
		EngineHost.LoadLevel ("Test");
		EngineHost.Step ();
	}

	public static GameObject Obj (string name, Vector2 pos, Transform parent = null)
	{
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.SetParent (parent, false);
		go.transform.position = pos;
		return go;
	}

	public static SpriteRenderer Sprite (GameObject go, float w = 1f, float h = 1f, string layer = "Default", int order = 0)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer> ();
		r.sprite = EngineHost.MakeSprite (go.name, w, h);
		r.sortingLayerName = layer;
		r.sortingOrder = order;
		return r;
	}

	// A pickable item with a sprite and a box collider of the given size.
	public static PickController Item (string name, Vector2 pos, params TagName[] targets)
	{
		GameObject go = Obj (name, pos);
		Sprite (go, 1f, 1f, "S_PICK", 5);
		PickController pc = go.AddComponent<PickController> ();
		pc.targetContainers.AddRange (targets);
		return pc;
	}

	public static Container Cont (string name, Vector2 pos, TagName tag, Transform parent = null, float size = 1f)
	{
		GameObject go = Obj (name, pos, parent);
		Container c = go.AddComponent<Container> ();
		c.tagName = tag;
		go.GetComponent<BoxCollider2D> ().size = new Vector2 (size, size);
		return c;
	}

	// A floor whose top edge is at y.
	public static GameObject Floor (float y)
	{
		GameObject go = Obj ("Floor", new Vector2 (0, y - 0.5f));
		go.layer = LayerMask.NameToLayer ("GroundColliders");
		go.AddComponent<BoxCollider2D> ().size = new Vector2 (40, 1);
		return go;
	}

	// The menu canvas (screen space, pixels): the characters strip along the bottom of the screen
	// (world y below -3.75) and the games strip above it, both hidden; a star counter.
	public static MenuCanvas Menu ()
	{
		GameObject ui = Obj ("UI", Vector2.zero);
		MenuCanvas menu = ui.AddComponent<MenuCanvas> ();
		foreach (MenuLayout.LayoutType t in new[] { MenuLayout.LayoutType.CharactersLayout, MenuLayout.LayoutType.GamesLayout })
		{
			GameObject strip = Obj (t.ToString (), new Vector2 (512, 48 + 96 * (int)t), ui.transform);
			strip.AddComponent<RectTransform> ().sizeDelta = new Vector2 (1024, 96);
			strip.AddComponent<MenuLayout> ().layoutType = t;
		}
		GameObject stars = Obj ("Stars", new Vector2 (60, 700), ui.transform);
		stars.AddComponent<Animator> ();
		menu.StarsImage = Obj ("StarsImage", new Vector2 (60, 700), stars.transform).AddComponent<UnityEngine.UI.Image> ();
		return menu;
	}

	static readonly (string slot, float x, float y, TagName tag)[] Slots = {
		("LeftHand", -0.6f, 0f, TagName.CharHandL), ("RightHand", 0.6f, 0f, TagName.CharHandR), ("Glasess", 0f, 1.1f, TagName.Unknown),
		("Hat", 0f, 1.5f, TagName.CharHat), ("Hair", 0f, 1.3f, TagName.CharHair), ("BraidFront", -0.4f, 1.2f, TagName.Braid),
		("BraindBehind", 0.4f, 1.2f, TagName.Braid), ("Mouth", 0f, 0.9f, TagName.CharMouth), ("Neck", 0f, 0.6f, TagName.Unknown),
		("Outfit", 0f, 0f, TagName.CharOutfit), ("Band", 0f, 1.8f, TagName.Unknown), ("Feet", 0f, -1.4f, TagName.CharFeet),
		("Instrument", 0f, -0.5f, TagName.Unknown), ("Shoulder", 0.4f, 0.5f, TagName.Unknown) };

	// A 1x3 character (pivot at its centre) with every CharContainer slot as a 0.3 container at
	// the Slots offsets, sprites for its stances and the outfit's, and a lock item; needs Menu ().
	// filed: with a visibility prefab, so it starts filed in the characters layout.
	public static CharController Character (string name, Vector2 pos, CharController.CharacterType type = CharController.CharacterType.BOY, bool filed = false)
	{
		GameObject go = Obj (name, pos);
		Sprite (go, 1f, 3f, "S_PICK", 10);
		PickController pc = go.AddComponent<PickController> ();
		pc.targetContainers.AddRange (new[] { TagName.SittingArea, TagName.SleepingArea, TagName.CharHandL, TagName.CharHandR });
		go.GetComponent<BoxCollider2D> ().size = new Vector2 (1f, 3f);
		go.AddComponent<PolygonCollider2D> ().points = new[] { new Vector2 (-0.5f, -1.5f), new Vector2 (0.5f, -1.5f), new Vector2 (0.5f, 1.5f), new Vector2 (-0.5f, 1.5f) };
		go.AddComponent<MenuLockItem> ();
		CharController ch = go.AddComponent<CharController> ();
		ch.CharType = type;
		ch.Standing = go.GetComponent<SpriteRenderer> ().sprite;
		ch.Sitting = EngineHost.MakeSprite (name + " sitting", 1f, 2f);
		ch.Sleeping = EngineHost.MakeSprite (name + " sleeping", 1f, 3f);
		ch.menuPosition = Obj (name + " menu place", pos).transform;
		foreach (var s in Slots)
		{
			Container c = Cont (name + " " + s.slot, pos + new Vector2 (s.x, s.y), s.tag, go.transform, 0.3f);
			typeof (CharController).GetField (s.slot).SetValue (ch, new CharController.CharContainer { container = c });
		}
		Sprite (ch.Hair.container.gameObject, 0.6f, 0.4f, "S_PICK", 12);
		Sprite (ch.Outfit.container.gameObject, 1f, 1f, "S_PICK", 11);
		Clothing clothing = ch.Outfit.container.gameObject.AddComponent<Clothing> ();
		clothing.Standing = ch.Outfit.container.GetComponent<SpriteRenderer> ().sprite;
		clothing.Sitting = EngineHost.MakeSprite (name + " outfit sitting", 1f, 1f);
		clothing.Sleeping = EngineHost.MakeSprite (name + " outfit sleeping", 1f, 1f);
		if (filed)
		{
			GameObject vis = new GameObject (name + " visibility");
			vis.AddComponent<Visibiliti> ();
			ch.visibilityPrefab = EngineHost.MakePrefab (vis);
		}
		return ch;
	}

	public static void Tap (Vector2 p)
	{
		EngineHost.SetPointer (p, true); EngineHost.Step ();
		EngineHost.SetPointer (p, false); EngineHost.Step ();
	}

	public static void Drag (Vector2 from, Vector2 to, int frames = 4)
	{
		EngineHost.SetPointer (from, true); EngineHost.Step ();
		for (int i = 1; i <= frames; i++) { EngineHost.SetPointer (Vector2.Lerp (from, to, (float)i / frames), true); EngineHost.Step (); }
		EngineHost.SetPointer (to, false); EngineHost.Step ();
	}

	public static void Run (float seconds) { EngineHost.Run (seconds); }

	// Whether a sound of that clip name is playing now.
	public static bool Playing (string clip)
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource> ().Any (s => s.clip != null && s.clip.name == clip && s.isPlaying);
	}
}
