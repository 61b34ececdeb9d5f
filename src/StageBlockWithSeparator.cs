/*
 * Extends a stage block so that it ends with a separator platform spawned through the stage.
 * Landing on the separator moves the lava and flashes the camera, and the separator's completion
 * event completes the block.
 */
using UnityEngine;

public class StageBlockWithSeparator : StageBlock
{
    public GameObject separatorPlatform;
    public Transform container;

    public override void StartBlock(int blockNumber, Vector3 basePosition)
    {
        base.StartBlock(blockNumber, basePosition);
        // Defaults the container to this block's transform, so SpawnSeparator can convert local
        // offsets through it.
        if (container == null)
        {
            container = transform;
        }
    }

    protected virtual void SpawnSeparator(ref Vector3 positionOffset)
    {
        // Raises the offset by separatorYOffset, converts it to world space through the container,
        // and records the separator's position as the block's end.
        positionOffset += separatorYOffset * Vector3.up;
        ZoiTileScript separator = stage.SpawnSeparator(container.transform.TransformPoint(positionOffset));
        separator.EventOnPlayerJumpOn += HandlePlayerReachedLastTile;
        PartySeparatorScript partySeparator = separator.gameObject.GetComponent<PartySeparatorScript>();
        partySeparator.EventOnSeparatorCompleted += HandleSeparatorCompleted;
        endPosition = separator.gameObject.transform.position;
    }

    protected virtual void HandlePlayerReachedLastTile(ZoiTileScript tile)
    {
        if (lavaController != null)
        {
            lavaController.OnSeparatorReached(tile.transform.position, true);
        }
        CameraController.Instance.Flash(0.3f, 0.5f);
        // Unsubscribes after the first landing, so later jumps on the same separator do not
        // trigger the lava and flash again.
        tile.EventOnPlayerJumpOn -= HandlePlayerReachedLastTile;
    }

    private void HandleSeparatorCompleted(PartySeparatorScript obj)
    {
        OnCompleted(obj);
    }
}
