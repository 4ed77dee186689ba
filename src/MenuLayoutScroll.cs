using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Scroll area of the cross-promo strip.
	/// </summary>
	public class MenuLayoutScroll : MonoBehaviour
	{
		public RectTransform rect;

		public void SetWidth (float width)
		{
			rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
		}
	}
}
