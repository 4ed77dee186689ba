using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Moves the main camera between the game's scenes, switches the scene music and raises
	/// EventsManager.OnLoadScene on arrival.
	/// </summary>
	public class ScreenManager : MonoBehaviour
	{
		public static ScreenManager Instance;
		public List<Scene> scenes;

		public Scene.Type SelectedScene { get; private set; }

		void Awake ()
		{
			Instance = this;
		}

		void Start ()
		{
			// The first entry is the start scene; the arrival is raised after every Start has run.
			if (scenes.Count > 0)
			{
				GoToScene(scenes[0].currentScene, 0f);
			}
		}

		public void GoToScene (Scene.Type scene, float waitTime)
		{
			StartCoroutine(MoveToScene(scene, waitTime));
		}

		IEnumerator MoveToScene (Scene.Type type, float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			Scene previous = scenes.Find(s => s.currentScene == SelectedScene);
			Scene next = scenes.Find(s => s.currentScene == type);

			Transform cam = Camera.main.transform;
			cam.position = new Vector3(next.Navigator.position.x, next.Navigator.position.y, cam.position.z);

			if (previous != null && previous.controller != null)
			{
				previous.controller.Stop();
			}
			if (next.sceneClip != null)
			{
				if (next.controller == null)
				{
					next.controller = SoundManager.Instance.Init(SoundManager.SoundType.Music, next.sceneClip.name, next.volume, next.Loop);
				}
				next.controller.Play();
			}

			SelectedScene = type;
			if (EventsManager.Instance.OnLoadScene != null)
			{
				EventsManager.Instance.OnLoadScene(type);
			}
		}
	}
}
