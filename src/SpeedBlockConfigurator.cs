/*
 * Applies a speed multiplier from the game balance data to a set of platforms. The multiplier is
 * looked up by the block's difficulty and configurationKey. Each platform gets the value and then
 * recomputes its movement settings.
 */
using UnityEngine;

public class SpeedBlockConfigurator : MonoBehaviour 
{
    public string configurationKey;

    public PlatformController[] platforms;
    
    public virtual void Init(int blockNumber)
    {
        // Difficulty is derived from the block number, so the same block number always selects the
        // same balance row.
        int difficulty = StageController.GetDifficultyByBlockNumber(blockNumber);
        
        GameBalanceConfiguration conf = Global.Instance.gameBalance.GetConfiguration(configurationKey);

        float speedMultiplier = conf.GetSpeedMultiplier(difficulty, 1);

        for (int i = 0; i < platforms.Length; i++)
        {
            PlatformController platform = platforms[i];
            // The multiplier is assigned before UpdateMovementSettings runs, so the recompute sees
            // the new value.
            platform.speedMultiplier = speedMultiplier;
            platform.UpdateMovementSettings();
        }
    }

}
