/*
 * Swaps a phone's sprite and box collider between a default look and a pressed look. A press shows
 * NewSprite with the OnClickSize collider. Release reverts 0.05 s later unless the phone has
 * meanwhile been accepted by a container under a CharController. Being accepted elsewhere reverts
 * it at once. Every collider change is followed by RecalculateBounds on the PickController.
 */
using UnityEngine;

namespace Zalmera
{
    public class PhoneSprite : MonoBehaviour
    {

        public BoxColliderSize DefaultSize;
        public BoxColliderSize OnClickSize;
        public Sprite NewSprite;

        PickController pc;

        Sprite DefaultSprite;
        /// <summary>
        /// Set on each press and cleared by acceptance into a character's container; it decides
        /// whether the delayed revert runs.
        /// </summary>
        bool changeSprite = true;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnMouseUp += HandleMouseUp;
            DefaultSprite = GetComponentInChildren<SpriteRenderer>().sprite;
        }

        void HandleMouseDown()
        {
            changeSprite = true;

            GetComponentInChildren<SpriteRenderer>().sprite = NewSprite;
            GetComponent<BoxCollider2D>().size = OnClickSize.size;
            GetComponent<BoxCollider2D>().offset = OnClickSize.offset;
            pc.RecalculateBounds();
        }

        void HandleWasAccepted(Container cont)
        {
            if (null == cont.GetComponentInParent<CharController>())
            {
                GetComponentInChildren<SpriteRenderer>().sprite = DefaultSprite;
                GetComponent<BoxCollider2D>().size = DefaultSize.size;
                GetComponent<BoxCollider2D>().offset = DefaultSize.offset;
            }
            else
            {
                // Inside a character's container the pressed look stays, and the pending
                // ChangeSprite is skipped.
                changeSprite = false;
            }

            pc.RecalculateBounds();
        }

        void HandleMouseUp()
        {
            // The short delay leaves time for an acceptance to clear changeSprite before the
            // revert checks it.
            Invoke("ChangeSprite", 0.05f);
        }

        void ChangeSprite()
        {
            if (changeSprite)
            {
                GetComponentInChildren<SpriteRenderer>().sprite = DefaultSprite;
                GetComponent<BoxCollider2D>().size = DefaultSize.size;
                GetComponent<BoxCollider2D>().offset = DefaultSize.offset;
                pc.RecalculateBounds();
            }
        }

        /// <summary>
        /// Offset and size pair applied to the BoxCollider2D, editable in the Inspector.
        /// </summary>
        [System.Serializable]
        public class BoxColliderSize
        {
            public Vector2 offset;
            public Vector2 size;
        }

    }
}
