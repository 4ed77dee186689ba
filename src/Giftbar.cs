using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
	/// <summary>
	/// Heart bar. It shows the collected hearts; with 7 or more a tap opens the bubble picker.
	/// </summary>
	public class Giftbar : MonoBehaviour
	{
		public static Giftbar Instance;
		public Text heartsText;
		public string animationName = "Animate";

		// Hidden until the first Show; Instance is set before.
		void Awake ()
		{
			Instance = this;
			gameObject.SetActive(false);
		}

		public void Show ()
		{
			gameObject.SetActive(true);
		}

		public void UpdateHearts ()
		{
			heartsText.text = GameManager.Instance.HeartsCollected.ToString();
		}

		public void Animate ()
		{
			GetComponent<Animator>().Play(animationName);
		}

		/// <summary>
		/// UI button method: each pick in the picker costs 7 hearts.
		/// </summary>
		public void Pressed ()
		{
			if (GameManager.Instance.HeartsCollected >= 7)
			{
				BubbleManager.Instance.Generate();
			}
		}
	}
}
