/*
 * Builds a block of platform tiles by running its spawner modes in order. StartBlock adds a child
 * BasePosition transform at the start point and starts mode 0. Each mode is reset, given the
 * difficulty of the block number, and lays all of its tiles at once, each with a growing spawn
 * delay and a random upward step. After the last mode a separator tile ends the block and its
 * position becomes the end position. Tile events drive the lava, and the separator's completion
 * completes the block.
 */
using System;
using UnityEngine;

public class StageBlockPlatformSpawnerNew : StageBlock
{
    Vector3 positionOffset;
    Transform basePosition;
    protected int selectedModeIndex;
    protected ZoiTileSpawnerImplementation selectedMode;
    public ZoiTileSpawnerImplementation[] modes;
    

    int remainingTiles;
    bool spawnSeparator;
    public GameObject separatorTile;

    public override float GetStageBlockSize(int blockNum)
    {
        // After the last mode, selectedModeIndex is -1, so mode 0 is used. The size is (count + 1)
        // * minYOffset; for example, 8 tiles with minYOffset 1.5 give 13.5.
        var count = modes[selectedModeIndex >=0? selectedModeIndex : 0].tilesPerImplementation;
        if (configurationProvider != null)
        {
            var difficulty = StageController.GetDifficultyByBlockNumber(blockNum);
            count = configurationProvider.GetBlockCount(difficulty, count);
        }

        return (count+1) * minYOffset;
    }

    public override void StartBlock(int blockNumber, Vector3 position)
    {
        base.StartBlock(blockNumber, position);

        // Tile offsets are turned into world points through this child, so the tiles follow the
        // block's transform.
        basePosition = new GameObject("BasePosition").transform;
        basePosition.transform.SetParent(transform);
        basePosition.transform.position = position;

        StartMode(0);
    }

    public override Vector3 GetEndPosition()
    {
        return base.GetEndPosition();
    }

    protected void StartMode(int index)
    {
        selectedModeIndex = index;
        selectedMode = modes[selectedModeIndex];
        selectedMode.Reset();
        var difficulty = StageController.GetDifficultyByBlockNumber(blockNumber);
        selectedMode.SetDifficulty(difficulty);

        remainingTiles = selectedMode.tilesPerImplementation;
        CreateMode();
    }

    void CreateMode()
    {
        var complete = false;
        // Delays accumulate: if GetDelayToSpawn returns 0.2 each time, tiles start at 0.2, 0.4,
        // 0.6 and so on.
        var time = selectedMode.GetDelayToSpawn();
        // The loop ends when SpawnTile returns true, either after a nested StartMode has laid the
        // later modes or after the last mode.
        while (!complete)
        {
            float movementTime;
            complete = SpawnTile(time, out movementTime);
            time += selectedMode.GetDelayToSpawn();
        }
    }

    public virtual int GetNextMode()
    {
        if (selectedModeIndex + 1 >= modes.Length)
        {
            return -1;
        }

        return selectedModeIndex + 1;
    }


    void HandlePlayerReachedLastTile(ZoiTileScript tile)
    {
        if(lavaController != null)
        {
            lavaController.OnSeparatorReached(tile.transform.position, true);
        }
        CameraController.Instance.Flash(0.3f, 0.5f);
        // Unsubscribing makes the lava notice and camera flash happen once per separator.
        tile.EventOnPlayerJumpOn -= HandlePlayerReachedLastTile;
	}

    void HandleSeparatorCompleted(PartySeparatorScript obj)
    {
        OnCompleted(obj);
    }

    protected virtual void SpawnSeparator(bool isLast)
    {
        // The separator sits maxYOffset plus separatorYOffset above the last tile's offset.
        positionOffset = positionOffset + maxYOffset * Vector3.up;
        positionOffset = positionOffset + separatorYOffset * Vector3.up;

		var tile = stage.SpawnSeparator(basePosition.transform.TransformPoint(positionOffset));


		tile.EventOnPlayerJumpOn += HandlePlayerReachedLastTile;

		var separator = tile.gameObject.GetComponent<PartySeparatorScript>();
        separator.EventOnSeparatorCompleted += HandleSeparatorCompleted;

        endPosition = tile.gameObject.transform.position;
    }

    void HandleOnPlayerJumpOnPlatform(ZoiTileScript obj)
    {
        if(lavaController != null)
        {
            lavaController.OnPlatformJumpedOn(obj.transform.position);
        }
    }

    bool SpawnTile(float delayToStart, out float movementTime)
    {
        var complete = false;
		// A random step between minYOffset and maxYOffset; the mode's SpawnTile may move the
		// offset further through ref.
		positionOffset += (UnityEngine.Random.Range (minYOffset, maxYOffset) * Vector3.up);

        ZoiTileScript spawned;
        movementTime = selectedMode.SpawnTile(basePosition, delayToStart, ref positionOffset, out spawned);
        if (spawned != null)
        {
            spawned.EventOnPlayerJumpOn += HandleOnPlayerJumpOnPlatform;
        }

        remainingTiles--;
        if (remainingTiles <= 0)
        {
            selectedModeIndex = GetNextMode();
            if (selectedModeIndex >= 0)
            {
                // The next mode lays its tiles, and the separator after the last one, in this nested
                // call.
                StartMode(selectedModeIndex);
                return true;
            }
            else
            {
                complete = true;
            }

            // Only the last mode gets here: one separator, when a separator tile is set, ends the
            // block.
            spawnSeparator = separatorTile != null;
            if (spawnSeparator)
            {
                SpawnSeparator(complete);
                spawnSeparator = false;
            }
        }
        return complete;
    }
}
