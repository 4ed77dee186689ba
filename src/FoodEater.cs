using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Mouth container reaction: food brought to it opens the mouth.
	/// </summary>
	public class FoodEater : MonoBehaviour
	{
		public string openState = "Open";

		public void HitByFood (PickController food)
		{
			GetComponent<Animator>().Play(openState);
		}
	}
}
