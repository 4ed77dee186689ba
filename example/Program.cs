/*
 * Drives a scripted session of the game: Main sets EngineHost.PrefsFolder under the temp path,
 * registers BuildRoom as the level's builder, loads it, then alternates frame runs, pointer drags
 * and printed reports. BuildRoom assembles the objects the game's managers expect and keeps the
 * hat and kid in static fields so the drags and reports can reach them afterwards. Drag feeds
 * pointer positions frame by frame, and Frames prints each audio source the first time it is seen
 * playing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zalmera;

// The engine's part: builds a small room in code with the game's own classes, runs frames,
// moves the player's finger and prints what the game did.
static class Program
{
	/// <summary>
	/// Filled in by BuildRoom, so they stay null until the level has been built.
	/// </summary>
	static CharController kid;
	static PickController hat;
	/// <summary>
	/// Sources already reported; Add returns false for a repeat, so each source prints once even if
	/// it stops and plays again later.
	/// </summary>
	static readonly HashSet<AudioSource> heard = new HashSet<AudioSource> ();

	static void Main ()
	{
		EngineHost.PrefsFolder = Path.Combine (Path.GetTempPath (), "example-prefs");
		EngineHost.RegisterLevel ("Room", BuildRoom);
		Console.WriteLine ("Load the room:");
		EngineHost.LoadLevel ("Room");
		// Thirty frames give the Start methods and ScreenManager's arrival coroutine time to run
		// before the first report.
		Frames (30);
		Report ();
		Console.WriteLine ("Drag the hat onto the kid's head:");
		// The target is the head slot's world position, and the head is the only slot whose tag
		// the hat lists.
		Drag (hat.transform.position, kid.Hat.container.transform.position);
		Report ();
		Console.WriteLine ("Drag the kid onto the chair:");
		// The end point lies in the chair's drop area: a 1.2 square centred at (3, -2) covers y
		// from -2.6 to -1.4, and -1.6 is inside it.
		Drag (kid.transform.position, new Vector2 (3f, -1.6f));
		Report ();
	}

	static void BuildRoom ()
	{
		// Tagged MainCamera so Camera.main finds it; InputManager reads the pointer through the
		// Camera on its own object, so both must sit here.
		GameObject cam = Make ("Main Camera", Vector2.zero, null);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		cam.AddComponent<InputManager> ();
		Make ("GameManager", Vector2.zero, null).AddComponent<GameManager> ();
		SoundManager sound = Make ("SoundManager", Vector2.zero, null).AddComponent<SoundManager> ();
		// Order matters: index 3, the music, becomes the scene clip below, and ScreenManager
		// passes that clip's name to SoundManager.Init.
		foreach (string clip in new[] { "grab character", "General Drop Sound", "Put on Hat", "room music" })
			sound.clips.Add (EngineHost.MakeClip (clip, 0.5f));
		ScreenManager screens = Make ("ScreenManager", Vector2.zero, null).AddComponent<ScreenManager> ();
		// The scene's Navigator is the camera itself, so the arrival move leaves the camera where
		// it is.
		screens.scenes = new List<Zalmera.Scene> { new Zalmera.Scene { currentScene = Zalmera.Scene.Type.Salon, Navigator = cam.transform, sceneClip = sound.clips[3] } };
		GameObject ui = Make ("UI", Vector2.zero, null);
		ui.AddComponent<MenuCanvas> ();
		// AddIfOverUI treats this box as its centre in pixels plus half of sizeDelta each way, so
		// it covers x 0 to 1024 and y 0 to 96; a fresh MenuLayout is a hidden CharactersLayout, so
		// it takes nothing until toggled.
		GameObject strip = Make ("Characters strip", new Vector2 (512, 48), ui.transform);
		strip.AddComponent<RectTransform> ().sizeDelta = new Vector2 (1024, 96);
		strip.AddComponent<MenuLayout> ();

		// A 20 by 1 box centred at -3.5 puts the ground's top edge at y -3.
		GameObject floor = Make ("Floor", new Vector2 (0, -3.5f), null);
		floor.layer = LayerMask.NameToLayer ("GroundColliders");
		floor.AddComponent<BoxCollider2D> ().size = new Vector2 (20, 1);

		Container chair = Slot ("Chair", new Vector2 (3, -2), TagName.SittingArea, null, 1.2f);
		chair.goToAnchorX = chair.goToAnchorY = true;
		Sprite (chair.gameObject, 1.2f, 1f, 4);

		// Its only target tag is CharHat, so only the head slot can receive it on release; the box
		// collider matches the 0.6 by 0.3 sprite as its pick area.
		hat = Make ("Hat", new Vector2 (-5, -2.7f), null).AddComponent<PickController> ();
		Sprite (hat.gameObject, 0.6f, 0.3f, 5);
		hat.targetContainers.Add (TagName.CharHat);
		hat.BoxColliderObj.size = new Vector2 (0.6f, 0.3f);

		GameObject body = Make ("Kid", new Vector2 (-2, -1.5f), null);
		Sprite (body, 1f, 3f, 10);
		// Targets are the sitting and sleeping areas, so the chair can receive the kid but the
		// body's own slots cannot; ContainerUnderPointer also skips containers inside the item.
		PickController pc = body.AddComponent<PickController> ();
		pc.targetContainers.AddRange (new[] { TagName.SittingArea, TagName.SleepingArea });
		pc.BoxColliderObj.size = new Vector2 (1f, 3f);
		body.AddComponent<PolygonCollider2D> ().points = new[] { new Vector2 (-0.5f, -1.5f), new Vector2 (0.5f, -1.5f), new Vector2 (0.5f, 1.5f), new Vector2 (-0.5f, 1.5f) };
		body.AddComponent<MenuLockItem> ();
		kid = body.AddComponent<CharController> ();
		kid.CharType = CharController.CharacterType.GIRL;
		kid.Standing = body.GetComponent<SpriteRenderer> ().sprite;
		kid.Sitting = EngineHost.MakeSprite ("Kid sitting", 1f, 2f);
		kid.Sleeping = EngineHost.MakeSprite ("Kid sleeping", 1f, 3f);
		kid.menuPosition = Make ("Kid menu place", Vector2.zero, ui.transform).transform;
		// Slot positions are world coordinates: head at y 0 is 1.5 above the body's centre, feet
		// at -2.9 are 1.4 below it, and the hands sit 0.6 to each side.
		kid.LeftHand.container = Slot ("Left hand", new Vector2 (-2.6f, -1.5f), TagName.CharHandL, body.transform, 0.3f);
		kid.RightHand.container = Slot ("Right hand", new Vector2 (-1.4f, -1.5f), TagName.CharHandR, body.transform, 0.3f);
		kid.Hat.container = Slot ("Head", new Vector2 (-2, 0f), TagName.CharHat, body.transform, 0.5f);
		kid.Hat.container.goToAnchorX = kid.Hat.container.goToAnchorY = true;
		kid.Outfit.container = Slot ("Outfit", new Vector2 (-2, -1.5f), TagName.CharOutfit, body.transform, 0.3f);
		kid.Feet.container = Slot ("Feet", new Vector2 (-2, -2.9f), TagName.CharFeet, body.transform, 0.3f);
		kid.LeftHand.sitOffset = new Vector3 (-0.6f, -0.3f); kid.RightHand.sitOffset = new Vector3 (0.6f, -0.3f); kid.Feet.sitOffset = new Vector3 (0.3f, -0.9f);
		// Order 11 draws the outfit over the body at 10; Clothing finds the kid through
		// GetComponentInParent because this slot is a child of the body.
		Sprite (kid.Outfit.container.gameObject, 1f, 1f, 11);
		Clothing clothes = kid.Outfit.container.gameObject.AddComponent<Clothing> ();
		clothes.Standing = kid.Outfit.container.GetComponent<SpriteRenderer> ().sprite;
		clothes.Sitting = EngineHost.MakeSprite ("Outfit sitting", 1f, 0.8f);
	}

	static GameObject Make (string name, Vector2 pos, Transform parent)
	{
		GameObject go = new GameObject (name);
		// Parenting with worldPositionStays false and then setting position makes pos a world
		// position whatever the parent.
		go.transform.SetParent (parent, false);
		go.transform.position = pos;
		return go;
	}

	static Container Slot (string name, Vector2 pos, TagName tag, Transform parent, float size)
	{
		Container c = Make (name, pos, parent).AddComponent<Container> ();
		c.tagName = tag;
		c.doNotAcceptThese = new List<PickController> ();
		// The drop area is a square of side size around the slot's position.
		c.GetComponent<BoxCollider2D> ().size = new Vector2 (size, size);
		return c;
	}

	static void Sprite (GameObject go, float w, float h, int order)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer> ();
		r.sprite = EngineHost.MakeSprite (go.name, w, h);
		// All of these share S_PICK, so InputManager's topmost pick falls back to sortingOrder
		// among them.
		r.sortingLayerName = "S_PICK";
		r.sortingOrder = order;
	}

	// Runs frames and notes every sound that starts playing.
	static void Frames (int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Step ();
			foreach (AudioSource s in UnityEngine.Object.FindObjectsOfType<AudioSource> ())
				if (s.isPlaying && heard.Add (s)) Console.WriteLine ("  sound: " + s.clip.name);
		}
	}

	// Presses at from, moves the finger to to over ten frames, lets go and waits a second.
	static void Drag (Vector2 from, Vector2 to)
	{
		// i runs 0 to 10, giving 11 held frames; for the hat, from (-5, -2.7) to (-2, 0), i = 5
		// puts the pointer at (-3.5, -1.35).
		for (int i = 0; i <= 10; i++)
		{
			EngineHost.SetPointer (Vector2.Lerp (from, to, i / 10f), true);
			Frames (1);
		}
		// Releasing at to lets the item's MouseUp look for a container under the pointer; the
		// sixty frames after give a dropped item time to fall.
		EngineHost.SetPointer (to, false);
		Frames (60);
	}

	static void Report ()
	{
		// The parent name shows where the item ended up and is left off when it has no parent.
		Console.WriteLine ("  hat: at " + hat.transform.position + (hat.transform.parent != null ? ", in " + hat.transform.parent.name : ""));
		Console.WriteLine ("  kid: " + kid.CurrentStance + " at " + kid.transform.position + (kid.transform.parent != null ? ", on " + kid.transform.parent.name : ""));
	}
}
