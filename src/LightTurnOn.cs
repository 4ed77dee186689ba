/*
 * Each click raises the child sprite's alpha by lightBrightness until states steps are reached;
 * the next click turns the light off.
 */
using UnityEngine;

/// <summary>
/// LIGHT LAMPS! Multistate LIGHT LAMPS.
/// </summary>
using Zalmera;

namespace Zalmera
{
	public class LightTurnOn : MonoBehaviour {

		private PickController pc;
		private int currentState;		

		public AudioClip turnOnSound;
		public float lightBrightness = 1.0f;
		public int states = 1;

		void Start()
		{
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
		}
		
		void HandleMouseDown()
		{
			Color lightColor = GetComponentInChildren<SpriteRenderer>().color;

			if( null != turnOnSound )
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, turnOnSound.name, 1f, false, false, true, 0f, null, false);

			// Example with states 3 and lightBrightness 0.3: clicks give alpha 0.3, 0.6 and 0.9,
			// then 0 with the count reset.
			if( lightColor.a == 0f || currentState < states )
			   	lightColor.a = ( currentState += 1 ) * lightBrightness;
			else {
				lightColor.a = 0f;
				currentState = 0;
			}
			GetComponentInChildren<SpriteRenderer>().color = lightColor;
		}
	}
}
