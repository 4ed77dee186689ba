/*
 * Expects a CompetitionTimer started with a 2 s delay to read about 1.5 after 0.5 s and exactly 0
 * after 2 s more.
 */
using UnityEngine;
using Xunit;
using Zalmera;

public class BuildTests
{
	[Fact]
	public void CompetitionTimerCountsDownOnTheEngineClockAndStopsAtZero ()
	{
		CompetitionTimer timer = null;
		Play.Level (() => timer = Play.Obj ("Timer", Vector2.zero).AddComponent<CompetitionTimer> ());
		timer.competitionDelay = 2f;
		timer.startTimer ();
		Play.Run (0.5f);
		Assert.InRange (timer.getTimer (), 1.45f, 1.55f);
		Play.Run (2f);
		Assert.Equal (0f, timer.getTimer ());
	}
}
