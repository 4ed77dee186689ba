using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Collectable heart. It registers with GameManager and stays hidden until GenerateHearts shows
	/// it; a tap collects it.
	/// </summary>
	public class HeartItem : MonoBehaviour
	{
		public bool Active { get; set; }

		void Start ()
		{
			GameManager.Instance.AddHeart(this);
			GetComponent<PickController>().OnMouseDown += HandleMouseDown;
			HideHeart();
		}

		void HandleMouseDown ()
		{
			GameManager.Instance.HeartsCollected += 1;
			SaveManager.Instance.SaveGame();
			HideHeart();
		}

		public void ShowHeart ()
		{
			Active = true;
			gameObject.SetActive(true);
		}

		public void HideHeart ()
		{
			Active = false;
			gameObject.SetActive(false);
		}
	}
}
