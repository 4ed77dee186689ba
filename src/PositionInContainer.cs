/*
 * Holds two inspector lists, of position indexes and of transforms, with no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera {
	public class PositionInContainer : MonoBehaviour {

		public List<int> positionsByIndex;
		public List<Transform> positionsByTransform;
	}
}
