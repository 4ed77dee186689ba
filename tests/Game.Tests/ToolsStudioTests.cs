/*
 * Exercises the hair tools (machine, dye, bleach, straightener, roller, two brushes, boom) and the
 * photo-studio pieces (camera, screens, posters, pin) inside a stepped test host. Each test builds
 * its scene inside the Play.Level callback and then drives input through shared helpers. Hold
 * presses the pointer at a point and advances one frame. Tap and Drag are used for complete
 * gestures, and Play.Run advances time so timed behaviour can finish. Girl and LooseBraid supply
 * hair targets whose current and default colours differ, so a dye result, a bleach result and
 * untouched hair can be told apart. Assertions then read component state, sound playback and
 * transforms directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera;

public class ToolsStudioTests
{
	// Play.Character's girl with red hair whose default colour is black; hair at pos + (0, 1.3).
	static CharController Girl (Vector2 pos)
	{
		Play.Menu ();
		CharController ch = Play.Character ("Girl", pos, CharController.CharacterType.GIRL);
		// Gives the mouth container a sprite renderer; H08 reads its colour after the boom to
		// check that make-up was cleared.
		Play.Sprite (ch.Mouth.container.gameObject);
		// Current colour red and default colour black differ on purpose: dye tests expect the new
		// colour, bleach tests expect black, and H01 expects red to be copied onto the style
		// previews.
		ch.Hair.container.GetComponent<SpriteRenderer> ().color = Color.red;
		ch.Hair.container.gameObject.AddComponent<DefaultHairColor> ().defaultHairColor = Color.black;
		return ch;
	}

	/// <summary>
	/// Adds the tool component T to the same object as the pickable item. The controller is
	/// returned so callers can chain setup on it (disableMove, SetParent, targetContainers), and
	/// the tool comes back through the out parameter.
	/// </summary>
	static PickController Tool<T> (string name, Vector2 pos, out T tool) where T : Component
	{
		PickController pc = Play.Item (name, pos);
		tool = pc.gameObject.AddComponent<T> ();
		return pc;
	}

	/// <summary>
	/// The pointer stays pressed between calls, so a run of Hold calls at new points acts as
	/// dragging a held tool. Positive seconds keep it held while time runs, which is how the tests
	/// wait out clips, cooldowns and delays. Release is always done explicitly with SetPointer(...,
	/// false).
	/// </summary>
	static void Hold (Vector2 p, float seconds = 0f)
	{
		EngineHost.SetPointer (p, true); EngineHost.Step ();
		if (seconds > 0f) Play.Run (seconds);
	}

	// A loose braid with a default colour of black, drawn blue.
	static PickController LooseBraid (Vector2 pos)
	{
		PickController b = Play.Item ("Braid", pos);
		b.gameObject.AddComponent<Braid> ();
		// GetNewDefaultHairColor carries the wasDecolored flag that H02 expects dye to clear and
		// H03 expects bleach to set.
		b.gameObject.AddComponent<GetNewDefaultHairColor> ();
		b.gameObject.AddComponent<DefaultHairColor> ().defaultHairColor = Color.black;
		b.MainSprite.color = Color.blue;
		return b;
	}

	[Fact]
	public void H01_HairMachineLowersCyclesStylesAndRises ()
	{
		// Three style slots, so the cycling asserts below can check wrap-around at both ends.
		HairMachine m = null; CharController girl = null; SpriteRenderer[] styles = new SpriteRenderer[3];
		Play.Level (() =>
		{
			Container chair = Play.Cont ("Chair", new Vector2 (0, 0), TagName.SittingArea);
			girl = Girl (new Vector2 (0, 0));
			// The girl sits under the chair that is handed to the machine as HairMachineChair.
			// Dragging her off it at the end is what the last asserts check.
			girl.transform.SetParent (chair.transform);
			Play.Floor (-5);
			Tool ("Machine", new Vector2 (0, 4), out m);
			// The machine and its buttons are pinned in place and are only ever tapped.
			m.GetComponent<PickController> ().disableMove = true;
			m.HairMachineChair = chair;
			m.moveDownSound = EngineHost.MakeClip ("ding", 1f);
			m.Hairs = Play.Obj ("Hairs", new Vector2 (0, 4), m.transform);
			// The styles, the Hairs parent and both buttons all start inactive, so the asserts
			// below show that lowering the machine turns them on.
			for (int i = 0; i < 3; i++) { styles[i] = Play.Sprite (Play.Obj ("Style" + i, new Vector2 (0, 4), m.Hairs.transform)); styles[i].gameObject.SetActive (false); }
			m.Hairs.SetActive (false);
			m.ButtonLeft = Play.Item ("Left", new Vector2 (-3, 4)); m.ButtonRight = Play.Item ("Right", new Vector2 (3, 4));
			foreach (PickController b in new[] { m.ButtonLeft, m.ButtonRight }) { b.disableMove = true; b.gameObject.SetActive (false); }
		});
		SpriteRenderer hair = girl.Hair.container.GetComponent<SpriteRenderer> ();
		// Setting the hair to style 1's sprite lets the test check that the machine opens on the
		// girl's current style rather than on style 0.
		hair.sprite = styles[1].sprite;
		// Tapping the machine at its resting height of 4 starts the descent. The test expects the
		// sound at once and the hair collider disabled while the machine is in use.
		Play.Tap (new Vector2 (0, 4));
		Assert.True (Play.Playing ("ding"));
		Assert.False (girl.Hair.container.GetComponent<BoxCollider2D> ().enabled);
		// 1.1 s covers the descent, and the machine is expected to stop at y = 1.8.
		Play.Run (1.1f);
		Assert.Equal (new Vector3 (0, 1.8f, 0), m.transform.position);
		Assert.True (m.ButtonRight.gameObject.activeSelf && styles[1].gameObject.activeInHierarchy);
		// The previews are expected to take the girl's hair colour, which is red from Girl.
		Assert.Equal (Color.red, styles[2].color);
		// Two right taps starting from style 1 go 1 → 2 → 0, so stepping past the last style wraps
		// to the first.
		Play.Tap (new Vector2 (3, 4));
		Play.Tap (new Vector2 (3, 4));
		Assert.Same (styles[0].sprite, hair.sprite);
		// One left tap from style 0 wraps back to style 2. Only the shown style stays active, and
		// style 0 is hidden again.
		Play.Tap (new Vector2 (-3, 4));
		Assert.Same (styles[2].sprite, hair.sprite);
		Assert.True (styles[2].gameObject.activeSelf && !styles[0].gameObject.activeSelf);
		// Tapping the machine at its lowered height raises it. After 1.1 s it is back at y = 4
		// with the buttons and Hairs hidden and both colliders re-enabled.
		Play.Tap (new Vector2 (0, 1.8f));
		Play.Run (1.1f);
		Assert.Equal (new Vector3 (0, 4, 0), m.transform.position);
		Assert.False (m.ButtonLeft.gameObject.activeSelf || m.Hairs.activeSelf);
		Assert.True (girl.Hair.container.GetComponent<BoxCollider2D> ().enabled && girl.GetComponent<BoxCollider2D> ().enabled);
		Play.Tap (new Vector2 (0, 4));
		Play.Run (1.1f);
		// The machine is lowered again and the girl is dragged off the chair. The machine is still
		// expected to end at y = 4 with her collider back on.
		Play.Drag (new Vector2 (0, 0), new Vector2 (-4, 0));
		Play.Run (1.1f);
		Assert.Equal (new Vector3 (0, 4, 0), m.transform.position);
		Assert.True (girl.GetComponent<BoxCollider2D> ().enabled);
	}

	[Fact]
	public void H02_HairDyePaintsHairAndBraidSoundingOnlyOnChange ()
	{
		HairDye dye = null; CharController girl = null; PickController braid = null;
		Play.Level (() =>
		{
			// Per Girl, a girl at (4, -1.3) has her hair at (4, 0), which is where the later Hold
			// calls hover.
			girl = Girl (new Vector2 (4, -1.3f));
			braid = LooseBraid (new Vector2 (0, 3));
			Tool ("Dye", new Vector2 (-3, 0), out dye);
			// The tip is a child placed at the tool's own position, so it moves with the held dye.
			dye.Raycast = Play.Obj ("Tip", new Vector2 (-3, 0), dye.transform).transform;
			dye.DyeColor = Color.green;
			dye.sound = EngineHost.MakeClip ("ding", 1f);
		});
		// The braid is marked decoloured beforehand, so the last asserts can show that dyeing
		// clears the flag.
		braid.GetComponent<GetNewDefaultHairColor> ().wasDecolored = true;
		// The first Hold picks up the dye at (-3, 0); the second carries it over the hair.
		Hold (new Vector2 (-3, 0));
		Hold (new Vector2 (4, 0));
		Assert.Equal (Color.green, girl.Hair.container.GetComponent<SpriteRenderer> ().color);
		Assert.True (Play.Playing ("ding"));
		// The hair is already green after the first pass. Hovering for 1.2 s outlasts the 1 s
		// clip, and no new clip starts, so sound plays only when the colour actually changes.
		Hold (new Vector2 (4, 0), 1.2f);
		Assert.False (Play.Playing ("ding"));
		Hold (new Vector2 (0, 3));
		// The loose braid at (0, 3) takes the dye colour on its MainSprite, like the hair does.
		Assert.Equal (Color.green, braid.MainSprite.color);
		Assert.False (braid.GetComponent<GetNewDefaultHairColor> ().wasDecolored);
		Assert.True (Play.Playing ("ding"));
	}

	[Fact]
	public void H03_HairBleachRestoresDefaultColourAndMarksBraid ()
	{
		HairBleach bleach = null; CharController girl = null; PickController braid = null;
		Play.Level (() =>
		{
			girl = Girl (new Vector2 (4, -1.3f));
			braid = LooseBraid (new Vector2 (0, 3));
			Tool ("Bleach", new Vector2 (-3, 0), out bleach);
			bleach.Raycast = Play.Obj ("Tip", new Vector2 (-3, 0), bleach.transform).transform;
			bleach.sound = EngineHost.MakeClip ("ding", 1f);
		});
		// The same hover path as H02 is used; the bleach should bring back each target's black
		// default instead of applying a set colour.
		Hold (new Vector2 (-3, 0));
		Hold (new Vector2 (4, 0));
		Assert.Equal (Color.black, girl.Hair.container.GetComponent<SpriteRenderer> ().color);
		Assert.True (Play.Playing ("ding"));
		Hold (new Vector2 (0, 3));
		Assert.Equal (Color.black, braid.MainSprite.color);
		// Bleaching marks the braid as decoloured, which is the reverse of the flag change in H02.
		Assert.True (braid.GetComponent<GetNewDefaultHairColor> ().wasDecolored);
	}

	[Fact]
	public void H04_HairStraightenerSteamsOverBareHairOnly ()
	{
		HairStraightener tool = null; CharController girl = null;
		Play.Level (() =>
		{
			girl = Girl (new Vector2 (4, -1.3f));
			Tool ("Straightener", new Vector2 (-3, 0), out tool);
			tool.Raycast = Play.Obj ("Tip", new Vector2 (-3, 0), tool.transform).transform;
			tool.spriteToOpen = Play.Obj ("Jaw", new Vector2 (-3, 0), tool.transform).transform;
			tool.ps = Play.Obj ("Steam", new Vector2 (-3, 0), tool.transform).AddComponent<ParticleSystem> ();
			tool.sound = EngineHost.MakeClip ("loop", 1f);
		});
		Hold (new Vector2 (-3, 0));
		Hold (new Vector2 (4, 0));
		// Over bare hair the jaw is expected at z = 4, with steam and the looping clip both
		// running.
		Assert.Equal (4f, tool.spriteToOpen.localEulerAngles.z, 3);
		Assert.True (tool.ps.isPlaying && Play.Playing ("loop"));
		// At (0, 0) nothing is hit: the jaw returns to 0 and both steam and sound stop.
		Hold (new Vector2 (0, 0));
		Assert.Equal (0f, tool.spriteToOpen.localEulerAngles.z, 3);
		Assert.False (tool.ps.isPlaying || Play.Playing ("loop"));
		// A roller item is created at the hair position and parented under the hair container, so
		// the hair is no longer bare.
		Tool ("Roller", new Vector2 (4, 0), out Hairroler roller).transform.SetParent (girl.Hair.container.transform);
		Hold (new Vector2 (4, 0));
		// Over rollered hair the test expects no steam.
		Assert.False (tool.ps.isPlaying);
		// The jaw is checked right after release over the rollered hair, and it still reads 4 even
		// though steam stayed off.
		EngineHost.SetPointer (new Vector2 (4, 0), false); EngineHost.Step ();
		Assert.Equal (4f, tool.spriteToOpen.localEulerAngles.z, 3);
	}

	[Fact]
	public void H05_HairrolerPreviewsAttachesAndBlocksFrontBraid ()
	{
		Hairroler roller = null; CharController girl = null; PickController braidRoller = null;
		Play.Level (() =>
		{
			girl = Girl (new Vector2 (4, -1.3f));
			// The second character's hair sits at (1, 0), which lets the test check that the
			// roller preview is not kept over another head.
			Play.Character ("Boy", new Vector2 (1, -1.3f));
			braidRoller = Play.Item ("BraidRoller", new Vector2 (3.6f, -0.1f));
			// The braid roller placed under the front braid should be removed, and that braid
			// locked, once the roller attaches to the hair.
			braidRoller.transform.SetParent (girl.BraidFront.container.transform);
			Tool ("Roller", new Vector2 (-3, 0), out roller);
			roller.hair = EngineHost.MakeSprite ("hair with roller", 1, 1);
			roller.hairRoller = EngineHost.MakeSprite ("roller on hair", 1, 1);
		});
		SpriteRenderer hair = girl.Hair.container.GetComponent<SpriteRenderer> ();
		// Both original sprites are saved so the asserts can check the previews and the attach and
		// discard steps restore them exactly.
		Sprite own = hair.sprite, rollerSprite = roller.GetComponent<SpriteRenderer> ().sprite;
		Hold (new Vector2 (-3, 0));
		// Hovering over the girl's hair swaps in the roller hair sprite as a preview.
		Hold (new Vector2 (4, 0));
		Assert.Same (roller.hair, hair.sprite);
		// Moving away over the other head at (1, 0), and then over empty space at (0, 3), both
		// bring back the girl's own sprite.
		Hold (new Vector2 (1, 0));
		Assert.Same (own, hair.sprite);
		Hold (new Vector2 (0, 3));
		Assert.Same (own, hair.sprite);
		Play.Drag (new Vector2 (0, 3), new Vector2 (4, 0), 1);
		// After the drop the roller is parented under the hair container. It shows its on-hair
		// sprite, its collider is disabled, the front braid roller is destroyed and the front
		// braid refuses items.
		Assert.Same (roller.hair, hair.sprite);
		Assert.Equal (girl.Hair.container.transform, roller.transform.parent);
		Assert.Same (roller.hairRoller, roller.GetComponent<SpriteRenderer> ().sprite);
		Assert.False (roller.GetComponent<BoxCollider2D> ().enabled);
		Assert.True (braidRoller == null && girl.BraidFront.container.DoNotAcceptAnything);
		// Discarding the roller from the hair container unlocks the front braid and restores the
		// roller's own sprite.
		girl.Hair.container.Discard (roller.GetComponent<PickController> ());
		Assert.False (girl.BraidFront.container.DoNotAcceptAnything);
		Assert.Same (rollerSprite, roller.GetComponent<SpriteRenderer> ().sprite);
	}

	[Fact]
	public void H06_BrushAnimatesOverStampWithSoundOncePerCooldown ()
	{
		Brush brush = null; Animator anim = null;
		Play.Level (() =>
		{
			// Only Powder is in brush.containers, so the Face-tagged container at (0, 3) serves as
			// a non-matching target.
			Play.Cont ("Stamp", new Vector2 (3, 0), TagName.Powder);
			Play.Cont ("Other", new Vector2 (0, 3), TagName.Face);
			anim = Tool ("Brush", new Vector2 (-3, 0), out brush).gameObject.AddComponent<Animator> ();
			brush.raycast = Play.Obj ("Tip", new Vector2 (-3, 0), brush.transform).transform;
			brush.containers = new List<TagName> { TagName.Powder };
			brush.particleSystem = Play.Obj ("Dust", new Vector2 (-3, 0), brush.transform).AddComponent<ParticleSystem> ();
			// With a 0.5 s clip and a 1 s cooldown, after 0.6 s the clip has ended and the
			// cooldown has not run out, so there is silence. After another 0.4 s (1.0 s in all)
			// the clip is expected to play again.
			brush.sound = EngineHost.MakeClip ("ding", 0.5f);
			brush.soundCooldown = 1f;
		});
		Assert.False (anim.enabled);
		Hold (new Vector2 (-3, 0));
		Hold (new Vector2 (3, 0));
		Assert.True (anim.enabled && brush.particleSystem.isPlaying && Play.Playing ("ding"));
		// The animator is expected in state "Play" over a matching container and back in "Default"
		// once the brush leaves it.
		Assert.Equal ("Play", anim.currentState);
		Hold (new Vector2 (3, 0), 0.6f);
		Assert.False (Play.Playing ("ding"));
		Hold (new Vector2 (3, 0), 0.4f);
		Assert.True (Play.Playing ("ding"));
		Hold (new Vector2 (0, 3));
		Assert.False (anim.enabled || brush.particleSystem.isPlaying);
		Assert.Equal ("Default", anim.currentState);
		// Dropping the brush back onto the stamp still leaves the animator disabled.
		Play.Drag (new Vector2 (0, 3), new Vector2 (3, 0), 1);
		Assert.False (anim.enabled);
	}

	[Fact]
	public void H07_BrushParticleEffectTiltsAndPuffsOverPowderOrFace ()
	{
		BrushParticleEffect brush = null; Animator anim = null;
		Play.Level (() =>
		{
			Play.Cont ("Powder", new Vector2 (3, 0), TagName.Powder);
			Play.Cont ("Face", new Vector2 (0, 3), TagName.Face);
			PickController pc = Tool ("Brush", new Vector2 (-3, 0), out brush);
			anim = pc.gameObject.AddComponent<Animator> ();
			// The animator starts disabled, so turning it on can be checked.
			anim.enabled = false;
			brush.MoveBrushInUse = true;
			brush.Animation = Play.Obj ("Puff", new Vector2 (-3, 0), brush.transform).AddComponent<ParticleSystem> ();
		});
		Hold (new Vector2 (-3, 0));
		// Over the Face container the puff plays once. A second Hold there finds it stopped, so it
		// does not restart every frame.
		Hold (new Vector2 (0, 3));
		Assert.True (anim.enabled && brush.Animation.isPlaying);
		Hold (new Vector2 (0, 3));
		Assert.False (brush.Animation.isPlaying);
		Hold (new Vector2 (3, 0));
		// Over the Powder container the brush is expected to tilt to 30° on z.
		Assert.Equal (30f, brush.transform.eulerAngles.z, 3);
		// Over empty space at (-3, -3) the animator is still on after 0.3 s and off after 0.6 s in
		// all, so it switches off after a delay between those two times.
		Hold (new Vector2 (-3, -3), 0.3f);
		Assert.True (anim.enabled);
		Hold (new Vector2 (-3, -3), 0.3f);
		Assert.False (anim.enabled);
		Hold (new Vector2 (0, 3), 0.6f);
		Assert.True (anim.enabled);
		// Releasing over the face turns the animator off and leaves the brush with no parent.
		EngineHost.SetPointer (new Vector2 (0, 3), false); EngineHost.Step ();
		Assert.False (anim.enabled);
		Assert.Null (brush.transform.parent);
	}

	[Fact]
	public void H08_BoomReleasedOverFaceErasesMakeUpAndDestroysItself ()
	{
		Boom boom = null; CharController girl = null; PickController sticker = null; SpriteRenderer mouth = null, eyes = null;
		Play.Level (() =>
		{
			girl = Girl (new Vector2 (4, -1.3f));
			Play.Cont ("Face", new Vector2 (2, 1), TagName.Face, girl.transform);
			sticker = Play.Item ("Sticker", new Vector2 (6, 2));
			sticker.transform.SetParent (Play.Cont ("Cheek", new Vector2 (6, 2), TagName.Sticker, girl.transform).transform);
			mouth = girl.Mouth.container.GetComponent<SpriteRenderer> ();
			eyes = Play.Sprite (Play.Cont ("Eyes", new Vector2 (4, 1.5f), TagName.EyeMakeup, girl.transform, 0.2f).gameObject);
			Tool ("Boom", new Vector2 (-3, 0), out boom);
			boom.destroyEffect = EngineHost.MakePrefab (Play.Obj ("Stars", Vector2.zero)).AddComponent<ParticleSystem> ();
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (2, 1));
		// The extra frame gives the destroyed objects time to compare equal to null.
		EngineHost.Step ();
		Assert.True (boom == null && sticker == null);
		// The hair goes back to its black default, and the mouth and eye-make-up renderers are
		// cleared to fully transparent black.
		Assert.Equal (Color.black, girl.Hair.container.GetComponent<SpriteRenderer> ().color);
		Assert.Equal (new Color (0, 0, 0, 0), mouth.color);
		Assert.Equal (new Color (0, 0, 0, 0), eyes.color);
		// The ParticleSystem found in the scene is expected within 0.01 of the drop point (2, 1).
		Assert.InRange (Vector3.Distance (new Vector3 (2, 1, 0), Object.FindObjectOfType<ParticleSystem> ().transform.position), 0f, 0.01f);
	}

	[Fact]
	public void S01_StudioCameraPrintsPosterOverPhotoAreaAndFlashesOverFace ()
	{
		StudioCamera cam = null; CameraScreenshot shot = null; Transform studio = null;
		Play.Level (() =>
		{
			Container area = Play.Cont ("Stage", new Vector2 (4, 0), TagName.StandingArea, null, 3f);
			// PhotoArea sits on the standing area that holds the girl, so hovering the camera over
			// her at (3, -1) should take a photo.
			area.gameObject.AddComponent<PhotoArea> ();
			Girl (new Vector2 (4, 0)).transform.SetParent (area.transform);
			Play.Cont ("Face", new Vector2 (0, 4), TagName.Face);
			Tool ("Camera", new Vector2 (-3, 0), out cam);
			cam.flash = Play.Obj ("Flash", new Vector2 (-3, 0), cam.transform).AddComponent<ParticleSystem> ();
			cam.flashSound = EngineHost.MakeClip ("ding", 1f);
			cam.TargetCamera = Play.Obj ("PhotoCamera", Vector2.zero).AddComponent<Camera> ();
			shot = cam.TargetCamera.gameObject.AddComponent<CameraScreenshot> ();
			shot.photoCamera = cam;
			shot.studioAssets = studio = Play.Obj ("Studio", Vector2.zero).transform;
			shot.PosterFoldedState = EngineHost.MakeSprite ("folded", 1, 1);
			GameObject poster = EngineHost.MakePrefab (Play.Obj ("Poster", Vector2.zero));
			Play.Sprite (Play.Obj ("Photo", Vector2.zero, poster.transform));
			Play.Sprite (Play.Obj ("Folded", Vector2.zero, poster.transform));
			poster.AddComponent<PickController> ().gameObject.AddComponent<ShowPosterPlaces> ();
			shot.PosterPrefab = poster;
			// The poster accepts Bow containers, and the Bow-tagged shredder has destroyObj set,
			// so dropping the poster there should destroy it.
			poster.GetComponent<PickController> ().targetContainers.Add (TagName.Bow);
			Play.Cont ("Shredder", new Vector2 (-6, 3), TagName.Bow).destroyObj = true;
			Play.Floor (-5);
		});
		Play.Run (0.2f);
		// After 0.2 s the photo camera object is expected inactive until a shot is taken.
		Assert.False (cam.TargetCamera.gameObject.activeSelf);
		Hold (new Vector2 (-3, 0));
		Hold (new Vector2 (3, -1));
		// One pass over the photo area fires the flash, plays the sound, starts the cooldown,
		// flips the camera to x scale -1 and prints exactly one poster.
		Assert.True (cam.flash.isPlaying && Play.Playing ("ding") && cam.onCooldown);
		Assert.Equal (-1f, cam.transform.localScale.x);
		GameObject poster = Assert.Single (shot.posters);
		Assert.Equal (1, cam.TargetCamera.renderCount);
		// The render target is expected to be released once the photo is copied. The copy itself
		// is 380 × 520 and not CPU-readable.
		Assert.True (shot.texture == null);
		Assert.False (cam.TargetCamera.enabled || poster.GetComponent<BoxCollider2D> ().enabled);
		Texture2D photo = poster.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite.texture;
		Assert.True (photo.width == 380 && photo.height == 520 && !photo.isReadable);
		Assert.Same (shot.PosterFoldedState, poster.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite);
		// After 1.5 s held over the face, the poster has moved under studioAssets at a fixed local
		// position with its collider on. The cooldown is still running, the camera is unflipped,
		// and no second poster was printed.
		Hold (new Vector2 (0.3f, 4), 1.5f);
		Assert.Equal (studio, poster.transform.parent);
		Assert.Equal (new Vector3 (24.56f, 8.254f, 99.57f), poster.transform.localPosition);
		Assert.True (poster.GetComponent<BoxCollider2D> ().enabled && cam.onCooldown);
		Assert.False (cam.TargetCamera.gameObject.activeSelf);
		Assert.Equal (1f, cam.transform.localScale.x);
		Assert.Single (shot.posters);
		EngineHost.SetPointer (new Vector2 (0.3f, 4), false); EngineHost.Step ();
		// The poster is dragged from its studio position onto the shredder.
		Play.Drag (new Vector2 (24.56f, 8.254f), new Vector2 (-6, 3));
		Play.Run (1f);
		// Destroying the poster empties the posters list, and the camera ends with no parent while
		// the screenshot object is inactive.
		Assert.True (poster == null && cam.transform.parent == null && !shot.gameObject.activeSelf);
		Assert.Empty (shot.posters);
		// Ten placeholder entries fill the list, and another pass over the photo area leaves the
		// count at ten, so printing stops at that size.
		for (int i = 0; i < 10; i++) shot.posters.Add (studio.gameObject);
		Hold (new Vector2 (0.3f, -4.4f)); Hold (new Vector2 (3, -1), 1.5f);
		Assert.Equal (10, shot.posters.Count);
		// After 1.2 s away from any target the cooldown is expected to have ended.
		Hold (new Vector2 (-3, -3), 1.2f);
		Assert.False (cam.onCooldown);
	}

	static List<Sprite> Sprites (string name)
	{
		// Three distinct sprites named name0 to name2, so a test can tell exactly which index is
		// showing.
		return new List<Sprite> { EngineHost.MakeSprite (name + 0, 1, 1), EngineHost.MakeSprite (name + 1, 1, 1), EngineHost.MakeSprite (name + 2, 1, 1) };
	}

	[Fact]
	public void S02_StudioScreenTapsCycleBackgroundFrameAndPosterLook ()
	{
		StudioScreenManager screen = null, monitor = null; CameraScreenshot shot = null;
		Play.Level (() =>
		{
			// Screen and monitor are both StudioScreenManager. The screen drives its background,
			// the camera frame and the folded-poster sprite, and the monitor drives only its own
			// background.
			Tool ("Screen", new Vector2 (0, 0), out screen).disableMove = true;
			Tool ("Monitor", new Vector2 (3, 0), out monitor).disableMove = true;
			screen.PhotoCamera = Play.Obj ("PhotoCamera", Vector2.zero).AddComponent<Camera> ();
			shot = screen.PhotoCamera.gameObject.AddComponent<CameraScreenshot> ();
			screen.MonitorScreen = monitor.transform;
			screen.CameraFrame = Play.Sprite (Play.Obj ("Frame", new Vector2 (-3, 0))).transform;
			screen.Background = Sprites ("bg"); screen.Frame = Sprites ("frame"); screen.PosterFoldedState = Sprites ("folded");
			monitor.Background = Sprites ("monitor");
		});
		SpriteRenderer back = screen.GetComponent<SpriteRenderer> (), frame = screen.CameraFrame.GetComponent<SpriteRenderer> (), mon = monitor.GetComponent<SpriteRenderer> ();
		// The asserts run before each pair of taps, so the first pass checks the starting index 0.
		// The sequence 0, 1, 2, 0 shows that a tap after the third sprite wraps around.
		foreach (int i in new[] { 0, 1, 2, 0 })
		{
			Assert.Same (screen.Background[i], back.sprite);
			Assert.Same (screen.Frame[i], frame.sprite);
			Assert.Same (screen.PosterFoldedState[i], shot.PosterFoldedState);
			Assert.Same (monitor.Background[i], mon.sprite);
			Play.Tap (Vector2.zero);
			Play.Tap (new Vector2 (3, 0));
		}
	}

	static Poster MakePoster (Vector2 pos)
	{
		Tool ("Poster", pos, out Poster p).targetContainers.AddRange (new[] { TagName.Poster, TagName.PosterShelf });
		// 2 × 2.5 is the hanging size. Folding is expected to shrink the collider height to 0.5
		// while keeping the width.
		p.GetComponent<BoxCollider2D> ().size = new Vector2 (2, 2.5f);
		p.HangingState = Play.Obj ("Hanging", pos, p.transform);
		p.FoldedState = Play.Obj ("Folded", pos, p.transform);
		p.openSound = EngineHost.MakeClip ("ding", 1f);
		return p;
	}

	[Fact]
	public void S03_PosterUnfoldsHangsOnWallAndFoldsWhenDiscarded ()
	{
		Poster a = null; Container wall = null;
		Play.Level (() =>
		{
			a = MakePoster (new Vector2 (-3, 0));
			// The tilted start shows that picking the poster up resets its local rotation to
			// identity.
			a.transform.rotation = Quaternion.Euler (-16f, 2f, -10f);
			MakePoster (new Vector2 (-3, -4));
			// The wall has descardLastItem set, so a second poster dropped on it should push the
			// first one off.
			wall = Play.Cont ("Wall", new Vector2 (3, 0), TagName.Poster);
			wall.descardLastItem = true;
		});
		BoxCollider2D box = a.GetComponent<BoxCollider2D> ();
		Hold (new Vector2 (-3, 0));
		Assert.Equal (Quaternion.identity, a.transform.localRotation);
		Assert.Equal (new Vector2 (2, 0.5f), box.size);
		Assert.True (a.FoldedState.activeSelf && !a.HangingState.activeSelf);
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0), 2);
		Assert.Equal (wall.transform, a.transform.parent);
		// On the wall the poster hangs at scale 0.6 with its full collider, and the open sound
		// plays.
		Assert.Equal (new Vector3 (0.6f, 0.6f, 0.6f), a.transform.localScale);
		Assert.Equal (new Vector2 (2, 2.5f), box.size);
		Assert.True (a.HangingState.activeSelf && !a.FoldedState.activeSelf && Play.Playing ("ding"));
		// The second poster is dropped on the same wall; the first one is then unparented, back to
		// scale 1 and folded again.
		Play.Drag (new Vector2 (-3, -4), new Vector2 (3, 0));
		Assert.Null (a.transform.parent);
		Assert.Equal (Vector3.one, a.transform.localScale);
		Assert.Equal (new Vector2 (2, 0.5f), box.size);
		Assert.True (a.FoldedState.activeSelf && !a.HangingState.activeSelf);
	}

	[Fact]
	public void S04_PosterPinSwingsPictureInShrinkingSwings ()
	{
		PosterPin pin = null; Transform picture = null;
		Play.Level (() =>
		{
			GameObject go = Play.Obj ("Pin", Vector2.zero);
			go.AddComponent<PickController> ().disableMove = true;
			pin = go.AddComponent<PosterPin> ();
			// With a -10° poke, the picture's first swing should peak near 10° in size.
			pin.pokeRotation = new Vector3 (0, 0, -10);
			picture = Play.Sprite (Play.Obj ("Picture", Vector2.zero, go.transform)).transform;
		});
		Play.Tap (Vector2.zero);
		float max = 0f, last = 0f, jump = 0f; int swings = 0;
		for (int i = 0; i < 240; i++)
		{
			EngineHost.Step ();
			// localEulerAngles.z lies in [0, 360), so values above 180 are mapped to signed
			// angles. For example, 350 becomes -10.
			float z = picture.localEulerAngles.z > 180f ? picture.localEulerAngles.z - 360f : picture.localEulerAngles.z;
			max = Mathf.Max (max, Mathf.Abs (z));
			// A product below zero means the angle crossed zero since the previous frame, and each
			// crossing counts as one swing.
			if (z * last < 0f) swings++;
			jump = Mathf.Max (jump, Mathf.Abs (z - last));
			last = z;
		}
		// Over 240 frames the test expects a peak near 10°, exactly 8 zero crossings and no
		// frame-to-frame jump over 1°, ending between -0.6° and -0.5°, so the swings shrink
		// smoothly.
		Assert.InRange (max, 9.9f, 10.01f);
		Assert.Equal (8, swings);
		Assert.InRange (jump, 0f, 1f);
		Assert.InRange (last, -0.6f, -0.5f);
	}

	[Fact]
	public void S05_HeldPosterPreviewsOnEmptySpots ()
	{
		ShowPosterPlaces poster = null; SpriteRenderer photo = null; List<SpriteRenderer> spots = new List<SpriteRenderer> ();
		Play.Level (() =>
		{
			Tool ("Poster", new Vector2 (-3, 0), out poster);
			photo = Play.Sprite (Play.Obj ("Photo", new Vector2 (-3, 0), poster.transform));
			for (int i = 0; i < 2; i++)
			{
				GameObject spot = Play.Obj ("Spot" + i, new Vector2 (3 * i, 4));
				Container c = Play.Cont ("Place", new Vector2 (3 * i, 4), TagName.Poster, spot.transform);
				// Spot 1's container already holds an item, so only spot 0 counts as empty.
				if (i == 1) Play.Item ("Hung", new Vector2 (3, 4)).transform.SetParent (c.transform);
				spots.Add (Play.Sprite (Play.Obj ("Preview", new Vector2 (3 * i, 4), spot.transform)));
				spots[i].color = new Color (1, 1, 1, 0);
			}
			poster.places = spots;
		});
		// Spot 1's sprite is saved to show that an occupied spot keeps it while the poster is
		// held.
		Sprite hung = spots[1].sprite;
		Hold (new Vector2 (-3, 0));
		// Holding the poster copies its photo sprite into the empty spot's preview at alpha 0.4.
		Assert.Same (photo.sprite, spots[0].sprite);
		Assert.Equal (new Color (1, 1, 1, 0.4f), spots[0].color);
		Assert.Same (hung, spots[1].sprite);
		Assert.Equal (0f, spots[1].color.a);
		// Releasing the pointer hides the preview again by setting its alpha back to 0.
		EngineHost.SetPointer (new Vector2 (-3, 0), false); EngineHost.Step ();
		Assert.Equal (0f, spots[0].color.a);
	}
}
