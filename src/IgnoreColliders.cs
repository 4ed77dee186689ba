/*
 * Turns and lifts an object when it lands on one of the listed GameObjects. Start subscribes to
 * the PickController's ground-hit event. The handler matches by object reference, and on a match
 * adds 90° to the local z rotation and increaseY to the local y position.
 */
using UnityEngine;
using System.Collections;
namespace Zalmera
{
    public class IgnoreColliders : MonoBehaviour
    {
        private PickController pc;
        private Container cont;
        public float onHitPush = 0.1f;
        public System.Collections.Generic.List<GameObject> ignoredColliders;
        public float increaseY;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnHitGround += HandleHitGround;
        }

        void HandleHitGround(Collision2D collision)
        {
            if (ignoredColliders.Contains(collision.collider.gameObject))
            {
                transform.localEulerAngles = transform.localEulerAngles + new Vector3(0, 0, 90);
                transform.localPosition = transform.localPosition + new Vector3(0, increaseY, 0);
            }
        }

        IEnumerator Reject(Collision2D collision)
        {
            yield return new WaitForSeconds(0.001f);
            if (HasSameName(collision.gameObject.name))
            {

                transform.parent = null;
                transform.position = transform.position - new Vector3(0f, onHitPush, 0f);

                GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }

        /// <summary>
        /// Matches by GameObject name, so any object sharing a name with a listed one counts, and
        /// an empty list gives false.
        /// </summary>
        bool HasSameName(string colliderName)
        {
            foreach (GameObject col in ignoredColliders)
            {
                if (col.name == colliderName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
