/*
 * A block built from one pooled prefab. StartBlock spawns the prefab under the container, may
 * mirror it, and configures its BlockPrefabScript with this block's configuration key and number.
 * It then places a separator after the prefab. The running offset is passed by ref, so the
 * separator lands where the prefab ends.
 */
using System;
using UnityEngine;

public class StageBlockPrefab : StageBlockWithSeparator {

    public GameObject blockPrefab;
    public float distanceBetweenBlocks = 1.1f;
    public bool randomBlockFlip = true;

    public override void StartBlock(int blockNumber, Vector3 basePosition)
    {
        base.StartBlock(blockNumber, basePosition);

        Vector3 positionOffset = Vector3.zero;
        SpawnBlockPrefab(ref positionOffset);
        SpawnSeparator(ref positionOffset);
    }

    void HandlePlayerJumpOnPlatform(ZoiTileScript tile)
    {
        if (lavaController != null)
        {
            lavaController.OnPlatformJumpedOn(tile.transform.position);
        }
    }

    protected void SpawnBlockPrefab(ref Vector3 positionOffset)
    {
        var instance = PoolManager2.Spawn(blockPrefab);
        // Half the time the prefab is mirrored horizontally by negating its x scale.
        if (randomBlockFlip && UnityEngine.Random.value < 0.5f)
        {
            instance.transform.localScale = new Vector3(-1 * instance.transform.localScale.x, instance.transform.localScale.y, instance.transform.localScale.z);
        }

        instance.transform.SetParent(container);
       
        positionOffset = positionOffset + (maxYOffset) * Vector3.up;
        instance.transform.localPosition = positionOffset;
        

        var blockScript = instance.GetComponent<BlockPrefabScript>();

        ConfigureInstance(blockScript);
		blockScript.configurationKey = configurationKey;

        blockScript.blockNumber = blockNumber;
        if(blockScript.speedBlockConfigurator != null)
        {
            blockScript.speedBlockConfigurator.configurationKey = configurationKey;
            blockScript.speedBlockConfigurator.Init(blockNumber);
		}
		blockScript.Init();
        
        blockScript.EventOnPlayerJumpOnPlatform += HandlePlayerJumpOnPlatform;

        var endPos = blockScript.GetEndPosition();

        // The offset advances by the prefab's height, from its world y to its end position's y;
        // for example, placed at y 3 with its end at y 11, it adds 8.
        positionOffset = positionOffset +  ((endPos.y - instance.transform.position.y) * Vector3.up);
    }


    public virtual void ConfigureInstance(BlockPrefabScript blockScript)
    {
        blockScript.Configure(distanceBetweenBlocks);
    }
}
