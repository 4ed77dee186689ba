/*
 * Counts competitionDelay seconds of game time from startTimer; getTimer returns the seconds left,
 * or 0 once that time has passed or before any start.
 */
using UnityEngine;

/// <summary>
/// Competition timer.
/// </summary>
namespace Zalmera
{
public class CompetitionTimer : MonoBehaviour {

	public float timer;
	public float competitionDelay = 60f;

	public void startTimer() {
		timer = Time.time + competitionDelay;
	}

	public float getTimer() {
		float remaining = timer - Time.time;
		return remaining > 0f ? remaining : 0f;
	}
}
}
