/*
 * Configures a moving platform with a hazard in the middle. The balance entry picks the prefab,
 * speed, phase delay and the stop and resume behaviour when the player leaves, and the hazard is
 * then shown only on some blocks. Controller settings are written before CreatePlatform so the
 * call sees them.
 */
using UnityEngine;

public class FiresInTheMiddleBlockInstanceScript : BlockInstanceScript
{
	public float movementDelayBetweenBlocks;

	public GameObject death;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		GameObject prefab = configuration.GetPrefab(difficultyByBlockNumber, platformController.platformPrefab);
		float speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		float delay = configuration.GetDelay(difficultyByBlockNumber, movementDelayBetweenBlocks);
		platformController.stopMovementOnLeaves = configuration.GetStopMovementOnLeaves(difficultyByBlockNumber, platformController.stopMovementOnLeaves);
		platformController.resumeMovementAfterStopOnLeaves = configuration.GetResumeMovementAfterStopOnLeaves(difficultyByBlockNumber, platformController.resumeMovementAfterStopOnLeaves);
		platformController.platformPrefab = prefab;
		platformController.speedMultiplier = speedMultiplier;
		platformController.CreatePlatform();
		// Applied after CreatePlatform, on the platform the controller now holds.
		platformController.platform.centerPlayer = true;
		if (platformController.autoStart)
		{
			platformController.Init();
		}
		// Zero keeps the default phase; index 2 with delay 0.5 starts the movement at 1.0.
		if (delay != 0f)
		{
			float movementTime = index * delay;
			platformController.SetMovementTime(movementTime);
		}
		int blocksWithoutDeath = configuration.GetBlocksWithoutDeath(difficultyByBlockNumber, 0);
		bool active = true;
		// Values above 1 keep the hazard only on every n-th block, starting at index 0.
		if (blocksWithoutDeath > 1)
		{
			active = index % blocksWithoutDeath == 0;
		}
		death.gameObject.SetActive(active);
	}
}
