/*
 * Lets a dragged item wipe a face's decorations when it is released on it. Start subscribes to the
 * PickController's drag and release events. The drag handlers keep cont set only while the pointer
 * hits a Face container. The release handler acts only when such a container is remembered: it
 * resets every sibling container under the face's parent, spawns the destroy effect and removes
 * the item itself.
 */
using UnityEngine;

namespace Zalmera
{
    public class Boom : MonoBehaviour
    {
        public ParticleSystem destroyEffect;
        public Container cont;
        private PickController pc;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnMouseUp += HandleMouseUp;
            pc.OnMouseDragNoCollHit += HandleDragNoCollHit;
        }

        void HandleMouseUp()
        {
            if (cont != null)
            {
                // The search starts from the face's parent, so it covers the face, its sibling
                // containers and any nested ones.
                Container[] containers = cont.transform.parent.GetComponentsInChildren<Container>();

                foreach (Container c in containers)
                {
                    switch (c.tagName)
                    {
                        case TagName.Sticker:
                        case TagName.Mask:
                            if (c.GetComponentInChildren<PickController>() != null)
                            {
                                c.GetComponentInChildren<PickController>().SelfDestroy();
                            }
                            break;
                        case TagName.CharHair:
                            // Hair goes back to the colour stored on its DefaultHairColor
                            // component, and the comparison skips the write when the colour
                            // already matches.
                            if (c.GetComponent<DefaultHairColor>().defaultHairColor != c.GetComponent<SpriteRenderer>().color)
                            {
                                c.GetComponent<SpriteRenderer>().color = c.GetComponent<DefaultHairColor>().defaultHairColor;
                            }
                            break;
                        case TagName.CharMouth:
                            if (c.GetComponent<SpriteRenderer>().color.a != 0f)
                            {
                                // Vector4.zero converts to a colour with every channel at 0, alpha
                                // included, so the mouth sprite becomes invisible. Eye makeup
                                // below is cleared the same way, without the check.
                                c.GetComponent<SpriteRenderer>().color = Vector4.zero;
                            }
                            break;
                        case TagName.EyeMakeup:
                            c.GetComponent<SpriteRenderer>().color = Vector4.zero;
                            break;
                        default:
                            break;
                    }
                }


                Instantiate(destroyEffect, transform.position, Quaternion.Euler(0, 0, 0));
                pc.SelfDestroy();
            }
        }

        void HandleMouseDragCollHit(Container detectedCont)
        {
            if (detectedCont.tagName == TagName.Face)
            {
                cont = detectedCont;
            }
            else
            {
                cont = null;
            }
        }

        void HandleDragNoCollHit()
        {
            cont = null;
        }
    }
}
