/*
 * Opens the EmotionManager menu for the character this component sits on, using the mouse events
 * of its PickController. A long press (held over one second with almost no pointer movement) or a
 * double tap counts, though both are only checked during drag events. Releasing the mouse or
 * hitting the ground resets the manager's sorting layer. The face and mouth sprite arrays are
 * sorted by name in Start.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
	public class Emotion : MonoBehaviour
	{

		public Sprite[] faces;
		public Sprite[] mouths;
		public SpriteRenderer characterHead;
		public SpriteRenderer characterFace;
		public SpriteRenderer characterMouth;
		public Container hairContainer;

        public SpriteRenderer CharacterEyes;
        public Sprite NormalEyes;
        public Sprite LaughingEyes;

        public SpriteRenderer CharacterEyeMakeup;
        public Sprite NormalMakeup;
        public Sprite LaughingMakeup;
        

		PickController pc;


		void Start()
		{
			pc = GetComponent<PickController>();
			// Long-press threshold in seconds.
			longPressTime = 1;

			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnHitGround+= HandleHitGround;
            // Sorting by name makes the array index follow alphabetical order.
            System.Array.Sort(faces, this.cmpName);
            System.Array.Sort(mouths, this.cmpName);
        }


		float longPressTime;

		void HandleMouseDown()
		{
			startTime = Time.time;
            // The press counter lives on the shared manager. CancleDoubleTap zeroes it 0.5 s after
            // each press, so two presses within that window count as a double tap.
            EmotionManager.Instance.clicked++;
            Invoke("CancleDoubleTap", 0.5f);
            startMousePos = InputManager.Instance.GetMousePosition;
			EmotionManager.Instance.holding = true;
		}

		void HandleMouseDrag()
		{
			EmotionManager.Instance.SetSortingLayerTo("S_LIGHT");
            // Long press means held longer than longPressTime while the pointer has moved 0.1
            // units or less.
            if ((startTime + longPressTime < Time.time && Vector2.Distance(startMousePos, InputManager.Instance.GetMousePosition) <= 0.1f)||
                EmotionManager.Instance.clicked >= 2)
            {
                // Opens the menu only when it is not already showing for this character, and
                // parents the manager under the character.
                if (EmotionManager.Instance.selectedCharacter != GetComponent<CharController>()|| EmotionManager.Instance.selectedCharacter == null)
                {
                    EmotionManager.Instance.transform.parent = GetComponent<CharController>().transform;
                    EmotionManager.Instance.ShowMenu(GetComponent<CharController>(),GetComponent<CharController>().transform.position);
                }
            }
		}


		void HandleMouseUp()
		{
			EmotionManager.Instance.holding = false;
            EmotionManager.Instance.HideAfter();
			EmotionManager.Instance.SetSortingLayerTo("S_LIGHT");
		}

		void HandleHitGround(Collision2D coll)
		{
			StartCoroutine(DelayedSortOrder());
		}

		IEnumerator DelayedSortOrder()
		{
			// A short wait before the sorting layer is reset.
			yield return new WaitForSeconds(0.011f);
			EmotionManager.Instance.SetSortingLayerTo("S_LIGHT");
		}

		float startTime;

		Vector3 startMousePos;
    	

		void CancleDoubleTap()
		{
            EmotionManager.Instance.clicked = 0;
		}

            // sort in alphabetical order to Sprite[] object
            void Sort(Sprite[] ArrayToSort)
            {

                System.Array.Sort(ArrayToSort, this.cmpName);
            }
            /// <summary>
            /// Culture-sensitive string comparison of the sprite names.
            /// </summary>
            int cmpName(Sprite a, Sprite b)
            {
                return (a.name.CompareTo(b.name));
            }
	}
}
