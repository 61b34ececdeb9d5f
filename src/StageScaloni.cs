/*
 * Runs a sequence of stage blocks through a StageBlocksController: it starts the blocks, reacts to
 * each block starting and completing, and spawns the separators between them. The block and
 * separator kept from one completion are destroyed at the next one, so what the player just
 * reached stays in place. Each block start pushes the block's jump multiplier to the player and
 * places jump-multiplied effects. An optional skin-specific custom logic object is kept per block
 * number. Continuing after death clears the current block and the latest separator, and moves the
 * lava back.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class StageScaloni : Stage
{
    public StageBlocksController stageScaloniController;
    public LavaController lavaController; 
    /// <summary>
    /// Counts both completed and skipped blocks; the block in progress is number blocksCompleted +
    /// 1.
    /// </summary>
    private int blocksCompleted = 0;
    /// <summary>
    /// Stays -1 unless SetBlock was called; it is handed to the blocks controller only in
    /// StartStage.
    /// </summary>
    private int fixedSelectedBlock = -1;

    public bool autostart = true;

    /// <summary>
    /// Block from the last completion; it is destroyed when the next block completes or is skipped.
    /// </summary>
    private StageBlock prevBlockCompleted;
    public GameObject separatorPlatform;
    public GameObject separatorsContainer;
    /// <summary>
    /// Most recent separator returned by SpawnSeparator; completion, restart and skip read it.
    /// </summary>
    private GameObject lastSeparator;
    /// <summary>
    /// Separator that was latest at the previous completion; it is destroyed at the next completion
    /// and is the lava's reset point on continue.
    /// </summary>
    private GameObject prevSeparator; 
    /// <summary>
    /// Separator passed with the last completion event; it receives the jump-multiplied flag and
    /// anchors the effects for the next block.
    /// </summary>
    private PartySeparatorScript newSeparator;

    private GameObject jumpParticlesInstance;
    private GameObject jumpArrowsInstance;
    private float jumpMultiplier = 1f;

    /// <summary>
    /// Live custom logic objects keyed by BlockNumber; GetOldestBlockCustomLogicOrEqualTo decides
    /// how many stay alive.
    /// </summary>
    private List<StageBlockCustomLogic> activeBlockCustomLogics = new List<StageBlockCustomLogic>();
    private StageBlockCustomLogic prevStageBlockCustomLogic;
    private StageBlockCustomLogic currentStageBlockCustomLogic;
    private StageBlockCustomLogic nextStageBlockCustomLogic;
    private GameObject customStageBlockLogicPrefab = null; 
    /// <summary>
    /// True when the skin wants custom logic created as a block starts; otherwise it is created
    /// ahead of time, when the separator leading to that block spawns.
    /// </summary>
    private bool createCustomLogicOnStart;

    private bool stageStarted;

    private void Start()
    {
        if (autostart)
        {
            StartStage();
        }
    }

    private void OnEnable()
    {
        // Skipped when no GameStateManager exists yet; OnDisable applies the same check before
        // removing the handler.
        if (GameStateManager.Instance == null)
        {
            return;
        }
        GameStateManager.Instance.EventPlayerDeath += OnPlayerDeath;
    }

    private void OnDisable()
    {
        if (GameStateManager.Instance == null)
        {
            return;
        }
        GameStateManager.Instance.EventPlayerDeath -= OnPlayerDeath;
    }

    private void OnPlayerDeath()
    {
        GameStateInfo gameInfo = GameStateManager.Instance.GetGameInfo();
        AnalyticsManager.LevelFail(stageScaloniController.CurrentBlockName, stageScaloniController.CurrentBlockNumber, gameInfo.Score);
    }

    public override void StartStage()
    {
        // Numbering restarts at block 1 every time the stage starts.
        blocksCompleted = 0;
        SkinConfigurationData skinConfiguration = SkinsManager.Instance.ConfigurationManager.GetSkinConfiguration();
        customStageBlockLogicPrefab = skinConfiguration.GetStageBlockCustomLogicPrefabBySkin();
        if (customStageBlockLogicPrefab != null)
        {
            // The start-or-end choice only matters when the skin supplies a custom logic prefab.
            createCustomLogicOnStart = skinConfiguration.IsCustomLogicOnBlockStart();
        } else
        {
            createCustomLogicOnStart = false;
        }

        stageScaloniController.stage = this;
        stageScaloniController.EventOnBlockStart += OnBlockStart;
        stageScaloniController.EventOnBlockCompleted += OnBlockCompleted;
        // SetBlock must have been called before this point for a fixed block to take effect.
        stageScaloniController.fixedSelectedBlock = fixedSelectedBlock;
        // The first block is number 1 (blocksCompleted + 1) and starts at the controller's base
        // position.
        stageScaloniController.StartBlocks(blocksCompleted + 1, stageScaloniController.basePosition.position, true);
    }

    private void OnBlockStart(StageBlocksController lastBlocks, StageBlock blockStarted)
    {
        AnalyticsManager.LevelStart(stageScaloniController.CurrentBlockName, stageScaloniController.CurrentBlockNumber);
        // Stored before touching the player, so OnPlayerSpawned can still apply it to a player
        // that does not exist yet.
        jumpMultiplier = blockStarted.jumpMultiplier;
        PlayerInstanceController player = PlayerController.Instance.GetPlayerInstance();
        if (player != null)
        {
            UpdatePlayerSettings(player);
        }
        // Effects only appear for a multiplier above 1. Each earlier instance is released before
        // its replacement is spawned, so at most one of each is live.
        if (jumpMultiplier > 1f)
        {
            if (Global.Instance.jumpMultipliedParticlesPrefab != null)
            {
                if (jumpParticlesInstance != null)
                {
                    PoolManager2.ReturnToPoolOrDestroy(jumpParticlesInstance);
                }
                jumpParticlesInstance = SpawnJumpMultipliedParticles(Global.Instance.jumpMultipliedParticlesPrefab, blockStarted);
            }
            if (Global.Instance.jumpMultipliedArrowsPrefab != null)
            {
                if (jumpArrowsInstance != null)
                {
                    PoolManager2.ReturnToPoolOrDestroy(jumpArrowsInstance);
                }
                jumpArrowsInstance = SpawnJumpMultipliedParticles(Global.Instance.jumpMultipliedArrowsPrefab, blockStarted);
            }
        }
        // The separator handed over by the last completion shows whether the block now starting
        // has a multiplied jump.
        if (newSeparator != null)
        {
            newSeparator.SetJumpMultipliedEnabled(jumpMultiplier > 1f);
        }

        // Block-start path: the number is the block now starting, for example 1 right after
        // StartStage.
        CreateCustomStageLogic(blocksCompleted + 1, blockStarted.transform.position, blockStarted, true);
    }

    private void OnBlockCompleted(StageBlocksController lastBlocks, StageBlock blockCompleted, PartySeparatorScript newSeparator)
    {
        AnalyticsManager.LevelComplete(stageScaloniController.CurrentBlockName, stageScaloniController.CurrentBlockNumber);
        blocksCompleted++;
        // Destroys the block and separator kept from the previous completion, then keeps this
        // completion's block and the latest separator until the next one. Example: completing
        // block 3 destroys block 2 and the separator that was latest when block 2 completed.
        if(prevBlockCompleted != null)
        {
            Destroy(prevBlockCompleted.gameObject);
        }

        if (prevSeparator != null)
        {
            Destroy(prevSeparator.gameObject);
        }

        // The effects belong to the finished block; OnBlockStart spawns new ones if the next block
        // needs them.
        if (jumpParticlesInstance != null)
        {
            PoolManager2.ReturnToPoolOrDestroy(jumpParticlesInstance);
        }

        if (jumpArrowsInstance != null)
        {
            PoolManager2.ReturnToPoolOrDestroy(jumpArrowsInstance);
        }
        jumpParticlesInstance = null;
        jumpArrowsInstance = null;
        
        prevBlockCompleted = blockCompleted;
        prevSeparator = lastSeparator;
        this.newSeparator = newSeparator;
    }

    private GameObject SpawnJumpMultipliedParticles(GameObject prefab, StageBlock blockStarted)
    {
        GameObject instance = PoolManager2.Spawn(prefab);
        // Parented under separatorsContainer and placed at the newest separator when one is known,
        // otherwise at the block. z is forced to 50 regardless of the source.
        instance.transform.SetParent(separatorsContainer.transform);
        Vector3 position = blockStarted.transform.position;
        if (newSeparator != null)
        {
            position = newSeparator.transform.position;
        }
        position.z = 50f;
        instance.transform.position = position;
        return instance;
    }

    /// <summary>
    /// Picks the entry to replace when a new custom logic is added. An entry with the same block
    /// number wins; otherwise the lowest-numbered entry is chosen. In end mode it returns null
    /// while fewer than three exist, so three stay alive: with [1,2,3], adding 4 removes 1. In
    /// start mode the oldest is always returned, so only the newest survives.
    /// </summary>
    private StageBlockCustomLogic GetOldestBlockCustomLogicOrEqualTo(int number)
    {
        if (activeBlockCustomLogics == null)
        {
            return null;
        }
        StageBlockCustomLogic oldestBlock = null;
        for (int i = 0; i < activeBlockCustomLogics.Count; i++)
        {
            StageBlockCustomLogic stageBlockCustomLogic = activeBlockCustomLogics[i];
            if (stageBlockCustomLogic.BlockNumber == number)
            {
                return stageBlockCustomLogic;
            }
            if (oldestBlock == null || stageBlockCustomLogic.BlockNumber < oldestBlock.BlockNumber)
            {
                oldestBlock = stageBlockCustomLogic;
            }
        }
        if (!createCustomLogicOnStart && activeBlockCustomLogics.Count < 3)
        {
            return null;
        }
        return oldestBlock;
    }

    /// <summary>
    /// Returns the entry with the highest BlockNumber, or null when the list is empty.
    /// </summary>
    private StageBlockCustomLogic GetNewestBlockCustomLogic()
    {
        if (activeBlockCustomLogics == null)
        {
            return null;
        }
        StageBlockCustomLogic newestBlock = null;
        for (int i = 0; i < activeBlockCustomLogics.Count; i++)
        {
            StageBlockCustomLogic stageBlockCustomLogic = activeBlockCustomLogics[i];
            if (newestBlock == null || stageBlockCustomLogic.BlockNumber > newestBlock.BlockNumber)
            {
                newestBlock = stageBlockCustomLogic;
            }
        }
        return newestBlock;
    }

    /// <summary>
    /// Called with isBlockStart true from OnBlockStart and false from SpawnSeparator. Block 1 is
    /// created on any call that asks for it; later blocks are created only on the call that matches
    /// createCustomLogicOnStart. Example in end mode: the separator spawned during block 1 creates
    /// block 2's logic, and block 2's own start then returns early.
    /// </summary>
    private void CreateCustomStageLogic(int blockNumber, Vector3 position, StageBlock block, bool isBlockStart)
    {
        if (customStageBlockLogicPrefab == null)
        {
            return;
        }
        bool instantiateOnBlockStart = createCustomLogicOnStart && isBlockStart;
        bool createOnBlockEnd = !createCustomLogicOnStart && !isBlockStart;
        if (blockNumber > 1)
        {
            if(!(instantiateOnBlockStart || createOnBlockEnd))
            {
                return;
            }
        }
        StageBlockCustomLogic stageBlockCustom = PoolManager2.Spawn(customStageBlockLogicPrefab).GetComponent<StageBlockCustomLogic>();
        stageBlockCustom.transform.SetParent(transform);
        stageBlockCustom.transform.position = position;
        // The size comes from the block when one is given, otherwise 0.
        stageBlockCustom.CreateStage(blockNumber, block != null ? block.GetStageBlockSize(blockNumber) : 0f);

        // The entry to replace is looked up before the new object is added, so the new object is
        // never a candidate, and a same-numbered entry is swapped out rather than duplicated.
        DestroyStageBlockCustomLogic(GetOldestBlockCustomLogicOrEqualTo(blockNumber));

        activeBlockCustomLogics.Add(stageBlockCustom);
    }

    public override void ContinueGame()
    {
        GameStateInfo gameInfo = GameStateManager.Instance.GetGameInfo();
        AnalyticsManager.Continue(stageScaloniController.CurrentBlockName, stageScaloniController.CurrentBlockNumber, gameInfo.Score);
        // Records the continue, then clears the failed attempt so the controller can rebuild it.
        RestartBlock();
    }

    public override void RestartAfterContinue()
    {
        stageScaloniController.Restart();
    }

    public override void QuitStage()
    {
        base.QuitStage();
        // With the prefab cleared, CreateCustomStageLogic does nothing after quitting.
        customStageBlockLogicPrefab = null;
    }

    private void RestartBlock()
    {
        // Destroys the most recently spawned separator and the controller's current block;
        // lastSeparator is nulled so skip and completion do not touch it again.
        if (lastSeparator != null)
        {
            Destroy(lastSeparator.gameObject);
        }
        lastSeparator = null;
        stageScaloniController.DestroyCurrentBlock();

        if(lavaController != null)
        {
            // Lava goes back to the separator kept from the last completion, or to its last base
            // position before any completion.
            if (prevSeparator != null)
            {
                lavaController.OnSeparatorReached(prevSeparator.transform.position, false);
            }
            else
            {
                lavaController.SetOnLastBasePosition(false);
            }
        }
    }

    private void DestroyStageBlockCustomLogic(StageBlockCustomLogic stageBlockCustomLogic)
    {
        if (stageBlockCustomLogic != null)
        {
            stageBlockCustomLogic.DestroyStage();
            PoolManager2.ReturnToPoolOrDestroy(stageBlockCustomLogic.gameObject);
            activeBlockCustomLogics.Remove(stageBlockCustomLogic);
        }
    }

    public override Vector3 GetPlayerStartPosition()
    {
        // Half a unit above and 5 units back along z from the controller's start position.
        return stageScaloniController.GetStartPosition() + new Vector3(0, 0.5f, -5);
    }

    public override void OnPlayerSpawned(PlayerInstanceController playerInstance)
    {
        base.OnPlayerSpawned(playerInstance);
        // Applies the stored multiplier to a freshly spawned player, covering a player that did
        // not exist when the block started.
        UpdatePlayerSettings(playerInstance);
    }

    private void UpdatePlayerSettings(PlayerInstanceController playerInstance)
    {
        ScaloniMovementController movement = playerInstance.GetComponent<ScaloniMovementController>();
        
        movement.jumpMultiplier = jumpMultiplier;
    }

    public override bool CanContinue()
    {
        // A continue is offered only after at least one block has been completed or skipped.
        return blocksCompleted > 0;
    }

    public override int BlocksCompleted
    {
        get { return blocksCompleted; }
    }

    public override void SetDifficulty(int difficulty)
    {
        
    }

    public override void SetBlock(int block)
    {
        // Read only in StartStage, so a call made after the stage has started takes effect at the
        // next start.
        fixedSelectedBlock = block;
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        lavaController.SetVisible(visible);
    }

    public override void SkipCurrent()
    {
        // Captured before the skip, so the skipped block itself can be destroyed afterwards.
        StageBlock skippedStageBlock = stageScaloniController.CurrentBlock;
        stageScaloniController.SkipCurrent();
        blocksCompleted++;
        if (prevBlockCompleted != null)
        {
            Destroy(prevBlockCompleted.gameObject);
        }

        if (lastSeparator != null)
        {
            Destroy(lastSeparator.gameObject);
        }
        Destroy(skippedStageBlock.gameObject);
        // Cleared because that block was just destroyed, so the next completion does not destroy
        // it again.
        prevBlockCompleted = null;

    }

    public override void Resume(Vector2 position)
    {
        base.Resume(position);
        // Places a separator at the resume point; completing its party hands control back to the
        // blocks controller at that position.
        ZoiTileScript separator = SpawnSeparator(position);
        PartySeparatorScript party = separator.GetComponent<PartySeparatorScript>();
        party.EventOnSeparatorCompleted += HandleSeparatorPartyActivated;
    }

    private void HandleSeparatorPartyActivated(PartySeparatorScript party)
    {
        if (lavaController != null)
        {
            lavaController.OnSeparatorReached(party.transform.position, true);
        }
        CameraController.Instance.Flash(0.3f, 0.5f);
        stageScaloniController.Resume(party.transform.position);
        // Unsubscribes so the handler runs once per subscription.
        party.EventOnSeparatorCompleted -= HandleSeparatorPartyActivated;
    }

    public override ZoiTileScript SpawnSeparator(Vector3 position)
    {
        if (separatorPlatform == null)
        {
            return null;
        }
        // Only x and y come from the caller; z is taken from separatorsContainer.
        position.z = separatorsContainer.transform.position.z;
        GameObject separator = PoolManager2.Spawn(separatorPlatform);
        separator.transform.SetParent(separatorsContainer.transform);
        separator.transform.position = position;
        ZoiTileScript zoiTileScript = separator.GetComponent<ZoiTileScript>();
        // Passes direction 0 and resets the tile's landing flag, which matters for reused pool
        // instances.
        zoiTileScript.Init(0);
        PartySeparatorScript partySeparator = separator.GetComponent<PartySeparatorScript>();
        if(partySeparator != null)
        {
            //nos piden spawnear la que viene
            int blockNumber = blocksCompleted + 2;

            float nextSectionStageBlockSize = 0f;
            StageBlock nextStageBlock = stageScaloniController.GetNextBlock();
            if(nextStageBlock != null)
            {
                partySeparator.SetJumpMultipliedEnabled(nextStageBlock.jumpMultiplier > 1f);
                nextSectionStageBlockSize = nextStageBlock.GetStageBlockSize(blockNumber);
            }
            // Receives the completed count and the next block's size, which is 0 when the
            // controller returns no next block.
            partySeparator.Init(blocksCompleted, nextSectionStageBlockSize);
            // End path of CreateCustomStageLogic: builds the next block's logic ahead of time when
            // the skin does not create it on block start.
            CreateCustomStageLogic(blockNumber, position, nextStageBlock, false);
        }
        lastSeparator = separator;
        return zoiTileScript;
    }
}
