/*
 * Plays a looping sound while the object is dragged over a container tagged Face. It stops when
 * the drag moves onto another container, off every container, or the object is released.
 */
using UnityEngine;

namespace Zalmera {
	public class Phone : MonoBehaviour {

		Container lastCont;
		public AudioClip sound;
		AudioController soundController;
		PickController pc;
		bool isPlaying;

		// Use this for initialization
		void Start () {
			if (null != sound) {
				soundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound.name, 1.0f, true, null, false);
			}
			pc = GetComponent<PickController>();
			pc.OnMouseDragCollHit += HandleMouseDragCollHit;
			pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
			pc.OnMouseUp += HandleMouseUp;
		}
		
		void HandleMouseDragCollHit(Container cont) {
			if(cont.tagName == TagName.Face) {
				if(!isPlaying && lastCont != cont && null != soundController) {
					lastCont = cont;
					isPlaying = true;
					soundController.Play();
				}
			} else {
				if(isPlaying) {
					EndCall();
				}
			}
		}
		
		void HandleMouseDragNoCollHit() {
			if(isPlaying) {
				EndCall();
			}
		}
		
		void HandleMouseUp() {
			if(isPlaying) {
				EndCall();
			}
		}
		
		/// <summary>
		/// Only reached while isPlaying is true, which is set only after soundController was
		/// checked non-null.
		/// </summary>
		void EndCall() {
			lastCont = null;
			isPlaying = false;
			soundController.Stop();
		}
	}
}
