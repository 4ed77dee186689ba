/*
 * Holds a public array of GameObjects and has no behavior of its own.
 */
using UnityEngine;

namespace Zalmera
{
	public class ReferenceScript : MonoBehaviour
	{
		public GameObject[] Objects;
	}
}
