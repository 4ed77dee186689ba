/*
 * Plays Insert and Remove animations for a card in Creditcard-tagged containers and shows a rising
 * confirmation text with an optional beep. Removal freezes movement, and EnableMove frees it
 * again. Each EnableMove call flips wasAccepted. A call made while it is false only re-enables
 * movement. A call made while it is true also resets the sprite and animator and discards the card
 * from its container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Creditcard : MonoBehaviour
    {
        public bool wasAccepted;
        public Transform acceptText;
        public AudioClip bipp;

        PickController pc;

        void Start()
        {

            // The confirmation text starts hidden and is shown only while MoveText runs.
            acceptText.gameObject.SetActive(false);
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleOnWasAccepted;
            pc.OnWasRemoved += HandleOnWasRemoved;
        }

        void HandleOnWasAccepted(Container cont)
        {
            if (cont.tagName == TagName.Creditcard)
            {
                GetComponent<Animator>().Play("Insert");
            }
        }

        void HandleOnWasRemoved(Container cont)
        {
            if (cont.tagName == TagName.Creditcard)
            {
                // Movement stays blocked until EnableMove runs.
                pc.disableMove = true;
                GetComponent<Animator>().Play("Remove");
            }
        }

        public void EnableMove()
        {
            // Example: first call with wasAccepted false just sets disableMove false and
            // wasAccepted true; the next call takes this branch and leaves wasAccepted false.
            if (wasAccepted)
            {
                GetComponentInChildren<SpriteRenderer>().transform.localPosition = Vector3.zero;
                GetComponentInChildren<SpriteRenderer>().sortingLayerName = "S_DRAG";
                GetComponent<Animator>().Play("Default");
                if (pc.GetComponentInParent<Container>() != null)
                {
                    pc.GetComponentInParent<Container>().Discard(pc);
                }
            }

            pc.disableMove = false;
            wasAccepted = !wasAccepted;
        }

        public void PlayText()
        {
            StartCoroutine(MoveText());
            if(null != bipp)
            {
                // Plays by the clip's name through SoundManager, so the name must match a clip it
                // knows.
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, bipp.name);
            }
        }

        IEnumerator MoveText()
        {
            acceptText.gameObject.SetActive(true);
            Vector3 startPosition = transform.position;
            Vector3 endPosition = transform.position + new Vector3(0f, 0.6f, 0f);
            float endTime = Time.time + 1f;

            while (Time.time < endTime)
            {
                // Lerp fraction rises from 0 to 1 over the one-second window, lifting the text 0.6
                // units.
                acceptText.position = Vector3.Lerp(startPosition, endPosition, 1f - (endTime - Time.time));

                yield return null;
            }

            acceptText.position = endPosition;
            acceptText.gameObject.SetActive(false);

            yield return null;
        }

    }
}
