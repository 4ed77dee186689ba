/*
 * Eats a dragged food item in stages when it is held over a mouth container. A drag hit on a new
 * CharMouth container schedules ConsumeElement after a delay, and leaving or releasing cancels it.
 * Each call either shrinks the target sprite or shows the next sprite stage. After the last stage,
 * the item is hidden and destroyed on mouse up, or the not-destroyed callbacks fire instead. An
 * AudioController created in Start plays and stops the eating sound.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace Zalmera
{
	public class FoodItem : MonoBehaviour
	{
		public Action<Container>    OnFoodConsumedButNotDestroyed;
         		public UnityEngine.Events.UnityEvent                   onNotDestroyed;
                   
				public Action<Container>    OnFoodConsumed;
        
		public Transform targetSprite;
		public SpriteRenderer DontEatThis;

		public bool shrink;

		public Sprite[] spriteStages;

		public bool LeaveLast;
		AudioController a_controler;

		public AudioClip eatSound;
        
		public bool playSound;
        
        Container lastColider = null;

		public int stageCount = 2;
		public int currentStage { get; set; }

		float shrinkUnit;

		PickController pc;

		bool canBeDestroyed;
        public bool oneBite;


		void Start()
		{
			currentStage = 0;
			pc = GetComponent<PickController>();
			pc.OnMouseDragCollHit	+= HandleOnMouseDragCollHit;
			pc.OnMouseDragNoCollHit += HandleOnMouseDragNoCollHit;
			pc.OnMouseUp			+= HandleOnMouseUp;

			// A non-empty spriteStages overrides stageCount with its length.
			if (spriteStages.Length > 0) stageCount = spriteStages.Length;

			// For example, a stageCount of 2 gives 0.25 per bite, so two bites reduce the scale by
			// 0.5.
			shrinkUnit = 1f / (stageCount + 2);
			// eatSound must be set whenever playSound is true.
			if(playSound) a_controler = SoundManager.Instance.Init(SoundManager.SoundType.Effect, eatSound.name, 1, true);
		}

		void HandleOnMouseDragCollHit(Container Hit)
		{
			// Unity's destroyed-object check, since the events can still reach a destroyed
			// component.
			if (this == null) return;
            if (enabled == false) return;
            // Only a change of container restarts the timer, so repeated hits on the same one do
            // not postpone the bite.
            if (lastColider != Hit)
			{
				lastColider = Hit;

				CancelInvoke("ConsumeElement");

                if (Hit.tagName == TagName.CharMouth)
                {
                    // 0.8 s when shrinking, 1 s otherwise.
                    Invoke("ConsumeElement", shrink ? 0.8f : 1);
                }

				//AI call actions if the hit has it
				if (Hit.GetComponent<FoodEater>())
					Hit.GetComponent<FoodEater>().HitByFood(GetComponent<PickController>());
            }
		}

		void HandleOnMouseDragNoCollHit()
		{
			if (this == null) return;
            if (enabled == false) return;
            // Clearing lastColider lets the next hit on any container schedule a bite again.
            lastColider = null;
            CancelInvoke("ConsumeElement");
            if (playSound && a_controler.IsPlaying)
            {
                a_controler.Stop();
            }
        }

		void HandleOnMouseUp()
		{
			if (this == null) return;
            if (enabled == false) return;
			// Cancels any pending bite first, then destroys the food if the final stage has been
			// reached.
			HandleOnMouseDragNoCollHit();
            if (canBeDestroyed == true)
            {
                pc.SelfDestroy();
            }
            if (playSound && a_controler.IsPlaying)
            {
                a_controler.Stop();
            }
        }


		/// <summary>
		/// Example with stageCount 3, LeaveLast false and DontEatThis null: calls at stages 0, 1
		/// and 2 show sprite stages 0 to 2, the call at stage 3 hides the sprite and marks it
		/// destroyable, and later calls return at once.
		/// </summary>
		public void ConsumeElement()
		{
			if (currentStage > stageCount) return;

			if (currentStage < stageCount)
			{
                Debug.Log(currentStage);
				if (shrink)
				{
					targetSprite.transform.localScale = new Vector3(targetSprite.transform.localScale.x - shrinkUnit, targetSprite.transform.localScale.y - shrinkUnit, 0);
					if (playSound && !a_controler.IsPlaying)
					{
						a_controler.Play();
					}
				} else
				{
					
					targetSprite.GetComponent<SpriteRenderer>().sprite = spriteStages[currentStage];
					
					// With LeaveLast, showing the final sprite raises the not-destroyed callbacks
					// and stops the sound.
					if (currentStage == stageCount - 1 && LeaveLast)
					{
						if (OnFoodConsumedButNotDestroyed != null) OnFoodConsumedButNotDestroyed(lastColider);
						if (onNotDestroyed!=null) onNotDestroyed.Invoke();
						if (playSound && a_controler.IsPlaying)
						{
							playSound = false;
							a_controler.Stop();
						}
					} else if (playSound && !a_controler.IsPlaying)
					{
						a_controler.Play();
					}
				}
			}
			else if (DontEatThis != null)
			{
                if (playSound && a_controler.IsPlaying)
                {
                    playSound = false;
                    a_controler.Stop();
                }
                if (onNotDestroyed!=null)onNotDestroyed.Invoke();
                if (OnFoodConsumedButNotDestroyed != null) OnFoodConsumedButNotDestroyed(lastColider);
			}
			else if (LeaveLast == false)
			{
                if (playSound && a_controler.IsPlaying)
                {
                    playSound = false;
                    a_controler.Stop();
                }
                targetSprite.gameObject.SetActive(false);
				canBeDestroyed = true;
                // oneBite plays the sound once and stops it after the clip length.
                if (playSound && !a_controler.IsPlaying && oneBite)
                {
                    oneBite = false;
                    a_controler.Play();
                    Invoke("StopSnd", a_controler.SoundClip.length);
                }
				if (OnFoodConsumed != null) OnFoodConsumed(lastColider);

			}
			
			currentStage++;
			// Resetting lastColider means the next drag hit, even on the same mouth, schedules
			// another bite.
			lastColider = null;
		}

        void StopSnd()
        {
            a_controler.Stop();
        }
        
	}
}
