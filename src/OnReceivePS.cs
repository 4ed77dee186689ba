/*
 * Spawns a particle effect when this object is accepted by a container whose tag is in containers.
 * If the container carries an OverriderSortOrder, every ParticleSystemRenderer on ps is set to one
 * order above the container, on the container's layer. These changes are written to the ps
 * reference before it is copied by Instantiate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class OnReceivePS : MonoBehaviour
    {
        public ParticleSystem ps;
        public List<TagName> containers;

        PickController pc;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
        }

        void HandleWasAccepted(Container cont)
        {
            if (containers.Contains(cont.tagName))
            {
                if (cont.GetComponent<OverriderSortOrder>() != null)
                {
                    foreach (ParticleSystemRenderer psr in ps.GetComponents<ParticleSystemRenderer>())
                    {
                        psr.GetComponent<ParticleSystemRenderer>().sortingOrder = cont.GetComponent<OverriderSortOrder>().sortingOrder + 1;
                        psr.GetComponent<ParticleSystemRenderer>().sortingLayerName = cont.GetComponent<OverriderSortOrder>().sortingLayerName.ToString();
                    }
                }

                // Random.Range with int arguments excludes the upper bound, so the Z rotation is a
                // whole number of degrees from 0 to 179.
                Instantiate(ps, transform.position, Quaternion.Euler(0f, 0f, Random.Range(0, 180)));
            }
        }


    }
}
