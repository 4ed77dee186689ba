using UnityEngine;
using System.Collections;

namespace Zalmera
{
	/// <summary>
	/// Star prize: flies to the menu's star counter, adds one star and destroys itself.
	/// </summary>
	public class StarItem : MonoBehaviour
	{
		public void StarGo ()
		{
			StartCoroutine(FlyToMenu());
		}

		IEnumerator FlyToMenu ()
		{
			Vector3 start = transform.position;
			float factor = 0;
			while (factor < 1)
			{
				factor += Time.deltaTime;
				transform.position = Vector3.Lerp(start, MenuCanvas.Instance.StarsImage.transform.position, factor);
				yield return null;
			}
			GameManager.Instance.StarsColected += 1;
			SaveManager.Instance.SaveGame();
			Destroy(gameObject);
		}
	}
}
