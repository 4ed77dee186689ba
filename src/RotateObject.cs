/*
 * Component holding one float, DefaultRotation, with no behaviour.
 */
using UnityEngine;

namespace Zalmera
{
	public class RotateObject : MonoBehaviour
	{
		public float DefaultRotation;
	}
}
