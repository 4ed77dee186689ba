using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Fill state of a cup or glass; 0 = empty. Each state has its sprite.
	/// </summary>
	public class FoodElement : MonoBehaviour
	{
		public int currentState;
		public List<Sprite> stateSprites;

		public void SetStageto (int stage)
		{
			currentState = stage;
			GetComponentInChildren<SpriteRenderer>().sprite = stateSprites[stage];
		}
	}
}
