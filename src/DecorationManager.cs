/*
 * Shows one of several GameObject sets at a time, switched by three PickController buttons. Left
 * and right step backward and forward with wrap-around. The circle button spins its wheel sprite
 * 90 degrees over one second, then jumps to the next category start listed in categoryIndexes.
 * currentSet always names the one active set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class DecorationManager : MonoBehaviour
    {
        public PickController buttonLeft;
        public PickController buttonRight;
        public PickController buttonCircle;
        public List<GameObject> sets;

        /// <summary>
        /// Index into sets; Start activates this one, so it must be valid when Start runs.
        /// </summary>
        public int currentSet = 0;
        /// <summary>
        /// Set indices where categories begin, searched in list order by NextSet.
        /// </summary>
        public List<int> categoryIndexes;

        void Start()
        {
            sets[currentSet].SetActive(true);

            buttonLeft.OnMouseDown += HandleLeftButton;
            buttonRight.OnMouseDown += HandleRightButton;
            buttonCircle.OnMouseDown += HandleCircleButton;
        }

        void HandleLeftButton()
        {
            sets[currentSet].SetActive(false);

            // Stepping back from 0 wraps to the last set; with 4 sets, 0 becomes 3.
            if (0 > --currentSet)
            {
                currentSet = sets.Count - 1;
            }

            sets[currentSet].SetActive(true);
        }

        void HandleRightButton()
        {
            sets[currentSet].SetActive(false);

            if (sets.Count <= ++currentSet)
            {
                currentSet = 0;
            }

            sets[currentSet].SetActive(true);
        }

        void HandleCircleButton()
        {
            StartCoroutine(RotateWheel(buttonCircle.GetComponentInChildren<SpriteRenderer>().transform));
        }

        IEnumerator RotateWheel(Transform wheel)
        {
            // The circle's collider is off during the spin, so presses cannot start overlapping
            // spins.
            buttonCircle.GetComponent<PolygonCollider2D>().enabled = false;
            Vector3 startRotation = wheel.transform.localEulerAngles;
            Vector3 endRotation = wheel.transform.localEulerAngles + new Vector3(0, 0f, 90f);
            float endtime = Time.time + 1f;

            while (endtime > Time.time)
            {
                wheel.transform.localEulerAngles = Vector3.Slerp(startRotation, endRotation, (1f - (endtime - Time.time)));

                yield return null;
            }

            wheel.transform.localEulerAngles = endRotation;
            buttonCircle.GetComponent<PolygonCollider2D>().enabled = true;
            NextSet();
        }

        void NextSet()
        {
            sets[currentSet].SetActive(false);
            // Find returns the first entry above currentSet, or 0 when none matches. With entries
            // {0, 3, 6}, set 4 goes to 6 and set 7 wraps to 0.
            currentSet = categoryIndexes.Find(item => item > currentSet);
            sets[currentSet].SetActive(true);
        }
    }
}
