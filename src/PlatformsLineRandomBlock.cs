/*
 * Fills each controller with a randomly chosen platform type. platformPrefabs, maxCounts,
 * spawnCoins and each difficulty list are parallel arrays indexed by type. A type is dropped from
 * the candidates once it reaches a positive max count, and the prefab actually used comes from the
 * current difficulty's list when one exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformsLineRandomBlock : BlockInstanceScript
{
	public GameObject[] platformPrefabs;

	public int[] maxCounts;

	public bool[] spawnCoins;

	private int[] currentCounts;

	private List<GameObject> tempPrefabs = new List<GameObject>();

	public GameObjectList[] platformsByDifficulty;

	public float[] speedMultiplierByDifficulty;

	protected float GetSpeedMultiplierByDifficulty(int difficulty)
	{
		if (speedMultiplierByDifficulty == null || speedMultiplierByDifficulty.Length == 0)
		{
			return 1f;
		}
		// Difficulty is 1-based here: {1, 1.2, 1.5} gives 1.2 at difficulty 2, and 1.5 at
		// difficulty 7 or 0.
		int difficultyIndex = difficulty - 1;
		if (difficultyIndex < 0 || difficultyIndex >= speedMultiplierByDifficulty.Length)
		{
			return speedMultiplierByDifficulty[speedMultiplierByDifficulty.Length - 1];
		}
		return speedMultiplierByDifficulty[difficultyIndex];
	}

	protected GameObject GetPrefabByDifficulty(int prefabIndex, int difficulty)
	{
		if (platformsByDifficulty == null || platformsByDifficulty.Length == 0)
		{
			return platformPrefabs[prefabIndex];
		}
		int difficultyIndex = difficulty - 1;
		if (difficultyIndex < 0 || difficultyIndex >= platformsByDifficulty.Length)
		{
			return platformsByDifficulty[platformsByDifficulty.Length - 1].list[prefabIndex];
		}
		return platformsByDifficulty[difficultyIndex].list[prefabIndex];
	}

	private void Awake()
	{
		currentCounts = new int[platformPrefabs.Length];
	}

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		float speedMultiplier = GetSpeedMultiplierByDifficulty(difficultyByBlockNumber);
		tempPrefabs.Clear();
		for (int i = 0; i < platformPrefabs.Length; i++)
		{
			currentCounts[i] = 0;
			tempPrefabs.Add(platformPrefabs[i]);
		}
		for (int j = 0; j < platformsController.Length; j++)
		{
			PlatformController platformController = platformsController[j];
			platformController.speedMultiplier = speedMultiplier;
			int pick = Random.Range(0, tempPrefabs.Count);
			GameObject prefab = tempPrefabs[pick];
			int prefabIndex = 0;
			// Maps the picked prefab back to its type index; if the same prefab is listed twice,
			// the first index is used.
			for (int k = 0; k < platformPrefabs.Length; k++)
			{
				if (platformPrefabs[k] == prefab)
				{
					prefabIndex = k;
					break;
				}
			}
			currentCounts[prefabIndex]++;
			platformController.spawnCoin = spawnCoins[prefabIndex];
			platformController.platformPrefab = GetPrefabByDifficulty(prefabIndex, difficultyByBlockNumber);
			// A max count of 0 means unlimited: with maxCounts {1, 0} and three controllers, once
			// type 0 has been picked, the rest are type 1.
			if (maxCounts[prefabIndex] > 0 && currentCounts[prefabIndex] >= maxCounts[prefabIndex])
			{
				tempPrefabs.Remove(prefab);
			}
			platformController.CreatePlatform();
		}
	}
}
