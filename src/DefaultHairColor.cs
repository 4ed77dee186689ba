/*
 * Component that only stores a colour set on the object; it runs no code.
 */
using UnityEngine;

namespace Zalmera
{
	public class DefaultHairColor : MonoBehaviour
	{
		public Color defaultHairColor;
	}
}
