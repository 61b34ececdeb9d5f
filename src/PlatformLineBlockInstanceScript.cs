/*
 * Configures one platform in a line from balance data and offsets its movement by the block index,
 * so consecutive blocks move in sequence.
 */
using UnityEngine;

public class PlatformLineBlockInstanceScript : BlockInstanceScript
{
	public float delayBetweenPlatforms = 0.1f;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		GameObject prefab = configuration.GetPrefab(difficultyByBlockNumber, platformController.platformPrefab);
		float speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		// The balance delay overwrites the field, so the inspector value serves only as the
		// default.
		delayBetweenPlatforms = configuration.GetDelay(difficultyByBlockNumber, delayBetweenPlatforms);
		platformController.platformPrefab = prefab;
		platformController.speedMultiplier = speedMultiplier;
		platformController.CreatePlatform();
		if (platformController.autoStart)
		{
			platformController.Init();
		}
		// Applied even when the delay is zero: index 4 with delay 0.1 starts at 0.4.
		platformController.SetMovementTime(index * delayBetweenPlatforms);
	}
}
