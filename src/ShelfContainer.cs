/*
 * Empty component: no fields, no methods, no behavior of its own.
 */
using UnityEngine;

namespace Zalmera
{
	public class ShelfContainer : MonoBehaviour
	{
	}
}
