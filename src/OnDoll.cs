/*
 * Component with no fields or methods of its own.
 */
using UnityEngine;

namespace Zalmera
{
	public class OnDoll : MonoBehaviour
	{
	}
}
