/*
 * Leaves a nearly invisible clone of each object the container receives. The copy is parented to
 * the container and made immovable. Every sprite in it is set to white at 0.01 alpha and drawn one
 * sorting step above its previous order.
 */
using UnityEngine;

namespace Zalmera
{
    public class HideReceivedObj : MonoBehaviour
    {
        private Container cont;

        void Start()
        {
            cont = GetComponent<Container>();
            cont.OnReceivedObject += HandleReceivedObject;
        }

        void HandleReceivedObject(PickController pc)
        {
            PickController newPc = (PickController)Instantiate(pc, pc.transform.position, pc.transform.localRotation);
            newPc.transform.SetParent(cont.transform);
            newPc.disableMove = true;

            foreach (SpriteRenderer sR in newPc.GetComponentsInChildren<SpriteRenderer>())
            {
                sR.color = new Vector4(1f, 1f, 1f, 0.01f);
                sR.sortingOrder = sR.sortingOrder + 1;
            }
        }
    }
}
