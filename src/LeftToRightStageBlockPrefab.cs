/*
 * Configures a block made of repeated child blocks. It reports the block's total height from the
 * child count, optionally adjusted by difficulty, and passes the prefabs, count, flip setting and
 * spacings to the block script it configures.
 */
using UnityEngine;

public class LeftToRightStageBlockPrefab : StageBlockPrefab
{
    public GameObject childBlockPrefab;
    public GameObject[] childBlockPrefabs;
    public float[] distancesBetweenBlocks;
    public int childBlockCount = 15;
    public bool flipBlocks = true;
    public float startBlocksSize = 0f;

    public override float GetStageBlockSize(int blockNum)
    {
        int amount = childBlockCount;
        if (configurationProvider) {
            amount = configurationProvider.GetBlockCount(StageController.GetDifficultyByBlockNumber(blockNum), childBlockCount);
        }
        // Height is count × distanceBetweenBlocks plus 1.1, separatorYOffset and startBlocksSize.
        // For example, 15 × 2 + 1.1 + 0 + 0 = 31.1.
        return amount * distanceBetweenBlocks + 1.1f + separatorYOffset + startBlocksSize;
    }

    public override void ConfigureInstance(BlockPrefabScript blockScript)
    {
        base.ConfigureInstance(blockScript);
        // blockScript must be a LeftToRightBlockPrefabScript, or vBlockScript is null and the
        // assignments below throw.
        LeftToRightBlockPrefabScript vBlockScript = blockScript as LeftToRightBlockPrefabScript;

        if (configurationProvider)
        {
            // Overwrites the serialized count, so later lookups use this result as their fallback.
            childBlockCount = configurationProvider.GetBlockCount(StageController.GetDifficultyByBlockNumber(blockNumber), childBlockCount);
        }
        vBlockScript.blockPrefab = childBlockPrefab;
        vBlockScript.blockPrefabs = childBlockPrefabs;
        vBlockScript.count = childBlockCount;
        vBlockScript.flipBlocks = flipBlocks;
        vBlockScript.distancesBetweenBlocks = distancesBetweenBlocks;
    }
}
