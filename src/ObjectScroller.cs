using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zalmera {
	/// <summary>
	/// Slides one set from objects into view at a time when the left or right button is pressed.
	/// With loop on, it wraps from either end to the other.
	/// </summary>
	public class ObjectScroller : MonoBehaviour {

		public System.Action RightButtonClick;
		public System.Action LeftButtonClick;

		public PickController rightButton;
		public PickController leftButton;
		public float slideDistance;								// The distance to slide horizontally on each button press
		public float slideTime;									// The time, in seconds, it takes to slide the new set

		public AudioClip sound;									// The audio clip to play when the set is scrolled
		public List<GameObject> objects;						// List of objects to cycle through horizontally
		public bool loop = false;								// Whether or not to loop from one end of the objects list to the other
		public List<GameObject> walls;							// Collider walls that will cause the currently visible scroll item to snap into place and not budge until the object scroll is finished

		public int activeSet;									// The index to the current set in objects
		public GameObject next;									// The next set to be shown
		public GameObject current;								// The current set visible on the screen
		public bool preventClick;								// Whether or not the scroller is current animating a slide and needs the input to rest for the frame

		public WheelButton wheelButton;
		AudioController soundController;
		#region Variables

		int lastActiveSet = -1;													// Toggle to prevent the wheel from rotating again when reversing directions during a single click drag of the scroll buttons

		#endregion

		#region Start and Init
		// Sets the enabled objects array
		void Start() {
			rightButton.OnMouseDown += HandleRightButton;
			leftButton.OnMouseDown += HandleLeftButton;
			if (null != sound) {
				soundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound.name, 1.0f, false, null, false);
			}

			StartCoroutine (init ());
		}

		/// <summary>
		/// Waits for the end of the first frame, then hides every set and shows only the first.
		/// objects must hold at least one set.
		/// </summary>
		IEnumerator init() {
			yield return new WaitForEndOfFrame ();
			foreach (GameObject temp in objects) {
				temp.SetActive (false);
			}

			activeSet = 0;
			current = objects [activeSet];
			current.SetActive (true);

		}
		#endregion

		#region Scroll Methods
		bool IsEmpty(GameObject obj) {
			return obj.transform.childCount == 0 ? true : false;
		}

		/// <summary>
		/// Sets whose children are all inactive are skipped: activeSet moves on and the method
		/// calls itself again, so the first non-empty set is the one shown. With loop off, the last
		/// index stops it.
		/// </summary>
		public void HandleRightButton() {
			if((!loop && (activeSet + 1 == objects.Count) ) || preventClick) {
				return;
			} else if(IsEmpty(objects[loopCheck(activeSet+1)].transform)) {
				activeSet = loopCheck(activeSet+1);
				HandleRightButton();
				// Nothing slid in (loop off, only empty sets ahead): activeSet goes back to the shown set.
				if(!preventClick) activeSet = objects.IndexOf(current);
				return;
			} else {
				if(null != wheelButton) {
					if(wheelButton.categoryIndexes.Contains(activeSet + 1 ) || activeSet == objects.Count - 1) {
						StartCoroutine(wheelButton.RotateWheel(wheelButton.GetComponentInChildren<SpriteRenderer>().transform, false, 1));
					}
				}
				next = objects[loopCheck(activeSet+1)];
				// The new set starts one slideDistance to the right of the current one.
				// Scroll(true) then moves both left by that same distance.
				next.transform.position = current.transform.position + new Vector3(slideDistance, 0.0f, 0.0f);
				next.SetActive(true);
				StartCoroutine(Scroll(true));

				if(null != RightButtonClick) {
					RightButtonClick();
				}
			}
		}

		public void HandleLeftButton() {
			if((!loop && (activeSet - 1 == -1) ) || preventClick) {
				return;
            } else {
				// lastActiveSet keeps the index from before any empty sets were skipped. The wheel
				// check below therefore uses the index where the scroll started, not one moved by
				// the recursion.
				if(null != wheelButton && lastActiveSet == -1) {
					lastActiveSet = activeSet;
				}
				if(IsEmpty(objects[loopCheck(activeSet-1)].transform)) {
					activeSet = loopCheck(activeSet-1);
					HandleLeftButton();
					if(!preventClick) {
						activeSet = objects.IndexOf(current);
						lastActiveSet = -1;
					}
					return;
				} else {
					if(null != wheelButton) {
						if(wheelButton.categoryIndexes.Contains(lastActiveSet) || lastActiveSet == 0) {
							StartCoroutine(wheelButton.RotateWheel(wheelButton.GetComponentInChildren<SpriteRenderer>().transform, false, -1));
						}
						lastActiveSet = -1;
					}
					next = objects[loopCheck(activeSet-1)];
					next.transform.position = current.transform.position - new Vector3(slideDistance, 0.0f, 0.0f);
					next.SetActive(true);
					StartCoroutine(Scroll(false));

					if(null != LeftButtonClick) {
						LeftButtonClick();
					}
				}
			}
		}

		/// <summary>
		/// Wraps by one step only: Count maps to 0 and -1 maps to Count - 1. With loop off,
		/// out-of-range values come back unchanged, so callers check the ends first.
		/// </summary>
		int loopCheck(int nr) {
			if(loop) {
				if(nr >= objects.Count){
					return 0;
				} else if(nr < 0) {
					return objects.Count - 1;
				}
			}
			return nr;
		}
    
		/// <summary>
		/// preventClick and the button colliders stay off for the whole slide, so a second scroll
		/// cannot start while next and current are moving. Walls stay active until the slide ends.
		/// </summary>
		public IEnumerator Scroll(bool slideLeft) {
            
			preventClick = true;
			leftButton.GetComponent<BoxCollider2D>().enabled = false;
			rightButton.GetComponent<BoxCollider2D>().enabled = false;
			if(null != wheelButton) {
				wheelButton.GetComponent<BoxCollider2D>().enabled = false;
			}
			SetWalls(true);

			Vector3 nextStartPos = next.transform.position;
			Vector3 currentStartPos = current.transform.position;

			Vector3 nextEndPos = slideLeft ? nextStartPos - new Vector3(slideDistance, 0.0f, 0.0f) : nextStartPos + new Vector3(slideDistance, 0.0f, 0.0f);
			Vector3 currentEndPos = slideLeft ? currentStartPos - new Vector3(slideDistance, 0.0f, 0.0f) : currentStartPos + new Vector3(slideDistance, 0.0f, 0.0f);

			// Progress is 1 - remaining/slideTime. With slideTime 0.5 and 0.2 s left, both sets
			// sit 0.6 of the way. The end positions are set after the loop because the last frame
			// may stop short of them.
			float endTime = Time.time + slideTime;
            			
			if(null != sound) {
				soundController.Play();
			}

            while(Time.time <= endTime) {
                next.transform.position = Vector3.Lerp(nextStartPos, nextEndPos, 1.0f - (endTime - Time.time) * (1.0f/slideTime));
                current.transform.position = Vector3.Lerp(currentStartPos, currentEndPos, 1.0f - (endTime - Time.time) * (1.0f/slideTime));
				yield return null;
			}

			next.transform.position = nextEndPos;
			current.transform.position = currentEndPos;

			current.SetActive(false);

            
			current = next;
			next = null;

			// slideLeft is true when the right button was pressed, so the index goes up. loopCheck
			// wraps it when loop is on.
			activeSet = slideLeft ? loopCheck(activeSet += 1) : loopCheck(activeSet -= 1);
			leftButton.GetComponent<BoxCollider2D>().enabled = true;
			rightButton.GetComponent<BoxCollider2D>().enabled = true;
			if(null != wheelButton) {
				wheelButton.GetComponent<BoxCollider2D>().enabled = true;
			}
			preventClick = false;
			SetWalls(false);
			yield return null;
        }

		void SetWalls(bool set) {
			foreach(GameObject g in walls) {
				g.SetActive(set);
			}
		}

		/// <summary>
		/// A set counts as empty when it has no children or none of them is activeSelf.
		/// </summary>
		bool IsEmpty(Transform setItems) {
			for(int t = 0; t < setItems.childCount; t++) {
				if(setItems.GetChild(t).gameObject.activeSelf) {
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
