/*
 * Controls a tap that fills the watering can held in this container. The tap's collider is enabled
 * only while a can is present. Clicking the tap toggles the particles and sound and starts or
 * stops a repeating FillCan, which raises the can's water level and level sprite until the level
 * reaches 100. Removing the can stops everything and cancels pending invokes.
 */
using UnityEngine;

namespace Zalmera
{
    public class WateringCanTap : MonoBehaviour
    {
        public PickController tap;
        public SpriteRenderer button;
        public AudioClip sound;

        private Container cont;
        private ParticleSystem ps;
        private Transform waterLevelSprite;
        private AudioController soundController;

        void Start()
        {
            ps = tap.GetComponentInChildren<ParticleSystem>();
            cont = GetComponent<Container>();
            if (cont.IsEmpty)
                tap.GetComponent<BoxCollider2D>().enabled = false;
            else
            {
                tap.GetComponent<BoxCollider2D>().enabled = true;
                // If a can is already inside at start, the level sprite comes from the child
                // WateringCan; otherwise it is set when a can is received.
                waterLevelSprite = cont.GetComponentInChildren<WateringCan>().waterLevelSprite;
            }
            if (null != sound)
            {
                soundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound.name, 1f, true, transform, true);
            }

            cont.OnReceivedObject += HandleReceivedObject;
            cont.OnRemovedObject += HandleRemovedObject;

            tap.OnMouseDown += HandleMouseDown;

        }

        void HandleReceivedObject(PickController pc)
        {
            waterLevelSprite = pc.GetComponent<WateringCan>().waterLevelSprite;
            tap.GetComponent<BoxCollider2D>().enabled = true;
        }

        void HandleRemovedObject(PickController pc)
        {
            button.flipX = true;
            tap.GetComponent<BoxCollider2D>().enabled = false;

            if (ps.isPlaying)
            {
                if (null != sound)
                {
                    StopSound();
                }
                ps.Stop();
            }
            // CancelInvoke with no arguments cancels every Invoke and InvokeRepeating on this
            // component, FillCan and CancelFill included.
            CancelInvoke();
        }

        void HandleMouseDown()
        {
            CancelInvoke();
            if (ps.isPlaying)
            {
                button.flipX = true;
                ps.Stop();
                if (null != sound)
                {
                    StopSound();
                }

                Invoke("CancelFill", 0.5f);
            }
            else
            {
                button.flipX = false;
                ps.Play();
                if (null != sound)
                {
                    PlaySound();
                }
                // After a 0.5 s delay FillCan runs every 0.1 s. Each call adds 1 to waterLevel and
                // 0.155 to the sprite's y scale, so filling from 0 to 100 takes about 10 s and
                // grows the scale by 15.5.
                InvokeRepeating("FillCan", 0.5f, 0.1f);
            }
        }
        void FillCan()
        {


            if (GetComponentInChildren<WateringCan>().waterLevel < 100)
            {
                if (!GetComponentInChildren<WateringCan>().AfkAnimation.isPlaying)
                {
                    GetComponentInChildren<WateringCan>().AfkAnimation.Play();
                }
                GetComponentInChildren<WateringCan>().waterLevel = GetComponentInChildren<WateringCan>().waterLevel + 1;
                waterLevelSprite.localScale = waterLevelSprite.localScale + new Vector3(0, 0.155f, 0);
            }
            else
            {
                // At 100 the water stops, and CancelFill runs 0.2 s later to flip the button back
                // and end the repeating call. Until then FillCan keeps running this branch.
                Invoke("CancelFill", 0.2f);
                if (null != sound)
                {
                    StopSound();
                }
                ps.Stop();
            }
        }
		void CancelFill()
		{
            button.flipX = true;
            CancelInvoke();
		}

        void PlaySound()
        {
            soundController.Play();
        }
        void StopSound()
        {
            soundController.Stop();
        }
    }
}
