/*
 * Runs a stage as a chain of blocks. It picks a block prefab, instantiates it under
 * instancesContainer, and wires it to the stage and lava controller. When a block reports
 * completion, it starts the next one at that block's end position, until maxBlocks blocks have run
 * or without end when maxBlocks is 0. Picks are made one step ahead, so GetNextBlock can preview
 * the following block. Selection filters blocks by the difficulty of the block number and skips
 * the previous pick's group, then goes either sequentially or randomly while avoiding recent
 * picks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageBlocksController : MonoBehaviour
{
    public StageBlock[] blocks;
    int currentBlock;
    Vector3 currentBlockPosition;
    
    public Transform basePosition;
	public Transform instancesContainer;
    public bool randomize;
    public LavaController lavaController;
    public Action<StageBlocksController, StageBlock> EventOnBlockStart;
    public Action<StageBlocksController, Vector3> EventOnCompleted;
	public Action<StageBlocksController, StageBlock, PartySeparatorScript> EventOnBlockCompleted;
    public int maxBlocks = 0;
    int blockCount;


    int currentBlockNumber;
    StageBlock currentBlockInstance;
    bool init;
    [NonSerialized]
    public Stage stage;
    List<int> blocksPlayed = new List<int>();
    bool isFirstBlock = true;

    public bool autoStart = true;

    public int CurrentBlockNumber
    {
        get
        {
            return currentBlockNumber;
        }
    }

    public string CurrentBlockName
    {
        get
        {
            if(currentBlockInstance == null)
            {
                return null;
            }
            return currentBlockInstance.blockName;
        }
    }

    void Start()
    {
        if (lavaController != null)
        {
            lavaController.OnStartBlock(basePosition.transform.position, true, 0);
        }

        if (autoStart)
        {
            // With autoStart off, a caller must call StartBlocks itself.
            StartBlocks(currentBlockNumber, basePosition.transform.position, true);
        }
    }

    public void Init()
    {
        for (int i = 0; i < blocks.Length; i++)
        {
            var block = blocks[i];
            block.Init();
        }

        init = true;
    }

    int prevGroup = -1;

    /// <summary>
    /// Resets the no-repeat history, group filter and look-ahead pick so a new run starts fresh.
    /// </summary>
    public void StartBlocks(int baseBlockNumber, Vector3 position, bool isFirst)
    {
        if (!init) Init();

        currentBlockNumber = baseBlockNumber;
        blocksPlayed.Clear();
        // With randomize off the first pick is index 0.
        currentBlock = -1;
        prevGroup = -1;
        nextBlock = -1;
        currentBlock = CalculateNextBlock();
        currentBlockPosition = position;
        blockCount = 0;
        isFirstBlock = isFirst;
        StartBlock(blocks[currentBlock], currentBlockPosition);
    }

    void StartBlock(StageBlock blockPrefab, Vector3 position)
    {
        // Counts the blocks started in this run; HandleBlockCompleted compares this count with
        // maxBlocks.
        blockCount++;
        var blockInstance = GameObject.Instantiate(blockPrefab);
        blockInstance.transform.SetParent(instancesContainer, false);
        blockInstance.transform.localPosition = Vector3.zero;
        blockInstance.stage = stage;


        blockInstance.lavaController = lavaController;

        blockInstance.EventCompleted += HandleBlockCompleted;
        blockInstance.Init();
        blockInstance.StartBlock(currentBlockNumber, position);

        if (lavaController != null)
        {
            // The lava gets the block's base speed times the multiplier its StartBlock computed;
            // isFirstBlock is true only for the first block after StartBlocks or Restart.
            lavaController.OnStartBlock(blockInstance.transform.position, isFirstBlock, blockInstance.lavaSpeed * blockInstance.lavaSpeedMultiplier);
        }

        isFirstBlock = false;

        currentBlockInstance = blockInstance;
        if (EventOnBlockStart != null)
        {
            EventOnBlockStart(this, blockInstance);
        }

        if (HudUIController.Instance != null)
        {
            HudUIController.Instance.stageText.text = currentBlockInstance.blockName + " - diff " + StageController.GetDifficultyByBlockNumber(currentBlockNumber);
        }
    }

    void HandleBlockCompleted(StageBlock block, PartySeparatorScript newSeparator)
    {
        CameraController.Instance.Flash(0.3f, 2f);

        // Unsubscribing ensures each block instance advances the chain only once.
        block.EventCompleted -= HandleBlockCompleted;

        if (EventOnBlockCompleted != null)
        {
            EventOnBlockCompleted(this, block, newSeparator);
        }


        currentBlockPosition = block.GetEndPosition();

        currentBlockNumber++;
        // For example, with maxBlocks 3 the third completion finds blockCount 3 and raises
        // EventOnCompleted instead of starting a fourth block.
        if (maxBlocks > 0 && blockCount >= maxBlocks)
        {
            if (EventOnCompleted != null)
                EventOnCompleted(this, block.GetEndPosition());

            return;
        }

        currentBlock = CalculateNextBlock();

        StartBlock(blocks[currentBlock], currentBlockPosition);
    }

    public StageBlock CurrentBlock
    {
        get
        {
            return currentBlockInstance;
        }
    }

    int nextBlock = -1;
    public StageBlock GetNextBlock()
    {
        if(nextBlock < 0)
        {
            return null;
        }
		return blocks[nextBlock];
    }

    int CalculateNextBlock()
    {
        int nextBlock = 0;
        // A pending look-ahead pick is used as it is, so the block shown by GetNextBlock is the
        // one that starts.
        if (this.nextBlock >= 0)
        {
            nextBlock = this.nextBlock;
        }
        else
        {
            nextBlock = CalculateNextBlock(currentBlockNumber);
		}

        // The preview follows the block just picked.
        currentBlock = nextBlock;
        // The look-ahead pick uses the following block number and already updates prevGroup and
        // the play history.
        this.nextBlock = CalculateNextBlock(currentBlockNumber + 1);
		   
        return nextBlock;
    }

    [NonSerialized]
    public int fixedSelectedBlock = -1;
    List<int> availableBlocks = new List<int>();

    int CalculateNextBlock(int blockNumber)
    {
        // A fixed selection bypasses filtering, history and group tracking.
        if (fixedSelectedBlock >= 0)
        {
            return fixedSelectedBlock;
        }

        availableBlocks.Clear();
        var diff = StageController.GetDifficultyByBlockNumber(blockNumber);
       
        for (int i = 0; i < blocks.Length; i++)
        {
            var candidate = blocks[i];
            // A bound of 0 means that side is open; for example, minDifficulty 2 with
            // maxDifficulty 0 admits difficulty 2 and up.
            if (candidate.minDifficulty != 0 && candidate.minDifficulty > diff)
            {
                continue;
            }
            if (candidate.maxDifficulty != 0 && candidate.maxDifficulty < diff)
            {
                continue;
            }
            // The group rule is active only when prevGroup is positive, so a pick from group 0 or
            // below excludes nothing next time.
            if (prevGroup > 0 && candidate.group == prevGroup)
            {
                continue;
            }
            availableBlocks.Add(i);
        }

        int added = 0;
        if (randomize)
        {
            // When no block passes the filters Range(0,0) returns 0 and the fallback below takes
            // block 0.
            added = UnityEngine.Random.Range(0, availableBlocks.Count);

            // The guard keeps the loop finite, because the history holds fewer entries than there
            // are candidates, so some candidate is unplayed. With maxBlocks 0 the guard is never
            // met and repeats are allowed.
            if (blocksPlayed.Count < maxBlocks && blocksPlayed.Count < availableBlocks.Count)
            {
                while(blocksPlayed.Contains(availableBlocks[added]))
                {
                    added = (added + 1) % availableBlocks.Count;
				}
            }


        }
        else
        {
            // This steps one past currentBlock, a blocks index used here as a candidate position;
            // with 4 candidates and currentBlock 3, (3 + 1) % 4 picks candidate 0.
            added = availableBlocks.Count > 0 ? (currentBlock + 1) % availableBlocks.Count : 0;
        }

        if (availableBlocks.Count > added)
        {
            // Converts the candidate position into an index into blocks.
            added = availableBlocks[added];
        }
        else
        {
            added = 0;
        }

        blocksPlayed.Add(added);
        // When the history reaches maxBlocks or the candidate count, it is cut back to the latest
        // pick. For example, with maxBlocks 3 and 5 candidates, after 3 picks only the third
        // remains, which blocks an immediate repeat.
        if (blocksPlayed.Count >= maxBlocks || blocksPlayed.Count >= availableBlocks.Count)
        {
            blocksPlayed.Clear();
            blocksPlayed.Add(added);
        }

        prevGroup = blocks[added].group;
        return added;
    }

    public void Restart()
    {
        // Rebuilds the current block at its start position, and the lava treats it as a first
        // block again.
        DestroyCurrentBlock();

        isFirstBlock = true;
        // The same block again, so it does not count towards maxBlocks once more.
        blockCount--;
        StartBlock(blocks[currentBlock], currentBlockPosition);
    }

    public void DestroyCurrentBlock()
    {
        if (currentBlockInstance != null)
        {
            GameObject.Destroy(currentBlockInstance.gameObject);
            currentBlockInstance = null;
        }
    }

    public Vector3 GetStartPosition()
    {
        return currentBlockPosition;
    }

    public virtual bool SkipCurrent()
    {
        bool isClosed = false;
        var current = currentBlockInstance;
        // Nothing is destroyed or started here; the call advances the position and block number
        // and reports whether the run has reached maxBlocks, resetting the count when it has.
        if (maxBlocks > 0 && blockCount >= maxBlocks)
        {
            isClosed = true;
            blockCount = 0;
        }

        currentBlockPosition = current.GetEndPosition();

        currentBlockNumber++;

        return isClosed;
    }

    public virtual void Resume(Vector2 position)
    {
        // Takes the next pick and starts it at the given x and y, using basePosition's z.
        currentBlock = CalculateNextBlock();

        Vector3 blockPosition = new Vector3(position.x, position.y, basePosition.transform.position.z);

        StartBlock(blocks[currentBlock], blockPosition);
        currentBlockPosition = blockPosition;
    }
}
