using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Flower pot growth. Seed plants it and enables watering; WateringCan evolves it stage by
	/// stage. stages holds one child per stage, and the last stage grows Flower.
	/// </summary>
	public class Plant : MonoBehaviour
	{
		public bool HasSeed;
		public bool wateringEnabled;
		public GameObject Flower;
		public float waterLevel;
		public int currentStage;
		public List<GameObject> stages;

		public void EvolvePlant (int stage)
		{
			currentStage = stage + 1;
			for (int i = 0; i < stages.Count; i++)
			{
				stages[i].SetActive(i == currentStage);
			}
			if (currentStage == stages.Count - 1)
			{
				Transform last = stages[currentStage].transform;
				Instantiate(Flower, last.position, Quaternion.identity, last);
			}
		}
	}
}
