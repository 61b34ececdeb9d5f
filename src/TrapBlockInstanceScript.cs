/*
 * Sets up a block of traps that arm when the player jumps onto the block's platform. Init
 * subscribes to the platform's jump event and uses the game balance data for the block's
 * difficulty to decide whether the traps are active and what timing multiplier they use. The first
 * jump activates every active trap and then unsubscribes, so traps fire once per Init.
 */
using UnityEngine;

public class TrapBlockInstanceScript : BlockInstanceScript
{
	public TrapController[] traps;
	
	private float closeTimeMultiplier = 0.85f;
	private float minCloseTimeMultiplier = 0.4f;

	private void OnPlayerJumpOn(PlatformController obj)
	{
		for(int i = 0; i < traps.Length; i++)
		{
			TrapController tr = traps[i];
			
			// Traps disabled by Init are skipped.
			if(tr.gameObject.activeSelf)
				tr.Activate();
		}
		
		// Unsubscribing here makes the trigger one-shot. A later Init subscribes again.
		platformController.EventOnPlayerJumpOn -= OnPlayerJumpOn;
	}
	
	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		
		// Each Init adds a subscription, so Init must be balanced by a jump, or the handler could
		// run more than once per jump.
		platformController.EventOnPlayerJumpOn += OnPlayerJumpOn;
		
		int difficulty = StageController.GetDifficultyByBlockNumber(blockNumber);
		
		GameBalanceConfiguration conf = Global.Instance.gameBalance.GetConfiguration(configurationKey);
		
		int mod = conf.GetBlocksWithoutDeath(difficulty, 0);
		
		bool enable = true;
		
		if(mod > 1)
		{
			// Same spacing rule as other blocks. For example, with mod 2, traps are active only on
			// even-indexed blocks, and a mod of 1 or less keeps them on everywhere.
			enable = (index % mod) == 0;
		}

		float mult = conf.GetMovementTimeMultiplier(difficulty, 1f);

		for(int i = 0; i < traps.Length; i++)
		{
			TrapController tr = traps[i];
			
			tr.gameObject.SetActive(enable);
			// The multiplier is written even to disabled traps, so it is already in place if they
			// are enabled later.
			tr.timeMultiplier = mult;
		}
	}
}
