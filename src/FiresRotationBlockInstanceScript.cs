/*
 * Places a configurable number of hazards evenly around a rotating centre and sets the rotation
 * speed from balance data; hazard objects beyond the count are hidden.
 */
using UnityEngine;

public class FiresRotationBlockInstanceScript : BlockInstanceScript
{
	public RotationScript rotationScript;

	public GameObject[] fires;

	public float radius = 1.25f;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		int difficultyByBlockNumber = StageController.GetDifficultyByBlockNumber(blockNumber);
		GameBalanceConfiguration configuration = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		rotationScript.speedMultiplier = configuration.GetSpeedMultiplier(difficultyByBlockNumber, 1f);
		int fireCount = configuration.GetDeathCount(difficultyByBlockNumber, 1);
		int firesLeft = fireCount;
		for (int i = 0; i < fires.Length; i++)
		{
			GameObject fire = fires[i];
			bool active = firesLeft > 0;
			fire.gameObject.SetActive(active);
			if (active)
			{
				fire.transform.localPosition = new Vector3(radius, 0f, fire.transform.localPosition.z);
				// Active hazards start at the radius on x and turn by equal shares: a count of 3
				// gives 0, 120 and 240 degrees, and a count of 0 activates none.
				fire.transform.RotateAround(rotationScript.transform.position, rotationScript.axis, 360f / fireCount * i);
			}
			firesLeft--;
		}
	}
}
