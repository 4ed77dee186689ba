using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Cross-promo icon button; holds the id of the game it shows.
	/// </summary>
	public class UIButtonIconCrossPromo : MonoBehaviour
	{
		public games_id GameID;
	}
}
