/*
 * Gives every object spawned by the ObjectSpawner on this object the plantContainer list through
 * its ShowFlowers component. An object already present as first child at Start gets the list too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera {
	public class SeedSpawnerPlantList : MonoBehaviour {

        public List<Container> plantContainer;

        ObjectSpawner os;

		void Start () {
            os = GetComponent<ObjectSpawner>();

            // Covers an object already placed under the spawner before the event subscription.
            if(transform.childCount > 0)
            {
                HandleObjSpawn(transform.GetChild(0).gameObject);
            }
			os.OnObjSpawn += HandleObjSpawn;
		}
	
        void HandleObjSpawn(GameObject obj)
        {
            obj.GetComponent<ShowFlowers>().plantContainer = plantContainer;
        }
	}
}
