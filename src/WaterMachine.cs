/*
 * Fills a cup dropped into the container. A received object with a FoodElement in state 0 starts
 * FillCup. FillCup disables the object's BoxCollider2D and runs the particles and optional sound
 * for fillTime seconds. It then stops them, sets the element to stage 1 and re-enables the
 * collider.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class WaterMachine : MonoBehaviour
    {
        public Container cont;
        public ParticleSystem ps;
        public AudioClip sound;
        public float fillTime = 1f;
        private AudioController soundController;

        void Start()
        {
            if (null != sound)
            {
                soundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound.name, 1f, false, null, false);
            }
            cont.OnReceivedObject += HandleReceivedObject;
        }

        void HandleReceivedObject(PickController pc)
        {
            FoodElement fe = pc.GetComponent<FoodElement>();
            // Only state 0 starts a fill, and a fill ends in stage 1, so dropping the same cup
            // again does nothing unless its state returns to 0.
            if (null != fe && fe.currentState == 0)
            {
                StartCoroutine(FillCup(pc, fe, pc.GetComponent<BoxCollider2D>()));
            }
            
        }

        IEnumerator FillCup(PickController pc, FoodElement foodElement, BoxCollider2D boxCollider)
        {
            boxCollider.enabled = false;
            ps.Play();
            if (null != sound)
            {
                soundController.Play();
            }
            yield return new WaitForSeconds(fillTime);
            ps.Stop();
            if (null != sound)
            {
                soundController.Stop();
            }
            foodElement.SetStageto(1);
            boxCollider.enabled = true;
        }
    }
}
