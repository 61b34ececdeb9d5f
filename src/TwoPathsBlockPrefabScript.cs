/*
 * Builds a vertical stack of count pooled blocks under basePosition, mirroring every other block.
 * Each block's script is initialized with its own index, and its platforms are registered through
 * InitPlatforms. The stack's height is stored so that GetEndPosition can report where the next
 * content should start.
 */
using UnityEngine;

public class TwoPathsBlockPrefabScript : BlockPrefabScript {
	public GameObject blockPrefab;

	public int count;
	public Transform basePosition;
	protected Vector3 endPositionOffset;

	public float distanceBetweenBlocks = 2f;

	public override void Init()
	{
		base.Init();
		
		Vector3 blockOffset = Vector3.zero;
		
		for(int i = 0; i < count; i++)
		{
			GameObject instance = PoolManager2.Spawn(blockPrefab);

			Vector3 scale = instance.transform.localScale;
			// Even indices keep their scale and odd indices are flipped on X, so the paths
			// alternate sides.
			scale.x *= (i % 2 == 0) ?  1 : -1;
			instance.transform.localScale = scale;

			// The false argument keeps the prefab's local values, so the localPosition set next is
			// relative to basePosition.
			instance.transform.SetParent(basePosition, false);
			instance.transform.localPosition = blockOffset;

			// For example, with a distance of 2 and count 3, blocks sit at 0, 2 and 4, and the
			// offset ends at 6.
			blockOffset += distanceBetweenBlocks * Vector3.up;
			
			BlockInstanceScript blockScript = instance.GetComponent<BlockInstanceScript>();
			// The loop index becomes each block's block number, which drives its difficulty and
			// spacing rules.
			blockScript.Init(i);
			
			InitPlatforms(blockScript);
		}
		
		endPositionOffset = blockOffset;
	}
	
	public override Vector3 GetEndPosition()
	{
		// Uses basePosition's current world position, so the result follows the stack if it moves
		// after Init.
		return this.basePosition.position + endPositionOffset;
	}
}
