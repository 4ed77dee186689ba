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
