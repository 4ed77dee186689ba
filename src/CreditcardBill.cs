/*
 * Reacts to an object placed in this Container: it lowers the parent PolygonCollider2D offset by
 * 0.21 and, one second later, spawns a Bill copy under BillSpawnArea if that area is empty.
 * Removing an object raises the offset by the same 0.21, so a receive followed by a remove leaves
 * the offset where it was.
 */
using UnityEngine;

namespace Zalmera {
    public class CreditcardBill : MonoBehaviour
    {
        public GameObject Bill;
        public Transform BillSpawnArea;

        Container cont;
        GameObject Duplicate;

        void Start()
        {
            cont = GetComponent<Container>();
            cont.OnReceivedObject += HandleReceivedObject;
            cont.OnRemovedObject += HandleRemovedObject;

        }

        void HandleReceivedObject(PickController pc)
        {
            // The check runs at receive time, so two receives within the one-second delay can each
            // schedule a bill.
            if (BillSpawnArea.childCount == 0)
            {
                Invoke("SpawnBill", 1f);
            }
            PolygonCollider2D pol2 = GetComponentInParent<PolygonCollider2D>();
            pol2.offset = pol2.offset - new Vector2(0f, 0.21f);
        }

        void HandleRemovedObject(PickController pc)
        {
            PolygonCollider2D pol2 = GetComponentInParent<PolygonCollider2D>();
            pol2.offset = pol2.offset + new Vector2(0f, 0.21f);
        }

        void SpawnBill()
        {
            // Duplicate keeps only the latest bill spawned.
            Duplicate = Instantiate(Bill);
            Duplicate.transform.SetParent(BillSpawnArea);
            Duplicate.transform.localPosition = Vector3.zero;
        }
    }
}
