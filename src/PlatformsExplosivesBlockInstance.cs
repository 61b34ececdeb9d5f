/*
 * Fills a row of platforms with a mix of safe and explosive ones, using balance data. Controllers
 * are visited in a randomly rotated order. While the death budget lasts, each one becomes
 * explosive with a 50% chance; later rules may then force it safe or explosive, after which its
 * prefab, coin, direction and timing are applied. Only safe platforms spawn a coin.
 */
using System.Collections.Generic;
using UnityEngine;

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
		int explosivesLeft = configuration.GetDeathCount(difficultyByBlockNumber, 1);
		bool safePlaced = false;
		int platformsPlaced = 0;
		int blocksWithoutDeath = configuration.GetBlocksWithoutDeath(difficultyByBlockNumber, 0);
		bool deathsAllowed = true;
		if (blocksWithoutDeath > 1)
		{
			deathsAllowed = index % blocksWithoutDeath == 0;
		}
		tempPlatforms.Clear();
		// Randomly rotates the visiting order: with 3 controllers and a start of 1, the order is
		// 1, 2, 0.
		int startIndex = Random.Range(0, platformsController.Length);
		for (int i = 0; i < platformsController.Length; i++)
		{
			PlatformController controller = platformsController[(i + startIndex) % platformsController.Length];
			tempPlatforms.Add(controller);
		}
		float delay = configuration.GetDelay(difficultyByBlockNumber, 0f);
		int direction = ((index % 2 != 0) ? 1 : (-1));
		for (int j = 0; j < tempPlatforms.Count; j++)
		{
			PlatformController platformController = tempPlatforms[j];
			platformController.speedMultiplier = speedMultiplier;
			platformsPlaced++;
			bool isSafe = true;
			if (explosivesLeft > 0 && Random.value < 0.5f)
			{
				isSafe = false;
			}
			// The last visited controller is forced safe when none has been safe so far, and when
			// deaths are not allowed for this block, every platform is safe.
			if (!safePlaced && !isSafe && platformsPlaced == platformsController.Length)
			{
				isSafe = true;
			}
			if (!deathsAllowed)
			{
				isSafe = true;
			}
			// The direction alternates by block (1 for odd indices, -1 for even) and is multiplied
			// by the controller's scale sign. A result of -1 makes the last controller safe and
			// the first explosive, and 1 does the reverse. This runs after the rules above and
			// overrides them for those two controllers, which are taken from the original array
			// order, not the rotated one.
			if (useSafeDirectionSuperLogic)
			{
				int relativeDirection = direction * platformController.GetScaleSign();
				if (relativeDirection == -1)
				{
					if (platformController == platformsController[platformsController.Length - 1])
					{
						isSafe = true;
					}
					else if (platformController == platformsController[0])
					{
						isSafe = false;
					}
				}
				if (relativeDirection == 1)
				{
					if (platformController == platformsController[0])
					{
						isSafe = true;
					}
					else if (platformController == platformsController[platformsController.Length - 1])
					{
						isSafe = false;
					}
				}
			}
			platformController.spawnCoin = isSafe;
			platformController.platformPrefab = (isSafe ? prefab : platformExplosivePrefab);
			platformController.CreatePlatform();
			if (!isSafe && flipRelativeToScreenCenter && platformController.platform is PlatformExplosiveScript)
			{
				(platformController.platform as PlatformExplosiveScript).SetFlipRelativeToScreenCenter();
			}
			if (platformController.autoStart)
			{
				platformController.Init();
			}
			if (useSafeDirectionSuperLogic)
			{
				platformController.SetDirection(direction);
			}
			platformController.SetMovementTime(delay);
			if (isSafe)
			{
				safePlaced = true;
			}
			else
			{
				explosivesLeft--;
			}
		}
	}
}
