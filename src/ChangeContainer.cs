/*
 * When accepted by a container tagged with one of firstTags, moves to the first container tagged
 * newTag under the accepting container's parent. It leaves the accepting container and is received
 * by that one; with no match it stays.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
public class ChangeContainer : MonoBehaviour {

    public List<TagName> firstTags;
    public TagName newTag;

    PickController pc;

    void Start()
    {
        pc = GetComponent<PickController>();
        pc.OnWasAccepted += HandleWasAccepted;
    }

    void HandleWasAccepted(Container cont)
    {
        if (firstTags.Contains(cont.tagName))
        {
            foreach (Container c in cont.transform.parent.GetComponentsInChildren<Container>())
            {
                if (c.tagName == newTag)
                {
                    cont.Remove(pc);
                    c.Receive(pc);
                    break;
                }
            }
        }
    }
}
}
