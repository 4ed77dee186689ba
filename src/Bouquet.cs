/*
 * Turns a bouquet wrapper into a swap point. When an object is dropped into this object's
 * Container, that object takes over: it is placed one unit above, unparented and made dynamic, and
 * the PickController that owns the bouquet goes into a container found inside it. The wrapper then
 * destroys itself. If the bouquet sat in a container, the new object moves into that container
 * with the container's sort order.
 */
using UnityEngine;

namespace Zalmera
{
    public class Bouquet : MonoBehaviour
    {

        Container cont;
        PickController pc;

        void Start()
        {
            cont = GetComponent<Container>();
            cont.OnReceivedObject += HandleReceivedObject;

            pc = GetComponentInParent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
        }

        void HandleReceivedObject(PickController receivedPc)
        {
            // Read before Receive below reparents pc, so it still names the container the bouquet
            // was in.
            Container pcCont = pc.GetComponentInParent<Container>();

            receivedPc.transform.position = transform.position + new Vector3(0f,1f,0f);
            receivedPc.transform.parent = null;
            // Fixed child path: second child, then its third child, must hold a Container.
            receivedPc.transform.GetChild(1).GetChild(2).GetComponent<Container>().Receive(pc);
            receivedPc.GetComponent<Rigidbody2D>().isKinematic = false;

            // Unity defers the destroy to the end of the frame, so the steps below still run.
            Destroy(gameObject);

            if (null != pcCont)
            {
                pcCont.Receive(receivedPc);
                receivedPc.SetSortingOrderTo(pcCont.GetComponent<OverriderSortOrder>().sortingOrder, pcCont.GetComponent<OverriderSortOrder>().sortingLayerName.ToString());
            }
        }

        public void HandleWasAccepted(Container parentCont)
        {
            if (parentCont.tagName == TagName.Bouquet)
            {
                // Being accepted by a Bouquet-tagged container removes this wrapper.
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (null != pc) pc.OnWasAccepted -= HandleWasAccepted;
        }
    }
}
