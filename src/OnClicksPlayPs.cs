using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the particle systems, and also the ps children, once the click count is reached.
/// </summary>


using Zalmera;

namespace Zalmera {
	public class OnClicksPlayPs : MonoBehaviour {
		
		public float cooldown = 3f; // time to play again
		public int clicksToPlay = 10; // how many clicks to play
		
		public List<ParticleSystem> particleSystems; // reference to the particles

		public List<AudioClip> sound;
		public int clicks; // click count
		private PickController pc;
		private void Start () {
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}
		
		/// <summary>
		/// Plays the clip at the current count, so the sound list needs at least clicksToPlay
		/// entries.
		/// </summary>
		private void HandleMouseDown(){
			if(null != sound )
				SoundManager.Instance.Play(SoundManager.SoundType.Effect,sound[clicks].name, 1f, false, false, true, 0f, null, false);
			clicks ++; // add clicks

			// after the cooldown, reset clicks
			if(clicks == 1)
				Invoke("ResetCooldown",cooldown);
			
			// Check click counts, to play
			if(clicksToPlay == clicks)
			{
				// Reaching the count resets it first, so the next tap starts a new run at sound[0]
				// and needs clicksToPlay more taps.
				CancelInvoke("ResetCooldown");
				ResetCooldown();
				particleSystems.ForEach(PlayParticles);
			}
		}
		

		private void ResetCooldown() {
			clicks = 0;
		}
		
		private void PlayParticles(ParticleSystem ps){
			ps.Play();
		}
		
		
		
		
	}
}
