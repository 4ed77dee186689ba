/*
 * Lets a dragged object snap into a pose over matching containers. Each drag frame it probes two
 * points, the object's world position plus each probe's local offset, on the L_INTERACT layer. A
 * left-probe hit on a Container whose tagName is in containers snaps the sprite. A right-probe hit
 * restores the default pose, and no hit resets it. The first hit of a contact plays the start
 * sound, particles and delayed loop sound. Leaving or releasing stops them and plays the end
 * sound. Start must run before any drag event, since it saves the defaults and subscribes to
 * PickController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
	public class SnapObject : MonoBehaviour 
	{
		/// <summary>
		/// Holds the pose state: Right means the sprite is in its default pose, so a left hit will
		/// snap it. Left means it is snapped, so a right hit will restore it.
		/// </summary>
		public enum ObjectDirection
		{
			Left,
			Right
		}
		
		public Transform spriteToSnap;
		public Transform raycastLeft;
		public Transform raycastRight;
		public AudioClip startSound;
		public AudioClip loopSound;
		public AudioClip endSound;
		public ParticleSystem particleSystem;
		/// <summary>
		/// Seconds during which drag checks are skipped after a container hit. Zero disables the
		/// cooldown.
		/// </summary>
		public float cooldown;
		public Vector3 particleSystemSnapPosition;
		public float loopSoundDelay;

		/// <summary>
		/// A Container whose tagName is missing from this list counts as no hit.
		/// </summary>
		public List<TagName> containers;
		public LayerMask detectMask;
		public ObjectDirection direction;
		public Vector3 snapPosition;
		public Vector3 snapRotation;
		public RaycastHit2D hitLeft;
		public RaycastHit2D hitRight;
		public AudioController loopSoundController;

		private PickController pc;
		private Vector3 defaultPosition;
		private Vector3 defaultRotation;
		private ObjectDirection defaultDirection;
		private AudioController startSoundController;
		private Vector3 particleSystemRotation;
		private Vector3 particleSystemDefaultPosition;
		private bool onCooldown = false;
		/// <summary>
		/// True while no contact sequence is running. Set false once the start effects play and
		/// true again on leaving or release, so the effects fire once per contact.
		/// </summary>
		private bool playStartSound = true;

		/// <summary>
		/// The sound controllers created here are reused later, so later Play and Stop calls rely
		/// on the matching clip having been assigned.
		/// </summary>
		void Start () 
		{
		 	if (startSound != null)
		 	startSoundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, startSound.name, 0.5f, false);
		 	if (loopSound != null)
		 	loopSoundController = SoundManager.Instance.Init (SoundManager.SoundType.Effect, loopSound.name, 1.0f, true);
		 	if (particleSystem != null)
		 	{
		 	particleSystemDefaultPosition = particleSystem.transform.localPosition;
		 	particleSystemRotation = particleSystem.transform.localEulerAngles;
		 	}
			defaultDirection = direction;
			defaultPosition = spriteToSnap.localPosition;
			defaultRotation = spriteToSnap.localEulerAngles;
			pc = GetComponent<PickController> ();
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
		}

		private void HandleMouseDrag ()
		{
			if (!onCooldown)
			{
				hitLeft = Physics2D.Raycast (transform.position + raycastLeft.localPosition, Vector2.down, 0f, LayerMask.GetMask ("L_INTERACT"));
				hitRight = Physics2D.Raycast (transform.position + raycastRight.localPosition, Vector2.down, 0f, LayerMask.GetMask ("L_INTERACT"));

				if (hitLeft.transform != null && hitLeft.transform.GetComponent<Container> () != null && containers.Contains (hitLeft.transform.GetComponent<Container> ().tagName))
				{	
					// Stopping coroutines first leaves only one ResetCooldown running. For
					// example, with cooldown 0.5 the drag checks are ignored for 0.5 seconds after
					// each hit.
					if (cooldown != 0) {
						onCooldown = true;	
						this.StopAllCoroutines();
						StartCoroutine (ResetCooldown ());
					}


			 		if (playStartSound)
			 		{
				 		// With no start sound, neither the particles nor the looping controller
				 		// play. Instead the loop clip plays once through SoundManager without
				 		// looping.
				 		if (startSound != null)
				 		{
				 			startSoundController.Play();
				 			if (particleSystem != null)
				 			particleSystem.Play();
			 				// The loop starts after loopSoundDelay seconds. CancelInvoke, on
			 				// leaving or release, drops it if contact ends before the delay.
			 				if (loopSound != null)
			 					Invoke("PlayLoopSound", loopSoundDelay);
				 		}
				 		else if (loopSound != null)
			 			SoundManager.Instance.Play (SoundManager.SoundType.Effect, loopSound.name, 1f, false);
			 		playStartSound = false;
			 		}
					// Snapping applies only from the Right state, so repeated left hits keep the
					// snapped pose without reapplying it. The particles turn 180 degrees about x
					// to match the snapped side.
					if (direction == ObjectDirection.Right)
					{	
						spriteToSnap.localPosition = snapPosition; 

						spriteToSnap.localRotation = Quaternion.Euler (snapRotation);
						if (particleSystem != null)
						{
						particleSystem.transform.localPosition = particleSystemSnapPosition;
						particleSystem.transform.localEulerAngles = particleSystemRotation + new Vector3 (180, 0, 0);
						}
		 					
						direction = ObjectDirection.Left;
					}
				}
				else if (hitRight.transform != null && hitRight.transform.GetComponent<Container> () != null && containers.Contains (hitRight.transform.GetComponent<Container> ().tagName))
				{	
					if (cooldown != 0) {
						onCooldown = true;	
						this.StopAllCoroutines();
						StartCoroutine (ResetCooldown ());
					}

			 		if (playStartSound)
			 		{
				 		if (startSound != null)
				 		{
				 			startSoundController.Play();
				 			if (particleSystem != null)
				 			particleSystem.Play();
			 				if (loopSound != null)
			 					Invoke("PlayLoopSound", loopSoundDelay);
				 		}
				 		else if (loopSound != null)
			 			SoundManager.Instance.Play (SoundManager.SoundType.Effect, loopSound.name, 1f, false);
			 		playStartSound = false;
			 		}
					// Restoring happens only when the sprite is snapped. It then flips back to
					// Right so a later left hit can snap it again.
					if (direction == ObjectDirection.Left)
					{	
						spriteToSnap.localPosition = defaultPosition; 
						spriteToSnap.localRotation = Quaternion.Euler (defaultRotation);
						if (particleSystem != null)
						{
						particleSystem.transform.localPosition = particleSystemDefaultPosition;
						particleSystem.transform.localEulerAngles = particleSystemRotation;
						}
						direction = ObjectDirection.Right;
					}
				}
				else
				{
					// Effects stop only if a sequence was running. The reset below still runs on
					// every drag frame without a hit.
					if (playStartSound == false)
		 			{
			 			if (endSound != null)
						SoundManager.Instance.Play (SoundManager.SoundType.Effect, endSound.name, 1f, false);
			 			if (loopSound != null)
						{
						CancelInvoke();
			 			loopSoundController.Stop();
						}
			 			if (startSound != null)
			 			startSoundController.Stop();
			 			if (particleSystem != null)
			 			particleSystem.Stop();
			 			playStartSound = true;
			 		}
					SetToDefault (false);
				}
			}
		}

		/// <summary>
		/// Release always resets the pose, even when no sequence was running.
		/// </summary>
		private void HandleMouseUp ()
		{
			if (particleSystem != null)
			particleSystem.Stop();
			if (playStartSound == false)
			{
				CancelInvoke();
				playStartSound = true;
				if (loopSound != null)
			 	loopSoundController.Stop();
			 	if (startSound != null)
			 	startSoundController.Stop();
			 		if (endSound != null)
			 	{
						SoundManager.Instance.Play (SoundManager.SoundType.Effect, endSound.name, 1f, false);
						if (particleSystem != null)
			 			particleSystem.Stop();
			 	}
			}
			SetToDefault (true);		
		}
	
		/// <summary>
		/// The mouseUp flag chooses the rotation. On release, a RotateObject's DefaultRotation,
		/// applied as a z angle, wins over the rotation saved in Start.
		/// </summary>
		private void SetToDefault (bool mouseUp)
		{	
			spriteToSnap.localPosition = defaultPosition;

			if (particleSystem != null)
			{
				particleSystem.transform.localPosition = particleSystemDefaultPosition;
				particleSystem.transform.localEulerAngles = particleSystemRotation;
			}

			if (mouseUp && GetComponent<RotateObject>() != null)
				spriteToSnap.localRotation = Quaternion.Euler (0, 0, GetComponent<RotateObject>().DefaultRotation);
			else
				spriteToSnap.localRotation = Quaternion.Euler (defaultRotation);

			direction = defaultDirection;
		}

		private void PlayLoopSound ()
		{
			loopSoundController.Play();
		}

		/// <summary>
		/// Clears the flag after cooldown seconds, letting HandleMouseDrag test the probes again.
		/// </summary>
		private IEnumerator ResetCooldown()
		{
			yield return new WaitForSeconds (cooldown);
			onCooldown = false;
		}
	}
}
