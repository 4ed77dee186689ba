/*
 * Breaks the glass into a prefab when it hits the ground after falling more than breakLimit below
 * where the mouse released it; otherwise plays the drop sound. On breaking, the child container's
 * first item is dropped at the spawn point. The broken prefab takes this object's parent and
 * sorting, and the original destroys itself through its PickController.
 */
using UnityEngine;

namespace Zalmera
{
    public class BreakGlass : MonoBehaviour {
        public GameObject emptyBrokenGlass;
        public GameObject filledBrokenGlass;
        public AudioClip dropSound;
        public AudioClip breakSound;
        /// <summary>
        /// Fall distance in world units, measured from the height at the last mouse-up.
        /// </summary>
        public float breakLimit = 3;

        PickController pc;
        Container cont;
        float lastPositionY;

        void Start()
        {
            pc = GetComponent<PickController>();
            cont = GetComponentInChildren<Container>();
            pc.OnMouseUp += HandleMouseUp;
            pc.OnHitGround += HandleHitGround;
        }

        void HandleMouseUp()
        {
            // Only mouse-up sets this, so a glass never released by the mouse compares against 0.
            lastPositionY = transform.position.y;
        }

        void HandleHitGround(Collision2D coll)
        {
            // Example: released at y 5 and landing at y 1 is a fall of 4, which beats the default
            // 3.
            if (lastPositionY - transform.position.y > breakLimit)
            {
                if (null != GetComponent<FoodElement>())
                {
                    // State 0 uses the empty prefab and any other state the filled one; without a
                    // FoodElement it is always the empty one.
                    if (GetComponent<FoodElement>().currentState == 0)
                        Break(emptyBrokenGlass);
                    else Break(filledBrokenGlass);
                }
                else Break(emptyBrokenGlass);
                
            } 
            //Drop sound
            else if (dropSound != null)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, dropSound.name, 1f);
            }

        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            // Plays the drop sound on touching objects tagged "Collider" that have a polygon
            // collider, apart from the hit-ground handling.
            if (coll.gameObject.tag == "Collider" && coll.transform.GetComponent<PolygonCollider2D>() != null)
            {
                if (dropSound != null)
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, dropSound.name, 1f);
                }
            }
        }

        void Break(GameObject brokenGlass)
        {
            // Shifts the spawn by the difference of the two polygon collider y offsets so the
            // broken prefab sits at the same height.
            Vector3 position = transform.position + new Vector3(0,
                    GetComponent<PolygonCollider2D>().offset.y
                    - brokenGlass.GetComponent<PolygonCollider2D>().offset.y,
                    0);

            if (cont != null && !cont.IsEmpty)
            {
                // Unparenting keeps the item in the scene after this object is destroyed.
                Transform item = cont.transform.GetChild(0);
                item.parent = null;
                item.position = position;
            }

            GameObject go = Instantiate(brokenGlass, position, Quaternion.Euler(0, 0, 0)) as GameObject;
            go.transform.SetParent(transform.parent);
            // Takes the sorting from the first SpriteRenderer in the children, inactive ones
            // included.
            go.GetComponent<PickController>().SetSortingOrderTo(GetComponentInChildren<SpriteRenderer>(true).sortingOrder, GetComponentInChildren<SpriteRenderer>(true).sortingLayerName);

            if(breakSound!=null)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, breakSound.name, 1f);
            }

            // Comes last because the steps above still read this object's components.
            pc.SelfDestroy();
        }

        void OnTriggerStay2D(Collider2D coll)
        {
        }
    }
}
