/*
 * Plays a brush's particle effect in short bursts while it is dragged over Powder or Face
 * containers, and tilts or animates the brush when MoveBrushInUse is set. Start subscribes to the
 * PickController's drag-hit, drag-miss and release events. The hit handler plays Animation and
 * schedules StopAnimation almost at once. The miss and release handlers switch off the Animator on
 * the PickController's object; on a miss this happens after 0.5 s when an effect is assigned.
 */
using UnityEngine;

namespace Zalmera
{
    public class BrushParticleEffect : MonoBehaviour
    {

        public ParticleSystem Animation;

        public bool MoveBrushInUse;

        PickController pc;

        bool IsAnimating = false;
        bool RotateBack = false;
        float PowdingTime = 0f;

        // Use this for initialization
        void Start()
        {

            PowdingTime = 0f;
            pc = GetComponent<PickController>();

            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
            pc.OnMouseUp += HandleMouseUp;
        }

        void HandleMouseDragCollHit(Container cont)
        {
            if (cont.tagName == TagName.Powder)
            {
                if (MoveBrushInUse)
                {
                    // Over powder the brush is set to a fixed 30° world tilt rather than turned by
                    // 30° from its current angle.
                    pc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
                }

                PowdingTime = 0;
                if (Animation != null)
                {
                    Animation.Play();
                }
                if (Animation != null)
                {
                    if (pc.GetComponent<Animator>().isActiveAndEnabled && MoveBrushInUse)
                    {
                        // Invoke looks methods up by name, so StopAnimator and StopAnimation must
                        // keep these names. A 0.002 s delay is shorter than a frame at usual frame
                        // rates, so the burst lasts about one frame.
                        Invoke("StopAnimator", 0.5f);
                    }
                    Invoke("StopAnimation", 0.002f);
                }
            }
            else if (cont.tagName == TagName.Face && !IsAnimating)
            {
                if (MoveBrushInUse)
                {
                    pc.GetComponent<Animator>().enabled = true;
                }
                if (Animation != null)
                {
                    Animation.Play();
                }
                if (Animation != null)
                {
                    Invoke("StopAnimation", 0.002f);
                }
                RotateBack = true;
            }

        }

        void HandleMouseDragNoCollHit()
        {

            if (pc.GetComponent<Animator>().enabled)
            {

                RotateBack = false;
            }
            if (Animation != null)
            {
                Invoke("StopAnimator", 0.5f);
            }
            else
            {
                StopAnimator();
            }
        }

        void HandleMouseUp()
        {
            pc.GetComponent<Animator>().enabled = false;
        }

        void StopAnimation()
        {
            Animation.Stop();

        }

        void StopAnimator()
        {
            pc.GetComponent<Animator>().enabled = false;

        }

        void SetToDefaultRotation()
        {
            transform.localRotation = Quaternion.Euler(0, 0, transform.GetComponent<RotateObject>().DefaultRotation);
        }
    }
}
