/*
 * Owns the single live stage: spawns it from stagePrefabs through PoolManager2, keeps it in
 * currentStage, and returns it to the pool when it is replaced or destroyed. Restart, continue and
 * quit calls forward to that stage, and restart and quit also toggle the background's visibility.
 * A static helper maps a block number to a difficulty level, applying debug overrides read from
 * the singleton found by tag.
 */
using UnityEngine;
using System;

public class StageController : MonoBehaviour 
{
    private static StageController _instance = null;

    public static StageController Instance
    {
        get
        {
            if (_instance == null)
            {
                // The first lookup also resets DebugBlock to -1, discarding any value set on the
                // component beforehand.
                _instance = GameObject.FindGameObjectWithTag("StageController").GetComponent<StageController>();
                _instance.DebugBlock = -1;
            }
            return _instance;
        }
    }

    public GameObject[] stagePrefabs;
    
    private Stage currentStage;
    public Stage CurrentStage
    {
        get
        {
            return currentStage;
        }
    }

    public Action<StageInfo> onChangeStage;

    public StageInfo SelectedStage
    {
        get
        {
            return new StageInfo();
        }
    }

    /// <summary>
    /// -1 means no debug block; SelectStage passes this value to the stage's SetBlock.
    /// </summary>
    private int debugBlock = -1;
    public int DebugBlock
    {
        get
        {
            return debugBlock;
        }
        set
        {
            debugBlock = value;
        }
    }
    
    /// <summary>
    /// A non-negative value overrides every result of GetDifficultyByBlockNumber.
    /// </summary>
    private int debugDifficulty = -1;
    public int DebugDifficulty
    {
        get
        {
            return debugDifficulty;
        }
        set
        {
            debugDifficulty = value;
        }
    }

    public int SelectedStageNum { get; set; }

    /// <summary>
    /// Always starts the stage at index 0.
    /// </summary>
    public void CreateStage()
    {
        SelectStage(0);
    }

    private void SelectStage(int stageNum)
    {
        // The previous stage returns to the pool before the new one is spawned, so only one is
        // active.
        if (currentStage != null)
        {
            PoolManager2.ReturnToPoolOrDestroy(currentStage.gameObject);
        }

        var stageObj = PoolManager2.Spawn(stagePrefabs[stageNum]);

        currentStage = stageObj.GetComponent<Stage>();
        // Init runs before SetBlock, and SelectedStageNum is updated last.
        currentStage.Init();
        currentStage.SetBlock(DebugBlock);
        SelectedStageNum = stageNum;
    }
    
    public void RestartStage()
    {
        // Respawns the same stage index, shows the background, and then lets the stage run its
        // restart handler.
        SelectStage(SelectedStageNum);
        
        BackgroundController.Instance.SetVisible(true);

        currentStage.OnRestartStageHandler();
    }

    public void RestartAfterContinue()
    {
        currentStage.RestartAfterContinue();
    }

    public void QuitStage()
    {
        if (currentStage != null)
        {
            currentStage.QuitStage();
        }
        
        // The background is hidden even when no stage exists.
        BackgroundController.Instance.SetVisible(false);
    }

    public void ContinueGame()
    {
        currentStage.ContinueGame();
    }
        
    public int MaxStageNum()
    {
        return 0;
    }

    public int MaxUnlockedStageNum()
    {
        return 1;
    }

    public void DestroyStage()
    {
        if (currentStage != null)
        {
            PoolManager2.ReturnToPoolOrDestroy(currentStage.gameObject);
            currentStage = null;
        }
	}

	public Vector3 GetPlayerStartPosition()
	{
		// Like ContinueGame and RestartAfterContinue, this has no null check and needs a current
		// stage.
		return currentStage.GetPlayerStartPosition();
	}

	public bool CanContinue()
	{
		if (currentStage != null)
		{
			return currentStage.CanContinue();
		}

		return false;
	}
		
	public int GetBlocksCompleted()
	{
		if (currentStage != null)
		{
			return currentStage.BlocksCompleted;
		}

		return 0;
	}
	
	public static int GetDifficultyByBlockNumber(int blockNumber)
	{
		// DebugDifficulty wins over DebugBlock; with a debug block, difficulty is blockNumber - 1,
		// so block 0 yields -1.
		if (Instance.DebugDifficulty >= 0)
		{
			return Instance.DebugDifficulty;
		}
		else if (Instance.DebugBlock >= 0)
		{
			return blockNumber - 1;
		}
		
		// Two blocks per level up to block 11 (1→0, 2–3→1, 4–5→2 … 10–11→5), then one level per
		// block, e.g. 12→6 and 15→9.
		if (blockNumber <= 1)
		{
			return 0;
		}
		else if (blockNumber <= 3)
		{
			return 1;
		}
		else if (blockNumber <= 5)
		{
			return 2;
		}
		else if (blockNumber <= 7)
		{
			return 3;
		}
		else if (blockNumber <= 9)
		{
			return 4;
		}
		else if (blockNumber <= 11)
		{
			return 5;
		}
		else
		{
			return 5 + (blockNumber - 11);
		}
	}
}
