/*
 * Sets up a block of platforms that move on circular paths, using the balance entry for its
 * configuration key and difficulty. Every controller gets the same prefab, and every circular
 * movement gets the same speed multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularBlockInstanceScript : BlockInstanceScript
{
	public List<CircularPlatformMovementScript> circularMovements;

	public float movementDelayBetweenBlocks;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		// The default prefab is taken from the first controller, so platformsController must have
		// at least one entry.
		GameObject prefab = configuration.GetPrefab(difficultyByBlockNumber, platformsController[0].platformPrefab);
		float speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		movementDelayBetweenBlocks = configuration.GetDelay(difficultyByBlockNumber, movementDelayBetweenBlocks);
		for (int i = 0; i < platformsController.Length; i++)
		{
			PlatformController platformController = platformsController[i];
			platformController.platformPrefab = prefab;
			platformController.CreatePlatform();
		}
		for (int j = 0; j < circularMovements.Count; j++)
		{
			circularMovements[j].speedMultiplier = speedMultiplier;
		}
		// A zero delay leaves the movements at their default phase; otherwise later blocks start
		// further along, e.g. index 3 with delay 0.4 gives a movement time of 1.2.
		if (movementDelayBetweenBlocks != 0f)
		{
			float movementTime = index * movementDelayBetweenBlocks;
			for (int j = 0; j < circularMovements.Count; j++)
			{
				circularMovements[j].SetMovementTime(movementTime);
			}
		}
	}
}
