/*
 * Timed blinking: Start calls Enable, which clears pending invokes and reopens the eyes before
 * repeating Blink every interval; each Blink shows closedEyes and schedules Open.
 */
using UnityEngine;

namespace Zalmera
{
	// Shows the closed-eyes overlay for closedTime every interval seconds.
	public class EyeBlinking : MonoBehaviour
	{
		public SpriteRenderer closedEyes;
		public float interval = 4f;
		public float closedTime = 0.15f;

		void Start ()
		{
			Enable ();
		}

		public void Enable ()
		{
			Disable ();
			InvokeRepeating ("Blink", interval, interval);
		}

		public void Disable ()
		{
			CancelInvoke ();
			Open ();
		}

		void Blink ()
		{
			closedEyes.enabled = true;
			Invoke ("Open", closedTime);
		}

		void Open ()
		{
			closedEyes.enabled = false;
		}
	}
}
