/*
 * Each physics step that an object with a PickController stays in this trigger, it moves 0.24
 * world units to the right, unless it sits under a Container or its movement is disabled.
 */
using UnityEngine;
using Zalmera;

public class PushoutArea : MonoBehaviour
{
    void OnTriggerStay2D(Collider2D collider)
    {
        PickController pc = collider.GetComponent<PickController>();
        if (pc != null)
        {
            Vector3 newPos = pc.transform.position;
            newPos.x += .24f;

            if (pc.GetComponentInParent<Container>() == null && pc.disableMove == false)
            {
                pc.transform.position = newPos;
            }
        }
    }
}
