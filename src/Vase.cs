/*
 * Copies the sprite of any object dropped into or taken from this Container onto every renderer in
 * positions, enabling each one, then self-destroys that object.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Zalmera
{
    public class Vase : MonoBehaviour
    {

        public List<SpriteRenderer> positions;
        Container cont;

        // Use this for initialization
        void Start()
        {
            cont = GetComponent<Container>();
            cont.OnReceivedObject += HandleReceivedObject;
            // Removal runs the same handler as receiving, so it also copies the sprite and
            // destroys the object.
            cont.OnRemovedObject += HandleReceivedObject;
        }

        void HandleReceivedObject(PickController pc)
        {          
            Sprite pcSprite = pc.GetComponentInChildren<SpriteRenderer>().sprite;

            foreach (SpriteRenderer pos in positions)
            {
                pos.enabled = true;
                pos.sprite = pcSprite;
            }

            pc.SelfDestroy();
        }
    }
}
