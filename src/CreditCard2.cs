/*
 * Gives a card an in-air sprite while it is dragged and a short insert animation in
 * Creditcard-tagged containers. Dragging over such a container snaps the card onto it and applies
 * the container's sort order. Once accepted, the card slides down inside the container, waits two
 * seconds and slides back, with its BoxCollider2D off while inserted. Pressing the card stops any
 * running slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class CreditCard2 : MonoBehaviour
    {
        public Sprite inAirSprite;

        PickController pc;
        SpriteRenderer sr;
        Sprite onGroundSprite;

        void Start()
        {
            pc = GetComponent<PickController>();
            sr = GetComponentInChildren<SpriteRenderer>();
            onGroundSprite = sr.sprite;

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            pc.OnMouseUp += HandleMouseUp;
        }

        void HandleMouseDown()
        {
            sr.sprite = inAirSprite;

            // Stops a slide in progress, so a grabbed card is no longer moved by ReceiveCard.
            StopAllCoroutines();
        }

        void HandleMouseDragCollHit(Container con)
        {
            if (con.tagName == TagName.Creditcard)
            {
                transform.position = con.transform.position;
                pc.SetSortingOrderTo(con.GetComponent<OverriderSortOrder>().sortingOrder, "S_PICK");
            }
        }

        void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.Creditcard)
            {
                StartCoroutine(ReceiveCard(true));
            }
            
        }

        void HandleWasRemoved(Container con)
        {
            if (con.tagName == TagName.Creditcard)
            {
            }
        }

        void HandleMouseUp()
        {
            // The ground sprite comes back only when the card is not held by a Container; inside
            // one it keeps the in-air sprite.
            if(transform.parent != null && transform.parent.GetComponent<Container>() == null)
            {
                sr.sprite = onGroundSprite;
            }
            else if(transform.parent == null)
            {
                sr.sprite = onGroundSprite;
            }

        }

        IEnumerator ReceiveCard(bool receive)
        {
            // The collider is off while inserted and back on after the return slide.
            GetComponent<BoxCollider2D>().enabled = !receive;

            float endTime = Time.time + 0.5f;
            Vector3 fromPos = transform.localPosition;
            Vector3 toPos = (receive) ? new Vector3(0f, -0.55f, 0f) : Vector3.zero;

            while (Time.time <= endTime)
            {
                // The fraction grows from 0 to 1 over 0.5 s: 0.25 s after the start it is 1 -
                // 0.25/0.5 = 0.5, halfway to toPos.
                transform.localPosition = Vector3.Lerp(fromPos, toPos, 1f - (endTime - Time.time) / 0.5f);

                yield return null;
            }

            transform.localPosition = toPos;
            // Cancels any pending CallRemoveCard before scheduling a new one.
            CancelInvoke();

            if (receive)
            {
                // Only the inserting slide schedules the return, so the card goes in and out once
                // per acceptance.
                Invoke("CallRemoveCard", 2f);
            }
        }

        void CallRemoveCard()
        {           
            StartCoroutine(ReceiveCard(false));
        }

    }
}
