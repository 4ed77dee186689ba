/*
 * Tests for held items that react to containers and to characters. Each test builds a level
 * through Play.Level and adds game components to Play.Item objects. It then moves a simulated
 * pointer one frame at a time and checks transforms, sprites, colliders, animator states,
 * particles and which clips are playing. A chain of Hold calls is a drag whose release the test
 * does itself, so each test can check the state while the item is still held and again after
 * release.
 */
using UnityEngine;
using Xunit;
using Zalmera;

public class ItemTests
{
	/// <summary>
	/// Presses at p and advances exactly one frame with no release, so the next Hold moves whatever
	/// is held instead of tapping again.
	/// </summary>
	static void Hold (Vector2 p) { EngineHost.SetPointer (p, true); EngineHost.Step (); }
	/// <summary>
	/// Used where a position comes from timed motion and may be off by float rounding; the assert
	/// message shows both vectors.
	/// </summary>
	static void Near (Vector3 want, Vector3 got) { Assert.True (Vector3.Distance (want, got) < 1e-3f, "expected " + want + ", got " + got); }

	/// <summary>
	/// Tip starts at the brush origin turned 30 degrees. Held over the Face container, Tip should
	/// move to snapPosition with a 45 degree turn and ding and the particles should start. Leaving
	/// the container or releasing should put Tip back to zero and 30 degrees.
	/// </summary>
	[Fact]
	public void I01_SnapObjectSnapsOverListedContainerAndRestores ()
	{
		// Declared outside the build lambda because the level is built inside Play.Level and the
		// test needs these afterwards.
		SnapObject snap = null; ParticleSystem ps = null;
		Play.Level (() =>
		{
			PickController brush = Play.Item ("Brush", new Vector2 (4, 0));
			snap = brush.gameObject.AddComponent<SnapObject> ();
			snap.spriteToSnap = Play.Obj ("Tip", new Vector2 (4, 0), brush.transform).transform;
			snap.spriteToSnap.localRotation = Quaternion.Euler (0, 0, 30);
			snap.raycastLeft = Play.Obj ("L", new Vector2 (3.5f, 0), brush.transform).transform;
			snap.raycastRight = Play.Obj ("R", new Vector2 (4.5f, 0), brush.transform).transform;
			ps = Play.Obj ("Ps", new Vector2 (4, 0), brush.transform).AddComponent<ParticleSystem> ();
			snap.particleSystem = ps;
			snap.containers = new System.Collections.Generic.List<TagName> { TagName.Face };
			snap.startSound = EngineHost.MakeClip ("ding", 1f); snap.loopSound = EngineHost.MakeClip ("loop", 1f); snap.endSound = EngineHost.MakeClip ("drop", 1f);
			// loopSoundDelay of 0.2 is why loop is still silent right after snapping and is
			// playing after Run (0.3).
			snap.direction = SnapObject.ObjectDirection.Right; snap.loopSoundDelay = 0.2f; snap.snapPosition = new Vector3 (0, 1, 0); snap.snapRotation = new Vector3 (0, 0, 45);
			// Face sits at the origin with the default 1x1 box (x from -0.5 to 0.5), yet the snap
			// is expected with the pointer at x 0.8, outside that box.
			Play.Cont ("Face", Vector2.zero, TagName.Face);
		});
		// Grab the brush at x 4, then move it in two held frames to x 0.8 without releasing.
		Hold (new Vector2 (4, 0)); Hold (new Vector2 (2, 0)); Hold (new Vector2 (0.8f, 0));
		Assert.Equal (new Vector3 (0, 1, 0), snap.spriteToSnap.localPosition);
		Assert.Equal (45f, snap.spriteToSnap.localEulerAngles.z, 3);
		Assert.True (Play.Playing ("ding") && ps.isPlaying && !Play.Playing ("loop"));
		Play.Run (0.3f);
		Assert.True (Play.Playing ("loop"));
		// Moving off the container while still held undoes the snap and switches from loop to the
		// drop clip.
		Hold (new Vector2 (4, 0));
		Assert.Equal (Vector3.zero, snap.spriteToSnap.localPosition);
		Assert.Equal (30f, snap.spriteToSnap.localEulerAngles.z, 3);
		Assert.True (Play.Playing ("drop") && !Play.Playing ("loop") && !ps.isPlaying);
		// Snap again, then release over the container; the release also undoes the snap, so the
		// snapped look only lasts while the brush is held.
		Hold (new Vector2 (0.8f, 0));
		Assert.Equal (new Vector3 (0, 1, 0), snap.spriteToSnap.localPosition);
		EngineHost.SetPointer (new Vector2 (0.8f, 0), false); EngineHost.Step ();
		Assert.Equal (Vector3.zero, snap.spriteToSnap.localPosition);
		Assert.Equal (30f, snap.spriteToSnap.localEulerAngles.z, 3);
		Assert.True (!Play.Playing ("ding") && !ps.isPlaying);
	}

	/// <summary>
	/// The Phone's loop plays only while the phone is held over Face. Moving it over the Hat
	/// container, moving it into open space or releasing it over Face all stop the loop.
	/// </summary>
	[Fact]
	public void I03_PhoneRingsOverFaceOnly ()
	{
		Play.Level (() =>
		{
			PickController phone = Play.Item ("Phone", new Vector2 (4, 0));
			phone.gameObject.AddComponent<Phone> ().sound = EngineHost.MakeClip ("loop", 1f);
			Play.Cont ("Face", Vector2.zero, TagName.Face);
			Play.Cont ("Hat", new Vector2 (0, 2), TagName.CharHat);
		});
		Hold (new Vector2 (4, 0)); Hold (new Vector2 (0, 0));
		Assert.True (Play.Playing ("loop"));
		Hold (new Vector2 (0, 2));
		Assert.False (Play.Playing ("loop"));
		// After 2 s over Face, longer than the length given to MakeClip, loop is still playing, so
		// it does not end like a one-shot.
		Hold (new Vector2 (0, 0)); Play.Run (2f);
		Assert.True (Play.Playing ("loop"));
		Hold (new Vector2 (2, 0));
		Assert.False (Play.Playing ("loop"));
		Hold (new Vector2 (0, 0));
		// Releasing over Face counts as leaving it as far as the ring is concerned.
		EngineHost.SetPointer (new Vector2 (0, 0), false); EngineHost.Step ();
		Assert.False (Play.Playing ("loop"));
	}

	/// <summary>
	/// Dragging the card into the Creditcard slot plays the Insert state. The test calls PlayText
	/// and EnableMove directly instead of letting an animation call them.
	/// </summary>
	[Fact]
	public void I05_CreditcardInsertRemoveAndAcceptText ()
	{
		PickController card = null; Creditcard cc = null;
		Play.Level (() =>
		{
			card = Play.Item ("Card", new Vector2 (4, 0), TagName.Creditcard);
			card.gameObject.AddComponent<Animator> ();
			cc = card.gameObject.AddComponent<Creditcard> ();
			cc.acceptText = Play.Obj ("Text", new Vector2 (4, 0), card.transform).transform;
			cc.bipp = EngineHost.MakeClip ("ding", 1f);
			Play.Cont ("Slot", Vector2.zero, TagName.Creditcard);
		});
		Animator anim = card.GetComponent<Animator> ();
		Assert.False (cc.acceptText.gameObject.activeSelf);
		Play.Drag (new Vector2 (4, 0), Vector2.zero);
		Assert.Equal ("Insert", anim.currentState);
		// PlayText shows the hidden accept text and plays bipp. The text then rises: after 0.5 s
		// its y is between 0.25 and 0.35, and by 1.1 s it is hidden again.
		cc.PlayText ();
		Assert.True (cc.acceptText.gameObject.activeSelf && Play.Playing ("ding"));
		Play.Run (0.5f);
		Assert.InRange (cc.acceptText.position.y, 0.25f, 0.35f);
		Play.Run (0.6f);
		Assert.False (cc.acceptText.gameObject.activeSelf);
		// After the first EnableMove, a tap on the inserted card plays Remove while the card stays
		// parented at the origin. The second EnableMove unparents it, so the next drag carries it
		// to (2, 3) and the animator returns to Default.
		cc.EnableMove ();
		Play.Tap (Vector2.zero);
		Assert.Equal ("Remove", anim.currentState);
		Assert.True (card.transform.position == Vector3.zero && card.transform.parent != null);
		cc.EnableMove ();
		Assert.Null (card.transform.parent);
		Hold (Vector2.zero); Hold (new Vector2 (2, 3));
		Assert.InRange (Vector3.Distance (new Vector3 (2, 3, 0), card.transform.position), 0f, 0.01f);
		Assert.Equal ("Default", anim.currentState);
	}

	/// <summary>
	/// The card shows inAirSprite while held. Released inside the slot, it sits at the slot and
	/// takes the slot's sortingOrder of 7. It then slides to local y -0.55 with its box collider
	/// off and is back at 0 with the collider on by 3.1 s. Dragging it away restores its ground
	/// sprite.
	/// </summary>
	[Fact]
	public void I06_CreditCard2SlidesInAndOut ()
	{
		// ground is read in the build step because Play.Item set that sprite before CreditCard2
		// was added.
		PickController card = null; Sprite air = EngineHost.MakeSprite ("air", 1, 1), ground = null;
		Play.Level (() =>
		{
			card = Play.Item ("Card", new Vector2 (4, 0), TagName.Creditcard);
			ground = card.MainSprite.sprite;
			card.gameObject.AddComponent<CreditCard2> ().inAirSprite = air;
			Play.Cont ("Slot", Vector2.zero, TagName.Creditcard).gameObject.AddComponent<OverriderSortOrder> ().sortingOrder = 7;
		});
		Hold (new Vector2 (4, 0));
		Assert.Same (air, card.MainSprite.sprite);
		// Already at x 0.2, still held and inside the slot's box, the card is placed exactly at
		// the slot origin.
		Hold (new Vector2 (0.2f, 0));
		Assert.Equal (Vector3.zero, card.transform.position);
		Assert.Equal (7, card.MainSprite.sortingOrder);
		EngineHost.SetPointer (new Vector2 (0.2f, 0), false); EngineHost.Step ();
		Play.Run (0.6f);
		Near (new Vector3 (0, -0.55f, 0), card.transform.localPosition);
		Assert.False (card.BoxColliderObj.enabled);
		Play.Run (2.5f);
		Near (Vector3.zero, card.transform.localPosition);
		Assert.True (card.BoxColliderObj.enabled);
		Play.Drag (Vector2.zero, new Vector2 (3, 0));
		Assert.Same (ground, card.MainSprite.sprite);
	}

	/// <summary>
	/// Inserting the card lowers the reader's polygon offset to -0.21. About 0.9 to 1.1 s later,
	/// one Bill copy appears as a child of BillSpawnArea at that area's position. Taking the card
	/// out resets the offset, and a second insert followed by 1.2 s adds no second bill.
	/// </summary>
	[Fact]
	public void I07_CreditcardBillSpawnsBillAndLowersReader ()
	{
		CreditcardBill bill = null; PolygonCollider2D reader = null;
		Play.Level (() =>
		{
			Play.Item ("Card", new Vector2 (4, 0), TagName.Creditcard);
			GameObject r = Play.Obj ("Reader", new Vector2 (0, -1));
			reader = r.AddComponent<PolygonCollider2D> ();
			// The slot is a child of the reader, whose collider offset the bill component changes.
			bill = Play.Cont ("Slot", Vector2.zero, TagName.Creditcard, r.transform).gameObject.AddComponent<CreditcardBill> ();
			bill.BillSpawnArea = Play.Obj ("BillArea", new Vector2 (0, -2), r.transform).transform;
			bill.Bill = EngineHost.MakePrefab (Play.Obj ("Bill", Vector2.zero));
		});
		Play.Drag (new Vector2 (4, 0), Vector2.zero);
		Assert.Equal (-0.21f, reader.offset.y, 3);
		Play.Run (0.9f);
		Assert.Equal (0, bill.BillSpawnArea.childCount);
		Play.Run (0.2f);
		Assert.Equal (1, bill.BillSpawnArea.childCount);
		Assert.Equal (new Vector3 (0, -2, 0), bill.BillSpawnArea.GetChild (0).position);
		Play.Drag (Vector2.zero, new Vector2 (3, 0));
		Assert.Equal (0f, reader.offset.y, 3);
		Play.Drag (new Vector2 (3, 0), Vector2.zero); Play.Run (1.2f);
		Assert.Equal (1, bill.BillSpawnArea.childCount);
	}

	/// <summary>
	/// Kid starts filed in the characters strip (filed: true), and the guitar's sound plays muted
	/// from the start. An instrument dropped at Kid's Instrument slot gets parented there, unmutes
	/// and starts its particles. Moving Kid carries the instrument along. Filing Kid again or
	/// pulling the instrument off mutes it again.
	/// </summary>
	[Fact]
	public void I02_InstrumentPlaysOnCharacterAndMutesWhenRemovedOrHidden ()
	{
		CharController kid = null; InstrumentManager guitar = null; ParticleSystem ps = null, beat = null;
		Play.Level (() =>
		{
			Play.Menu (); Play.Floor (-3);
			kid = Play.Character ("Kid", new Vector2 (0, -1.5f), filed: true);
			kid.Instrument.container.gameObject.AddComponent<OverriderSortOrder> ().sortingOrder = 20;
			guitar = Play.Item ("Guitar", new Vector2 (4, -2.5f), TagName.Unknown).gameObject.AddComponent<InstrumentManager> ();
			guitar.sound = EngineHost.MakeClip ("loop", 1f);
			ps = Play.Obj ("Notes", new Vector2 (4, -2), guitar.transform).AddComponent<ParticleSystem> ();
			beat = Play.Obj ("Beat", new Vector2 (-4, -2), Play.Item ("Drum", new Vector2 (-4, -2.5f), TagName.Unknown).transform).AddComponent<ParticleSystem> ();
			beat.transform.parent.gameObject.AddComponent<InstrumentManager> ();
		});
		kid.visibilityObject.Show ();
		// The controller is read once; every later assert checks mute and playing on this same
		// object.
		AudioController sound = guitar.soundController;
		Assert.True (sound.IsPlaying && sound.Mute && !ps.isPlaying);
		// Kid is at y -1.5 and the Instrument slot offset is -0.5, so the slot is at y -2, where
		// the drum is dropped.
		Play.Drag (new Vector2 (-4, -2.5f), new Vector2 (0.1f, -2));
		Assert.True (beat.isPlaying);
		// Pulling the drum away stops Beat even after Kid is shown again.
		Play.Drag (new Vector2 (0.55f, -2), new Vector2 (-4, 0));
		kid.visibilityObject.Show ();
		Assert.False (beat.isPlaying);
		Play.Drag (new Vector2 (4, -2.5f), new Vector2 (0, -2));
		Assert.Same (kid.Instrument.container.transform, guitar.transform.parent);
		Assert.True (sound.IsPlaying && !sound.Mute && ps.isPlaying);
		// Dragging Kid by its body moves the attached guitar with it; after 1 s the sound source
		// sits at Kid's position.
		Play.Drag (new Vector2 (0, -1), new Vector2 (2, -1)); Play.Run (1f);
		Near (kid.transform.position, sound.transform.position);
		// Open the characters strip and drop Kid below world y -3.75 to file it, which mutes the
		// guitar and stops Notes until Show.
		MenuCanvas.Instance.PressedCharacters ();
		Play.Drag (new Vector2 (2, -1), new Vector2 (-2, -4.5f));
		Assert.True (sound.Mute && !ps.isPlaying);
		kid.visibilityObject.Show ();
		Assert.True (!sound.Mute && ps.isPlaying);
		Play.Drag (guitar.transform.position, new Vector2 (4, 0));
		Assert.True (sound.Mute && !ps.isPlaying);
	}

	/// <summary>
	/// PhoneSprite swaps in NewSprite and the OnClickSize collider while the phone is pressed.
	/// After release it keeps the held look for one frame and has the rest look by 0.1 s. Dropped
	/// in Kid's right hand, it keeps the held look. Moved on to the Shelf, it goes back to the rest
	/// sprite with zero offset.
	/// </summary>
	[Fact]
	public void I04_PhoneSpriteHeldLookStaysOnlyWithCharacter ()
	{
		PickController phone = null; Sprite held = EngineHost.MakeSprite ("held", 0.5f, 1f), rest = null;
		Play.Level (() =>
		{
			Play.Menu (); Play.Floor (-3);
			Play.Character ("Kid", new Vector2 (0, -1.5f));
			Play.Cont ("Shelf", new Vector2 (4, 1), TagName.Face);
			phone = Play.Item ("Phone", new Vector2 (4, -2.5f), TagName.CharHandR, TagName.Face);
			rest = phone.MainSprite.sprite;
			PhoneSprite look = phone.gameObject.AddComponent<PhoneSprite> ();
			// DefaultSize is 1x1, the same as the box Play.Item makes, so restoring it is visible
			// only through the offset check below.
			look.NewSprite = held; look.DefaultSize.size = Vector2.one;
			look.OnClickSize.size = new Vector2 (0.5f, 1); look.OnClickSize.offset = new Vector2 (0, 0.2f);
		});
		Hold (new Vector2 (4, -2.5f));
		Assert.Same (held, phone.MainSprite.sprite);
		Assert.Equal (new Vector2 (0.5f, 1), phone.BoxColliderObj.size);
		Assert.Equal (new Vector2 (0, 0.2f), phone.BoxColliderObj.offset);
		EngineHost.SetPointer (new Vector2 (4, -2.5f), false); EngineHost.Step ();
		Assert.Same (held, phone.MainSprite.sprite);
		Play.Run (0.1f);
		Assert.Same (rest, phone.MainSprite.sprite);
		Assert.Equal (Vector2.one, phone.BoxColliderObj.size);
		// Kid at (0, -1.5) plus the RightHand offset (0.6, 0) puts that slot at (0.6, -1.5).
		Play.Drag (new Vector2 (4, -2.5f), new Vector2 (0.6f, -1.5f)); Play.Run (0.1f);
		Assert.Same (held, phone.MainSprite.sprite);
		Play.Drag (new Vector2 (0.6f, -1.5f), new Vector2 (4, 1));
		Assert.Same (rest, phone.MainSprite.sprite);
		Assert.Equal (Vector2.zero, phone.BoxColliderObj.offset);
	}

	/// <summary>
	/// A PsSouns under Kid's Mouth slot plays its loop only while Kid is shown. It is silent while
	/// Kid is filed in the characters strip and resumes on each Show.
	/// </summary>
	[Fact]
	public void I08_PsSounsLoopResumesWhenCharacterIsShown ()
	{
		CharController kid = null;
		Play.Level (() =>
		{
			Play.Menu (); Play.Floor (-3);
			kid = Play.Character ("Kid", new Vector2 (0, -1.5f), filed: true);
			// Play.Obj sets the world position after parenting, so Bubbles is at world (0, -0.6)
			// under the mouth container.
			Play.Obj ("Bubbles", new Vector2 (0, -0.6f), kid.Mouth.container.transform).AddComponent<PsSouns> ().sound = EngineHost.MakeClip ("loop", 1f);
		});
		Assert.False (Play.Playing ("loop"));
		kid.visibilityObject.Show ();
		Assert.True (Play.Playing ("loop"));
		MenuCanvas.Instance.PressedCharacters ();
		Play.Drag (new Vector2 (0, -1.5f), new Vector2 (-2, -4.5f));
		Assert.False (Play.Playing ("loop"));
		kid.visibilityObject.Show ();
		Assert.True (Play.Playing ("loop"));
	}
}
