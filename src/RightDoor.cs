/*
 * Plays the Animator state named by state on the nearest Animator on this object or a parent
 * whenever the object is clicked.
 */
using UnityEngine;

namespace Zalmera
{
    public class RightDoor : MonoBehaviour
    {
        public string state;
        private PickController pc;
        private Animator anim;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            anim = GetComponentInParent<Animator>();
        }

        void HandleMouseDown()
        {
            anim.Play(state);
        }
    }
}
