using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera;

public class CharacterTests
{
	// A level with the menu canvas and a floor at y -3, where a character stands at y -1.5.
	static void Scene (Action build)
	{
		// Tests assign their locals inside build, so they read them only after Scene has returned.
		Play.Level (() => { Play.Menu (); Play.Floor (-3f); build (); });
	}

	[Fact]
	public void C01_DraggedCharacterGrowsAndReportsDragState ()
	{
		CharController kid = null;
		Scene (() => kid = Play.Character ("Kid", new Vector2 (-2, -1.5f)));
		// Nullable, so the asserts can tell an event that never fired (null) from one that
		// reported false.
		bool? dragging = null;
		EventsManager.Instance.OnCharacterDragState += d => dragging = d;
		// Pressing on the character's own position starts the drag in a single frame; the test
		// expects a 1.5% grow, so localScale.x becomes 1.015.
		EngineHost.SetPointer (new Vector2 (-2, -1.5f), true); EngineHost.Step ();
		Assert.True (dragging);
		Assert.Equal (1.015f, kid.transform.localScale.x, 3);
		Assert.True (Play.Playing ("grab character"));
		// Moving while held and then letting go at the same point take one frame each.
		EngineHost.SetPointer (new Vector2 (1, -1), true); EngineHost.Step ();
		EngineHost.SetPointer (new Vector2 (1, -1), false); EngineHost.Step ();
		Assert.False (dragging);
		Assert.Equal (Vector3.one, kid.transform.localScale);
		Assert.True (Play.Playing ("General Drop Sound"));
		// Dropped at y -1, the character is expected back on the floor line at about y -1.5 after
		// a second of frames.
		Play.Run (1f);
		Assert.InRange (kid.transform.position.y, -1.55f, -1.45f);
	}

	[Fact]
	public void C02_StanceFollowsTheAreaUnderTheCharacter ()
	{
		CharController kid = null, sat = null; Container chair = null;
		Scene (() =>
		{
			kid = Play.Character ("Kid", new Vector2 (-4, -1.5f));
			// Sit offsets are set before any sitting so the asserts can read them back as local
			// positions: (-0.5, -0.4) for the left hand and (0.6, -1) for the feet.
			kid.LeftHand.sitOffset = new Vector3 (-0.5f, -0.4f); kid.Feet.sitOffset = new Vector3 (0.6f, -1f);
			chair = Play.Cont ("Chair", new Vector2 (0, -2), TagName.SittingArea);
			Play.Cont ("Bed", new Vector2 (4, -2), TagName.SleepingArea);
			(sat = Play.Character ("Sat", new Vector2 (8, -2))).transform.SetParent (Play.Cont ("Seat", new Vector2 (8, -2), TagName.SittingArea).transform);
		});
		// Sat was parented to a sitting area while the level was built, so it is expected to sit
		// without ever being dragged.
		Assert.Equal (CharController.StanceTypes.SITTING, sat.CurrentStance);
		Clothing clothes = kid.Outfit.container.GetComponent<Clothing> ();
		SpriteRenderer outfit = kid.Outfit.container.GetComponent<SpriteRenderer> ();
		Play.Drag (new Vector2 (-4, -1.5f), new Vector2 (0, -2));
		Assert.Equal (CharController.StanceTypes.SITTING, kid.CurrentStance);
		Assert.Same (chair.transform, kid.transform.parent);
		Assert.Same (kid.Sitting, kid.GetComponent<SpriteRenderer> ().sprite);
		Assert.Same (clothes.Sitting, outfit.sprite);
		Assert.Equal (-0.4f, kid.LeftHand.container.transform.localPosition.y, 3);
		Assert.Equal (0.6f, kid.Feet.container.transform.localPosition.x, 3);
		Play.Drag (new Vector2 (0, -2), new Vector2 (4, -2));
		Assert.Equal (CharController.StanceTypes.SLEEPING, kid.CurrentStance);
		// On the sleeping area the character is expected to lie turned to 90 degrees with both
		// hands hidden and the outfit on its sleeping sprite.
		Assert.Equal (90f, kid.transform.eulerAngles.z, 3);
		Assert.False (kid.LeftHand.container.gameObject.activeSelf || kid.RightHand.container.gameObject.activeSelf);
		Assert.Same (clothes.Sleeping, outfit.sprite);
		Play.Drag (new Vector2 (4, -2), new Vector2 (-3, 0));
		Assert.Equal (CharController.StanceTypes.STANDING, kid.CurrentStance);
		Assert.Equal (0f, kid.transform.eulerAngles.z, 3);
		Assert.True (kid.LeftHand.container.gameObject.activeSelf);
		// Standing again, the test expects the left hand at local x -0.6 rather than the sit
		// offset's -0.5, and the standing sprites back.
		Assert.Equal (-0.6f, kid.LeftHand.container.transform.localPosition.x, 3);
		Assert.Same (clothes.Standing, outfit.sprite);
	}

	[Fact]
	public void C03_BabyIsHeldByMomAndDiscardedByOthers ()
	{
		CharController mom = null, dad = null, baby = null;
		Scene (() =>
		{
			mom = Play.Character ("Mom", new Vector2 (-3, -1.5f), CharController.CharacterType.MOM);
			dad = Play.Character ("Dad", new Vector2 (3, -1.5f), CharController.CharacterType.DAD);
			baby = Play.Character ("Baby", new Vector2 (0, -1.5f), CharController.CharacterType.BABYBOY);
		});
		// The drop point is read from the hand container's world position so the drag ends exactly
		// on it.
		Play.Drag (new Vector2 (0, -1.5f), mom.LeftHand.container.transform.position);
		Assert.Same (mom.LeftHand.container.transform, baby.transform.parent);
		// 330 degrees is the same tilt as -30.
		Assert.Equal (330f, baby.transform.eulerAngles.z, 2);
		// A drop on the dad's hand is expected to release the baby rather than reparent it,
		// straighten it to 0 degrees and, after a second, leave it on the floor line.
		Play.Drag (baby.transform.position, dad.RightHand.container.transform.position);
		Assert.Null (baby.transform.parent);
		Assert.Equal (0f, baby.transform.eulerAngles.z, 2);
		Play.Run (1f);
		Assert.InRange (baby.transform.position.y, -1.55f, -1.45f);
	}

	[Fact]
	public void C04_SlotsReceiveAndStraightenItems ()
	{
		CharController kid = null;
		// With descardLastItem set on the feet, the test expects a second item dropped there to
		// push out the first; the shoe loop below relies on this.
		Scene (() => { kid = Play.Character ("Kid", new Vector2 (0, -1.5f)); kid.Feet.container.descardLastItem = true; });
		// Each string must match a public CharController field name exactly, as it is read by
		// reflection; for a name with no such field GetField returns null and GetValue then
		// throws.
		foreach (string slot in new[] { "Hat", "Glasess", "Neck", "Outfit", "Band", "Instrument", "Shoulder" })
		{
			Container c = ((CharController.CharContainer)typeof (CharController).GetField (slot).GetValue (kid)).container;
			// Each item carries its slot container's tagName, pairing it with that container.
			PickController item = Play.Item (slot + " item", new Vector2 (-4, 2), c.tagName);
			// A 20-degree tilt before the drop lets the next asserts check that the slot resets
			// the item's local z rotation to 0.
			item.transform.rotation = Quaternion.Euler (0, 0, 20);
			Play.Drag (new Vector2 (-4, 2), c.transform.position);
			Assert.Same (c.transform, item.transform.parent);
			Assert.Equal (0f, item.transform.localEulerAngles.z, 3);
			if (slot == "Hat") Assert.True (Play.Playing ("Put on Hat"));
		}
		PickController[] shoes = new PickController[2];
		for (int i = 0; i < 2; i++)
		{
			shoes[i] = Play.Item ("Shoes " + i, new Vector2 (4, 2), TagName.CharFeet);
			// Each shoe gets a ShoeController with a folded sprite; after being pushed out,
			// shoes[0] is expected to show that sprite, while shoes[1], still worn, keeps a sprite
			// named after its object.
			shoes[i].gameObject.AddComponent<ShoeController> ().folded = EngineHost.MakeSprite ("folded", 1, 0.5f);
			Play.Drag (new Vector2 (4, 2), kid.Feet.container.transform.position);
		}
		Assert.Same (kid.Feet.container.transform, shoes[1].transform.parent);
		Assert.Null (shoes[0].transform.parent);
		Assert.Equal ("folded", shoes[0].MainSprite.sprite.name);
		Assert.Equal ("Shoes 1", shoes[1].MainSprite.sprite.name);
	}

	[Fact]
	public void C05_FiledCharacterComesBackFromTheMenuStrip ()
	{
		CharController kid = null; Container bed = null;
		Scene (() =>
		{
			bed = Play.Cont ("Bed", new Vector2 (3, -2.5f), TagName.SleepingArea);
			// filed: true starts the character in the menu strip: the asserts below expect it
			// inactive, listed in layoutItems, and its visibility object left under the bed and
			// hidden.
			kid = Play.Character ("Kid", new Vector2 (3, -2.5f), filed: true);
			kid.transform.SetParent (bed.transform);
		});
		MenuLayout strip = MenuCanvas.Instance.GetLayout (MenuLayout.LayoutType.CharactersLayout);
		// A function rather than a value, since the strip's buttons change between asserts;
		// Array.Find gives null when no button is named Kid.
		Func<UnityEngine.UI.Button> entry = () => Array.Find (strip.GetComponentsInChildren<UnityEngine.UI.Button> (true), b => b.name == "Kid");
		Assert.False (kid.gameObject.activeSelf);
		Assert.Contains (kid.gameObject, strip.layoutItems);
		Assert.Same (bed.transform, kid.visibilityObject.transform.parent);
		Assert.False (kid.visibilityObject.isVisible);
		MenuCanvas.Instance.PressedCharacters ();
		Assert.True (MenuCanvas.Instance.IsAnyLayoutVisible ());
		entry ().onClick.Invoke ();
		EngineHost.Step ();
		Assert.True (kid.gameObject.activeInHierarchy && kid.visibilityObject.isVisible);
		// The character is expected back on the bed it was filed from, still sleeping, with its
		// strip entry gone.
		Assert.Same (bed.transform, kid.transform.parent);
		Assert.Equal (CharController.StanceTypes.SLEEPING, kid.CurrentStance);
		Assert.Empty (strip.layoutItems);
		Assert.Null (entry ());
		bool? shown = null;
		kid.visibilityObject.OnVisibility += v => shown = v;
		// (-2, -4.5) lies below the floor at -3; the test expects such a drop to hide the
		// visibility object and file the character again.
		Play.Drag (new Vector2 (3, -2.5f), new Vector2 (-2, -4.5f));
		Assert.False (shown);
		Assert.False (kid.gameObject.activeSelf);
		Assert.Contains (kid.gameObject, strip.layoutItems);
		// With MenuLockItem locked, clicking the entry is expected to leave the character inactive
		// and its entry in the strip.
		kid.GetComponent<MenuLockItem> ().locked = true;
		entry ().onClick.Invoke ();
		EngineHost.Step ();
		Assert.False (kid.gameObject.activeSelf);
		Assert.NotNull (entry ());
	}

	[Fact]
	public void C05_OpenStripFilesOnlyDropsOverItOrBelowTheFloor ()
	{
		CharController kid = null;
		Scene (() => kid = Play.Character ("Kid", new Vector2 (0, -1.5f), filed: true));
		// With the strip open, a drop at (2, 1), above the floor, is expected to leave the
		// character out; the one-second run lets it fall to y -1.5, where the next drag picks it
		// up.
		MenuCanvas.Instance.PressedCharacters ();
		// The filed character starts with its visibility object hidden, so it is shown by hand
		// before being dragged as if it were out.
		kid.visibilityObject.Show ();
		Play.Drag (new Vector2 (0, -1.5f), new Vector2 (2, 1));
		Play.Run (1f);
		Assert.True (kid.gameObject.activeSelf);
		// (3, -3.5) is below the floor, so this drop is expected to file the character.
		Play.Drag (new Vector2 (2, -1.5f), new Vector2 (3, -3.5f));
		Assert.False (kid.gameObject.activeSelf);
		kid.visibilityObject.Show ();
		// PressedCharacters is called a second time here, and with this the test expects the next
		// drop, also below the floor, to leave the character active.
		MenuCanvas.Instance.PressedCharacters ();
		Play.Drag (new Vector2 (3, -3.5f), new Vector2 (-2, -4.5f));
		Assert.True (kid.gameObject.activeSelf);
	}

	[Fact]
	public void C06_ItemIsCentredBetweenHandsAndFollowsTheFeet ()
	{
		CharController kid = null, teen = null; PickController guitar = null, drum = null;
		Scene (() =>
		{
			kid = Play.Character ("Kid", new Vector2 (1, -1.5f));
			teen = Play.Character ("Teen", new Vector2 (-3, -1.5f), CharController.CharacterType.TEENGIRL);
			Play.Cont ("Chair", new Vector2 (4, -2), TagName.SittingArea);
			guitar = Play.Item ("Guitar", new Vector2 (-4, 3), TagName.CharHandR);
			// yIncreaseKid 0.5 gives the expected guitar position when a kid holds it: centred on
			// the kid's x of 1 and at y -1, half a unit above the kid's y -1.5.
			guitar.gameObject.AddComponent<BetweenHands> ().yIncreaseKid = 0.5f;
			drum = Play.Item ("Drum", new Vector2 (0, 3), TagName.CharHandR);
			// The drum has a polygon collider and placeToLeg, with yIncreaseTeen 0.2 used when a
			// teen holds it.
			drum.gameObject.AddComponent<PolygonCollider2D> ();
			BetweenHands legs = drum.gameObject.AddComponent<BetweenHands> ();
			legs.placeToLeg = true; legs.yIncreaseTeen = 0.2f;
		});
		Play.Drag (new Vector2 (-4, 3), new Vector2 (1.6f, -1.5f));
		Assert.Same (kid.RightHand.container.transform, guitar.transform.parent);
		Assert.Equal (1f, guitar.transform.position.x, 3);
		Assert.Equal (-1f, guitar.transform.position.y, 3);
		// The test expects the drum at the teen's own x of -3 and at y -2.3, 0.8 below the teen's
		// y -1.5.
		Play.Drag (new Vector2 (0, 3), new Vector2 (-2.4f, -1.5f));
		Assert.Equal (-3f, drum.transform.position.x, 3);
		Assert.Equal (-2.3f, drum.transform.position.y, 3);
		// (-3, -0.5) grabs the teen above the drum at y -2.3; once the teen sits, the drum is
		// expected to stay on its x and about 1 unit below it.
		Play.Drag (new Vector2 (-3, -0.5f), new Vector2 (4, -2));
		Assert.Equal (CharController.StanceTypes.SITTING, teen.CurrentStance);
		Assert.Equal (teen.transform.position.x, drum.transform.position.x, 3);
		Assert.InRange (drum.transform.position.y - teen.transform.position.y, -1.03f, -0.97f);
	}

	[Fact]
	public void C07_PlaceToLegFollowsStanceAndShoes ()
	{
		CharController kid = null; PickController pants = null;
		Scene (() =>
		{
			kid = Play.Character ("Kid", new Vector2 (-3, -1.5f));
			kid.Feet.sitOffset = new Vector3 (0.5f, -0.5f);
			Play.Cont ("Chair", new Vector2 (2, -2), TagName.SittingArea);
			pants = Play.Item ("Pants", new Vector2 (2, 3), TagName.CharOutfit);
			pants.gameObject.AddComponent<PolygonCollider2D> ().offset = new Vector2 (0, -0.3f);
			pants.gameObject.AddComponent<PlaceToLeg> ();
			Play.Item ("Shoe", new Vector2 (4, 3), TagName.CharFeet);
		});
		Play.Drag (new Vector2 (2, 3), new Vector2 (-3, -1.5f));
		Assert.Same (kid.Outfit.container.transform, pants.transform.parent);
		// Worn while standing, the pants are expected at y -1.2, 0.3 above the character's y -1.5.
		Assert.Equal (-1.2f, pants.transform.position.y, 3);
		// The drag starts at y -0.4, above the pants at -1.2, so it takes the character to the
		// chair.
		Play.Drag (new Vector2 (-3, -0.4f), new Vector2 (2, -2));
		Assert.Equal (CharController.StanceTypes.SITTING, kid.CurrentStance);
		// 1.8 above while held, shrunk back with the character's 1.015 press scale on release
		Assert.InRange (pants.transform.position.y - kid.transform.position.y, 1.77f, 1.8f);
		// Putting the shoe on while sitting is expected to bring the pants to 0.3 above the
		// character, the same offset as standing.
		Play.Drag (new Vector2 (4, 3), kid.Feet.container.transform.position);
		Assert.Equal (0.3f, pants.transform.position.y - kid.transform.position.y, 3);
		// The pants are taken off and left to fall for a second; their height is then kept so the
		// drag of the character alone can be shown not to move them.
		Play.Drag (pants.transform.position, new Vector2 (-4, 0)); Play.Run (1f);
		float y = pants.transform.position.y;
		Play.Drag (kid.transform.position, new Vector2 (-1, 0));
		Assert.Equal (y, pants.transform.position.y, 3);
	}

	[Fact]
	public void C08_BleachedBraidTakesTheHairColour ()
	{
		CharController kid = null; PickController bleached = null, plain = null;
		Scene (() =>
		{
			kid = Play.Character ("Kid", new Vector2 (0, -1.5f));
			// The hair is made red before any braid arrives; the bleached braid, with wasDecolored
			// set, is expected to take that red while the plain one stays white.
			kid.Hair.container.GetComponent<SpriteRenderer> ().color = Color.red;
			bleached = Play.Item ("Bleached braid", new Vector2 (-4, 3), TagName.Braid);
			plain = Play.Item ("Braid", new Vector2 (4, 3), TagName.Braid);
			foreach (PickController b in new[] { bleached, plain }) b.gameObject.AddComponent<GetNewDefaultHairColor> ().targetContainer = TagName.Braid;
			bleached.GetComponent<GetNewDefaultHairColor> ().wasDecolored = true;
		});
		Play.Drag (new Vector2 (-4, 3), kid.BraidFront.container.transform.position);
		Play.Drag (new Vector2 (4, 3), kid.BraindBehind.container.transform.position);
		Assert.Same (kid.BraindBehind.container.transform, plain.transform.parent);
		Assert.Equal (Color.red, bleached.MainSprite.color);
		Assert.Equal (Color.white, plain.MainSprite.color);
	}

	[Fact]
	public void C09_HairColliderIsOffWhileTheHatIsOn ()
	{
		CharController kid = null;
		Scene (() =>
		{
			kid = Play.Character ("Kid", new Vector2 (0, -1.5f));
			// HairHatRelation goes on the hat container; a hat dropped at (0, 0) is expected to
			// switch the hair's BoxCollider2D off, and taking it away to switch it back on.
			kid.Hat.container.gameObject.AddComponent<HairHatRelation> ();
			Play.Item ("Hat", new Vector2 (-4, 3), TagName.CharHat);
		});
		BoxCollider2D hair = kid.Hair.container.GetComponent<BoxCollider2D> ();
		Play.Drag (new Vector2 (-4, 3), new Vector2 (0, 0));
		// The short run after each drag gives the relation time to react before the check.
		Play.Run (0.05f);
		Assert.False (hair.enabled);
		Play.Drag (new Vector2 (0, 0), new Vector2 (-4, 3));
		Play.Run (0.05f);
		Assert.True (hair.enabled);
	}

	[Fact]
	public void C10_EmotionMenuSetsTheFace ()
	{
		CharController kid = null; EmotionManager menu = null; Emotion face = null; SpriteRenderer closed = null;
		Scene (() =>
		{
			kid = Play.Character ("Kid", new Vector2 (-3, -1.5f));
			face = kid.gameObject.AddComponent<Emotion> ();
			// Sprite i is named with 6 - i after a 0, so a[0] is face06, a[2] is face04 and a[5]
			// is face01.
			Sprite[] Sprites (string n) { Sprite[] a = new Sprite[6]; for (int i = 0; i < 6; i++) a[i] = EngineHost.MakeSprite (n + "0" + (6 - i), 1, 1); return a; }
			face.faces = Sprites ("face"); face.mouths = Sprites ("mouth");
			SpriteRenderer[] parts = new SpriteRenderer[6];
			// Six sprite parts under the kid, used below in order as head, face, mouth, eyes, eye
			// makeup and the blink overlay.
			for (int i = 0; i < 6; i++) parts[i] = Play.Sprite (Play.Obj ("Part " + i, new Vector2 (-3, 0), kid.transform));
			face.characterHead = parts[0]; face.characterFace = parts[1]; face.characterMouth = parts[2];
			face.CharacterEyes = parts[3]; face.CharacterEyeMakeup = parts[4]; face.hairContainer = kid.Hair.container;
			face.NormalEyes = EngineHost.MakeSprite ("eyes", 1, 1); face.LaughingEyes = EngineHost.MakeSprite ("laughing eyes", 1, 1);
			EyeBlinking blink = parts[5].gameObject.AddComponent<EyeBlinking> ();
			// The overlay blinks with a 1 s interval and a 0.5 s closed time; after the 1.2 s runs
			// the test expects it off with normal eyes and on with laughing eyes.
			closed = blink.closedEyes = parts[5]; blink.interval = 1f; blink.closedTime = 0.5f;
			GameObject ui = Play.Obj ("Emotions", new Vector2 (0, 6));
			ui.AddComponent<Animator> ();
			menu = ui.AddComponent<EmotionManager> ();
			// With selfHideIn at 1, the last asserts expect the menu still shown 0.9 s after the
			// pointer is released and hidden 0.2 s later.
			menu.selfHideIn = 1f;
			menu.maleSound = new List<EmotionManager.EmotionSound> ();
			for (int i = 0; i < 6; i++)
			{
				// Six emotion buttons sit in a row 0.7 apart, from x -1.75 to 1.75 at y 6, each
				// with its own six sprite parts; moving is disabled so a tap only selects.
				PickController pick = Play.Item ("Emotion " + i, new Vector2 (i * 0.7f - 1.75f, 6));
				pick.transform.SetParent (ui.transform); pick.disableMove = true;
				pick.BoxColliderObj.size = new Vector2 (0.5f, 0.5f);
				for (int j = 0; j < 6; j++) Play.Sprite (Play.Obj ("Part " + j, new Vector2 (i * 0.7f - 1.75f, 6), pick.transform));
				menu.maleSound.Add (new EmotionManager.EmotionSound { Kid = EngineHost.MakeClip ("ding", 1), Adult = EngineHost.MakeClip ("loop", 1) });
			}
		});
		Camera.main.transform.position = new Vector3 (0, 2, 0);
		Transform[] picks = Array.ConvertAll (menu.GetComponentsInChildren<PickController> (true), p => p.transform);
		// Holding the pointer on the kid for 1.1 s is expected to open the menu for that kid, play
		// emotion_pop_up and fill the buttons' face parts.
		EngineHost.SetPointer (new Vector2 (-3, -1.5f), true); Play.Run (1.1f);
		Assert.True (menu.gameObject.activeSelf);
		Assert.Same (kid, menu.selectedCharacter);
		Assert.Equal ("emotion_pop_up", menu.GetComponent<Animator> ().currentState);
		Assert.Equal ("face04", picks[3].GetChild (1).GetComponent<SpriteRenderer> ().sprite.name);
		EngineHost.SetPointer (new Vector2 (-3, -1.5f), false); EngineHost.Step ();
		// The tap on picks[3] is expected to close the menu, apply face04, mouth04 and normal
		// eyes, and play the kid sound ding rather than the adult loop.
		Play.Tap (picks[3].position);
		Assert.False (menu.gameObject.activeSelf);
		Assert.Equal ("face04", face.characterFace.sprite.name);
		Assert.Equal ("mouth04", face.characterMouth.sprite.name);
		Assert.Same (face.NormalEyes, face.CharacterEyes.sprite);
		Assert.True (Play.Playing ("ding") && !Play.Playing ("loop"));
		Play.Run (1.2f);
		Assert.False (closed.enabled);
		// Here a tap followed by two held frames is enough for the test to expect the menu open
		// again.
		Play.Tap (new Vector2 (-3, -1.5f)); EngineHost.SetPointer (new Vector2 (-3, -1.5f), true); EngineHost.Step (); EngineHost.Step ();
		Assert.True (menu.gameObject.activeSelf);
		EngineHost.SetPointer (new Vector2 (-3, -1.5f), false); EngineHost.Step ();
		Play.Tap (picks[1].position);
		Assert.Same (face.LaughingEyes, face.CharacterEyes.sprite);
		Play.Run (1.2f);
		Assert.True (closed.enabled);
		EngineHost.SetPointer (new Vector2 (-3, -1.5f), true); Play.Run (1.1f);
		EngineHost.SetPointer (new Vector2 (-3, -1.5f), false); Play.Run (0.9f);
		Assert.True (menu.gameObject.activeSelf);
		Play.Run (0.2f);
		Assert.False (menu.gameObject.activeSelf);
	}
}
