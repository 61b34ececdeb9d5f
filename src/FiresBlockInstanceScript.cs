/*
 * Configures a block's moving hazard: it mirrors the hazard's direction on alternating blocks,
 * enables it only on some blocks and scales its speed from balance data.
 */
using UnityEngine;

public class FiresBlockInstanceScript : BlockInstanceScript
{
	public FloatingMov deathMov;

	public bool randomizeDeathMov = true;

	private float deathMovSpeedMultiplier = 1.1f;

	private float deathMovMaxSpeedMultiplier = 2f;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		if (randomizeDeathMov)
		{
			// Even indices reverse the direction and odd ones keep it.
			deathMov.direction *= ((index % 2 == 0) ? (-1) : 1);
		}
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		int blocksWithoutDeath = configuration.GetBlocksWithoutDeath(difficultyByBlockNumber, 0);
		bool active = true;
		// With 3, only indices 0, 3, 6 and so on keep the hazard; a value of 0 or 1 keeps it on
		// every block.
		if (blocksWithoutDeath > 1)
		{
			active = index % blocksWithoutDeath == 0;
		}
		deathMov.gameObject.SetActive(active);
		deathMov.speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, deathMov.speedMultiplier);
	}
}
