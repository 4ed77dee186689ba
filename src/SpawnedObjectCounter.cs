/*
 * Data-only component holding a flag and a list of sprite renderers, with no methods.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	public class SpawnedObjectCounter : MonoBehaviour
	{
		public bool spawnOnDestroy;
		public List<SpriteRenderer> strawberries = new List<SpriteRenderer> ();
	}
}
