/*
 * Builds a column of pooled block instances stacked upward from basePosition and records where the
 * column ends. Init resolves the final gap and makes the start container's x scale positive; then
 * CreateBlocks spawns, flips and configures each block. GetEndPosition returns basePosition plus
 * the accumulated offset.
 */
using UnityEngine;

public class LeftToRightBlockPrefabScript : BlockPrefabScript
{
	public GameObject blockPrefab;

	public GameObject[] blockPrefabs;

	public int count;

	public Transform basePosition;

	public float distanceBetweenBlocks = 1f;

	public float distanceToEndPosition;

	public bool flipBlocks = true;

	protected Vector3 endPositionOffset;

	public Transform startPlatformContainer;

	public float[] distancesBetweenBlocks;

	public override void Configure(float distanceBetweenBlocks)
	{
		this.distanceBetweenBlocks = distanceBetweenBlocks;
	}

	protected virtual GameObject GetBlockPrefab(int blockIndex)
	{
		if (blockPrefab != null)
		{
			return blockPrefab;
		}
		// Used only when no single blockPrefab is set; indices cycle, so index 5 with two prefabs
		// takes the second.
		return blockPrefabs[blockIndex % blockPrefabs.Length];
	}

	protected virtual float GetBlockDistance(int blockIndex)
	{
		if (distancesBetweenBlocks == null || distancesBetweenBlocks.Length <= 0)
		{
			return distanceBetweenBlocks;
		}
		return distancesBetweenBlocks[blockIndex % distancesBetweenBlocks.Length];
	}

	protected virtual void CreateBlocks(float xScale, float startDelay, ref Vector3 scale, ref Vector3 positionOffset)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject block = PoolManager2.Spawn(GetBlockPrefab(i));
			block.transform.SetParent(basePosition, worldPositionStays: false);
			block.transform.localPosition = positionOffset;
			if (flipBlocks)
			{
				scale = block.transform.localScale;
				// Even indices are mirrored on x, so the blocks alternate their facing; a zero
				// xScale leaves the size unscaled.
				scale.x *= ((i % 2 == 0) ? (-1) : 1);
				if (xScale != 0f)
				{
					scale.x *= xScale;
				}
				block.transform.localScale = scale;
			}
			// The last step uses distanceToEndPosition: with count 3, gaps of 1 and
			// distanceToEndPosition left at 0 (so it becomes 1), blocks sit at 0, 1 and 2 and the
			// end offset is 3.
			if (i == count - 1)
			{
				positionOffset += distanceToEndPosition * Vector3.up;
			}
			else
			{
				positionOffset += GetBlockDistance(i) * Vector3.up;
			}
			BlockInstanceScript blockScript = block.GetComponent<BlockInstanceScript>();
			if (startDelay > 0f)
			{
				blockScript.platformController.startDelay = startDelay;
			}
			// Index and key are set before Init because the instance's Init reads them to look up
			// its balance data.
			blockScript.index = i;
			blockScript.configurationKey = configurationKey;
			blockScript.Init(blockNumber);
			InitPlatforms(blockScript);
		}
	}

	public override void Init()
	{
		base.Init();
		if (distanceToEndPosition == 0f)
		{
			distanceToEndPosition = GetBlockDistance(0);
		}
		Vector3 scale = Vector3.one;
		if (startPlatformContainer != null)
		{
			scale = startPlatformContainer.transform.localScale;
			// Forces the start container's x scale positive so it is never left mirrored.
			scale.x = Mathf.Abs(scale.x);
			startPlatformContainer.transform.localScale = scale;
		}
		Vector3 positionOffset = Vector3.zero;
		CreateBlocks(1f, 0f, ref scale, ref positionOffset);
		endPositionOffset = positionOffset;
	}

	public override Vector3 GetEndPosition()
	{
		return basePosition.position + endPositionOffset;
	}

	public void SetDifficulty(int level)
	{
	}
}
