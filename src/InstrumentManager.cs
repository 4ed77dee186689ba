/*
 * Ties an instrument's sound and particles to the character it is placed on. Start creates the
 * sound controller and plays it, muted unless the object already sits under a CharController.
 * Being accepted by a container under a character unmutes the sound, detaches it at the
 * character's position and subscribes to the character's drag, release, ground and visibility
 * events; being removed or discarded undoes these steps. The accept handler sets the character
 * field and every later handler reads it, so they assume an accept came first.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class InstrumentManager : MonoBehaviour
    {
        public AudioClip sound;
        public ParticleSystem ps;

        public AudioController soundController;

        public System.Collections.Generic.List<Collider2D> movableColliders;

        private PickController pc;
        private CharController character;

        void Start()
        {
            if (null != sound)
            {
                soundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound.name, 1f, true, transform, true);
            }
            if (null == ps)
            {
                ps = GetComponentInChildren<ParticleSystem>();
            }

            // Muting depends on sound being set, because soundController exists only then.
            if (GetComponentInParent<CharController>() == null && null != sound)
            {
                soundController.Mute = true;
            }

            if (null != soundController)
            {
                soundController.Play();
            }

            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            pc.OnWasDiscarded += HandleWasRemoved;
        }

        void HandleWasAccepted(Container cont)
        {
            character = cont.GetComponentInParent<CharController>();
            if (character != null)
            {
                if (null != sound)
                {
                    soundController.Mute = false;
                    // The sound keeps its own z and takes the character's x and y, and is then
                    // unparented so it no longer moves with the instrument.
                    soundController.transform.position = new Vector3(character.transform.position.x, character.transform.position.y, soundController.transform.position.z);
                    soundController.transform.parent = null;
                }

                // OnMouseUp is routed to the drag handler as well, so the sound snaps to where the
                // character is dropped.
                character.GetComponent<PickController>().OnMouseDrag += HandleCharacterMouseDrag;
                character.GetComponent<PickController>().OnMouseUp += HandleCharacterMouseDrag;
                character.GetComponent<PickController>().OnHitGround += HandleCharacterHitGround;
                character.GetComponentInChildren<Visibiliti>().OnVisibility += HandleVisibility;

                if (null != ps)
                {
                    ps.Play();
                }
            }
        }

        void HandleWasRemoved(Container cont)
        {
            if (null != cont.GetComponentInParent<CharController>())
            {
                // Unsubscribes from the character stored at accept time rather than from the one
                // under cont, and does so only when cont sits under some character.
                character.GetComponentInChildren<Visibiliti>().OnVisibility -= HandleVisibility;
                character.GetComponent<PickController>().OnMouseDrag -= HandleCharacterMouseDrag;
                character.GetComponent<PickController>().OnMouseUp -= HandleCharacterMouseDrag;
                character.GetComponent<PickController>().OnHitGround -= HandleCharacterHitGround;
                if (null != sound)
                {
                    // The sound goes back under the instrument at its origin and is muted, which
                    // is the state Start gives a free-standing instrument.
                    soundController.transform.SetParent(transform);
                    soundController.transform.localPosition = Vector3.zero;
                    soundController.Mute = true;
                }

                if (null != ps)
                {
                    ps.Stop();
                }
            }
        }

        void HandleCharacterMouseDrag()
        {
            if (null != sound)
            {
                soundController.transform.position = new Vector3(character.transform.position.x, character.transform.position.y, soundController.transform.position.z);
            }
        }

        void HandleCharacterHitGround(Collision2D coll)
        {
            if (null != sound)
            {
                soundController.transform.position = new Vector3(character.transform.position.x, character.transform.position.y, soundController.transform.position.z);
            }

            CheckCollider(coll.collider);
        }

        void CheckCollider(Collider2D collider)
        {
            if (movableColliders.Contains(collider))
            {
                StartCoroutine(CoverCharacter(collider));
            }
        }

        IEnumerator CoverCharacter(Collider2D collider)
        {
            // Runs each frame while the character is parented to the movable collider, so the
            // sound follows as the collider carries the character. It ends once the character is
            // reparented elsewhere.
            while (character.transform.parent == collider.transform)
            {
                soundController.transform.position = new Vector3(character.transform.position.x, character.transform.position.y, soundController.transform.position.z);
                yield return null;
            }
            yield return null;
        }

        void HitGroundSet()
        {
            character.transform.SetParent(soundController.transform);
            soundController.transform.position = new Vector3(character.transform.position.x, character.transform.position.y, soundController.transform.position.z);
        }

        void HandleVisibility(bool isVisibil)
        {
            if (isVisibil)
            {
                // When the character shows again while resting on an object with an
                // EdgeCollider2D, CheckCollider restarts the following, and it only acts if that
                // collider is in movableColliders.
                if (null != character.transform.parent && null != character.transform.parent.GetComponent<EdgeCollider2D>())
                {
                    CheckCollider(character.transform.parent.GetComponent<Collider2D>());
                }
                if (null != sound)
                {
                    soundController.Mute = false;
                }
                if (null != ps)
                {
                    ps.Play();
                }
            }
            else
            {
                if (null != sound)
                {
                    soundController.Mute = true;
                }
                if (null != ps)
                {
                    ps.Stop();
                }
            }
        }
    }
}
