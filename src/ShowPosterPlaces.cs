/*
 * While the poster is held, each empty place previews its photo at 0.4 alpha. On release every
 * place's alpha goes to 0, and its sprite stays as it was.
 */
using UnityEngine;
using System.Collections.Generic;

using Zalmera;

namespace Zalmera
{
	public class ShowPosterPlaces : MonoBehaviour {


		public List<SpriteRenderer> places;
		private PickController pc;
		private void Start () {
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
		}
		
		private void HandleMouseDown(){
			foreach( SpriteRenderer sr in places ) {
				// If container is empty ...
				if(sr.transform.parent.GetComponentInChildren<Container>().IsEmpty)
				{
					sr.sprite = transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
					sr.color = new Vector4( sr.color.r, sr.color.g, sr.color.b,0.4f);
				}
			}
				
		}

		private void HandleMouseUp(){
			
			foreach( SpriteRenderer sr in places ) {
				sr.color = new Vector4( sr.color.r, sr.color.g, sr.color.b,0);
			}
		}
		
	}
}
