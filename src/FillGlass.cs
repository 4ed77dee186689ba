/*
 * Lets a dragged object pour into containers whose tag is listed in containers. A match locks the
 * object's movement, moves its sprite to snapPosition, and plays the fill animation state and the
 * particles. If raycast is assigned, a match is found by a point probe at its offset on each drag
 * frame; otherwise PickController's collision-hit event is used. Mouse-up calls StopFill, which
 * reverses all of these steps. isCalled makes StopFill act only after a StartFill.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Zalmera
{
	public class FillGlass : MonoBehaviour {
		public Transform raycast;
		public Animator anim;
		public ParticleSystem ps;
		public string fillStateName, flipBackStateName;
		public List<TagName> containers;
		public Transform spriteToSnap;
		public Vector3 snapPosition = Vector3.zero;

		private PickController pc;
		/// <summary>
		/// True from StartFill until StopFill.
		/// </summary>
		private bool isCalled = false;

		// Use this for initialization
		void Start () {
			// Each lookup fills a field only when it was left unassigned in the inspector.
			if(anim == null && GetComponent<Animator>() != null){
				anim = GetComponent<Animator>();
			} else {
				print ("FillGlass: attach Animator");
			}
			if(ps == null && GetComponentInChildren<ParticleSystem>() != null){
				ps = GetComponentInChildren<ParticleSystem>();
			} else {
				print ("FillGlass: attach Particle System");
			}
			if(spriteToSnap == null && GetComponentInChildren<SpriteRenderer>() != null){
				spriteToSnap = GetComponentInChildren<SpriteRenderer>().transform;
			} else {
				print ("FillGlass: attach SpriteRendererer");
			}
			pc = GetComponent<PickController>();
			// Only one detection path is subscribed, chosen by whether raycast is set.
			if(raycast != null){
				pc.OnMouseDrag += HandleMouseDrag;
			} else {
				pc.OnMouseDragCollHit += HandleMouseDragCollHit;
			}
			pc.OnMouseUp += StopFill;
		}

		private void HandleMouseDrag(){
			// A zero-distance raycast tests a single point: the object position plus raycast's
			// local offset, only on the L_PICK layer.
			RaycastHit2D hit = Physics2D.Raycast(transform.position + raycast.localPosition, Vector2.down, 0f, LayerMask.GetMask("L_PICK"));
			if(hit.transform != null && hit.transform.GetComponent<Container>() != null && 
			   containers.Contains(hit.transform.GetComponent<Container>().tagName))
			{   
				StartFill();
			}
		}

		private void HandleMouseDragCollHit(Container cont){
			if(containers.Contains(cont.tagName)){
				StartFill();
			}
		}

		/// <summary>
		/// Runs again on every drag frame over a matching container and sets isCalled so that a
		/// later StopFill can undo it.
		/// </summary>
		public void StartFill(){
			isCalled = true;
			pc.disableMove = true;
			spriteToSnap.localPosition = snapPosition;
			if(anim != null)
			{
				anim.Play(fillStateName);
			}
			if(ps != null)
			{
				ps.Play();
			}
		}

		/// <summary>
		/// StopFill runs 1.5 s later, and only once per StartFill because StopFill clears isCalled.
		/// </summary>
		public void StopFillInvoke(){
			if(isCalled){
				Invoke("StopFill", 1.5f);
			}
		}

		private void StopFill(){
			// A release without a fill, or a second delayed call, returns here and leaves the
			// sprite position and movement unchanged.
			if(!isCalled) return;
			isCalled = false;
			spriteToSnap.localPosition = Vector3.zero;
			pc.disableMove = false;
			if(anim != null)
			{
				anim.Play(flipBackStateName);
			}
			if(ps != null)
			{
				ps.Stop();
			}
		}
	}
}
