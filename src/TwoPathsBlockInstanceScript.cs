/*
 * On Init, it shows exactly one of two coins, left or right, each with a 50% chance.
 */
using UnityEngine;

public class TwoPathsBlockInstanceScript : BlockInstanceScript {
	public GameObject coinLeft;
	public GameObject coinRight;

	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		if (Random.value < 0.5f)
		{
			coinLeft.SetActive(false);
			coinRight.SetActive(true);
		}
		else
		{
			coinLeft.SetActive(true);
			coinRight.SetActive(false);
		}
	}
}
