/*
 * Waters plants while the can is dragged. On each drag frame, a point probe at TargetPoint's
 * offset on L_INTERACT looks for a Container tagged Seed. If the can has water, the plant has
 * watering enabled and its stage is below 6, the plant gains 0.15 water, may evolve, and
 * DecreaseWaterLevel is scheduled to drain the can. Flip tilts the sprite and switches to the
 * in-use particles. FlipBack restores everything when the target is lost, when watering is not
 * possible, or on mouse-up.
 */
using UnityEngine;

namespace Zalmera
{
	public class WateringCan : MonoBehaviour
	{
		public Transform TargetPoint;
		public ParticleSystem AfkAnimation, InUseAnimation;
		public Transform spriteToRotate, waterLevelSprite;
		public float waterLevel;
		public BoxCollider2D disableArrow;
		public AudioClip wateringSound;

		private PickController pc;
		private bool psWasPlaying, evolvePlant = true;
		private Plant plantScript;
		private bool wasWatering;
		private Container lastCont;
		private AudioController wateringSoundController;

		void Start()
		{
			if(waterLevel != 0f){
				// The level sprite gains 0.155 Y scale per unit of water, and each 0.1 drained
				// removes 0.0155, keeping the two in proportion; for example, waterLevel 10 adds
				// 1.55.
				waterLevelSprite.localScale += new Vector3(0f, waterLevel * 0.155f, 0f);
			}
			if(null != wateringSound){
				wateringSoundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, wateringSound.name, 1f, true, null, false);
			}
			pc = GetComponent<PickController>();
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
		}

		private void HandleMouseUp(){
			if(null != wateringSound && wateringSoundController.IsPlaying){
				// The sound stops after a short 0.11 s delay rather than at once.
				Invoke("StopSound", 0.11f);
			}
		}
		private void StopSound(){
			wateringSoundController.Stop();
		}

		private void HandleMouseDrag(){
			RaycastHit2D hit = Physics2D.Raycast(transform.position + TargetPoint.localPosition, Vector2.down, 0f, LayerMask.GetMask("L_INTERACT"));
			if(hit.transform != null && hit.transform.GetComponent<Container>() != null &&
			   hit.transform.GetComponent<Container>().tagName == TagName.Seed)
			{
				// lastCont is cached here and cleared in FlipBack.
				if(lastCont == null || hit.transform.GetComponent<Container>() != lastCont){
					lastCont = hit.transform.GetComponent<Container>();
				}
				plantScript = hit.transform.GetComponentInParent<Plant>();
				// Stage n evolves once the plant's water reaches 10 × (n + 1); from 0, stage 0
				// needs about 67 frames at 0.15 each.
				if(waterLevel > 0f && hit.transform.GetComponent<Container>().GetComponentInParent<Plant>().wateringEnabled && plantScript.currentStage < 6)
				{
					disableArrow.enabled = false;
					plantScript.waterLevel += 0.15f;
					if (plantScript.waterLevel >= 60f && plantScript.currentStage == 5){
						hit.transform.GetComponentInParent<Plant>().EvolvePlant(5);
					} else if(plantScript.waterLevel >= 50f && plantScript.currentStage == 4){
						hit.transform.GetComponentInParent<Plant>().EvolvePlant(4);
					} else if(plantScript.waterLevel >= 40f && plantScript.currentStage == 3){
						hit.transform.GetComponentInParent<Plant>().EvolvePlant(3);
					} else if(plantScript.waterLevel >= 30f && plantScript.currentStage == 2){
						hit.transform.GetComponentInParent<Plant>().EvolvePlant(2);
					} else if(plantScript.waterLevel >= 20f && plantScript.currentStage == 1){
						hit.transform.GetComponentInParent<Plant>().EvolvePlant(1);
					} else if (plantScript.waterLevel >= 10f && plantScript.currentStage == 0){
						hit.transform.GetComponentInParent<Plant>().EvolvePlant(0);
					}
					// One drain is queued on every qualifying frame. CancelInvoke with no
					// arguments clears all pending calls on this component, including
					// DecreaseWaterLevel and StopSound.
					Invoke("DecreaseWaterLevel", 0.1f);
				}
				else
				{
					if(wasWatering){
						FlipBack();
					}
					CancelInvoke();
				}

				if(!wasWatering && hit.transform.GetComponent<Container>().GetComponentInParent<Plant>().wateringEnabled){
					Flip();
				}
				// Removing before adding keeps a single FlipBack subscription even though this
				// runs on every frame.
				pc.OnMouseUp -= FlipBack;
				pc.OnMouseUp += FlipBack;
			}
			else 
			{
				if(wasWatering){
					FlipBack();
				}
				CancelInvoke();
			}
		}

		private void Flip(){
			wasWatering = true;
			// The can tilts even when empty, but the particles switch only when there is water and
			// the plant stage is below 6.
			if(waterLevel > 0f && plantScript.currentStage < 6){
				AfkAnimation.Stop();
				InUseAnimation.Play();
				if(!psWasPlaying){
					psWasPlaying = true;
				}
			}
			spriteToRotate.localRotation = Quaternion.Euler(0f,0f,30f);
			spriteToRotate.localPosition = new Vector3(0f, 0.8f, 0f);
		}
		private void FlipBack(){
			// When the can is at 0.1 or less, the idle particles are stopped rather than left
			// running.
			if (0.1f >= waterLevel && AfkAnimation.isPlaying){
				AfkAnimation.Stop();
			}
			wasWatering = false;
			if(null != wateringSound){
				wateringSoundController.Stop();
			}
			disableArrow.enabled = true;
			lastCont = null;
			wasWatering = false;
			// psWasPlaying records that Flip or DecreaseWaterLevel switched the particles, so they
			// are switched back only in that case.
			if(psWasPlaying){
				AfkAnimation.Play();
				InUseAnimation.Stop();
				psWasPlaying = false;
			}
			spriteToRotate.localRotation = Quaternion.Euler(0f,0f,0f);
			spriteToRotate.localPosition = Vector3.zero;
		}

		private void DecreaseWaterLevel(){
			if (null != wateringSound && !wateringSoundController.IsPlaying){
				wateringSoundController.Play();
			}
			if(!InUseAnimation.isPlaying){
				AfkAnimation.Stop();
				InUseAnimation.Play();
				if(!psWasPlaying){
					psWasPlaying = true;
				}
			}
			// Each call drains 0.1; at zero or below it stops the sound and cancels the remaining
			// queued drains.
			if(waterLevel > 0f){
				waterLevel -= 0.1f;
				waterLevelSprite.localScale -= new Vector3(0f, 0.0155f, 0f);
			} else {
				if(null != wateringSound){
					wateringSoundController.Stop();
				}
				CancelInvoke();
			}
		}
	}
}
