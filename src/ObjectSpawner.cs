/*
 * Spawns PickController prefabs when its own PickController is pressed. Items go into
 * generateInThis (the spawner itself by default), or straight into the player's hand. Container
 * removals and self-destroy events schedule respawns after respawnTimer. nrOfSpawns, limit and
 * cooldown each restrict how often spawning can happen. OnObjSpawn reports each new object once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Zalmera
{
	[RequireComponent(typeof(PickController))]
	public class ObjectSpawner : MonoBehaviour
	{
		public Action<GameObject> OnObjSpawn;

		/// <summary>
		/// Used in order by objectIndexToGenerated unless random is set.
		/// </summary>
		public PickController[] prefabToSpawn;

		PickController pc;
		Container c;

		public bool random;
		public bool infiniteStack;
		public bool spawnWhenDestroyed;
		public bool generateInHand;
		public bool spawnOnlyIfEmpty;
        
		public float respawnTimer;
		public float cooldown;

		int objectIndexToGenerated;
		/// <summary>
		/// Remaining presses; at 0, presses are ignored unless infiniteStack is set.
		/// </summary>
		public int nrOfSpawns;
		public int generatedCount;
		/// <summary>
		/// When above 0, caps the live spawned objects; generatedCount drops again through each
		/// object's OnSelfDestroy.
		/// </summary>
		public int limit;

		public Transform generateInThis;

		GameObject spawnedObj;

		bool onCooldown;

		public AudioClip onSpawnSound;
		AudioController soundController;

		void Start()
		{
			if (null != onSpawnSound) soundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, onSpawnSound.name, 1, false);
			GameManager.Instance.allObjectSpawners.Add(this);

			objectIndexToGenerated = 0;
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;                                //OnMouseDown for object spawner

			if (generateInThis == null) generateInThis = transform;

			c = generateInThis.GetComponent<Container>();

			// A PickController already in the first child is treated as the spawned object and
			// respawns when it self-destroys.
			if (generateInThis.childCount > 0 && generateInThis.GetChild(0).GetComponent<PickController>() != null)
			{
				spawnedObj = generateInThis.GetChild(0).GetComponent<PickController>().gameObject;

				spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleOnSelfDestroy;           //Spawn item when item selfdestroys
			}

			//if container exist
			if (generateInThis.GetComponent<Container>() != null)
			{
				generateInThis.GetComponent<Container>().OnRemovedObject += HandleRemovedObject;
				generateInThis.GetComponent<Container>().OnReceivedObject += HandleReceivedObject;            //Spawn objects when the sponser container is empty. Reset when child is added
			}
		}

		void HandleRemovedObject(PickController pc)
		{
			if (!spawnWhenDestroyed)
			{
				// Delayed refill after an item is taken out, unless refilling is driven by
				// self-destroy events.
				Invoke("GeneratePrefab", respawnTimer);
			}
		}

		void HandleReceivedObject(PickController pc)
		{
			// CancelInvoke without arguments cancels every pending Invoke on this component,
			// including RetrySpawn.
			if (spawnOnlyIfEmpty == true) CancelInvoke();
		}
        
		void HandleMouseDown()
		{
			// Kept so an in-hand spawn can be detected by comparing it afterwards.
			GameObject lastSpawnedObj = spawnedObj;

			if (nrOfSpawns == 0 && infiniteStack == false) return;

			if (c != null && c.AcceptMultipleObj == false && c.IsEmpty == false && generateInHand == false) return;

			if (spawnOnlyIfEmpty == true && generateInThis.childCount > 0) return;

			// Unsubscribes, so further presses are ignored until StartNewCooldown resubscribes;
			// this press still spawns.
			if (cooldown != 0 && onCooldown == false)
			{
				pc.OnMouseDown -= HandleMouseDown;
				onCooldown = true;
				StartCoroutine(StartNewCooldown());
			}

			if (generateInHand == true)
			{
				AttacheToMouse();
			}
			else
			{
				GeneratePrefab();
			}

			if (infiniteStack == false) nrOfSpawns--;

			objectIndexToGenerated++;

			// Wraps around; for example, with 3 prefabs the indexes go 0, 1, 2, 0.
			if (objectIndexToGenerated == prefabToSpawn.Length) objectIndexToGenerated = 0;


			// GeneratePrefab reports the other spawns; an in-hand one is reported here once made.
			if (generateInHand && spawnedObj != lastSpawnedObj && OnObjSpawn != null) OnObjSpawn(spawnedObj);
		}

		void ReduceGeneratedCount()
		{
			if (generatedCount > 0) generatedCount--;
		}

		void HandleOnSelfDestroy()
		{
			Invoke("RetrySpawn", respawnTimer);
		}

		/// <summary>
		/// Walks from the end of the list and re-enables the last disabled entry, along with the
		/// spawner's own collider.
		/// </summary>
		void HandleCounterSelfDestroy()
		{
			SpawnedObjectCounter counter = GetComponent<SpawnedObjectCounter>();
			for(int i = counter.strawberries.Count -1; i >= 0; i--)
			{
				if (counter.strawberries[i].enabled == false)
				{
					GetComponent<BoxCollider2D>().enabled = true;
					counter.strawberries[i].enabled = true;
					break;
				}
			}


		}

		void RetrySpawn()
		{
			// While the target is occupied, the retry reschedules itself every respawnTimer.
			if (generateInThis.childCount > 0)
			{
				HandleOnSelfDestroy();
			} 
			else if(!spawnWhenDestroyed)
			{
				// Goes through HandleMouseDown, so its checks and counters apply to the respawn.
				HandleMouseDown();
			}
			else
			{
				GeneratePrefab();
			}
		}

		void AttacheToMouse()
		{
			// Checked here so the positioning below is not applied to the previously spawned
			// object.
			if (0 < limit && generatedCount >= limit) return;
            GeneratePrefab();
			spawnedObj.transform.position = new Vector3(InputManager.Instance.GetMousePosition.x, InputManager.Instance.GetMousePosition.y, 0);
			// Making the new object topmost and pressing it starts a drag from the pointer.
			InputManager.Instance.TopMost = spawnedObj.GetComponent<PickController>();
			spawnedObj.GetComponent<PickController>().MouseDown();
		}

		public void GeneratePrefab()
		{
			if (0 < limit)
			{
				if (generatedCount >= limit) return;
				generatedCount++;
			}

			if(null != onSpawnSound) soundController.Play();

			if (random) objectIndexToGenerated = UnityEngine.Random.Range(0,prefabToSpawn.Length);
			
			spawnedObj = Instantiate(prefabToSpawn[objectIndexToGenerated].gameObject);
			// Requires an OverriderSortOrder on the spawner.
			spawnedObj.GetComponent<PickController>().SetSortingOrderTo(transform.GetComponent<OverriderSortOrder>().sortingOrder, "S_PICK");

			if (generateInThis != null)
			{
				Container cont = generateInThis.GetComponent<Container>();
				bool wasAnimated = false;
				// Animation is switched off for this Receive so the item is placed at once, then
				// restored.
				if (null != cont)
				{
					if (cont.moveAnimation == true)
					{
						cont.moveAnimation = false;
						wasAnimated = true;
					}
					cont.Receive(spawnedObj.GetComponent<PickController>());
					if(wasAnimated) {
						cont.moveAnimation = true;
					}
				}
				else
				{
					spawnedObj.transform.SetParent(generateInThis);
				}
			}
			else
			{
				spawnedObj.transform.SetParent(transform);
			}

            
			// Zeroing after Receive overrides any anchor or holding offsets Receive applied.
			spawnedObj.transform.localPosition = Vector3.zero;
			if (null != GetComponent<SpawnedObjectCounter>() && GetComponent<SpawnedObjectCounter>().spawnOnDestroy)
			{
				spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleCounterSelfDestroy;
			}
			if (spawnWhenDestroyed)
			{
				spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleOnSelfDestroy;
			}

			if (limit > 0) {
				spawnedObj.GetComponent<PickController>().OnSelfDestroy += ReduceGeneratedCount;
			}

			if(!generateInHand && OnObjSpawn != null) OnObjSpawn(spawnedObj);
		}


		IEnumerator StartNewCooldown()
		{
			yield return new WaitForSeconds(cooldown);
			onCooldown = false;
			pc.OnMouseDown += HandleMouseDown;
		}

	}
}
