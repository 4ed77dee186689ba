/*
 * Animates the spawner's own sprite growing from nothing each time an object is spawned, with the
 * spawner's BoxCollider2D off meanwhile. When the spawner reaches its limit, the sprite is shown
 * at full size and half transparency. It then waits for the spawned object to self-destroy before
 * growing again. If the spawner's parent is inactive at that moment, the grow waits until
 * OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class ScalingOnSpawn : MonoBehaviour
    {
        public ObjectSpawner spawner;
        
        /// <summary>
        /// Marks a grow that could not start while the parent was inactive.
        /// </summary>
        bool spawnOnEnable = false;

        // Use this for initialization
        void Start()
        {
            if (null == spawner) { spawner = GetComponent<ObjectSpawner>(); }

            spawner.OnObjSpawn += HandleObjectSpawn;
        }

        void HandleObjectSpawn(GameObject obj)
        {
            StartCoroutine(Scaling(spawner.GetComponentInChildren<SpriteRenderer>().transform, spawner.GetComponent<BoxCollider2D>(), obj.GetComponent<PickController>()));
        }

        IEnumerator Scaling(Transform texture, BoxCollider2D box, PickController spawnedObj)
        {
            SpriteRenderer textureSpriteRenderer = texture.GetComponent<SpriteRenderer>();
            // Resets alpha to 1 in case an earlier limit hit left it at 0.5.
            textureSpriteRenderer.color = new Vector4(textureSpriteRenderer.color.r, textureSpriteRenderer.color.g, textureSpriteRenderer.color.b, 1f);
            box.enabled = false;
            float endTime = Time.time + 0.2f;

            while (Time.time < endTime)
            {
                // Fraction grows from 0 to 1 over 0.2 s: 0.1 s in it is (0.2 - 0.1)/0.2 = 0.5.
                texture.localScale = Vector3.Slerp(Vector3.zero, Vector3.one, (0.2f - (endTime - Time.time)) / 0.2f);

                // When the spawner is at its limit, the collider stays disabled because yield
                // break skips the re-enable below. The null spawnedObj passed on later grows keeps
                // them out of this branch.
                if(spawner.limit == spawner.generatedCount && null != spawnedObj)
                {
                    spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleSelfDestroy;
                    texture.localScale = Vector3.one;
                    textureSpriteRenderer.color = new Vector4(textureSpriteRenderer.color.r, textureSpriteRenderer.color.g, textureSpriteRenderer.color.b, 0.5f);
                    yield break;
                }

                yield return null;
            }

            texture.localScale = Vector3.one;
            box.enabled = true;
        }

        void HandleSelfDestroy()
        {
            // Coroutines cannot start on an inactive object, so the grow is deferred to OnEnable.
            if (transform.parent.gameObject.activeSelf)
            {
                StartCoroutine(Scaling(spawner.GetComponentInChildren<SpriteRenderer>().transform, spawner.GetComponent<BoxCollider2D>(), null));
            }
            else
            {
                spawnOnEnable = true;
            }
        }

        void OnEnable()
        {
            if (spawnOnEnable)
            {
                spawnOnEnable = false;
                StartCoroutine(Scaling(spawner.GetComponentInChildren<SpriteRenderer>().transform, spawner.GetComponent<BoxCollider2D>(), null));
            }
        }
    }
}
