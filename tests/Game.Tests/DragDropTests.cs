/*
 * Covers the drag-and-drop rules. Items are dragged with Play.Drag or pressed with
 * EngineHost.SetPointer, then placement, parenting, sorting, sounds and effects are checked. Each
 * test builds its scene inside Play.Level, with items and containers that match by TagName. Event
 * handlers are attached after Play.Level, before the first drag. Many tests run game time with
 * Play.Run so that falls, animations and delayed behaviours can finish before their asserts.
 * Because Unity's == treats destroyed objects as null, the tests check destruction by comparing a
 * field with null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

public class DragDropTests
{
	/// <summary>
	/// An empty drop point well above every container, used to lift an item out of its container
	/// onto nothing.
	/// </summary>
	static readonly Vector2 Far = new Vector2 (0, 20);

	// A dummy character (no drag handlers of its own) with the Outfit container it needs.
	static CharController Char (string name, Vector2 pos, CharController.CharacterType type, params TagName[] targets)
	{
		PickController pc = Play.Item (name, pos, targets);
		CharController ch = pc.gameObject.AddComponent<CharController> ();
		ch.CharType = type;
		ch.isDummy = true;
		ch.Outfit.container = Play.Cont ("Outfit", pos, TagName.CharOutfit, pc.transform);
		return ch;
	}

	[Fact]
	public void A01_ItemDroppedOnContainerIsReceived ()
	{
		PickController hat = null, cap = null; Container head = null, shelf = null;
		Play.Level (() =>
		{
			hat = Play.Item ("Hat", new Vector2 (-3, 0), TagName.CharHat);
			cap = Play.Item ("Cap", new Vector2 (-5, 0), TagName.Poster);
			head = Play.Cont ("Head", new Vector2 (3, 1), TagName.CharHat);
			head.goToAnchorX = true; head.goToAnchorY = true;
			head.ClipOnAdd = EngineHost.MakeClip ("add", 1f);
			shelf = Play.Cont ("Shelf", new Vector2 (6, 1), TagName.Poster);
			// Unlike head, the shelf also animates the move and computes from its base. The cap is
			// dropped off-center to show the animation starting from the drop point.
			shelf.goToAnchorX = shelf.goToAnchorY = shelf.moveAnimation = shelf.CalcFromBase = true;
			cap.gameObject.AddComponent<PolygonCollider2D> ();
			// The hat starts at z = 2. The zero local position checked after the drop shows that
			// the anchor snap also resets z.
			hat.transform.position = new Vector3 (-3, 0, 2);
		});
		PickController received = null; Container accepted = null;
		head.OnReceivedObject += p => received = p;
		hat.OnWasAccepted += c => accepted = c;
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 1));
		Assert.Same (hat, received);
		Assert.Same (head, accepted);
		Assert.Equal (head.transform, hat.transform.parent);
		Assert.Equal (Vector3.zero, hat.transform.localPosition);
		Assert.True (Play.Playing ("add"));
		Play.Drag (new Vector2 (-5, 0), new Vector2 (6.3f, 1.2f));
		Assert.True (shelf.isAnimating && cap.transform.localPosition.x > 0.1f);
		Play.Run (0.3f);
		Assert.False (shelf.isAnimating);
		// After the animation, the cap rests at (0, 0.5, 0) in shelf space rather than at the
		// shelf origin.
		Assert.True (cap.transform.localPosition == new Vector3 (0, 0.5f, 0));
	}

	[Fact]
	public void A02_ContainerRulesDecideWhatIsTaken ()
	{
		Container[] c = new Container[7]; PickController[] old = new PickController[7], neu = new PickController[7];
		Play.Level (() =>
		{
			Play.Floor (-5);
			for (int i = 0; i < 7; i++)
			{
				// Seven Flower containers at x = 0, 3, ..., 18, each with a new Flower item 4
				// units below. Containers 0, 1, 2 and 6 start with an untagged item already
				// inside.
				c[i] = Play.Cont ("C" + i, new Vector2 (i * 3, 2), TagName.Flower);
				neu[i] = Play.Item ("N" + i, new Vector2 (i * 3, -2), TagName.Flower);
				// The old items carry no tags and are parented straight under the container, so
				// each container starts occupied.
				if (i < 3 || i == 6) { old[i] = Play.Item ("O" + i, Vector2.zero); old[i].transform.SetParent (c[i].transform, false); }
			}
			c[1].descardLastItem = true;
			c[2].destroyLastItem = c[2].AcceptMultipleObj = true;
			c[3].DoNotAcceptAnything = true;
			c[4].doNotAcceptThese.Add (neu[4]);
			c[5].destroyObj = true;
			c[6].AcceptMultipleObj = true;
			Play.Sprite (c[6].gameObject); Play.Obj ("Mark", Vector2.zero, c[6].transform);
		});
		// Each new item is dragged straight up into its own container.
		for (int i = 0; i < 7; i++) Play.Drag (new Vector2 (i * 3, -2), new Vector2 (i * 3, 2));
		Play.Run (1f);
		// C0 has no special rule and already holds an item, so it rejects the new one and keeps
		// the old.
		Assert.Null (neu[0].transform.parent);
		Assert.Equal (c[0].transform, old[0].transform.parent);
		Assert.Equal (c[1].transform, neu[1].transform.parent);
		// descardLastItem swaps items: the new one goes in and the old one is dropped and falls
		// toward the floor at y = -5.
		Assert.True (old[1].transform.parent == null && old[1].transform.position.y < -4f);
		Assert.True (old[2] == null && neu[2].transform.parent == c[2].transform);
		// Both a container that accepts nothing and one whose doNotAcceptThese lists the item
		// leave the item loose. The rejected N4 falls below y = -4.
		Assert.True (neu[3].transform.parent == null && neu[4].transform.parent == null && neu[4].transform.position.y < -4f);
		Assert.True (neu[5] == null);
		// C6 accepts several objects and has its own sprite and a Mark child, yet it keeps both
		// the old and the new item.
		Assert.True (neu[6].transform.parent == c[6].transform && old[6].transform.parent == c[6].transform);
	}

	[Fact]
	public void A02_AnimatedDestroyingContainerDestroysEachItemItGets ()
	{
		PickController a = null, b = null;
		Play.Level (() =>
		{
			Container bin = Play.Cont ("Bin", new Vector2 (3, 1), TagName.Flower);
			// With moveAnimation on, the test checks that destroyObj still destroys both items
			// dropped in a row once the animation time has passed.
			bin.moveAnimation = bin.destroyObj = bin.AcceptMultipleObj = true;
			a = Play.Item ("A", new Vector2 (-3, 0), TagName.Flower);
			b = Play.Item ("B", new Vector2 (-5, 0), TagName.Flower);
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 1));
		Play.Drag (new Vector2 (-5, 0), new Vector2 (3, 1));
		Play.Run (1f);
		Assert.True (a == null && b == null);
	}

	[Fact]
	public void A03_ItemLetGoOverNothingFallsAndLands ()
	{
		PickController cup = null; Container tray = null;
		Play.Level (() =>
		{
			cup = Play.Item ("Cup", new Vector2 (0, 2));
			tray = Play.Cont ("Tray", new Vector2 (0, 2), TagName.Flower);
			tray.ClipOnRemoved = EngineHost.MakeClip ("remove", 1f);
			cup.transform.SetParent (tray.transform);
			Play.Floor (-2);
		});
		bool hit = false, ground = false; PickController removed = null; Container from = null;
		tray.OnRemovedObject += p => removed = p;
		cup.OnWasRemoved += t => from = t;
		cup.OnHitGround += c => hit = true;
		cup.OnGround += c => ground = true;
		// Dropping at (1, 3) takes the cup out of the tray onto empty space. Both removal events
		// and the tray's removal sound fire at once.
		Play.Drag (new Vector2 (0, 2), new Vector2 (1, 3));
		Assert.True (removed == cup && from == tray && Play.Playing ("remove"));
		Assert.Null (cup.transform.parent);
		Play.Run (2f);
		Assert.True (hit && ground);
		// The floor is at y = -2, and the cup is expected to rest near y = -1.5.
		Assert.InRange (cup.transform.position.y, -1.55f, -1.45f);
		Assert.Equal ("S_PICK", cup.MainSprite.sortingLayerName);
	}

	[Fact]
	public void A04_HideContentSwitchesOffAndRestoresOnlyTheEnabledColliders ()
	{
		Container box = null; PickController a = null, b = null;
		Play.Level (() =>
		{
			box = Play.Cont ("Box", Vector2.zero, TagName.Flower, null, 3);
			a = Play.Item ("A", new Vector2 (-1, 0)); a.transform.SetParent (box.transform);
			b = Play.Item ("B", new Vector2 (1, 0)); b.transform.SetParent (box.transform);
			b.BoxColliderObj.enabled = false;
		});
		// With the content hidden, the drag on A should start nothing: A stays in the box and both
		// colliders stay off.
		box.HideContent (true);
		Play.Drag (new Vector2 (-1, 0), new Vector2 (5, 0));
		Assert.Equal (box.transform, a.transform.parent);
		Assert.True (box.ContentHidden && !a.BoxColliderObj.enabled && !box.GetComponent<BoxCollider2D> ().enabled);
		box.HideContent (false);
		Assert.True (a.BoxColliderObj.enabled && box.GetComponent<BoxCollider2D> ().enabled);
		// B's collider was already off before hiding, and it stays off once the content is shown
		// again.
		Assert.False (b.BoxColliderObj.enabled);
	}

	[Fact]
	public void A05_AcceptedObjPosAppliesTheHoldersLayoutAndRestoresIt ()
	{
		PickController ring = null, pin = null; Container hand = null;
		Play.Level (() =>
		{
			ring = Play.Item ("Ring", new Vector2 (-3, 0), TagName.CharHandL);
			pin = Play.Item ("Pin", new Vector2 (-6, 0), TagName.CharHandL);
			hand = Play.Cont ("Hand", new Vector2 (3, 0), TagName.CharHandL);
			hand.descardLastItem = true;
			AcceptedObjPos pos = ring.gameObject.AddComponent<AcceptedObjPos> ();
			// These settings apply only while the ring sits in a CharHandL container.
			pos.containers.Add (new AcceptedObjPos.Settings { tagname = TagName.CharHandL, position = new Vector3 (0.5f, 0.2f, 0), scale = new Vector3 (2, 2, 1), boxColliderOffset = new Vector2 (0.1f, 0.1f), boxColliderSize = new Vector2 (0.4f, 0.4f) });
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		Assert.Equal (new Vector3 (0.5f, 0.2f, 0), ring.transform.localPosition);
		Assert.Equal (new Vector3 (2, 2, 1), ring.transform.localScale);
		Assert.Equal (new Vector2 (0.4f, 0.4f), ring.BoxColliderObj.size);
		// Pressing on the ring in the hand is enough to put its default scale, collider size and
		// offset back before any drop.
		EngineHost.SetPointer (new Vector2 (3.7f, 0.4f), true); EngineHost.Step ();
		Assert.True (ring.transform.localScale == Vector3.one && ring.BoxColliderObj.size == Vector2.one && ring.BoxColliderObj.offset == Vector2.zero);
		// Dropping it into the hand again applies the layout again.
		Play.Drag (new Vector2 (3.7f, 0.4f), new Vector2 (3, 0));
		Assert.Equal (new Vector3 (2, 2, 1), ring.transform.localScale);
		// Dropping the pin into the hand discards the ring, and the discarded ring is expected
		// back in its default layout.
		Play.Drag (new Vector2 (-6, 0), new Vector2 (3, 0));
		Assert.Null (ring.transform.parent);
		Assert.True (ring.transform.localScale == Vector3.one && ring.BoxColliderObj.size == Vector2.one);
	}

	[Fact]
	public void A06_ChangeContainerPassesTheItemToTheSiblingContainer ()
	{
		PickController fish = null; Container net = null, tank = null;
		Play.Level (() =>
		{
			fish = Play.Item ("Fish", new Vector2 (-3, 0), TagName.Leaf);
			GameObject aquarium = Play.Obj ("Aquarium", new Vector2 (3, 0));
			net = Play.Cont ("Net", new Vector2 (3, 0), TagName.Leaf, aquarium.transform);
			tank = Play.Cont ("Tank", new Vector2 (3, -2), TagName.Bow, aquarium.transform);
			tank.goToAnchorX = tank.goToAnchorY = true;
			// When the fish lands in a Leaf container, ChangeContainer moves it to the sibling
			// container tagged Bow under the same parent.
			ChangeContainer change = fish.gameObject.AddComponent<ChangeContainer> ();
			change.firstTags.Add (TagName.Leaf);
			change.newTag = TagName.Bow;
			Play.Floor (-6);
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		Play.Run (1f);
		Assert.Equal (tank.transform, fish.transform.parent);
		// The fish ends at the tank's anchor, (3, -2), not where it was dropped.
		Assert.Equal (new Vector3 (3, -2, 0), fish.transform.position);
		Assert.Equal (0, net.transform.childCount);
	}

	[Fact]
	public void A07_OnReceivePositionPlacesTheItemAtTheEndOfTheFrame ()
	{
		PickController cup = null; Container table = null, pot = null;
		Play.Level (() =>
		{
			cup = Play.Item ("Cup", new Vector2 (-3, 0), TagName.Leaf, TagName.Bow);
			table = Play.Cont ("Table", new Vector2 (3, 0), TagName.Leaf);
			pot = Play.Cont ("Pot", new Vector2 (6, 0), TagName.Bow);
			table.goToAnchorX = table.goToAnchorY = pot.goToAnchorX = pot.goToAnchorY = true;
			OnReceivePosition place = cup.gameObject.AddComponent<OnReceivePosition> ();
			place.position = new Vector2 (0.3f, -0.4f);
			place.tagnames.Add (TagName.Leaf);
		});
		// The cup lands in the Leaf-tagged table, so the listed position (0.3, -0.4) applies.
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		Assert.Equal (new Vector3 (0.3f, -0.4f, 0), cup.transform.localPosition);
		// The drag starts where the cup now is. The Bow-tagged pot is not in tagnames, so the cup
		// stays at the pot's anchor.
		Play.Drag (new Vector2 (3.3f, -0.4f), new Vector2 (6, 0));
		Assert.Equal (Vector3.zero, cup.transform.localPosition);
	}

	[Fact]
	public void A08_ContainerObjectsPositionPlacesCharactersByType ()
	{
		var types = new[] { CharController.CharacterType.GIRL, CharController.CharacterType.TEENBOY, CharController.CharacterType.MOM, CharController.CharacterType.DAD, CharController.CharacterType.BABYBOY };
		CharController[] chars = new CharController[5];
		Play.Level (() =>
		{
			for (int i = 0; i < 5; i++)
			{
				chars[i] = Char ("C" + i, new Vector2 (i * 3, -3), types[i], TagName.SittingArea);
				Play.Cont ("Seat" + i, new Vector2 (i * 3, 3), TagName.SittingArea, null, 2).gameObject.AddComponent<ContainerObjectsPosition> ().objectPosition = new Vector3 (0.5f, 0.5f, 0);
			}
		});
		// The expected offsets by character type are GIRL -0.8, TEENBOY -1.1, MOM 0 and DAD 0.32.
		// BABYBOY falls back to the container's own objectPosition.
		for (int i = 0; i < 5; i++) Play.Drag (new Vector2 (i * 3, -3), new Vector2 (i * 3, 3));
		Assert.Equal (new Vector3 (0, -0.8f, 0), chars[0].transform.localPosition);
		Assert.Equal (new Vector3 (0, -1.1f, 0), chars[1].transform.localPosition);
		Assert.Equal (Vector3.zero, chars[2].transform.localPosition);
		Assert.Equal (new Vector3 (0, 0.32f, 0), chars[3].transform.localPosition);
		Assert.Equal (new Vector3 (0.5f, 0.5f, 0), chars[4].transform.localPosition);
	}

	[Fact]
	public void A09_OnStartAttachToReparentsAfterAFifthOfASecond ()
	{
		PickController lamp = null, vase = null; Transform hook = null; Container shelf = null;
		Play.Level (() =>
		{
			hook = Play.Obj ("Hook", new Vector2 (2, 2)).transform;
			shelf = Play.Cont ("Shelf", Vector2.zero, TagName.Flower);
			Transform board = Play.Obj ("Board", Vector2.zero, shelf.transform).transform;
			lamp = Play.Item ("Lamp", Vector2.zero);
			lamp.gameObject.AddComponent<OnStartAttachTo> ().parent = hook;
			vase = Play.Item ("Vase", Vector2.zero);
			vase.transform.SetParent (board);
			// The vase's OnStartAttachTo has no parent set. The test expects it to end up under
			// the nearest Container (the shelf), not its direct parent, the board.
			vase.gameObject.AddComponent<OnStartAttachTo> ();
		});
		// At 0.1 s nothing has moved yet. By 0.25 s both items are reparented.
		Play.Run (0.1f);
		Assert.Null (lamp.transform.parent);
		Play.Run (0.15f);
		Assert.Equal (hook, lamp.transform.parent);
		Assert.Equal (shelf.transform, vase.transform.parent);
	}

	[Fact]
	public void A10_SortContItemsOrdersItemsRightmostFirst ()
	{
		PickController[] items = new PickController[3]; Container shelf = null;
		Play.Level (() =>
		{
			shelf = Play.Cont ("Shelf", new Vector2 (0, 3), TagName.Flower, null, 6);
			shelf.AcceptMultipleObj = true;
			shelf.gameObject.AddComponent<SortContItems> ();
			for (int i = 0; i < 3; i++) items[i] = Play.Item ("I" + i, new Vector2 (i * 2, -3), TagName.Flower);
		});
		// The drops land at x = -2, 2 and 0. The rightmost item gets sortingOrder 1, the next 2
		// and the leftmost 3, so the orders are I0 = 3, I1 = 1, I2 = 2.
		Play.Drag (new Vector2 (0, -3), new Vector2 (-2, 3));
		Play.Drag (new Vector2 (2, -3), new Vector2 (2, 3));
		Play.Drag (new Vector2 (4, -3), new Vector2 (0, 3));
		Assert.Equal (new[] { 3, 1, 2 }, items.Select (p => p.MainSprite.sortingOrder));
		Assert.Equal ("Default", items[0].MainSprite.sortingLayerName);
		// Lifting I1 out renumbers the rest: I2 at x = 0 becomes 1 and I0 at x = -2 becomes 2.
		Play.Drag (new Vector2 (2, 3), Far);
		Assert.Equal (new[] { 2, 1 }, new[] { items[0], items[2] }.Select (p => p.MainSprite.sortingOrder));
	}

	[Fact]
	public void A11_SwitchObjectDestroysTheFirstItemWhenASecondComes ()
	{
		PickController first = null, second = null; Container stand = null;
		Play.Level (() =>
		{
			stand = Play.Cont ("Stand", new Vector2 (0, 3), TagName.Flower);
			stand.AcceptMultipleObj = true;
			stand.gameObject.AddComponent<SwitchObject> ();
			first = Play.Item ("First", new Vector2 (-2, -3), TagName.Flower);
			second = Play.Item ("Second", new Vector2 (2, -3), TagName.Flower);
		});
		Play.Drag (new Vector2 (-2, -3), new Vector2 (0, 3));
		// A single item stays. The second arrival is what destroys the first.
		Assert.True (first != null && first.transform.parent == stand.transform);
		Play.Drag (new Vector2 (2, -3), new Vector2 (0, 3));
		Assert.True (first == null);
		Assert.Equal (stand.transform, second.transform.parent);
	}

	[Fact]
	public void A12_HideReceivedObjLeavesAnImmovableGhost ()
	{
		PickController toy = null; Container box = null;
		Play.Level (() =>
		{
			toy = Play.Item ("Toy", new Vector2 (-3, 0), TagName.Flower);
			box = Play.Cont ("Box", new Vector2 (3, 0), TagName.Flower);
			box.AcceptMultipleObj = true;
			box.gameObject.AddComponent<HideReceivedObj> ();
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		// After the drop, the box holds the toy and exactly one other PickController, the ghost
		// copy.
		PickController ghost = box.GetComponentsInChildren<PickController> ().Single (p => p != toy);
		Assert.True (ghost.disableMove);
		Assert.Equal (0.01f, ghost.MainSprite.color.a, 3);
		// The ghost is nearly transparent (alpha 0.01), drawn one order above the toy, and cannot
		// be moved.
		Assert.Equal (toy.MainSprite.sortingOrder + 1, ghost.MainSprite.sortingOrder);
		// A drag starting on the box is expected to leave the ghost in place, at (3, 0) and still
		// under the box.
		Play.Drag (new Vector2 (3, 0), Far);
		Assert.True (ghost.transform.position == new Vector3 (3, 0, 0));
		Assert.Equal (box.transform, ghost.transform.parent);
	}

	[Fact]
	public void A13_OnAddSoundPlaysOnAcceptRemoveAndDiscardByListedTags ()
	{
		PickController bell = null, cup = null;
		Play.Level (() =>
		{
			bell = Play.Item ("Bell", new Vector2 (-3, 0), TagName.Flower, TagName.Leaf);
			cup = Play.Item ("Cup", new Vector2 (-6, 0), TagName.Flower);
			Play.Cont ("Vase", new Vector2 (3, 0), TagName.Flower).descardLastItem = true;
			Play.Cont ("Tree", new Vector2 (6, 0), TagName.Leaf);
			OnAddSound sound = bell.gameObject.AddComponent<OnAddSound> ();
			sound.acceptSound = EngineHost.MakeClip ("ding", 1f);
			sound.removeSound = EngineHost.MakeClip ("remove", 1f);
			// Sounds fire only for Flower and Bow containers, not for the Leaf tree.
			sound.tagnames.AddRange (new[] { TagName.Flower, TagName.Bow });
		});
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		// Dropping on the Flower vase plays exactly one "ding" and no remove sound.
		Assert.Single (Object.FindObjectsOfType<AudioSource> (), s => s.clip != null && s.clip.name == "ding" && s.isPlaying);
		Assert.False (Play.Playing ("remove"));
		Play.Run (0.6f);
		// Moving from the Flower vase to the Leaf tree plays the remove sound for leaving a listed
		// container. Entering an unlisted one plays no ding.
		Play.Drag (new Vector2 (3, 0), new Vector2 (6, 0));
		Assert.Single (Object.FindObjectsOfType<AudioSource> (), s => s.clip != null && s.clip.name == "remove" && s.isPlaying);
		Assert.False (Play.Playing ("ding"));
		Play.Run (0.6f);
		Play.Drag (new Vector2 (6, 0), new Vector2 (3, 0));
		Assert.True (Play.Playing ("ding") && !Play.Playing ("remove"));
		Play.Run (0.6f);
		// Dropping the cup on the vase discards the bell, and that discard plays the remove sound.
		Play.Drag (new Vector2 (-6, 0), new Vector2 (3, 0));
		Assert.True (bell.transform.parent == null && Play.Playing ("remove"));
	}

	[Fact]
	public void A14_OnReceiveDropSoundPlaysTheItemsDropSound ()
	{
		PickController ball = null;
		Play.Level (() =>
		{
			ball = Play.Item ("Ball", new Vector2 (-3, 0), TagName.Flower);
			ball.DropSound = EngineHost.MakeClip ("drop", 1f);
			Play.Cont ("Basket", new Vector2 (3, 0), TagName.Flower).gameObject.AddComponent<OnReceiveDropSound> ();
		});
		Assert.False (Play.Playing ("drop"));
		Play.Drag (new Vector2 (-3, 0), new Vector2 (3, 0));
		Assert.True (Play.Playing ("drop"));
	}

	[Fact]
	public void A15_OnReceivePSSpawnsTheEffectAboveTheContainer ()
	{
		PickController star = null;
		Play.Level (() =>
		{
			star = Play.Item ("Star", new Vector2 (-3, 0), TagName.Flower, TagName.Leaf);
			OverriderSortOrder sort = Play.Cont ("Sky", new Vector2 (3, 0), TagName.Flower).gameObject.AddComponent<OverriderSortOrder> ();
			sort.sortingLayerName = OverriderSortOrder.sortNameType.S_LIGHT;
			sort.sortingOrder = 7;
			Play.Cont ("Tree", new Vector2 (6, 0), TagName.Leaf).gameObject.AddComponent<OverriderSortOrder> ();
			OnReceivePS effect = star.gameObject.AddComponent<OnReceivePS> ();
			effect.ps = EngineHost.MakePrefab (new GameObject ("Sparkle")).AddComponent<ParticleSystem> ();
			effect.containers.Add (TagName.Flower);
		});
		// The Leaf tree is not in the effect's list, so dropping there spawns no particle system.
		Play.Drag (new Vector2 (-3, 0), new Vector2 (6, 0));
		Assert.Empty (Object.FindObjectsOfType<ParticleSystem> ());
		Play.Drag (new Vector2 (6, 0), new Vector2 (3, 0));
		ParticleSystemRenderer psr = Object.FindObjectsOfType<ParticleSystem> ().Single ().GetComponent<ParticleSystemRenderer> ();
		Assert.True (psr.transform.position == new Vector3 (3, 0, 0));
		Assert.Equal ("S_LIGHT", psr.sortingLayerName);
		// The effect appears at the Sky container's position, on its override layer, at one above
		// its order (7 + 1 = 8).
		Assert.Equal (8, psr.sortingOrder);
	}

	[Fact]
	public void A16_IgnoreCollidersTurnsAndLiftsAnItemLandingOnAListedObject ()
	{
		PickController book = null; GameObject table = null;
		Play.Level (() =>
		{
			book = Play.Item ("Book", new Vector2 (0, 3));
			table = Play.Obj ("Table", new Vector2 (0, -0.5f));
			table.AddComponent<BoxCollider2D> ();
			IgnoreColliders ignore = book.gameObject.AddComponent<IgnoreColliders> ();
			ignore.ignoredColliders.Add (table);
			ignore.increaseY = 0.5f;
		});
		float angle = -1, y = 0;
		book.OnHitGround += c => { if (angle < 0) { angle = book.transform.eulerAngles.z; y = book.transform.position.y; } };
		Play.Drag (new Vector2 (0, 3), new Vector2 (0, 3.5f));
		Play.Run (1.5f);
		// The first ground hit is recorded once. By then the book has turned to 90 degrees and
		// lifted to y = 1 after landing on the listed table.
		Assert.Equal (90f, angle, 2);
		Assert.Equal (1f, y, 2);
	}

	[Fact]
	public void A17_PushoutAreaPushesLooseMovableItemsRight ()
	{
		PickController ball = null, fixedToy = null, held = null;
		Play.Level (() =>
		{
			Play.Floor (-1);
			GameObject area = Play.Obj ("Area", new Vector2 (0, -0.5f));
			area.AddComponent<BoxCollider2D> ().isTrigger = true;
			area.GetComponent<BoxCollider2D> ().size = new Vector2 (2, 1);
			area.AddComponent<PushoutArea> ();
			ball = Play.Item ("Ball", new Vector2 (-5, 2));
			fixedToy = Play.Item ("Fixed", new Vector2 (0, -0.5f));
			fixedToy.disableMove = true;
			Container box = Play.Cont ("Box", new Vector2 (-0.5f, -0.5f), TagName.Flower);
			held = Play.Item ("Held", new Vector2 (-0.5f, -0.5f));
			held.transform.SetParent (box.transform);
		});
		Play.Drag (new Vector2 (-5, 2), new Vector2 (0, 0.2f));
		Play.Run (1f);
		// The dropped ball lands in the trigger area and is pushed right to x between 1.5 and
		// 1.75.
		Assert.InRange (ball.transform.position.x, 1.5f, 1.75f);
		Assert.Equal (0f, fixedToy.transform.position.x);
		// An item set not to move and an item held in a container both keep their x inside the
		// area.
		Assert.Equal (-0.5f, held.transform.position.x);
	}

	[Fact]
	public void A18_FadeObjectFadesADroppedItemAndPickingItStopsTheFade ()
	{
		PickController leaf = null;
		Play.Level (() => { leaf = Play.Item ("Leaf", new Vector2 (0, 0)); leaf.gameObject.AddComponent<FadeObject> (); Play.Floor (-1); });
		Play.Drag (Vector2.zero, new Vector2 (0, 0.1f));
		Play.Run (3f);
		// About 3 s after the drop, the leaf has faded to roughly half alpha.
		Assert.InRange (leaf.MainSprite.color.a, 0.4f, 0.6f);
		// Holding the leaf stops the fade and restores full alpha for as long as it is held.
		EngineHost.SetPointer (new Vector2 (0, -0.5f), true);
		Play.Run (5f);
		Assert.True (leaf != null && leaf.MainSprite.color.a == 1f);
		EngineHost.SetPointer (new Vector2 (0, -0.5f), false);
		// After release, the leaf still exists at 3.9 s and is destroyed by 4.1 s.
		Play.Run (3.9f);
		Assert.True (leaf != null);
		Play.Run (0.2f);
		Assert.True (leaf == null);
	}

	[Fact]
	public void A19_SpriteManagerSwitchesGroundAndAirStates ()
	{
		PickController shoe = null; GameObject onGround = null, inAir = null;
		Play.Level (() =>
		{
			Play.Floor (-3);
			Play.Cont ("Shelf", new Vector2 (4, 0), TagName.Flower);
			shoe = Play.Item ("Shoe", new Vector2 (0, 0), TagName.Flower);
			shoe.gameObject.AddComponent<PolygonCollider2D> ();
			onGround = Play.Obj ("Ground", Vector2.zero, shoe.transform);
			inAir = Play.Obj ("Air", Vector2.zero, shoe.transform);
			foreach (GameObject state in new[] { onGround, inAir })
			{
				state.AddComponent<BoxCollider2D> ().enabled = false;
				state.AddComponent<PolygonCollider2D> ().enabled = false;
			}
			onGround.GetComponent<BoxCollider2D> ().size = new Vector2 (1.5f, 0.5f);
			inAir.GetComponent<PolygonCollider2D> ().offset = new Vector2 (0, 0.3f);
			inAir.SetActive (false);
			SpriteManager sprites = shoe.gameObject.AddComponent<SpriteManager> ();
			sprites.groundState = onGround.transform;
			sprites.nonGroundState = inAir.transform;
			sprites.groundTagnames.Add (TagName.Flower);
		});
		// While picked up, the air state is shown. The item's own box collider keeps its default
		// size of one.
		EngineHost.SetPointer (Vector2.zero, true); EngineHost.Step ();
		Assert.True (inAir.activeSelf && !onGround.activeSelf);
		Assert.Equal (Vector2.one, shoe.BoxColliderObj.size);
		EngineHost.SetPointer (Vector2.zero, false); EngineHost.Step ();
		Play.Run (1.5f);
		// Once landed, the ground state's box size (1.5, 0.5) is copied to the item, which rests
		// at y = -2.5 on the floor at -3.
		Assert.True (onGround.activeSelf && !inAir.activeSelf);
		Assert.Equal (new Vector2 (1.5f, 0.5f), shoe.BoxColliderObj.size);
		Assert.Equal (-2.5f, shoe.transform.position.y, 2);
		// A Flower container counts as ground, so the ground state stays shown after the drop.
		Play.Drag (shoe.transform.position, new Vector2 (4, 0));
		Assert.True (onGround.activeSelf && !inAir.activeSelf);
	}

	[Fact]
	public void A20_ParticlesDrawJustAboveTheirItem ()
	{
		PickController torch = null; ParticleSystemRenderer flame = null;
		Play.Level (() =>
		{
			torch = Play.Item ("Torch", Vector2.zero);
			GameObject fire = Play.Obj ("Fire", Vector2.zero, torch.transform);
			flame = fire.AddComponent<ParticleSystem> ().GetComponent<ParticleSystemRenderer> ();
			fire.AddComponent<ParticleSystemSortingOrder> ();
		});
		Play.Run (0.05f);
		Assert.Equal ("S_PICK", flame.sortingLayerName);
		// At rest the flame draws on S_PICK at order 6. Once picked up it moves to S_DRAG, one
		// order above the item.
		Assert.Equal (6, flame.sortingOrder);
		EngineHost.SetPointer (Vector2.zero, true); EngineHost.Step ();
		Assert.Equal ("S_DRAG", flame.sortingLayerName);
		Assert.Equal (torch.MainSprite.sortingOrder + 1, flame.sortingOrder);
	}

	[Fact]
	public void A21_BarWeightsChangeItsColliderAndTheBarGoesToTheLeftHand ()
	{
		PickController bar = null, weight = null; CharController man = null; Container end = null;
		Play.Level (() =>
		{
			bar = Play.Item ("Bar", new Vector2 (-4, 0));
			bar.gameObject.AddComponent<PolygonCollider2D> ().offset = new Vector2 (0, 0.2f);
			end = Play.Cont ("End", new Vector2 (-5, 0), TagName.Bow, bar.transform);
			BarPolygonCollider barColl = bar.gameObject.AddComponent<BarPolygonCollider> ();
			barColl.barContainers.Add (end);
			barColl.rayCastFilter = LayerMask.GetMask ("L_PICK");
			weight = Play.Item ("Weight", new Vector2 (-4, -3), TagName.Bow);
			weight.gameObject.AddComponent<PolygonCollider2D> ().offset = new Vector2 (0, -0.5f);
			man = Char ("Man", new Vector2 (4, 0), CharController.CharacterType.DAD);
			man.LeftHand.container = Play.Cont ("HandL", new Vector2 (3.5f, 0), TagName.CharHandL, man.transform);
			man.RightHand.container = Play.Cont ("HandR", new Vector2 (4.5f, 0), TagName.CharHandR, man.transform);
		});
		PolygonCollider2D coll = bar.PolyColliderObj;
		// With the weight on the bar end, the bar's collider takes the weight's offset (0, -0.5).
		// Removing the weight restores (0, 0.2).
		Play.Drag (new Vector2 (-4, -3), new Vector2 (-5, 0));
		Assert.Equal (new Vector2 (0, -0.5f), coll.offset);
		Play.Drag (new Vector2 (-5, 0), Far);
		Assert.Equal (new Vector2 (0, 0.2f), coll.offset);
		// The end is closed so that the next drop on the man cannot go into it.
		end.DoNotAcceptAnything = true;
		Play.Drag (new Vector2 (-4, 0), new Vector2 (4, 0));
		Assert.Equal (man.LeftHand.container.transform, bar.transform.parent);
		// The bar goes into the left hand but sits at (4, 0), the drop point, not at the hand's x
		// of 3.5.
		Assert.Equal (new Vector3 (4, 0, 0), bar.transform.position);
		// While the bar is in the left hand, the right hand refuses items. Pressing the bar again
		// reopens it.
		Assert.True (man.RightHand.container.DoNotAcceptAnything && !end.DoNotAcceptAnything);
		EngineHost.SetPointer (new Vector2 (4, 0), true); EngineHost.Step ();
		Assert.False (man.RightHand.container.DoNotAcceptAnything);
	}
}
