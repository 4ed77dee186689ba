/*
 * An empty component that holds no data and runs no code.
 */
using UnityEngine;

namespace Zalmera {
	public class PolCollSortinOrder : MonoBehaviour {
	}
}
