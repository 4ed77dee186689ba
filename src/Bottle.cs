/*
 * While the bottle is dragged, probes a point for a PickController whose target containers accept
 * objTagName. When one is found, the bottle snaps above it and a one-second coroutine tilts and
 * shifts the sprite into a pouring pose. Releasing the mouse, or dragging 2 units or more from the
 * snap point, starts the reverse animation. fillState passes progress between runs, so a reversal
 * part-way lasts only as long as the part already done.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class Bottle : MonoBehaviour
    {
        /// <summary>
        /// Its local position is both the probe point and the pivot the sprite appears to turn
        /// around.
        /// </summary>
        public Transform raycast;
        public Transform sprite;
        public float angle;

        public TagName objTagName;
        public LayerMask layer;
        
        private PickController pc;
        /// <summary>
        /// True from snapping until StopFill; it blocks a second fill start and turns on the 2-unit
        /// distance check.
        /// </summary>
        private bool foundObject = false;
        /// <summary>
        /// Time left in the last animation on a one-second scale; the next Fill starts from it.
        /// </summary>
        private float fillState = 0;
        private Vector3 endPos;

        private Vector3 snapPosition;

        void Start()
        {
            // The sprite's local position rotated by angle around the probe point, so moving
            // toward it while rotating looks like pivoting there.
            endPos = RotateVector3(sprite.localPosition, raycast.localPosition, angle);
            pc = GetComponent<PickController>();
            pc.OnMouseDrag += HandleMouseDrag;
        }

        void HandleMouseDrag()
        {
            // With zero distance only colliders at the origin on layer can be hit; the origin is
            // local position plus the probe offset.
            RaycastHit2D targetHit = Physics2D.Raycast(transform.localPosition + raycast.localPosition, Vector2.down, 0, layer);

            //check for distance
            if (foundObject)
            {
                //snap to last pos
                if (Vector3.Distance(snapPosition, transform.position) < 2.0f)
                    transform.position = snapPosition;
                else { StopFill(); return; }
            }
            if (targetHit.transform != null && targetHit.transform.GetComponent<PickController>() != null)
            {
                if (targetHit.transform.GetComponent<PickController>().DoeasTargetContainersContainThis(objTagName))
                {
                    // Puts the probe on the top edge of the target's box: target position plus
                    // half the box height, minus the probe's local y. Example: height 2 and probe
                    // y -1 gives 2 above the target.
                    transform.position = targetHit.transform.position + 
                        new Vector3(0,
                        -raycast.localPosition.y + targetHit.transform.GetComponent<BoxCollider2D>().size.y/2, 
                        0);

                    if (!foundObject)
                    {
                        // OnMouseUp is hooked once per fill, matching the single unhook in
                        // StopFill.
                        snapPosition = transform.position;
                        pc.OnMouseUp += StopFill;

                        foundObject = true;
                        StartCoroutine(Fill(true));
                    }
                }
            }
        }
        

        void StopFill()
        {
            pc.OnMouseUp -= StopFill;
                
            foundObject = false;
            // Stops a running fill so the reverse run replaces it.
            StopAllCoroutines();
            StartCoroutine(Fill(false));
        }

        IEnumerator Fill(bool fill)
        {
            float endTime = Time.time + 1.0f - fillState;

            if (fill)
            {
                while (Time.time < endTime)
                {
                    fillState = endTime - Time.time;
                    sprite.localPosition = Vector3.Lerp(Vector3.zero, endPos, 1 - (endTime - Time.time));
                    sprite.localRotation = Quaternion.Lerp(Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, 0, angle), 1 - fillState);
                    yield return null;
                }
            }
            else
            {
                // Dragging is ignored during the reverse run, so no new fill can start until it
                // ends.
                pc.OnMouseDrag -= HandleMouseDrag;
                    
                while (Time.time < endTime)
                {
                    fillState = endTime - Time.time;
                    sprite.localPosition = Vector3.Slerp(endPos, Vector3.zero, 1 - fillState);
                    sprite.localRotation = Quaternion.Slerp(Quaternion.Euler(0, 0, angle), Quaternion.Euler(0, 0, 0), 1 - fillState);
                    yield return null;
                }

                pc.OnMouseDrag += HandleMouseDrag;
            }
        }

        /// <summary>
        /// 2D rotation of x and y about centerPoint; z is always 0. Example: (1,0) about the origin
        /// by 90 gives (0,1).
        /// </summary>
        private static Vector3 RotateVector3(Vector3 pointToRotate, Vector3 centerPoint, float angleInDegrees)
        {
            double angleInRadians = angleInDegrees * (System.Math.PI / 180);
            double cosTheta = System.Math.Cos(angleInRadians);
            double sinTheta = System.Math.Sin(angleInRadians);
            return new Vector3
            {
                x = (float)(cosTheta * (pointToRotate.x - centerPoint.x) - sinTheta * (pointToRotate.y - centerPoint.y) + centerPoint.x),
                y = (float)(sinTheta * (pointToRotate.x - centerPoint.x) + cosTheta * (pointToRotate.y - centerPoint.y) + centerPoint.y)
            };
        }
    }
}
