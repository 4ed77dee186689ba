using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// A scene button: its UI button moves the player to scene.
	/// </summary>
	public class ButtonGoToScene : MonoBehaviour
	{
		public Scene.Type scene;

		// UI button.
		public void GoToScene ()
		{
			ScreenManager.Instance.GoToScene (scene, 0f);
		}
	}
}
