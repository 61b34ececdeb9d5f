/*
 * Base for one segment of a stage. It holds the difficulty range and group that the block
 * controller filters on, the lava speed settings, and vertical spacing values used by subclasses.
 * Init can replace the difficulty range from a game-balance entry. StartBlock places the block and
 * derives the lava speed multiplier from its block number's difficulty, and OnCompleted raises
 * EventCompleted for the controller.
 */
using System;
using UnityEngine;

public class StageBlock : MonoBehaviour
{
    public int group;
    public int minDifficulty;
    public int maxDifficulty;
    public Action<StageBlock, PartySeparatorScript> EventCompleted;

    protected Vector3 endPosition;

    [NonSerialized]
    public LavaController lavaController;
    protected int blockNumber;

    public float lavaSpeed = -1;
    [NonSerialized]
    public float lavaSpeedMultiplier = 1;

    public float separatorYOffset;

    public float minYOffset = 1;
    public float maxYOffset = 1;

    public float jumpMultiplier = 1;

    public string blockName;
    public string configurationKey;
    protected GameBalanceConfiguration configurationProvider;
    [NonSerialized]
    public Stage stage;

    public virtual float GetStageBlockSize(int blockNum)
    {
        return 0;
    }

    public void Init()
    {
        // The null check makes the lookup run once even when Init is called again; an empty key
        // keeps the serialized difficulty range.
        if (!string.IsNullOrEmpty(configurationKey) && configurationProvider == null)
        {
            configurationProvider = Global.Instance.gameBalance.GetConfiguration(configurationKey);
            minDifficulty = configurationProvider.minDifficulty;
            maxDifficulty = configurationProvider.maxDifficulty;
        }
    }

    public virtual Vector3 GetEndPosition()
    {
        return endPosition;
    }

    public virtual void Configure(int blockNumber)
    {
        this.blockNumber = blockNumber;
    }

    public virtual void StartBlock(int blockNumber, Vector3 basePosition)
    {
        this.blockNumber = blockNumber;

        transform.position = basePosition;

        // Unity object truthiness: this is false when no balance entry was loaded, and the
        // multiplier then keeps its previous value.
        if (configurationProvider)
        {
            var difficulty = StageController.GetDifficultyByBlockNumber(blockNumber);
            lavaSpeedMultiplier = configurationProvider.GetLavaSpeedMultiplier(difficulty, 1);
        }
    }

    protected virtual void OnCompleted(PartySeparatorScript separator)
    {
        if(EventCompleted != null)
        {
            EventCompleted(this, separator);
        }
    }
}
