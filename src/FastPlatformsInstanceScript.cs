/*
 * Configures a single fast-moving platform from balance data and gives every block after the first
 * a random movement offset.
 */
using UnityEngine;

public class FastPlatformsInstanceScript : BlockInstanceScript
{
	public float minDelay;

	public float maxDelay;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		GameObject prefab = configuration.GetPrefab(difficultyByBlockNumber, platformController.platformPrefab);
		float speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		platformController.platformPrefab = prefab;
		platformController.speedMultiplier = speedMultiplier;
		platformController.CreatePlatform();
		if (platformController.autoStart)
		{
			platformController.Init();
		}
		if (index > 0)
		{
			// Dividing by the speed multiplier scales the offset range with speed: min 0.2, max 1
			// and multiplier 2 give a value between 0.1 and 0.5.
			platformController.SetMovementTime(Random.Range(minDelay / speedMultiplier, maxDelay / speedMultiplier));
		}
	}
}
