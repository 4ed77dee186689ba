/*
 * Cycles the studio through its backgrounds on each click. The backdrop, camera frame, monitor
 * image and the folded sprite for new posters all follow the same index.
 */
using UnityEngine;
using System.Collections.Generic;


using Zalmera;

namespace Zalmera
{
	public class StudioScreenManager : MonoBehaviour {

		public Camera PhotoCamera;
		public Transform MonitorScreen;
		public Transform CameraFrame;
		
		public List<Sprite>Background;
		public List<Sprite>PosterFoldedState; // Poster folded sprite
		public List<Sprite>Frame;
		public int CurrentBackground;

		private PickController pc;
		
		private void Start () {
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;

			if (null != PhotoCamera) {
				// PosterFoldedState and Frame are read at the same index as Background, so each
				// must be at least as long as Background.
				PhotoCamera.GetComponent<CameraScreenshot>().PosterFoldedState = PosterFoldedState[CurrentBackground];
				GetComponentInChildren<SpriteRenderer>().sprite = Background[CurrentBackground];
				CameraFrame.GetComponentInChildren<SpriteRenderer>().sprite = Frame[CurrentBackground];
				// The monitor's image comes from the Background list of the StudioScreenManager on
				// MonitorScreen, read at this object's index.
				MonitorScreen.GetComponentInChildren<SpriteRenderer>().sprite = MonitorScreen.GetComponent <StudioScreenManager>().Background[CurrentBackground];
			}
		}
		
		private void HandleMouseDown(){
			CurrentBackground ++;
			// Wraps to 0 after the last background; with 3 backgrounds, index 2 steps to 0.
			if (CurrentBackground >= Background.Count) {
				CurrentBackground = 0;				
			}
			// Without a PhotoCamera only the index moves, and no sprite changes.
			if (null == PhotoCamera) return;
			PhotoCamera.GetComponent<CameraScreenshot>().PosterFoldedState = PosterFoldedState[CurrentBackground];
			GetComponentInChildren<SpriteRenderer>().sprite = Background[CurrentBackground];
			CameraFrame.GetComponentInChildren<SpriteRenderer>().sprite = Frame[CurrentBackground];
			MonitorScreen.GetComponentInChildren<SpriteRenderer>().sprite = MonitorScreen.GetComponent <StudioScreenManager>().Background[CurrentBackground];
		}
		
		
	}
}
