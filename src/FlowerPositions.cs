/*
 * Fills a row of Position slots with copies of a flower dropped into this Container, working
 * through a repeating stage cycle. The first flower is cloned into slots below FlowerStageLimit
 * and the second into the remaining slots. Later flowers only re-skin one group's sprite and
 * collider offset, alternating between the groups. Every received flower is then self-destroyed.
 * When a clone lands on setPolCollByThis, SetPolyColl is updated from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class FlowerPositions : MonoBehaviour
    {
        public List<Transform> Position;
        public int FlowerStageLimit;
        public Transform setPolCollByThis;
        public SetPolyColl setPolygonCollider;

        Container cont;
        PickController Duplicate;

        /// <summary>
        /// Stage cycle 0 → 1 → 2 → 3 → 2 → 3 …; stages 0 and 1 run once each.
        /// </summary>
        int flowerStage = 0;
     
        // Use this for initialization
        void Start()
        {
            cont = GetComponent<Container>();
            cont.OnReceivedObject += HandleReceivedObject;        
        }

        public void HandleReceivedObject(PickController pc)
        {
            StartCoroutine(HandleFlower(pc));
        }

        IEnumerator HandleFlower(PickController pc)
        {
            // The flower is handled 0.01 s after the receive event rather than inside it.
            yield return new WaitForSeconds(0.01f);
            pc.GetComponentInChildren<SpriteRenderer>().transform.localEulerAngles = Vector3.zero;

            int i;
            if (flowerStage == 0)
            {
                // Example with 6 positions and a limit of 3: flower one is cloned into slots 0–2,
                // flower two into 3–5, flower three re-skins 0–2, flower four re-skins 3–5, flower
                // five re-skins 0–2 again.
                for (i = 0; i < FlowerStageLimit; ++i)
                {
                    Duplicate = Instantiate(pc);
                    Duplicate.transform.SetParent(Position[i]);
                    Duplicate.transform.localPosition = Vector3.zero;
                    Duplicate.transform.localEulerAngles = Vector3.zero;

                    // Clones are fixed in place: no dragging, and the first BoxCollider2D found on
                    // the clone or above it is disabled.
                    Duplicate.disableMove = true;
                    Duplicate.GetComponentInParent<BoxCollider2D>().enabled = false;

                    CallSetPollygonCollider(Position[i], Duplicate);
                }
                flowerStage++;
            }
            else if (flowerStage == 1)
            {
                for (i = FlowerStageLimit; i < Position.Count; ++i)
                {
                    Duplicate = Instantiate(pc);
                    Duplicate.transform.SetParent(Position[i]);
                    Duplicate.transform.localPosition = Vector3.zero;
                    Duplicate.transform.localEulerAngles = Vector3.zero;

                    Duplicate.disableMove = true;
                    Duplicate.GetComponentInParent<BoxCollider2D>().enabled = false;

                    CallSetPollygonCollider(Position[i], Duplicate);
                }
                flowerStage++;
            }
            else if (flowerStage == 2)
            {
                for (i = 0; i < FlowerStageLimit; ++i)
                {
                    Position[i].GetComponentInChildren<SpriteRenderer>().sprite = pc.GetComponentInChildren<SpriteRenderer>().sprite;
                    Position[i].GetComponentInChildren<PolygonCollider2D>().offset = pc.GetComponent<PolygonCollider2D>().offset;

                    CallSetPollygonCollider(Position[i], Position[i].GetComponentInChildren<PickController>());
                }

                flowerStage++;
            }
            else if (flowerStage == 3)
            {
                for (i = FlowerStageLimit; i < Position.Count; ++i)
                {
                    Position[i].GetComponentInChildren<SpriteRenderer>().sprite = pc.GetComponentInChildren<SpriteRenderer>().sprite;
                    Position[i].GetComponentInChildren<PolygonCollider2D>().offset = pc.GetComponent<PolygonCollider2D>().offset;

                    CallSetPollygonCollider(Position[i], Position[i].GetComponentInChildren<PickController>());
                }

                // Stepping back to 2 makes stages 2 and 3 alternate from here on.
                flowerStage--;
            }

            pc.SelfDestroy();
        }

        void CallSetPollygonCollider(Transform chosenPosition, PickController pc)
        {          
            // Only the one slot marked as setPolCollByThis updates the shared polygon collider.
            if(setPolCollByThis != null && chosenPosition == setPolCollByThis)
            {
                setPolygonCollider.HandleReceivedObject(pc);
            }
        }
    }
}
