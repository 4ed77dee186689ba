/*
 * Fits a pickable object to whichever container accepts it, using the settings entry for that
 * container's tag. It also puts back its scale and box collider when the object is removed or
 * discarded. Start subscribes to the PickController events and records the defaults to restore. If
 * the object already starts under a Container, Start applies that container's settings at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
    public class AcceptedObjPos : MonoBehaviour {

        /// <summary>
        /// One entry per container tag: the local position, scale and box collider values to use
        /// while inside such a container.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public TagName tagname;

            public Vector3 position;
            public Vector3 scale;

            public Vector2 boxColliderOffset;
            public Vector2 boxColliderSize;
        }
        public List<Settings> containers;

        PickController pc;

        /// <summary>
        /// These are the values restored on removal or discard; local position has no saved default
        /// and stays where the container put it.
        /// </summary>
        Vector3 deffaultScale;
        Vector2 deffaultBoxCollOffset;
        Vector2 deffaultBoxCollSize;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasDiscarded += HandleWasRemoved;
            pc.OnWasRemoved += HandleWasRemoved;

            deffaultScale = transform.localScale;

            deffaultBoxCollOffset = GetComponent<BoxCollider2D>().offset;
            deffaultBoxCollSize = GetComponent<BoxCollider2D>().size;

            //Object is in container from the first moment 
            if (transform.parent != null && transform.parent.GetComponent<Container>() != null)
            {
                SetObject(transform.parent.GetComponent<Container>());
            }
        }

        void HandleWasAccepted(Container cont)
        {
            SetObject(cont);
        }

        void HandleWasRemoved(Container cont)
        {
            transform.localScale = deffaultScale;
            GetComponent<BoxCollider2D>().offset = deffaultBoxCollOffset;
            GetComponent<BoxCollider2D>().size = deffaultBoxCollSize;
        }


        /// <summary>
        /// Only the first entry whose tag matches is applied, and with no match nothing changes.
        /// The collider defaults are captured again just before being overwritten, so removal
        /// returns the collider to how it was just before this container took it. Scale is still
        /// restored to its value at Start.
        /// </summary>
        void SetObject(Container cont)
        {
            foreach (Settings a in containers)
            {
                if (cont.tagName == a.tagname)
                {
                    deffaultBoxCollOffset = GetComponent<BoxCollider2D>().offset;
                    deffaultBoxCollSize = GetComponent<BoxCollider2D>().size;

                    transform.localPosition = a.position;
                    transform.localScale = a.scale;

                    transform.GetComponent<BoxCollider2D>().offset = a.boxColliderOffset;
                    transform.GetComponent<BoxCollider2D>().size = a.boxColliderSize;
                    
                    return;
                }
            }
        }
    }
}
