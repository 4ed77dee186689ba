/*
 * Drives a brush's particles, animator and sound while it is dragged over containers whose tag is
 * in the containers list. Each drag update probes the point at the raycast child's offset on the
 * L_INTERACT layer. A matching container starts the effect once and plays the sound at most once
 * per soundCooldown, and leaving it stops the effect. Release stops the effect, and both release
 * and hitting the ground move the particle renderers to the S_DRAG sorting layer.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Zalmera
{
    /*
     * Animates the angle of a brush-GameObject, when it is dragged over a defined stamp.
     */
    public class Brush : MonoBehaviour
    {
        public Transform raycast;
        public List<TagName> containers;

        public ParticleSystem particleSystem;
        public Animator anim;
        public AudioClip sound;
        private PickController pc;
        private bool isPlaying;
        private AudioController soundController;
        public float soundCooldown = 0.5f;
        private bool onCooldown;

        void Start()
        {
            // An animator found on the object is disabled at once, so it only runs while
            // PlayAnimation has it enabled; an Animator assigned in the inspector is left as it
            // is.
            if (anim == null && GetComponent<Animator>() != null)
            {
                anim = GetComponent<Animator>();
                anim.enabled = false;
            }
            if (null != sound)
            {
                soundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound.name, 1f, false, null, false);
            }
            pc = GetComponent<PickController>();
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            pc.OnHitGround += HandleHitGround;
        }

        void HandleMouseDrag()
        {
            // The child's local position is added to the world position without rotation or scale,
            // so the probe point ignores how the brush is turned.
            Vector2 originRay = transform.position + raycast.transform.localPosition;

            RaycastHit2D hit = Physics2D.Raycast(originRay, Vector2.down, 0f, LayerMask.GetMask(new string[] { "L_INTERACT" }));

            if (hit.transform != null && hit.transform.GetComponent<Container>() != null && containers.Contains(hit.transform.GetComponent<Container>().tagName))
            {
                // A soundCooldown of 0 turns the sound off here. Otherwise onCooldown blocks
                // replays until ResetCooldown runs, so with 0.5 the sound plays at most twice a
                // second during a steady drag. The string passed to Invoke must match the method
                // name.
                if (soundCooldown != 0f && null != sound && !onCooldown)
                {
                    onCooldown = true;
                    Invoke("ResetCooldown", soundCooldown);
                    soundController.Play();
                }
                if (!isPlaying)
                {
                    PlayAnimation();
                }
            }
            else if (isPlaying)
            {
                StopAnimation();
            }
        }

        void HandleMouseUp()
        {
            SetLayer();
            StopAnimation();
        }

        void HandleHitGround(Collision2D col)
        {
            SetLayer();
        }

        void SetLayer()
        {
            if (particleSystem != null)
            {
                particleSystem.GetComponent<Renderer>().sortingLayerName = "S_DRAG";
                foreach (Renderer r in particleSystem.GetComponentsInChildren<Renderer>())
                {
                    r.sortingLayerName = "S_DRAG";
                }
            }
        }

        void PlayAnimation()
        {
            if (particleSystem != null)
            {
                particleSystem.Play();
            }

            if (anim != null)
            {
                anim.enabled = true;
                anim.Play("Play");
            }

            isPlaying = true;
        }

        void StopAnimation()
        {
            if (particleSystem != null)
            {
                particleSystem.Stop();
            }

            if (anim != null)
            {
                anim.enabled = false;
                anim.Play("Default");

                // Resets the first child SpriteRenderer's local rotation to zero, and this happens
                // only when an animator exists.
                GetComponentInChildren<SpriteRenderer>().transform.localEulerAngles = Vector3.zero;
            }

            isPlaying = false;
        }

        private void ResetCooldown()
        {
            onCooldown = false;
        }

        public void PlaySound()
        {
            if (null != soundController)
            {
                soundController.Play();
            }
        }
    }
}
