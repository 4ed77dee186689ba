/*
 * Empty component with no fields or methods, so it adds no behavior.
 */
using UnityEngine;

namespace Zalmera
{
	public class Towel : MonoBehaviour
	{
	}
}
