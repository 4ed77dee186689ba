using UnityEngine;
using Xunit;
using Zalmera;

public class DragDropTests
{
	[Fact]
	public void A01_ItemDroppedOnContainerIsReceived ()
	{
		PickController hat = null; Container head = null;
		Play.Level (() =>
		{
			hat = Play.Item ("Hat", new Vector2 (-3, 0), TagName.CharHat);
			head = Play.Cont ("Head", new Vector2 (3, 1), TagName.CharHat);
			head.goToAnchorX = true; head.goToAnchorY = true;
			head.ClipOnAdd = EngineHost.MakeClip ("add", 1f);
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
	}

	[Fact]
	public void A03_ItemLetGoOverNothingFallsAndLands ()
	{
		PickController cup = null;
		Play.Level (() => { cup = Play.Item ("Cup", new Vector2 (0, 2)); Play.Floor (-2); });
		bool hit = false, ground = false;
		cup.OnHitGround += c => hit = true;
		cup.OnGround += c => ground = true;
		Play.Drag (new Vector2 (0, 2), new Vector2 (1, 3));
		Play.Run (2f);
		Assert.True (hit && ground);
		Assert.InRange (cup.transform.position.y, -1.55f, -1.45f);
		Assert.Equal ("S_PICK", cup.MainSprite.sortingLayerName);
	}
}
