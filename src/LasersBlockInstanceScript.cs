/*
 * Configures a laser hazard from balance data. The laser is shown only on some blocks, and its
 * time multiplier and random maximum delay are set before Reset so the reset uses them.
 */
using UnityEngine;

public class LasersBlockInstanceScript : BlockInstanceScript
{
	public LaserOfDeathController laser;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		int blocksWithoutDeath = configuration.GetBlocksWithoutDeath(difficultyByBlockNumber, 0);
		bool active = true;
		// A value of 3 keeps the laser only on indices 0, 3, 6 and so on.
		if (blocksWithoutDeath > 1)
		{
			active = index % blocksWithoutDeath == 0;
		}
		laser.gameObject.SetActive(active);
		laser.timeMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		laser.randomMaxDelay = configuration.GetDelay(difficultyByBlockNumber, 0f);
		laser.Reset();
	}
}
