/*
 * Tests for spawners, scrollers, decoration sets and tap toys. Each test builds a level with the
 * Play helpers, taps or drags the simulated pointer, and checks children, counters, colours,
 * rotations, collider states and playing clips. The local helpers make fixed buttons, prefab items
 * parked at (9, 9) away from every tap, and spawners. They also read a container's child names in
 * order, so spawn order can be compared as an array.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

public class SpawnerToyTests
{
	/// <summary>
	/// The shared spot for spawners and toys; Play.Item's 1x1 box means a tap within 0.5 of it hits
	/// the item.
	/// </summary>
	static readonly Vector2 At = new Vector2 (-3, 0);

	static PickController Btn (string name, Vector2 pos)
	{
		PickController b = Play.Item (name, pos);
		// disableMove keeps the button in place, so a Tap or a Drag that starts on it presses it
		// instead of moving it.
		b.disableMove = true;
		return b;
	}

	static PickController Prefab (string name, params TagName[] targets)
	{
		PickController p = Play.Item (name, new Vector2 (9, 9), targets);
		// The item passed to MakePrefab is also the one returned, for use in prefabToSpawn.
		EngineHost.MakePrefab (p.gameObject);
		return p;
	}

	static ObjectSpawner Spawner (GameObject go, params PickController[] prefabs)
	{
		go.AddComponent<OverriderSortOrder> ();
		ObjectSpawner s = go.AddComponent<ObjectSpawner> ();
		s.prefabToSpawn = prefabs;
		return s;
	}

	/// <summary>
	/// Child names in sibling order, so a spawn sequence such as Apple then Pear can be compared
	/// directly.
	/// </summary>
	static string[] Names (Component c) { return c.transform.Cast<Transform> ().Select (t => t.name).ToArray (); }

	/// <summary>
	/// The first tap spawns Apple and the second tap in the same instant spawns nothing because of
	/// the 0.2 s cooldown. Taps 0.3 s apart then add Pear and Apple, spawning the listed prefabs in
	/// turn.
	/// </summary>
	[Fact]
	public void P01_TapsSpawnPrefabsInTurnWithCooldownUntilUsedUp ()
	{
		ObjectSpawner sp = null; Container plate = null; int spawns = 0;
		Play.Level (() =>
		{
			sp = Spawner (Btn ("Spawner", At).gameObject, Prefab ("Apple"), Prefab ("Pear"));
			sp.OnObjSpawn += o => spawns++;
			plate = Play.Cont ("Plate", new Vector2 (3, 0), TagName.Unknown);
			// Without AcceptMultipleObj the plate would be expected to hold one object, not the
			// three checked below.
			plate.AcceptMultipleObj = true;
			sp.generateInThis = plate.transform; sp.nrOfSpawns = 3; sp.cooldown = 0.2f;
		});
		Play.Tap (At); Play.Tap (At);
		Assert.Equal (new[] { "Apple(Clone)" }, Names (plate));
		// With nrOfSpawns 3, the loop's third tap spawns nothing: Apple, Pear and Apple used up
		// all three, leaving 0 and three OnObjSpawn calls.
		for (int i = 0; i < 3; i++) { Play.Run (0.3f); Play.Tap (At); }
		Assert.Equal (new[] { "Apple(Clone)", "Pear(Clone)", "Apple(Clone)" }, Names (plate));
		Assert.Equal (0, sp.nrOfSpawns);
		Assert.Equal (3, spawns);
	}

	/// <summary>
	/// With generateInHand, dragging from the button carries the new cup to x 0. limit 1 blocks a
	/// second cup while the first exists. Dropping the first cup into the destroyObj bin frees the
	/// limit, so the next tap makes a new cup, for two spawns in all.
	/// </summary>
	[Fact]
	public void P01_InHandSpawnIsDraggedAndLimitFreesOnDestroy ()
	{
		ObjectSpawner sp = null; Container bin = null; int spawns = 0;
		Play.Level (() =>
		{
			sp = Spawner (Btn ("Spawner", At).gameObject, Prefab ("Cup", TagName.Bow));
			sp.OnObjSpawn += o => spawns++;
			sp.generateInHand = true; sp.infiniteStack = true; sp.limit = 1;
			bin = Play.Cont ("Bin", new Vector2 (3, 0), TagName.Bow);
			bin.destroyObj = true;
			Play.Floor (-2);
		});
		Play.Drag (At, new Vector2 (0, 2));
		PickController cup = Object.FindObjectsOfType<PickController> ().Single (p => p.name == "Cup(Clone)");
		Assert.Equal (0f, cup.transform.position.x, 3);
		Play.Tap (At);
		Assert.Single (Object.FindObjectsOfType<PickController> (), p => p.name == "Cup(Clone)");
		// The drag starts from the cup's position after 1 s, not from where it was released.
		Play.Run (1f);
		Play.Drag (cup.transform.position, new Vector2 (3, 0));
		Play.Tap (At);
		// A destroyed UnityEngine.Object converts to false, so this confirms the bin destroyed the
		// first cup.
		Assert.False (cup);
		Assert.Single (Object.FindObjectsOfType<PickController> (), p => p.name == "Cup(Clone)");
		Assert.Equal (2, spawns);
	}

	/// <summary>
	/// Two taps leave one bun on the plate. Dragging it off empties the plate, and after the 0.5 s
	/// respawnTimer a different bun object is there.
	/// </summary>
	[Fact]
	public void P01_ItemTakenFromTargetIsRespawned ()
	{
		ObjectSpawner sp = null; Container plate = null;
		Play.Level (() =>
		{
			sp = Spawner (Btn ("Spawner", At).gameObject, Prefab ("Bun"));
			plate = Play.Cont ("Plate", new Vector2 (3, 0), TagName.Unknown);
			sp.generateInThis = plate.transform; sp.infiniteStack = true; sp.respawnTimer = 0.5f;
			Play.Floor (-2);
		});
		Play.Tap (At);
		Play.Tap (At);
		PickController bun = plate.GetComponentInChildren<PickController> ();
		Assert.Single (Names (plate));
		Play.Drag (new Vector2 (3, 0), new Vector2 (0, 0));
		Assert.Empty (Names (plate));
		Play.Run (0.6f);
		Assert.Single (Names (plate));
		Assert.NotSame (bun, plate.GetComponentInChildren<PickController> ());
	}

	/// <summary>
	/// The spawner sits under a Shelf with a child Icon sprite. While its one allowed Pie exists,
	/// the icon is at alpha 0.5 and the spawner's box collider is off. Destroying the pie in the
	/// bin brings alpha back to 1 and scales the icon back up: partly after 0.1 s, and to 1 with
	/// the collider on by 0.3 s.
	/// </summary>
	[Fact]
	public void P02_SpawnerDimsAtLimitAndPopsBackWhenItemIsDestroyed ()
	{
		GameObject spawner = null, icon = null; Container bin = null;
		Play.Level (() =>
		{
			spawner = Play.Obj ("Spawner", At, Play.Obj ("Shelf", At).transform);
			icon = Play.Obj ("Icon", At, spawner.transform);
			Play.Sprite (icon, 1, 1, "S_PICK", 5);
			spawner.AddComponent<PickController> ().disableMove = true;
			ObjectSpawner sp = Spawner (spawner, Prefab ("Pie", TagName.Bow));
			sp.infiniteStack = true; sp.limit = 1;
			sp.generateInThis = Play.Cont ("Plate", new Vector2 (0, 0), TagName.Unknown).transform;
			spawner.AddComponent<ScalingOnSpawn> ();
			bin = Play.Cont ("Bin", new Vector2 (3, 0), TagName.Bow);
			bin.destroyObj = true;
		});
		BoxCollider2D box = spawner.GetComponent<BoxCollider2D> ();
		SpriteRenderer sprite = icon.GetComponent<SpriteRenderer> ();
		Play.Tap (At);
		Play.Run (0.5f);
		Assert.Equal (0.5f, sprite.color.a);
		Assert.False (box.enabled);
		// The pie spawns into the Plate at the origin, so the drag to the bin starts there.
		Play.Drag (Vector2.zero, new Vector2 (3, 0));
		Play.Run (0.1f);
		Assert.InRange (icon.transform.localScale.x, 0.1f, 0.9f);
		Assert.Equal (1f, sprite.color.a);
		Play.Run (0.2f);
		Assert.Equal (Vector3.one, icon.transform.localScale);
		Assert.True (box.enabled);
		// If the pie is destroyed while the shelf is inactive, the spawner must still be usable
		// once the shelf is active again.
		GameObject shelf = spawner.transform.parent.gameObject;
		Play.Tap (At);
		shelf.SetActive (false);
		Play.Drag (Vector2.zero, new Vector2 (3, 0));
		shelf.SetActive (true);
		Play.Run (0.3f);
		Assert.True (box.enabled);
		// Toggling the shelf off and on while a pie still exists leaves the collider off, because
		// the limit is still reached.
		Play.Tap (At);
		shelf.SetActive (false);
		shelf.SetActive (true);
		Play.Run (0.3f);
		Assert.False (box.enabled);
	}

	/// <summary>
	/// SpawnEvent.SpawnObject is called directly. The copy appears at the parent's world position
	/// (2, 3) without being its child, and ding plays.
	/// </summary>
	[Fact]
	public void P03_SpawnObjectCreatesPrefabAtParentWithSound ()
	{
		SpawnEvent ev = null;
		Play.Level (() =>
		{
			ev = Play.Obj ("Anim", Vector2.zero).AddComponent<SpawnEvent> ();
			ev.prefab = EngineHost.MakePrefab (Play.Obj ("Bubble", Vector2.zero)).transform;
			ev.parent = Play.Obj ("Spot", new Vector2 (2, 3)).transform;
			ev.sound = EngineHost.MakeClip ("ding", 1f);
		});
		ev.SpawnObject ();
		Transform copy = Object.FindObjectsOfType<Transform> ().Single (t => t.name == "Bubble(Clone)");
		Assert.Equal (new Vector3 (2, 3, 0), copy.position);
		Assert.Null (copy.parent);
		Assert.True (Play.Playing ("ding"));
	}

	// Scroller with sets at the origin, one child each; the children of the listed sets are off.
	static ObjectScroller Scroller (int count, params int[] empty)
	{
		ObjectScroller s = Play.Obj ("Scroller", Vector2.zero).AddComponent<ObjectScroller> ();
		s.objects = new List<GameObject> (); s.walls = new List<GameObject> ();
		// A 0.5 s slideTime is why the tests wait 0.6 s to see a finished slide.
		s.slideDistance = 10; s.slideTime = 0.5f; s.loop = true;
		for (int i = 0; i < count; i++)
		{
			GameObject set = Play.Obj ("Set" + i, Vector2.zero, s.transform);
			// A set whose only child is off is empty, and the tests expect the arrows to skip it.
			Play.Obj ("Toy", Vector2.zero, set.transform).SetActive (!empty.Contains (i));
			s.objects.Add (set);
		}
		// Arrow buttons at (-4, -3) and (4, -3), clear of the sets at the origin.
		s.leftButton = Btn ("Left", new Vector2 (-4, -3));
		s.rightButton = Btn ("Right", new Vector2 (4, -3));
		return s;
	}

	/// <summary>
	/// Set 1 is empty and starts inactive. Two right taps from set 0 land on set 2, which sits at
	/// the origin after 0.6 s with set 0 hidden. Right from 2 wraps to 0, and left from 0 wraps
	/// back to 2.
	/// </summary>
	[Fact]
	public void P04_ArrowsSlideNextNonEmptySetAndWrap ()
	{
		ObjectScroller s = null;
		Play.Level (() => { s = Scroller (3, 1); s.objects[1].transform.position = Vector3.up; });
		Assert.False (s.objects[1].activeSelf);
		Play.Tap (new Vector2 (4, -3));
		Play.Tap (new Vector2 (4, -3));
		Play.Run (0.6f);
		Assert.Equal (2, s.activeSet);
		Assert.Equal (Vector3.zero, s.objects[2].transform.position);
		Assert.False (s.objects[0].activeSelf);
		Play.Tap (new Vector2 (4, -3));
		Play.Run (0.6f);
		Assert.Equal (0, s.activeSet);
		Play.Tap (new Vector2 (-4, -3));
		Play.Run (0.6f);
		Assert.Equal (2, s.activeSet);
		Assert.True (s.objects[2].activeSelf && !s.objects[0].activeSelf);
	}

	/// <summary>
	/// Only set 2 has a visible toy. Right from 0 reaches 2; a further right would reach empty set
	/// 3 at the end, and a left would reach empty sets 1 and 0. With loop off, both stay on 2.
	/// </summary>
	[Fact]
	public void P04_LoopOffStopsAtEmptyEndSetsKeepingShownOne ()
	{
		ObjectScroller s = null;
		Play.Level (() => { s = Scroller (4, 0, 1, 3); s.loop = false; });
		Play.Tap (new Vector2 (4, -3));
		Play.Run (0.6f);
		Play.Tap (new Vector2 (4, -3));
		Assert.Equal (2, s.activeSet);
		Play.Tap (new Vector2 (-4, -3));
		Assert.Equal (2, s.activeSet);
	}

	/// <summary>
	/// Categories start at sets 0 and 2. After the right arrow moves to set 1, a wheel tap slides
	/// to set 2, the start of category 1. It hides set 1 and turns the wheel 90 degrees.
	/// </summary>
	[Fact]
	public void P05_WheelTapTurnsQuarterAndSlidesToNextCategory ()
	{
		ObjectScroller s = null; WheelButton w = null;
		Play.Level (() =>
		{
			s = Scroller (4);
			w = Btn ("Wheel", new Vector2 (0, -3)).gameObject.AddComponent<WheelButton> ();
			w.objectScroller = s; s.wheelButton = w;
			w.categoryIndexes = new List<int> { 0, 2 };
		});
		Play.Tap (new Vector2 (4, -3));
		Play.Run (0.6f);
		Play.Tap (new Vector2 (0, -3));
		Play.Run (1f);
		Assert.Equal (2, s.activeSet);
		Assert.Equal (Vector3.zero, s.objects[2].transform.position);
		Assert.False (s.objects[1].activeSelf);
		Assert.Equal (90f, w.transform.localEulerAngles.z, 2);
		Assert.Equal (1, w.currentCategory);
	}

	/// <summary>
	/// Left from set 0 wraps to 3 and right from 3 wraps to 0. The circle tap switches off its
	/// polygon collider. After 1.1 s the circle has turned 90 degrees, currentSet is 2 (the start
	/// of the second category) and only set 2 is active.
	/// </summary>
	[Fact]
	public void P06_DecorationButtonsStepWithWrapAndCircleJumpsCategory ()
	{
		DecorationManager d = null; PickController circle = null;
		Play.Level (() =>
		{
			d = Play.Obj ("Decor", Vector2.zero).AddComponent<DecorationManager> ();
			d.sets = Enumerable.Range (0, 4).Select (i => Play.Obj ("Set" + i, Vector2.zero, d.transform)).ToList ();
			d.sets.ForEach (g => g.SetActive (false));
			d.categoryIndexes = new List<int> { 0, 2 };
			d.buttonLeft = Btn ("Left", new Vector2 (-4, -3));
			d.buttonRight = Btn ("Right", new Vector2 (4, -3));
			d.buttonCircle = circle = Btn ("Circle", new Vector2 (0, -3));
			circle.gameObject.AddComponent<PolygonCollider2D> ();
			// The circle is tapped through its polygon collider; the test then expects that
			// collider to be disabled during the turn.
			circle.BoxColliderObj.enabled = false;
		});
		Play.Tap (new Vector2 (-4, -3));
		Assert.Equal (3, d.currentSet);
		Play.Tap (new Vector2 (4, -3));
		Assert.Equal (0, d.currentSet);
		Play.Tap (new Vector2 (0, -3));
		Assert.False (circle.PolyColliderObj.enabled);
		Play.Run (1.1f);
		Assert.Equal (90f, circle.transform.localEulerAngles.z, 2);
		Assert.Equal (2, d.currentSet);
		Assert.Equal (new[] { false, false, true, false }, d.sets.Select (g => g.activeSelf));
	}

	/// <summary>
	/// Glow starts at alpha 0. On the tap frame it is just above zero with ding playing, reaches
	/// lampBrightness 0.8 after 1 s, and a second tap fades it back to 0.
	/// </summary>
	[Fact]
	public void T01_LampTapsFadeOnAndOff ()
	{
		SpriteRenderer glow = null;
		Play.Level (() =>
		{
			LampFade lamp = Btn ("Lamp", At).gameObject.AddComponent<LampFade> ();
			glow = Play.Sprite (Play.Obj ("Glow", At, lamp.transform));
			glow.color = new Color (1, 1, 1, 0);
			lamp.texture = glow; lamp.lampBrightness = 0.8f;
			lamp.onClickSound = EngineHost.MakeClip ("ding", 1f);
		});
		Play.Tap (At);
		Assert.True (Play.Playing ("ding"));
		Assert.InRange (glow.color.a, 0.001f, 0.1f);
		Play.Run (1f);
		Assert.Equal (0.8f, glow.color.a, 2);
		Play.Tap (At);
		Play.Run (1f);
		Assert.Equal (0f, glow.color.a, 2);
	}

	/// <summary>
	/// With states 3 and brightness 0.3, four taps give alpha 0.3, 0.6, 0.9 and then 0, rounded to
	/// two places to drop float noise.
	/// </summary>
	[Fact]
	public void T02_LightStepsUpThenGoesDark ()
	{
		SpriteRenderer light = null;
		Play.Level (() =>
		{
			LightTurnOn l = Btn ("Light", At).gameObject.AddComponent<LightTurnOn> ();
			l.states = 3; l.lightBrightness = 0.3f;
			light = l.GetComponent<SpriteRenderer> ();
		});
		List<float> seen = new List<float> ();
		for (int i = 0; i < 4; i++) { Play.Tap (At); seen.Add ((float)System.Math.Round (light.color.a, 2)); }
		Assert.Equal (new[] { 0.3f, 0.6f, 0.9f, 0f }, seen);
	}

	/// <summary>
	/// A tap moves the drawer down to Open's y of -1, swaps which child is active and plays add.
	/// The drawer is then tapped at its new place to close it with remove.
	/// </summary>
	[Fact]
	public void T03_DrawerOpensAndClosesWithSounds ()
	{
		Drawer d = null;
		Play.Level (() =>
		{
			d = Btn ("Drawer", Vector2.zero).gameObject.AddComponent<Drawer> ();
			d.open = Play.Obj ("Open", new Vector2 (0, -1), d.transform);
			d.closed = Play.Obj ("Closed", Vector2.zero, d.transform);
			d.open.SetActive (false);
			d.openSound = EngineHost.MakeClip ("add", 1f); d.closeSound = EngineHost.MakeClip ("remove", 1f);
		});
		Play.Tap (Vector2.zero);
		Assert.Equal (-1f, d.transform.position.y, 3);
		Assert.True (d.open.activeSelf && !d.closed.activeSelf && Play.Playing ("add"));
		Play.Tap (new Vector2 (0, -1));
		Assert.Equal (0f, d.transform.position.y, 3);
		Assert.True (!d.open.activeSelf && d.closed.activeSelf && Play.Playing ("remove"));
	}

	/// <summary>
	/// The door plays the named state on its parent's Animator, not on one of its own.
	/// </summary>
	[Fact]
	public void T04_DoorTapPlaysStateOnParentAnimator ()
	{
		Animator anim = null;
		Play.Level (() =>
		{
			anim = Play.Obj ("Wardrobe", At).AddComponent<Animator> ();
			PickController door = Btn ("Door", At);
			door.transform.SetParent (anim.transform);
			door.gameObject.AddComponent<RightDoor> ().state = "open";
		});
		Play.Tap (At);
		Assert.Equal ("open", anim.currentState);
	}

	/// <summary>
	/// The lift clip is 5 long and is also added to SoundManager's clips. After tapping Down it is
	/// playing at 1.5 s and has stopped by 1.8 s, well before its length.
	/// </summary>
	[Fact]
	public void T05_ElevatorButtonPlaysSoundAndStopsIt ()
	{
		Play.Level (() =>
		{
			Object.FindObjectOfType<SoundManager> ().clips.Add (EngineHost.MakeClip ("lift", 5f));
			ElevatorSound e = Play.Obj ("Elevator", Vector2.zero).AddComponent<ElevatorSound> ();
			e.buttons = new List<PickController> { Btn ("Up", At), Btn ("Down", new Vector2 (3, 0)) };
			e.sound = EngineHost.MakeClip ("lift", 5f);
		});
		Play.Tap (new Vector2 (3, 0));
		Play.Run (1.5f);
		Assert.True (Play.Playing ("lift"));
		Play.Run (0.3f);
		Assert.False (Play.Playing ("lift"));
	}

	/// <summary>
	/// Stage plays up, and Prop tapped right after is ignored. Prop tapped after 1.2 s plays down,
	/// so the animator records exactly up then down.
	/// </summary>
	[Fact]
	public void T06_EitherButtonTogglesLiftIgnoringQuickPresses ()
	{
		Animator lift = null;
		Play.Level (() =>
		{
			BaseButton b = Play.Obj ("Lift", Vector2.zero).AddComponent<BaseButton> ();
			b.Anim = lift = b.gameObject.AddComponent<Animator> ();
			b.ButtonPropRoom = Btn ("Prop", At);
			b.ButtonStage = Btn ("Stage", new Vector2 (3, 0));
		});
		Play.Tap (new Vector2 (3, 0));
		Play.Tap (At);
		Play.Run (1.2f);
		Play.Tap (At);
		Assert.Equal (new[] { "up", "down" }, lift.playedStates);
	}

	/// <summary>
	/// The stage tap pulls L from -5 and R from 5 to local x -2.5 and 2.5. M, already at 1, stays
	/// where it is.
	/// </summary>
	[Fact]
	public void T07_ButtonPullsPropsInsideLimit ()
	{
		PickController left = null, right = null, mid = null;
		Play.Level (() =>
		{
			BaseObjectPosition b = Play.Obj ("Stage", Vector2.zero).AddComponent<BaseObjectPosition> ();
			b.gameObject.AddComponent<EdgeCollider2D> ();
			b.colliders = new List<Transform> { b.transform };
			b.buttonProproom = Btn ("Prop", new Vector2 (0, -3));
			b.buttonStage = Btn ("Stage", new Vector2 (3, -3));
			foreach (PickController p in new[] { left = Play.Item ("L", new Vector2 (-5, 0)), right = Play.Item ("R", new Vector2 (5, 0)), mid = Play.Item ("M", new Vector2 (1, 0)) })
				p.transform.SetParent (b.transform);
		});
		Play.Tap (new Vector2 (3, -3));
		Assert.Equal (-2.5f, left.transform.localPosition.x, 3);
		Assert.Equal (2.5f, right.transform.localPosition.x, 3);
		Assert.Equal (1f, mid.transform.localPosition.x, 3);
	}

	/// <summary>
	/// The tap at At + (0.2, 0.3) gives (-2.8, 0.3); Puff is spawned there as the item's child. Its
	/// sorting order is 6 on S_PICK, one above the 5 that Play.Item gives the item.
	/// </summary>
	[Fact]
	public void T08_TapPlaysSoundAndSpawnsEffectAtPointer ()
	{
		PickController item = null;
		Play.Level (() =>
		{
			item = Btn ("Toy", At);
			OnClickEffect e = item.gameObject.AddComponent<OnClickEffect> ();
			e.effect = EngineHost.MakePrefab (Play.Obj ("Puff", Vector2.zero)).AddComponent<ParticleSystem> ();
			e.sound = EngineHost.MakeClip ("ding", 1f);
		});
		Play.Tap (At + new Vector2 (0.2f, 0.3f));
		Transform puff = item.transform.Find ("Puff(Clone)");
		Assert.True (Vector3.Distance (new Vector3 (-2.8f, 0.3f, 0), puff.position) < 1e-4f);
		Assert.Equal (6, puff.GetComponent<ParticleSystemRenderer> ().sortingOrder);
		Assert.Equal ("S_PICK", puff.GetComponent<ParticleSystemRenderer> ().sortingLayerName);
		Assert.True (Play.Playing ("ding"));
	}

	/// <summary>
	/// One tap starts the child particle system and plays the sound.
	/// </summary>
	[Fact]
	public void T09_TapPlaysParticlesAndSound ()
	{
		ParticleSystem ps = null;
		Play.Level (() =>
		{
			PickController item = Btn ("Toy", At);
			ps = Play.Obj ("Sparks", At, item.transform).AddComponent<ParticleSystem> ();
			item.gameObject.AddComponent<OnClickPlayPs> ().sound = EngineHost.MakeClip ("ding", 1f);
		});
		Play.Tap (At);
		Assert.True (ps.isPlaying && Play.Playing ("ding"));
	}

	/// <summary>
	/// Taps play the listed clips in turn. The third tap (clicksToPlay) also plays the particles
	/// and resets clicks to 0. The fourth tap makes clicks 1; after a 3.1 s pause, the next tap
	/// makes it 1 again, not 2, so the pause reset the count.
	/// </summary>
	[Fact]
	public void T10_TapsPlaySoundsInTurnAndNthPlaysParticles ()
	{
		ParticleSystem ps = null; OnClicksPlayPs t = null;
		Play.Level (() =>
		{
			t = Btn ("Drum", At).gameObject.AddComponent<OnClicksPlayPs> ();
			ps = Play.Obj ("Notes", At, t.transform).AddComponent<ParticleSystem> ();
			t.particleSystems = new List<ParticleSystem> { ps };
			t.sound = new[] { "add", "remove", "drop" }.Select (n => EngineHost.MakeClip (n, 1f)).ToList ();
			t.clicksToPlay = 3;
		});
		foreach (string clip in new[] { "add", "remove" })
		{
			Play.Tap (At);
			Assert.True (Play.Playing (clip) && !ps.isPlaying);
		}
		Play.Tap (At);
		Assert.True (Play.Playing ("drop") && ps.isPlaying);
		Assert.Equal (0, t.clicks);
		Play.Tap (At);
		Play.Run (3.1f);
		Play.Tap (At);
		Assert.Equal (1, t.clicks);
	}

	/// <summary>
	/// Two quick taps flip x scale to -1. A tap, a 1 s wait and another tap leave it unflipped. The
	/// last tap comes right after the previous one and flips it back to 1.
	/// </summary>
	[Fact]
	public void T11_QuickTapsMirrorSlowTapsDoNot ()
	{
		Transform item = null;
		Play.Level (() => item = Btn ("Duck", At).gameObject.AddComponent<OnClicksFlip> ().transform);
		Play.Tap (At); Play.Tap (At);
		Assert.Equal (-1f, item.localScale.x);
		Play.Tap (At); Play.Run (1f); Play.Tap (At);
		Assert.Equal (-1f, item.localScale.x);
		Play.Tap (At);
		Assert.Equal (1f, item.localScale.x);
	}

	/// <summary>
	/// Pressing shows Open in place of Folded, and the item's box and polygon colliders take Open's
	/// size (2, 3) and offset up. Dropped on the Bow hook, it keeps Open. Dragged to (0, 3) and
	/// released, it goes back to Folded's 1x1 size and zero offset.
	/// </summary>
	[Fact]
	public void T12_ClickSpriteShownWhileHeldKeptInContainer ()
	{
		OnClickSprite s = null; PickController item = null;
		Play.Level (() =>
		{
			item = Play.Item ("Bag", At, TagName.Bow);
			item.gameObject.AddComponent<PolygonCollider2D> ().offset = new Vector2 (0, 0.1f);
			s = item.gameObject.AddComponent<OnClickSprite> ();
			s.defaultSprite = Play.Obj ("Folded", At, item.transform);
			s.clickSprite = Play.Obj ("Open", At, item.transform);
			s.clickSprite.SetActive (false);
			foreach (GameObject g in new[] { s.defaultSprite, s.clickSprite })
			{
				g.AddComponent<BoxCollider2D> ().size = g == s.clickSprite ? new Vector2 (2, 3) : Vector2.one;
				g.AddComponent<PolygonCollider2D> ().offset = g == s.clickSprite ? Vector2.up : Vector2.zero;
				// The children's colliders are off; only the item's own colliders are expected to
				// take on their values.
				foreach (Collider2D c in g.GetComponents<Collider2D> ()) c.enabled = false;
			}
			Play.Cont ("Hook", new Vector2 (3, 0), TagName.Bow);
		});
		EngineHost.SetPointer (At, true); EngineHost.Step ();
		Assert.True (s.clickSprite.activeSelf && !s.defaultSprite.activeSelf);
		Assert.Equal (new Vector2 (2, 3), item.BoxColliderObj.size);
		Assert.Equal (Vector2.up, item.PolyColliderObj.offset);
		Play.Drag (At, new Vector2 (3, 0));
		Assert.True (s.clickSprite.activeSelf);
		Play.Drag (new Vector2 (3, 0), new Vector2 (0, 3));
		Assert.True (s.defaultSprite.activeSelf && !s.clickSprite.activeSelf);
		Assert.Equal (Vector2.one, item.BoxColliderObj.size);
		Assert.Equal (Vector2.zero, item.PolyColliderObj.offset);
	}

	/// <summary>
	/// The box collider takes onDragSize while pressed and returns to Play.Item's 1x1 on release.
	/// </summary>
	[Fact]
	public void T13_PressedColliderUsesDragSize ()
	{
		PickController item = null;
		Play.Level (() =>
		{
			item = Play.Item ("Bag", At);
			item.gameObject.AddComponent<OnClickSetBoxColl> ().onDragSize = new Vector2 (0.2f, 0.3f);
		});
		EngineHost.SetPointer (At, true); EngineHost.Step ();
		Assert.Equal (new Vector2 (0.2f, 0.3f), item.BoxColliderObj.size);
		EngineHost.SetPointer (At, false); EngineHost.Step ();
		Assert.Equal (Vector2.one, item.BoxColliderObj.size);
	}

	/// <summary>
	/// Each tap flips both the Animator's enabled flag and isTurnedOff.
	/// </summary>
	[Fact]
	public void T14_TapTogglesAnimator ()
	{
		OnMouseDownAnimation t = null;
		Play.Level (() =>
		{
			t = Btn ("Fan", At).gameObject.AddComponent<OnMouseDownAnimation> ();
			t.anim = t.gameObject.AddComponent<Animator> ();
		});
		Play.Tap (At);
		Assert.True (!t.anim.enabled && t.isTurnedOff);
		Play.Tap (At);
		Assert.True (t.anim.enabled && !t.isTurnedOff);
	}

	/// <summary>
	/// The off switch at x 4 disables the decor animator and the on switch at x 2 enables it. Once
	/// the decor itself has been tapped off, the on switch leaves it disabled.
	/// </summary>
	[Fact]
	public void T15_SwitchesSetDecorAnimatorUnlessDecorTurnedOff ()
	{
		Animator decor = null;
		Play.Level (() =>
		{
			decor = Btn ("Decor", At).gameObject.AddComponent<Animator> ();
			decor.gameObject.AddComponent<OnMouseDownAnimation> ().anim = decor;
			foreach (bool on in new[] { true, false })
			{
				PlayDefaultAnimation s = Btn ("Switch" + on, new Vector2 (on ? 2 : 4, 0)).gameObject.AddComponent<PlayDefaultAnimation> ();
				s.DecorAnimation = decor; s.turnOnDecor = on;
			}
		});
		Play.Tap (new Vector2 (4, 0));
		Assert.False (decor.enabled);
		Play.Tap (new Vector2 (2, 0));
		Assert.True (decor.enabled);
		Play.Tap (At);
		Play.Tap (new Vector2 (2, 0));
		Assert.False (decor.enabled);
	}

	/// <summary>
	/// While pressed, the aim point's alpha is 100/255; after release it is 0.
	/// </summary>
	[Fact]
	public void T16_AimShowsWhileHeld ()
	{
		SpriteRenderer point = null;
		Play.Level (() =>
		{
			ShowAim a = Play.Item ("Gun", At).gameObject.AddComponent<ShowAim> ();
			a.point = point = Play.Sprite (Play.Obj ("Point", At, a.transform));
		});
		EngineHost.SetPointer (At, true); EngineHost.Step ();
		Assert.Equal (100f / 255f, point.color.a, 3);
		EngineHost.SetPointer (At, false); EngineHost.Step ();
		Assert.Equal (0f, point.color.a);
	}
}
