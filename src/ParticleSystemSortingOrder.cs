/*
 * Keeps a particle system drawn just above its owner. It runs once shortly after Start, then on
 * every drag or release of the parent PickController while a character's Visibiliti reports
 * visible. Each run copies the sorting layer and order from the nearest OverriderSortOrder, or
 * failing that the nearest SpriteRenderer, and adds increment.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera {
	public class ParticleSystemSortingOrder : MonoBehaviour {
		
		PickController pc;
		OverriderSortOrder oso;
		SpriteRenderer sr;
		ParticleSystemRenderer psr;
		bool turnOffCoroutines;
		public int increment = 1;
		Visibiliti visibility;
		// Use this for initialization
		void Start () {
			oso = GetComponentInParent<OverriderSortOrder>();
			sr = GetComponentInParent<SpriteRenderer>();
			psr = GetComponent<ParticleSystemRenderer>();
			pc = GetComponentInParent<PickController>();
			// visibility stays null without a CharController parent, so drag and release then
			// never update the order; only the Start update runs.
			if(null != GetComponentInParent<CharController>() && null != GetComponentInParent<CharController>().GetComponentInChildren<Visibiliti>()) {
				visibility = GetComponentInParent<CharController>().GetComponentInChildren<Visibiliti>();
			}
			StartCoroutine(SetSortOrder());
			pc.OnMouseDrag += HandleSortOrder;
			pc.OnMouseUp += HandleSortOrder;
		}

		void HandleSortOrder() {
			if(null != visibility && visibility.isVisible) {
				StartCoroutine(SetSortOrder());
			}
		}

		/// <summary>
		/// Unsubscribes, so the PickController stops calling this handler once this component is
		/// destroyed.
		/// </summary>
		void OnDestroy() {
			if(null != pc) {
				pc.OnMouseDrag -= HandleSortOrder;
				pc.OnMouseUp -= HandleSortOrder;
			}
		}

		IEnumerator SetSortOrder() {
			// The 0.01 second wait means the owner's values are read after the current frame.
			yield return new WaitForSeconds(0.01f);
			if(psr != null) {
				// OverriderSortOrder is preferred over SpriteRenderer, and both are looked up
				// fresh on each run rather than taken from the cached fields.
				if (null != GetComponentInParent<OverriderSortOrder> ()) {
					psr.sortingLayerName = GetComponentInParent<OverriderSortOrder> ().sortingLayerName.ToString ();
					psr.sortingOrder = GetComponentInParent<OverriderSortOrder> ().sortingOrder + increment;
				} else if (null != GetComponentInParent<SpriteRenderer> ()) {
					psr.sortingLayerName = GetComponentInParent<SpriteRenderer> ().sortingLayerName;
					psr.sortingOrder = GetComponentInParent<SpriteRenderer> ().sortingOrder + increment;
				}
			}
		}
	}
}
