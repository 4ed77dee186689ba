/*
 * Calls SoundManager.Play directly on an empty level. A one-shot and a looping effect both start,
 * and an unknown clip name adds no AudioSource. After 0.6 s, longer than ding's 0.5 length from
 * Play.Level, only the looping source is left.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

public class SoundTests
{
	[Fact]
	public void SoundManagerStopsOneShotsAfterTheirClipKeepsLoopsAndPlaysNothingForUnknownNames ()
	{
		Play.Level (() => { });
		SoundManager.Instance.Play (SoundManager.SoundType.Effect, "ding");
		SoundManager.Instance.Play (SoundManager.SoundType.Effect, "loop", 1f, true);
		SoundManager.Instance.Play (SoundManager.SoundType.Effect, "No audio");
		Assert.True (Play.Playing ("ding") && Play.Playing ("loop"));
		Assert.Equal (2, Object.FindObjectsOfType<AudioSource> ().Length);
		Play.Run (0.6f);
		Assert.False (Play.Playing ("ding"));
		Assert.True (Play.Playing ("loop"));
		Assert.Equal ("loop", Object.FindObjectsOfType<AudioSource> ().Single ().clip.name);
	}
}
