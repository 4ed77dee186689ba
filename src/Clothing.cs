/*
 * Swaps the outfit renderer's sprite to match the parent character's stance whenever StanceChanged
 * is called; the character is found once in Awake through the parent chain.
 */
using UnityEngine;

namespace Zalmera
{
	// On the character's Outfit container: its sprite follows the character's stance.
	public class Clothing : MonoBehaviour
	{
		public Sprite Standing;
		public Sprite Sitting;
		public Sprite Sleeping;

		CharController character;

		void Awake ()
		{
			character = GetComponentInParent<CharController> ();
		}

		public void StanceChanged ()
		{
			SpriteRenderer outfit = GetComponent<SpriteRenderer> ();
			// A stance outside these three cases leaves the sprite unchanged.
			switch (character.CurrentStance) {
				case CharController.StanceTypes.STANDING:
					outfit.sprite = Standing;
					break;
				case CharController.StanceTypes.SITTING:
					outfit.sprite = Sitting;
					break;
				case CharController.StanceTypes.SLEEPING:
					outfit.sprite = Sleeping;
					break;
			}
		}
	}
}
