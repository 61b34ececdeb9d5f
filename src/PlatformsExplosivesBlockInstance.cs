using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each platform becomes safe or explosive within a per-block death budget.
/// </summary>
public class PlatformsExplosivesBlockInstance : BlockInstanceScript
{
	public GameObject platformExplosivePrefab;

	public GameObject platformSafePrefab;

	public bool flipRelativeToScreenCenter;

	public bool useSafeDirectionSuperLogic;

	private List<PlatformController> tempPlatforms = new List<PlatformController>();

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		float speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		GameObject prefab = configuration.GetPrefab(difficultyByBlockNumber, platformSafePrefab);
		// Explosives still allowed in this block. It drops by one for each explosive placed.
		int num = configuration.GetDeathCount(difficultyByBlockNumber, 1);
		bool flag = false;
		int num2 = 0;
		int blocksWithoutDeath = configuration.GetBlocksWithoutDeath(difficultyByBlockNumber, 0);
		bool flag2 = true;
		if (blocksWithoutDeath > 1)
		{
			flag2 = index % blocksWithoutDeath == 0;
		}
		tempPlatforms.Clear();
		// Rotates the visiting order from a random start. With 3 platforms and a start of 1, the
		// order is 1, 2, 0.
		int num3 = Random.Range(0, platformsController.Length);
		for (int i = 0; i < platformsController.Length; i++)
		{
			PlatformController item = platformsController[(i + num3) % platformsController.Length];
			tempPlatforms.Add(item);
		}
		float delay = configuration.GetDelay(difficultyByBlockNumber, 0f);
		int num4 = ((index % 2 != 0) ? 1 : (-1));
		for (int j = 0; j < tempPlatforms.Count; j++)
		{
			PlatformController platformController = tempPlatforms[j];
			platformController.speedMultiplier = speedMultiplier;
			num2++;
			bool flag3 = true;
			// While budget remains, each platform has a 50% chance to explode.
			if (num > 0 && Random.value < 0.5f)
			{
				flag3 = false;
			}
			// If nothing safe has been placed by the last platform, that one is forced safe.
			if (!flag && !flag3 && num2 == platformsController.Length)
			{
				flag3 = true;
			}
			// Blocks skipped by blocksWithoutDeath are entirely safe.
			if (!flag2)
			{
				flag3 = true;
			}
			// Applied last, so these overrides win over the random pick, the budget and the
			// blocksWithoutDeath skip.
			if (useSafeDirectionSuperLogic)
			{
				int num5 = num4 * platformController.GetScaleSign();
				if (num5 == -1)
				{
					if (platformController == platformsController[platformsController.Length - 1])
					{
						flag3 = true;
					}
					else if (platformController == platformsController[0])
					{
						flag3 = false;
					}
				}
				if (num5 == 1)
				{
					if (platformController == platformsController[0])
					{
						flag3 = true;
					}
					else if (platformController == platformsController[platformsController.Length - 1])
					{
						flag3 = false;
					}
				}
			}
			// Coins spawn only on safe platforms.
			platformController.spawnCoin = flag3;
			platformController.platformPrefab = (flag3 ? prefab : platformExplosivePrefab);
			platformController.CreatePlatform();
			// Only explosive platforms of this type get the screen-centre flip.
			if (!flag3 && flipRelativeToScreenCenter && platformController.platform is PlatformExplosiveScript)
			{
				(platformController.platform as PlatformExplosiveScript).SetFlipRelativeToScreenCenter();
			}
			if (platformController.autoStart)
			{
				platformController.Init();
			}
			if (useSafeDirectionSuperLogic)
			{
				platformController.SetDirection(num4);
			}
			// All platforms in the block share one delay, not staggered by index.
			platformController.SetMovementTime(delay);
			if (flag3)
			{
				flag = true;
			}
			else
			{
				num--;
			}
		}
	}
}
