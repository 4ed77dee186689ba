/*
 * Tests garden and kitchen interactions: planting seeds, watering, refilling cans, vases,
 * bouquets, flower arrangements, eating, pouring and breaking glass. Each scene is built in code,
 * then driven with simulated pointer holds, drags, releases and timed runs. Hold presses and moves
 * with the pointer still down and never releases, so a fact can check what happens while an item
 * is held over a target. Release then lifts the pointer for one step. Pot and Can build the shared
 * plant and watering-can setups, and Child finds their parts by name, inactive ones included.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

public class GardenKitchenTests
{
	// A flower pot: Plant with seven stages; its Seed container holds the preview (child 0) and
	// the seedling, two spare marks and the glow (child 1).
	static Plant Pot (Vector2 pos)
	{
		Plant plant = Play.Obj ("Pot", pos).AddComponent<Plant> ();
		plant.stages = new List<GameObject> ();
		// All seven stages start hidden; watering is expected to show one at a time.
		for (int i = 0; i < 7; i++) { GameObject s = Play.Obj ("Stage" + i, pos, plant.transform); s.SetActive (false); plant.stages.Add (s); }
		Container soil = Play.Cont ("Soil", pos, TagName.Seed, plant.transform, 1.5f);
		// The preview starts almost invisible at alpha 0.005; G01 expects 0.5 while a packet
		// hovers and 0.005 again after planting.
		Play.Sprite (Play.Obj ("P", pos, Play.Obj ("Preview", pos, soil.transform).transform)).color = new Color (1, 1, 1, 0.005f);
		Transform marks = Play.Obj ("Marks", pos, soil.transform).transform;
		// Only "a" and "b" start active; Seedling and Glow are hidden.
		foreach (string n in new[] { "Seedling", "a", "b", "Glow" }) Play.Sprite (Play.Obj (n, pos, marks)).gameObject.SetActive (n == "a" || n == "b");
		return plant;
	}

	static void Hold (Vector2 from, Vector2 to, int frames = 4)
	{
		EngineHost.SetPointer (from, true); EngineHost.Step ();
		// Steps once at from, then frames more steps along the line. With 4 frames from (-3, 0) to
		// (3, 0), x goes -1.5, 0, 1.5, 3.
		for (int i = 1; i <= frames; i++) { EngineHost.SetPointer (Vector2.Lerp (from, to, (float)i / frames), true); EngineHost.Step (); }
	}

	static void Release (Vector2 at) { EngineHost.SetPointer (at, false); EngineHost.Step (); }

	/// <summary>
	/// Includes inactive children and returns the first match by name; First throws if no child has
	/// that name.
	/// </summary>
	static Transform Child (Component c, string name) { return c.GetComponentsInChildren<Transform> (true).First (t => t.name == name); }

	[Fact]
	public void G01_SeedPacketPreviewsAndPlantsInEmptyPot ()
	{
		Plant pot = null; PickController flower = null; Seed seed = null;
		Play.Level (() =>
		{
			pot = Pot (new Vector2 (3, 0));
			flower = EngineHost.MakePrefab (Play.Obj ("Rose", Vector2.zero)).AddComponent<PickController> ();
			Play.Sprite (Play.Obj ("Petals", Vector2.zero, flower.transform));
			GameObject spawner = Play.Obj ("SeedSpawner", new Vector2 (-3, -3));
			// The spawner has no prefabs to spawn; its plant list names the pot's Soil container,
			// the first Container under the pot.
			spawner.AddComponent<ObjectSpawner> ().prefabToSpawn = new PickController[0];
			spawner.AddComponent<SeedSpawnerPlantList> ().plantContainer = new List<Container> { pot.GetComponentInChildren<Container> () };
			PickController packet = Play.Item ("Packet", new Vector2 (-3, 0));
			// The packet is parented to the spawner.
			packet.transform.SetParent (spawner.transform);
			packet.gameObject.AddComponent<Animator> ();
			seed = packet.gameObject.AddComponent<Seed> ();
			seed.Flower = flower;
			seed.psOnDestroy = EngineHost.MakePrefab (new GameObject ("Puff")).AddComponent<ParticleSystem> ();
			packet.gameObject.AddComponent<ShowFlowers> ();
		});
		SpriteRenderer preview = Child (pot, "P").GetComponent<SpriteRenderer> ();
		// While the packet is held over the pot, the preview takes the flower's Petals sprite at
		// alpha 0.5 and the glow is shown.
		Hold (new Vector2 (-3, 0), new Vector2 (3, 0));
		Assert.Equal ("Petals", preview.sprite.name);
		Assert.Equal (0.5f, preview.color.a);
		Assert.True (Child (pot, "Glow").gameObject.activeSelf);
		// Dropping plants the seed: it moves under Soil, its Animator enters "Seed", and the
		// preview and glow are reset.
		Release (new Vector2 (3, 0));
		Assert.True (pot.HasSeed);
		Assert.Equal (Child (pot, "Soil"), seed.transform.parent);
		Assert.Equal ("Seed", seed.GetComponent<Animator> ().currentState);
		Assert.Equal (0.005f, preview.color.a);
		Assert.False (Child (pot, "Glow").gameObject.activeSelf);
		// The seed's steps are called directly in order. One step later the packet is gone, and
		// the pot has watering on, the flower prefab set and the seedling shown.
		seed.PlaySeedPs (); seed.PlaceSeed (); seed.SetSeedActive (); seed.StopSeedPs (); seed.DestroyPack ();
		EngineHost.Step ();
		Assert.True (seed == null);
		Assert.True (pot.wateringEnabled);
		Assert.Same (flower.gameObject, pot.Flower);
		Assert.True (Child (pot, "Seedling").gameObject.activeSelf);
	}

	// A watering can with its spout at (1, -0.5), idle and pouring particles and a looping sound.
	static WateringCan Can (Vector2 pos, float water, Transform parent = null)
	{
		PickController pc = Play.Item ("Can", pos);
		if (parent != null) pc.transform.SetParent (parent);
		WateringCan can = pc.gameObject.AddComponent<WateringCan> ();
		can.waterLevel = water;
		// The spout is offset (1, -0.5) from the can, and the arrow's collider is 2 above it.
		can.TargetPoint = Play.Obj ("Spout", pos + new Vector2 (1, -0.5f), pc.transform).transform;
		can.AfkAnimation = Play.Obj ("Drops", pos, pc.transform).AddComponent<ParticleSystem> ();
		can.InUseAnimation = Play.Obj ("Pour", pos, pc.transform).AddComponent<ParticleSystem> ();
		can.spriteToRotate = Play.Obj ("Body", pos, pc.transform).transform;
		can.waterLevelSprite = Play.Obj ("Water", pos, pc.transform).transform;
		can.disableArrow = Play.Obj ("Arrow", pos + new Vector2 (0, 2), pc.transform).AddComponent<BoxCollider2D> ();
		can.wateringSound = EngineHost.MakeClip ("loop", 1f);
		return can;
	}

	[Fact]
	public void G02_WateringEvolvesPlantAndDrainsCan ()
	{
		Plant pot = null; WateringCan can = null;
		Play.Level (() =>
		{
			// Watering is enabled from the start, so no seed is needed.
			pot = Pot (new Vector2 (3, 0)); pot.wateringEnabled = true; can = Can (new Vector2 (-3, 0), 100);
			pot.Flower = EngineHost.MakePrefab (Play.Item ("Rose", Vector2.zero).gameObject);
		});
		// Holding the can at (2, 0.5) puts its spout at (3, 0), right on the pot.
		Hold (new Vector2 (-3, 0), new Vector2 (2, 0.5f));
		for (int i = 0; i < 140; i++) EngineHost.Step ();
		// After 140 more frames, only stage 2 is shown. The pot holds 20–22 water, the can has
		// dropped to 85–87, the body is tilted 30°, and pouring, sound and the disabled arrow are
		// active.
		Assert.Equal (2, pot.currentStage);
		Assert.InRange (pot.waterLevel, 20f, 22f);
		Assert.True (pot.stages[2].activeSelf && !pot.stages[1].activeSelf);
		Assert.InRange (can.waterLevel, 85f, 87f);
		Assert.Equal (30f, can.spriteToRotate.localEulerAngles.z, 3);
		Assert.True (can.InUseAnimation.isPlaying && Play.Playing ("loop") && !can.disableArrow.enabled);
		for (int i = 0; i < 300; i++) EngineHost.Step ();
		// After 300 more frames the pot reaches the last stage, 6, and that stage holds a clone of
		// the flower prefab.
		Assert.Equal (6, pot.currentStage);
		Assert.InRange (pot.waterLevel, 60f, 61f);
		Assert.Equal ("Rose(Clone)", pot.stages[6].transform.GetChild (0).name);
		// Within 0.3 s of release the can tilts back to 0, the sound stops and the arrow's
		// collider is on again.
		Release (new Vector2 (2, 0.5f));
		Play.Run (0.3f);
		Assert.Equal (0f, can.spriteToRotate.localEulerAngles.z, 3);
		Assert.False (Play.Playing ("loop"));
		Assert.True (can.disableArrow.enabled);
	}

	[Fact]
	public void G02_CanWithoutSoundPoursAndFlipsBack ()
	{
		WateringCan can = null;
		Play.Level (() =>
		{
			Pot (new Vector2 (3, 0)).wateringEnabled = true;
			// With no clip, pouring must still drain the can and restore the arrow on release.
			can = Can (new Vector2 (-3, 0), 100); can.wateringSound = null;
		});
		Hold (new Vector2 (-3, 0), new Vector2 (2, 0.5f));
		Play.Run (0.5f);
		Release (new Vector2 (2, 0.5f));
		Assert.True (can.waterLevel < 100f && can.disableArrow.enabled);
	}

	[Fact]
	public void G03_TapFillsCanPresentUntilTappedAgain ()
	{
		WateringCan can = null; PickController tap = null;
		Play.Level (() =>
		{
			// The holder container keeps the empty can at the origin below the tap at (0, 3).
			Container holder = Play.Cont ("Holder", new Vector2 (0, 0), TagName.Unknown, null, 2f);
			can = Can (new Vector2 (0, 0), 0, holder.transform);
			tap = Play.Item ("Tap", new Vector2 (0, 3));
			Play.Obj ("Stream", new Vector2 (0, 2), tap.transform).AddComponent<ParticleSystem> ();
			WateringCanTap t = holder.gameObject.AddComponent<WateringCanTap> ();
			t.tap = tap; t.button = Play.Sprite (Play.Obj ("Button", new Vector2 (2, 3)));
		});
		ParticleSystem stream = tap.GetComponentInChildren<ParticleSystem> ();
		Play.Tap (new Vector2 (0, 3));
		// The first tap starts the stream, and after 1.5 s the can holds 9–12.
		Assert.True (stream.isPlaying);
		Play.Run (1.5f);
		float level = can.waterLevel;
		Assert.InRange (level, 9f, 12f);
		// The second tap stops it: in the next second the level rises by at most 1.
		Play.Tap (new Vector2 (0, 3));
		Play.Run (1f);
		Assert.False (stream.isPlaying);
		Assert.InRange (can.waterLevel, level, level + 1);
		// After the third tap the can fills to exactly 100 within 12 s. The stream then stops by
		// itself and the idle drops play.
		Play.Tap (new Vector2 (0, 3));
		Play.Run (12f);
		Assert.Equal (100f, can.waterLevel);
		Assert.False (stream.isPlaying);
		Assert.True (can.AfkAnimation.isPlaying);
	}

	[Fact]
	public void G04_VaseCopiesFlowerToPositionsAndDestroysIt ()
	{
		Vase vase = null; PickController tulip = null;
		Play.Level (() =>
		{
			tulip = Play.Item ("Tulip", new Vector2 (-3, 0), TagName.Flower);
			vase = Play.Cont ("Vase", new Vector2 (3, 0), TagName.Flower).gameObject.AddComponent<Vase> ();
			vase.positions = new List<SpriteRenderer> ();
			for (int i = 0; i < 3; i++) { SpriteRenderer r = Play.Sprite (Play.Obj ("Pos" + i, new Vector2 (3 + i, 1))); r.enabled = false; vase.positions.Add (r); }
		});
		// Dropping the tulip on the vase destroys it and shows its sprite at all three hidden
		// positions.
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		Assert.True (tulip == null);
		Assert.All (vase.positions, r => Assert.True (r.enabled && r.sprite.name == "Tulip"));
	}

	[Fact]
	public void G05_BouquetSwapsPlacesWithReceivedHolder ()
	{
		PickController wrap = null, holder = null; Container slot = null, hand = null;
		Play.Level (() =>
		{
			hand = Play.Cont ("Hand", new Vector2 (3, 0), TagName.CharHandL, null, 0.5f);
			// The hand forces sorting order 7, which the new holder in the hand must take.
			hand.gameObject.AddComponent<OverriderSortOrder> ().sortingOrder = 7;
			wrap = Play.Item ("Wrap", new Vector2 (3, 0));
			wrap.transform.SetParent (hand.transform);
			// The wrap's slot is a Flower container carrying the Bouquet component, inside the
			// wrap held by the hand.
			Play.Cont ("WrapSlot", new Vector2 (3, 0.5f), TagName.Flower, wrap.transform, 0.6f).gameObject.AddComponent<Bouquet> ();
			holder = Play.Item ("Holder", new Vector2 (-3, 0), TagName.Flower);
			Play.Obj ("Parts", new Vector2 (-3, 0), holder.transform);
			Transform tags = Play.Obj ("Tags", new Vector2 (-3, 0), holder.transform).transform;
			Play.Obj ("Leaf", new Vector2 (-3, 0), tags); Play.Obj ("Bow", new Vector2 (-3, 0), tags);
			// The holder carries a Bouquet-tagged slot in its Tags child.
			slot = Play.Cont ("BouquetSlot", new Vector2 (-3, -1), TagName.Bouquet, tags, 0.2f);
		});
		// Dragging the holder onto the wrap swaps them. The wrap moves into the holder's slot, the
		// holder moves into the hand at order 7, and the Bouquet component is removed from the
		// wrap.
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0.5f));
		Assert.Equal (slot.transform, wrap.transform.parent);
		Assert.Equal (hand.transform, holder.transform.parent);
		Assert.Equal (7, holder.MainSprite.sortingOrder);
		Assert.Null (wrap.GetComponentInChildren<Bouquet> ());
	}

	[Fact]
	public void G06_FlowerPositionsFillGroupsThenReskin ()
	{
		FlowerPositions fp = null; PolygonCollider2D outline = null;
		Play.Level (() =>
		{
			GameObject bunch = Play.Obj ("Bunch", new Vector2 (3, 0));
			outline = bunch.AddComponent<PolygonCollider2D> ();
			Container c = Play.Cont ("Flowers", new Vector2 (3, 0), TagName.Flower, bunch.transform, 2f);
			c.AcceptMultipleObj = true;
			fp = c.gameObject.AddComponent<FlowerPositions> ();
			// Four positions at x 2–5, filled in groups of FlowerStageLimit 2.
			fp.Position = Enumerable.Range (0, 4).Select (i => Play.Obj ("P" + i, new Vector2 (2 + i, 1), c.transform).transform).ToList ();
			fp.FlowerStageLimit = 2;
			fp.setPolCollByThis = fp.Position[0];
			fp.setPolygonCollider = bunch.AddComponent<SetPolyColl> ();
			// Rose i sits at y 2i and carries a polygon collider offset by i, so copies can be
			// traced back to their rose.
			for (int i = 0; i < 3; i++) Play.Item ("Rose" + i, new Vector2 (-3, 2 * i), TagName.Flower).gameObject.AddComponent<PolygonCollider2D> ().offset = new Vector2 (0, i);
		});
		for (int i = 0; i < 3; i++) { Play.Drag (new Vector2 (-3, 2 * i), new Vector2 (3, 0)); Play.Run (0.1f); }
		PickController[] copies = fp.Position.Select (p => p.GetComponentInChildren<PickController> ()).ToArray ();
		Assert.All (copies, c => Assert.True (c.disableMove && !c.BoxColliderObj.enabled));
		// The last two drops fill the four positions in pairs, newest first, and Rose0 appears in
		// none of them. The copies are fixed in place with colliders off.
		Assert.Equal (new[] { "Rose2", "Rose2", "Rose1", "Rose1" }, copies.Select (c => c.MainSprite.sprite.name));
		// The first position's copy keeps Rose2's collider offset.
		Assert.Equal (2, copies[0].GetComponent<PolygonCollider2D> ().offset.y);
		// The bunch outline ends with two paths after the reskin.
		Assert.Equal (2, outline.pathCount);
		Assert.Equal (new Vector2 (-1.5f, 2.5f), outline.GetPath (1)[0]);
		// No rose is left loose at the scene root; each original was used up.
		Assert.DoesNotContain (Object.FindObjectsOfType<PickController> (), p => p.name.StartsWith ("Rose") && p.transform.parent == null);
	}

	[Fact]
	public void K01_FoodHeldAtMouthIsEatenStageByStage ()
	{
		FoodItem food = null; Container mouth = null;
		Play.Level (() =>
		{
			mouth = Play.Cont ("Mouth", new Vector2 (3, 0), TagName.CharMouth);
			// The mouth accepts nothing, so holding food over it does not drop the food in.
			mouth.DoNotAcceptAnything = true;
			mouth.gameObject.AddComponent<Animator> ();
			mouth.gameObject.AddComponent<FoodEater> ();
			PickController pc = Play.Item ("Cake", new Vector2 (-3, 0));
			food = pc.gameObject.AddComponent<FoodItem> ();
			food.targetSprite = Play.Sprite (Play.Obj ("Slice", new Vector2 (-3, 0), pc.transform)).transform;
			food.spriteStages = new[] { EngineHost.MakeSprite ("bitten", 1, 1), EngineHost.MakeSprite ("crumbs", 1, 1) };
			food.eatSound = EngineHost.MakeClip ("loop", 1); food.playSound = true;
		});
		SpriteRenderer sprite = food.targetSprite.GetComponent<SpriteRenderer> ();
		Hold (new Vector2 (-3, 0), new Vector2 (3, 0));
		// Holding the cake at the mouth opens it at once.
		Assert.Equal ("Open", mouth.GetComponent<Animator> ().currentState);
		// The sprite is still unchanged at 0.9 s. By 1.1 s it shows the first stage and the eating
		// sound loops. By 3.2 s it shows the last stage and is hidden.
		Play.Run (0.9f);
		Assert.Equal ("Slice", sprite.sprite.name);
		Play.Run (0.2f);
		Assert.Equal ("bitten", sprite.sprite.name);
		Assert.True (Play.Playing ("loop"));
		Play.Run (2.1f);
		Assert.Equal ("crumbs", sprite.sprite.name);
		Assert.False (sprite.gameObject.activeSelf);
		// Releasing after the last stage destroys the food and stops the sound.
		Release (new Vector2 (3, 0));
		Assert.True (food == null);
		Assert.False (Play.Playing ("loop"));
	}

	[Fact]
	public void K02_BottleSnapsAboveTargetAndTilts ()
	{
		Bottle bottle = null;
		Play.Level (() =>
		{
			Play.Obj ("Table", new Vector2 (3, 0)).AddComponent<BoxCollider2D> ();
			Play.Item ("Glass", new Vector2 (3, 0), TagName.CharHandR);
			bottle = Play.Item ("Bottle", new Vector2 (-3, 2)).gameObject.AddComponent<Bottle> ();
			bottle.raycast = Play.Obj ("Neck", new Vector2 (-3, 1), bottle.transform).transform;
			bottle.sprite = Play.Obj ("Body", new Vector2 (-3, 2), bottle.transform).transform;
			// The neck sits 1 below the body; the target tag and pick layer match the glass at (3,
			// 0).
			bottle.angle = 90; bottle.objTagName = TagName.CharHandR; bottle.layer = LayerMask.GetMask ("L_PICK");
		});
		Hold (new Vector2 (-3, 2), new Vector2 (3, 1.2f));
		Play.Run (1.1f);
		// After 1.1 s of holding near (3, 1.2), the bottle snaps to (3, 1.5) and its body tilts to
		// about 90° at a local offset near (-1, -1).
		Assert.Equal (new Vector3 (3, 1.5f, 0), bottle.transform.position);
		Assert.InRange (bottle.sprite.localEulerAngles.z, 85f, 90.1f);
		Assert.True (Vector3.Distance (new Vector3 (-1, -1, 0), bottle.sprite.localPosition) < 0.1f);
		Release (new Vector2 (3, 1.2f));
		Play.Run (1.1f);
		// After release the body returns close to its local origin.
		Assert.True (bottle.sprite.localPosition.magnitude < 0.1f);
	}

	[Fact]
	public void K03_GlassFillsOverListedContainerUntilStopped ()
	{
		FillGlass glass = null;
		Play.Level (() =>
		{
			// The jug carries the tag listed in the glass's containers but takes no items.
			Play.Cont ("Jug", new Vector2 (3, 0), TagName.CharHandR).DoNotAcceptAnything = true;
			PickController pc = Play.Item ("Glass", new Vector2 (-3, 0));
			pc.gameObject.AddComponent<Animator> ();
			Play.Obj ("Splash", new Vector2 (-3, 0), pc.transform).AddComponent<ParticleSystem> ();
			glass = pc.gameObject.AddComponent<FillGlass> ();
			glass.spriteToSnap = Play.Obj ("Look", new Vector2 (-3, 0), pc.transform).transform;
			glass.snapPosition = new Vector3 (0.3f, 0.2f, 0);
			glass.containers = new List<TagName> { TagName.CharHandR };
			glass.fillStateName = "Fill"; glass.flipBackStateName = "FlipBack";
		});
		PickController pc = glass.GetComponent<PickController> ();
		Animator anim = glass.GetComponent<Animator> ();
		Hold (new Vector2 (-3, 0), new Vector2 (3, 0));
		// Holding over the jug locks movement, starts the splash, plays "Fill" and snaps the look
		// to snapPosition.
		Assert.True (pc.disableMove && glass.ps.isPlaying && anim.currentState == "Fill");
		Assert.Equal (new Vector3 (0.3f, 0.2f, 0), glass.spriteToSnap.localPosition);
		// Moving the pointer away leaves the glass at (3, 0), because movement is locked.
		EngineHost.SetPointer (new Vector2 (0, 0), true); EngineHost.Step ();
		Assert.True (new Vector3 (3, 0, 0) == glass.transform.position);
		// Stopping the fill unlocks the glass, stops the splash, plays "FlipBack" and resets the
		// look within 1.6 s.
		glass.StopFillInvoke ();
		Play.Run (1.6f);
		Assert.False (pc.disableMove || glass.ps.isPlaying);
		Assert.Equal ("FlipBack", anim.currentState);
		Assert.Equal (Vector3.zero, glass.spriteToSnap.localPosition);
		Hold (new Vector2 (0, 0), new Vector2 (3, 0));
		Assert.Equal ("Fill", anim.currentState);
		// Releasing during a second fill stops it at once, with no wait.
		Release (new Vector2 (3, 0));
		Assert.False (pc.disableMove || glass.ps.isPlaying);
		Assert.Equal ("FlipBack", anim.currentState);
	}

	[Fact]
	public void K04_WaterMachineFillsEmptyCup ()
	{
		FoodElement cup = null; WaterMachine machine = null;
		Play.Level (() =>
		{
			machine = Play.Obj ("Machine", new Vector2 (3, 2)).AddComponent<WaterMachine> ();
			machine.cont = Play.Cont ("Spot", new Vector2 (3, 0), TagName.CharHandR, machine.transform);
			machine.ps = Play.Obj ("Water", new Vector2 (3, 1), machine.transform).AddComponent<ParticleSystem> ();
			machine.sound = EngineHost.MakeClip ("ding", 1);
			// The cup carries the spot's tag, and state index 1 is the "water" sprite.
			cup = Play.Item ("Cup", new Vector2 (-3, 0), TagName.CharHandR).gameObject.AddComponent<FoodElement> ();
			cup.stateSprites = new List<Sprite> { EngineHost.MakeSprite ("empty", 1, 1), EngineHost.MakeSprite ("water", 1, 1) };
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		Assert.True (machine.ps.isPlaying && Play.Playing ("ding"));
		// While filling, the machine plays water and sound and the cup's collider is off. After
		// 1.1 s the cup is at state 1 with the water sprite, and everything is reversed.
		Assert.False (cup.GetComponent<BoxCollider2D> ().enabled);
		Play.Run (1.1f);
		Assert.Equal (1, cup.currentState);
		Assert.Equal ("water", cup.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.True (cup.GetComponent<BoxCollider2D> ().enabled);
		Assert.False (machine.ps.isPlaying || Play.Playing ("ding"));
	}

	[Fact]
	public void K05_GlassBreaksOnlyWhenDroppedFromHigh ()
	{
		BreakGlass[] glasses = new BreakGlass[3];
		Play.Level (() =>
		{
			Play.Floor (0);
			GameObject[] pieces = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				PickController piece = Play.Item (i == 0 ? "EmptyPiece" : "FilledPiece", Vector2.zero);
				piece.gameObject.AddComponent<PolygonCollider2D> ();
				pieces[i] = EngineHost.MakePrefab (piece.gameObject);
			}
			for (int i = 0; i < 3; i++)
			{
				// Glasses at x -3, 0, 3; the first two at y 5, the third at y 1. Only glass 1 is
				// filled.
				PickController pc = Play.Item ("Glass" + i, new Vector2 (3 * i - 3, i < 2 ? 5 : 1));
				pc.gameObject.AddComponent<PolygonCollider2D> ();
				pc.gameObject.AddComponent<FoodElement> ().currentState = i == 1 ? 1 : 0;
				glasses[i] = pc.gameObject.AddComponent<BreakGlass> ();
				glasses[i].emptyBrokenGlass = pieces[0]; glasses[i].filledBrokenGlass = pieces[1];
				glasses[i].breakSound = EngineHost.MakeClip ("ding", 1); glasses[i].dropSound = EngineHost.MakeClip ("drop", 1);
			}
		});
		// Each high glass is lifted 0.5 and released at y 5.5.
		for (int i = 0; i < 2; i++) { Vector2 p = new Vector2 (3 * i - 3, 5); Play.Drag (p, p + Vector2.up * 0.5f); }
		Play.Run (1.2f);
		// Both high glasses break into the piece matching their fill state, with the break sound.
		// The filled piece rests at y 0.4–0.6.
		Assert.True (glasses[0] == null && glasses[1] == null);
		Assert.True (Play.Playing ("ding"));
		PickController[] pieces = Object.FindObjectsOfType<PickController> ().Where (p => p.name.Contains ("Piece")).OrderBy (p => p.transform.position.x).ToArray ();
		Assert.Equal (new[] { "EmptyPiece(Clone)", "FilledPiece(Clone)" }, pieces.Select (p => p.name));
		Assert.InRange (pieces[1].transform.position.y, 0.4f, 0.6f);
		// Dropped from 1.5, the third glass survives and plays only the drop sound.
		Play.Drag (new Vector2 (3, 1), new Vector2 (3, 1.5f));
		Play.Run (0.6f);
		Assert.True (glasses[2] != null && Play.Playing ("drop"));
	}
}
