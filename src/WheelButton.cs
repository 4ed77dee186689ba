/*
 * Turns a wheel sprite a quarter turn per click and scrolls an ObjectScroller to the next
 * category. A click starts RotateWheel unless the scroller's preventClick is set. RotateWheel
 * steps currentCategory, calls NextSet and animates the 90° turn over 0.8 s. NextSet picks the
 * first entry in categoryIndexes above activeSet and starts Scroll, which slides the current and
 * next objects left by slideDistance and then makes next the current one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
	public class WheelButton : MonoBehaviour {
		
		public ObjectScroller objectScroller;
		public List<int> categoryIndexes;
		public int currentCategory;

		private PickController wheelButton;
		
		void Start ()
		{
			wheelButton = GetComponent<PickController>();
			wheelButton.OnMouseDown += HandleMouseDown;
		}
		
		void HandleRightButtonClick()
		{
			Invoke ("CheckRightButtonClick", 0.01f);
		}
		
		void CheckRightButtonClick()
		{
			if (categoryIndexes.Contains(objectScroller.activeSet+1) || objectScroller.activeSet == objectScroller.objects.Count-1)
			{
				StartCoroutine(RotateWheel(wheelButton.GetComponentInChildren<SpriteRenderer>().transform, false, 1));
			}
			
		}
		
		void HandleLeftButtonClick()
		{
			Invoke ("CheckLeftButtonClick", 0.01f);
		}
		
		void CheckLeftButtonClick()
		{
			if (categoryIndexes.Contains(objectScroller.activeSet-1) || objectScroller.activeSet == 0)
			{
				StartCoroutine (RotateWheel(wheelButton.GetComponentInChildren<SpriteRenderer>().transform, false, -1));
			}
		}
		
		void HandleMouseDown ()
		{
			if (!objectScroller.preventClick)
			{
				StartCoroutine (RotateWheel(wheelButton.GetComponentInChildren<SpriteRenderer>().transform, true, 1));
			}
		}
		
		public IEnumerator RotateWheel(Transform wheel, bool changeSet, int direction) {

			objectScroller.preventClick = true;

			// currentCategory wraps within 0 to 3: stepping forward from 3 gives 0, and stepping
			// back from 0 gives 3.
			if (direction > 0 && 4 <= ++currentCategory)
			{
				currentCategory = 0;
			}
			
			if (direction < 0 && 0 > --currentCategory)
			{
				currentCategory = 3;
			}

			if (changeSet)
				NextSet();

			Vector3 startRotation = wheel.localEulerAngles;
			Vector3 endRotation = new UnityEngine.Vector3(0f, 0f, wheel.localEulerAngles.z + 90 * direction);
			float endtime = Time.time + 0.8f;          
			
			while (endtime > Time.time)
			{
				wheel.localEulerAngles = Vector3.Lerp(startRotation, endRotation, (0.8f - (endtime - Time.time)) /0.8f);
				// preventClick is set again every frame so it stays set for the whole turn, and it
				// is cleared once the wheel lands on its end angle.
				objectScroller.preventClick = true;
				yield return null;
			}
			wheel.localEulerAngles = endRotation;
			objectScroller.preventClick = false;
		}
		
		void NextSet()
		{
			// Find returns the first matching entry, or 0 when none exceeds activeSet, so past the
			// last category the scroll goes to object 0. For example, with {0, 4, 8} and activeSet
			// 5 it gives 8.
			int index = categoryIndexes.Find (delegate (int item) {
				return item > objectScroller.activeSet;
			});
			
			
			objectScroller.next = objectScroller.objects[index];
			objectScroller.next.transform.position = objectScroller.objects[objectScroller.activeSet].transform.position + new Vector3(objectScroller.slideDistance, 0, 0);
			objectScroller.next.SetActive(true);
			
			StartCoroutine (Scroll(index));
		}
		
		public IEnumerator Scroll(int nextItem)
		{
			objectScroller.preventClick = true;
			
			Vector3 nextStartPos = objectScroller.next.transform.position;
			Vector3 currentStartPos = objectScroller.current.transform.position;
			
			Vector3 nextEndPos = nextStartPos - new Vector3 (objectScroller.slideDistance, 0, 0);
			Vector3 currentEndPos = currentStartPos - new Vector3 (objectScroller.slideDistance, 0, 0);
			
			float endTime = Time.time + objectScroller.slideTime;
			
			while (Time.time <= endTime)
			{
				// t = 1 - time left / slideTime, so t runs from 0 at the start to 1 at endTime,
				// and afterwards the positions are set exactly to the end values.
				objectScroller.next.transform.position = Vector3.Lerp(nextStartPos, nextEndPos, 1f - (endTime - Time.time) *  (1f/objectScroller.slideTime));
				objectScroller.current.transform.position = Vector3.Lerp(currentStartPos, currentEndPos, 1f - (endTime - Time.time) *  (1f/objectScroller.slideTime));
				
				yield return null;
			}
			
			objectScroller.next.transform.position = nextEndPos;
			objectScroller.current.transform.position = currentEndPos;
			objectScroller.current.SetActive(false);
			
			objectScroller.current = objectScroller.next;
			objectScroller.next = null;
			
			objectScroller.activeSet = nextItem;
			objectScroller.preventClick = false;
			
			yield return null;	
		}
	}
}
