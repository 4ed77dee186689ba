/*
 * Keeps the bar's own PolygonCollider2D Y offset in line with the weights held in its containers,
 * and lets the bar be dropped onto a character. Start records the empty-bar offset, subscribes to
 * every container's receive and remove events, and hooks the mouse events of the PickController on
 * this object. Receiving can only lower the offset, while removing recomputes it from the
 * containers that are still occupied. Dragging looks for a character under the bar; releasing over
 * one hands the bar to its left hand and locks its right hand until the next press.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class BarPolygonCollider : MonoBehaviour
    {
        public List<Container> barContainers;
        public LayerMask rayCastFilter;

        private float pc2dY;
        /// <summary>
        /// Offset read once in Start; it is restored when exactly one container is occupied.
        /// </summary>
        private float pc2dWithoutWeights;
        private float pc2dReceivedY;
        /// <summary>
        /// Running minimum over the offsets seen in occupied containers; it starts at 0 and is only
        /// ever lowered, never reset.
        /// </summary>
        private float pc2dOnRemoveMin;

        private Transform character;
        /// <summary>
        /// Character whose right hand was locked by the last successful drop; cleared on the next
        /// press.
        /// </summary>
        private Transform lastCharacter;

        PickController pc;

        void Start()
        {
            pc2dWithoutWeights = GetComponent<PolygonCollider2D>().offset.y;

            foreach (Container cont in barContainers)
            {
                cont.OnReceivedObject += HandleReceivedObject;
            }
            foreach (Container cont in barContainers)
            {
                cont.OnRemovedObject += HandleRemovedObject;
            }

            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
        }

        void HandleReceivedObject(PickController pc)
        {
            pc2dY = GetComponent<PolygonCollider2D>().offset.y;
            pc2dReceivedY = pc.GetComponent<PolygonCollider2D>().offset.y;

            // Only a lower offset replaces the current one: with a current 0.2, a received -0.1
            // gives -0.1, while a received 0.4 leaves 0.2.
            if (pc2dY > pc2dReceivedY)
            {
                GetComponent<PolygonCollider2D>().offset = new Vector2(0f, pc2dReceivedY);
            }
        }

        void HandleRemovedObject(PickController pc)
        {
            int occupiedCount = 0;
            foreach (Container cont in barContainers)
            {
                if (!cont.IsEmpty)
                {
                    occupiedCount++;
                    pc2dReceivedY = cont.GetComponentInChildren<PickController>().GetComponent<PolygonCollider2D>().offset.y;
                    if (pc2dReceivedY < pc2dOnRemoveMin)
                    {
                        pc2dOnRemoveMin = pc2dReceivedY;
                    }
                }
            }
            // With exactly one occupied container the empty-bar offset comes back; with any other
            // count the running minimum is applied.
            if(occupiedCount == 1)
            {
                GetComponent<PolygonCollider2D>().offset = new Vector2(0f, pc2dWithoutWeights);
            }
            else
            {
                GetComponent<PolygonCollider2D>().offset = new Vector2(0f, pc2dOnRemoveMin);
            }
        }

        void HandleMouseDown()
        {
            // Undoes the right-hand lock set in HandleMouseUp once the bar is picked up again.
            if (lastCharacter != null)
            {
                lastCharacter.GetComponent<CharController>().RightHand.container.DoNotAcceptAnything = false;
                lastCharacter = null;
            }
        }

        void HandleMouseDrag()
        {
            // A zero-length cast reports only colliders on the mask that overlap the bar's
            // position. The first hit carrying a CharController wins, and character stays null
            // when none does.
            RaycastHit2D[] raycastHit = Physics2D.RaycastAll(transform.position, Vector2.down, 0f, rayCastFilter);
            character = null;
            foreach (RaycastHit2D hit in raycastHit)
            {
                if (hit.transform != null && hit.transform.GetComponent<CharController>() != null)
                {
                    character = hit.transform.GetComponent<CharController>().transform;
                    break;
                }
            }
        }


        void HandleMouseUp()
        {
            // A drop needs the left-hand container active and both hands holding no children.
            if (character != null &&
                character.GetComponent<CharController>().LeftHand.container.gameObject.activeSelf &&
                character.GetComponent<CharController>().LeftHand.container.transform.childCount == 0 &&
                character.GetComponent<CharController>().RightHand.container.transform.childCount == 0)
            {
                character.GetComponent<CharController>().LeftHand.container.Receive(pc);
                transform.position = new Vector3(character.position.x, character.position.y, transform.position.z);
                
                // Keeps the right hand from accepting while the bar is held, and opens the bar's
                // own child containers for accepting.
                character.GetComponent<CharController>().RightHand.container.DoNotAcceptAnything = true;
                ContainersAcceptEnable(true);
                lastCharacter = character;
                
                transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }

        void ContainersAcceptEnable(bool enable)
        {
            foreach (Container cont in GetComponentsInChildren<Container>())
            {
                cont.DoNotAcceptAnything = !enable;
            }
        }
    }
}
