using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// platformPrefabs, maxCounts and spawnCoins are parallel arrays. Each platform gets a random type,
/// with each type capped.
/// </summary>
public class PlatformsLineRandomBlock : BlockInstanceScript
{
	public GameObject[] platformPrefabs;

	public int[] maxCounts;

	public bool[] spawnCoins;

	private int[] currentCounts;

	private List<GameObject> tempPrefabs = new List<GameObject>();

	public GameObjectList[] platformsByDifficulty;

	public float[] speedMultiplierByDifficulty;

	/// <summary>
	/// Difficulty is 1-based: difficulty 1 reads element 0. Out of range, including 0, reads the
	/// last element.
	/// </summary>
	protected float GetSpeedMultiplierByDifficulty(int difficulty)
	{
		if (speedMultiplierByDifficulty == null || speedMultiplierByDifficulty.Length == 0)
		{
			return 1f;
		}
		int num = difficulty - 1;
		if (num < 0 || num >= speedMultiplierByDifficulty.Length)
		{
			return speedMultiplierByDifficulty[speedMultiplierByDifficulty.Length - 1];
		}
		return speedMultiplierByDifficulty[num];
	}

	/// <summary>
	/// Each list is indexed in the same order as platformPrefabs.
	/// </summary>
	protected GameObject GetPrefabByDifficulty(int prefabIndex, int difficulty)
	{
		if (platformsByDifficulty == null || platformsByDifficulty.Length == 0)
		{
			return platformPrefabs[prefabIndex];
		}
		int num = difficulty - 1;
		if (num < 0 || num >= platformsByDifficulty.Length)
		{
			return platformsByDifficulty[platformsByDifficulty.Length - 1].list[prefabIndex];
		}
		return platformsByDifficulty[num].list[prefabIndex];
	}

	private void Awake()
	{
		currentCounts = new int[platformPrefabs.Length];
	}

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		float speedMultiplierByDifficulty = GetSpeedMultiplierByDifficulty(difficultyByBlockNumber);
		tempPrefabs.Clear();
		for (int i = 0; i < platformPrefabs.Length; i++)
		{
			currentCounts[i] = 0;
			tempPrefabs.Add(platformPrefabs[i]);
		}
		for (int j = 0; j < platformsController.Length; j++)
		{
			PlatformController platformController = platformsController[j];
			platformController.speedMultiplier = speedMultiplierByDifficulty;
			// This local shadows the inherited index field.
			int index = Random.Range(0, tempPrefabs.Count);
			GameObject gameObject = tempPrefabs[index];
			int num = 0;
			// Maps the pick back to its position in platformPrefabs, since tempPrefabs shrinks.
			for (int k = 0; k < platformPrefabs.Length; k++)
			{
				if (platformPrefabs[k] == gameObject)
				{
					num = k;
					break;
				}
			}
			currentCounts[num]++;
			platformController.spawnCoin = spawnCoins[num];
			platformController.platformPrefab = GetPrefabByDifficulty(num, difficultyByBlockNumber);
			// A cap of 0 or less means unlimited. A cap of 2 drops the type after its second use.
			// The caps together must cover every platform, or the pool empties.
			if (maxCounts[num] > 0 && currentCounts[num] >= maxCounts[num])
			{
				tempPrefabs.Remove(gameObject);
			}
			platformController.CreatePlatform();
		}
	}
}
