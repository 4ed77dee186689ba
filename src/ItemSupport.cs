/*
 * Component with no fields or methods; it adds nothing beyond its presence.
 */
using UnityEngine;

namespace Zalmera
{
	public class ItemSupport : MonoBehaviour
	{
	}
}
