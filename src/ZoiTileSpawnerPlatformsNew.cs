/*
 * Spawns moving platforms for a block. Runs of tilesPerDirection platforms go one way and then the
 * other, and the first direction is chosen at random. Each platform's speed comes from its
 * start-to-end span and a random duration scaled by a difficulty multiplier. Spawn delays cycle
 * through delaysToSpawn, and Reset returns the direction, run count and delay index to their
 * starting values.
 */
using UnityEngine;

public class ZoiTileSpawnerPlatformsNew : ZoiTileSpawnerImplementation
{
    public float[] timeMultiplierByDifficulty;
    public bool applyTimeMultipliersToDelays;

    /// <summary>
    /// 0 means no direction has been chosen yet; otherwise the value is -1 or 1.
    /// </summary>
    private int direction = 0;
    public int tilesPerDirection = 10;
    public float maxMovementTime = 1.5f;
    public float minMovementTime = 1.5f;
    public float[] delaysToSpawn;
    public bool bothSides;

    public bool stopOnJumpOn;
    public bool stopMovementOnLeaves;
    public bool resumeMovementAfterStopOnLeaves;

    private int remainingTiles;
    private int currentDelay = 0;
    private float screenWidthExtents;
    private int spawnedCount = 0;

    protected float timeMultiplier = 1f;
    
    public void OnEnable()
    {
        // Each enable starts a fresh run of tilesPerDirection.
        remainingTiles = tilesPerDirection;
    }

    public override void Reset()
    {
        base.Reset();
        direction = 0;
        remainingTiles = tilesPerDirection;
        currentDelay = 0;
        spawnedCount = 0;
    }

    public override void SetDifficulty(int difficulty)
    {
        // The base call loads configurationProvider, which the overrides below need, and each
        // getter is passed the current value. Only the first spawn delay can be configured.
        base.SetDifficulty(difficulty);

        if (configurationProvider != null)
        {
            tilesPerImplementation = configurationProvider.GetBlockCount(difficulty, tilesPerImplementation);
            stopOnJumpOn = configurationProvider.GetStopOnJump(difficulty, stopOnJumpOn);
            stopMovementOnLeaves = configurationProvider.GetStopMovementOnLeaves(difficulty, stopMovementOnLeaves);
            resumeMovementAfterStopOnLeaves = configurationProvider.GetResumeMovementAfterStopOnLeaves(difficulty, resumeMovementAfterStopOnLeaves);
            timeMultiplier = configurationProvider.GetMovementTimeMultiplier(difficulty, timeMultiplier);
            tilesPerDirection = configurationProvider.GetBlocksPerDirection(difficulty, tilesPerDirection);
            delaysToSpawn[0] = configurationProvider.GetDelay(difficulty, delaysToSpawn[0]);

        }
    }

    public override float GetDelayToSpawn()
    {
        // Round robin: with delays {0.5, 1}, calls return 0.5, 1, 0.5 and so on. With the
        // multiplier applied and a factor of 0.8, a delay of 1 becomes 0.8.
        float delay = delaysToSpawn[currentDelay];
        currentDelay = (currentDelay + 1) % delaysToSpawn.Length;
        if (applyTimeMultipliersToDelays)
        {
            delay *= GetTimeMultiplierByDifficulty();
        }
        return delay;
    }

    protected float GetTimeMultiplierByDifficulty()
    {
        // Same lookup as GetPrefabByDifficulty, but it falls back to timeMultiplier, which the
        // configuration may have set, when no list is given.
        if (timeMultiplierByDifficulty == null || timeMultiplierByDifficulty.Length == 0)
        {
            return timeMultiplier;
        }
        int diff = difficulty;
        if (diff < 0 || diff >= timeMultiplierByDifficulty.Length)
        {
            return timeMultiplierByDifficulty[timeMultiplierByDifficulty.Length - 1];
        }
        return timeMultiplierByDifficulty[diff];
    }
    
    public override float SpawnTile(Transform basePosition, float delayToStart, ref Vector3 positionOffset, out ZoiTileScript tile)
    {
        // Only resets the out tile; the platform's own script is assigned at the end.
        base.SpawnTile(basePosition, delayToStart, ref positionOffset, out tile);
        GameObject platformPlayerObject = PoolManager2.Spawn(GetPrefabByDifficulty());
        platformPlayerObject.transform.SetParent(basePosition);
        if (this.direction == 0)
        {
            // Chosen on the first spawn after creation or Reset; Random.value above 0.5 gives -1.
            this.direction = Random.value > 0.5f ? -1 : 1;
        }

        PlatformController platformController = platformPlayerObject.GetComponent<PlatformController>();
        PlatformScript platformScript = platformController.platform;
        spawnedCount++;
        if (screenWidthExtents <= 0)
        {
            Vector3 extremeLeftPosition = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
            screenWidthExtents = extremeLeftPosition.x;
        }

        platformPlayerObject.transform.localPosition = positionOffset;
        if (this.direction < 0)
        {
            // A negative direction mirrors the platform by flipping its x scale.
            Vector3 newScale = platformPlayerObject.transform.localScale;
            newScale.x *= -1;
            platformPlayerObject.transform.localScale = newScale;
        }

        float timeMultipler = GetTimeMultiplierByDifficulty();
        // The duration is drawn between minMovementTime and maxMovementTime, then scaled. Example:
        // span 10, duration 2 and multiplier 1.5 give 10 / 3, a speed of about 3.33. The span is
        // read after mirroring and can be negative, so the absolute value is taken.
        float duration = Random.Range(minMovementTime, maxMovementTime) * timeMultipler;
        float distance = platformController.endPosition.position.x 
            - platformController.startPosition.position.x;
        platformController.speed = Mathf.Abs(distance / duration);

        platformController.stopOnJump = stopOnJumpOn;
        platformController.stopMovementOnLeaves = stopMovementOnLeaves;
        platformController.resumeMovementAfterStopOnLeaves = resumeMovementAfterStopOnLeaves;
        platformController.UpdateMovementSettings();
        platformController.Init();
        platformController.SetMovementTime(delayToStart);
        
        remainingTiles--;
        // After tilesPerDirection spawns the direction flips; with 10, platforms 1 to 10 go one
        // way and 11 to 20 the other.
        if (remainingTiles <= 0)
        {
            this.direction *= -1;
            remainingTiles = tilesPerDirection;
        }
        tile = platformScript;
        // Always returns 0 and leaves positionOffset unchanged.
        return default(float);
    }
}
