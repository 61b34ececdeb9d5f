/*
 * Owns one moving platform. It spawns a PlatformScript from a pooled prefab at platformPosition
 * and drives it with a PlatformMovementScript, adding a linear one if none exists. It reacts to
 * the platform's jump-on, leave and destroyed events, where flags decide whether movement stops,
 * starts, reverses or resumes, and effects can spread to the controllers in startTheseOnJump and
 * destroyTheseOnJump. CreatePlatform leaves movement paused until Init, called from Start when
 * autoStart is set or on a jump when startOnJump is set, resumes it. Positions reported by the
 * movement script are copied onto objectsFollowingPlatform.
 */
using UnityEngine;
using System;

public class PlatformController : MonoBehaviour
{
    public GameObject platformPrefab;
    public GameObject[] platformPrefabs;
    public GameObject platformPosition;
    public PlatformScript platform;
    public Transform startPosition;
    public Transform endPosition;
    public float speed = 0.1f;
    public float speedMultiplier = 1;
    public bool pingPong = true;
    public bool autoStart = true;
    public bool stopOnJump;
    public bool startOnJump;
    public bool changeDirectionOnJumpOn;
    public bool stopMovementOnLeaves;
    public bool resumeMovementAfterStopOnLeaves = true;
    public bool straightMovOnLeaves = true;
    public float startDelay;
    private bool init;
    public StraightMov2 straightMov;
    public bool autoCreatePlatform = true;
    public bool centerPlayer;
    public bool losePlayerPowersOnJump;

    private PlatformMovementScript movementScript;
    public PlatformMovementScript MovementScript
    {
        get { return movementScript; }
    }

    public Action<PlatformController> EventOnPlayerJumpOn;
    public Action<PlatformController> EventOnPlayerLeaves;
    public PlatformController[] destroyTheseOnJump;
    public PlatformController[] startTheseOnJump;

    public bool setStartDirectionRelativeToPlayer;
    public bool spawnCoin;

    public GameObject[] objectsFollowingPlatform;
    public PlatformController[] movementGroup;
    public bool looped = true;

    bool playerJumpedOn;
    /// <summary>
    /// Guard that lets both Awake and CreatePlatform call InternalInit while the position handler
    /// is subscribed only once.
    /// </summary>
    bool initialized;

    void Awake()
    {
        InternalInit();
        if (autoCreatePlatform)
            CreatePlatform();
    }

    void InternalInit()
    {
        if (initialized)
            return;

        initialized = true;
        movementScript = this.gameObject.GetComponent<PlatformMovementScript>();
        if(movementScript == null)
        {
            movementScript = this.gameObject.AddComponent<LinearPlatformMovementScript>();
        }
        movementScript.EventPositionChanged += OnPositionChanged;
    }

    public void CreatePlatform()
    {
        // The previous platform is unsubscribed and returned to the pool first, so replacing it
        // leaves no stale handlers.
        if (platform != null)
        {
            OnPlatformDestroyed(platform);
        }

        InternalInit();

        SpawnPlatform();
        platform.EventOnPlayerJumpOn += OnPlayerJumpOn;
        platform.EventOnDestroyed += OnPlatformDestroyed;
        platform.EventOnPlayerLeavesPlatform += OnPlayerLeavesPlatform;

        if(movementScript != null)
        {
            movementScript.Init(platform.transform); 
        }

        UpdateSignEnabled();
    }

    GameObject GetPlatformPrefab()
    {
        // A single fixed prefab takes priority over picking at random from platformPrefabs.
        if (platformPrefab != null)
            return platformPrefab;

        if (platformPrefabs != null && platformPrefabs.Length > 0)
            return platformPrefabs[UnityEngine.Random.Range(0, platformPrefabs.Length)];

        return null;
    }

    void SpawnPlatform()
    {
        
        var prefab = GetPlatformPrefab();
        // With no prefab, the platform already referenced by the field is reused and only
        // reinitialized.
        if(prefab != null)
        {
            GameObject platformGo = PoolManager2.Spawn(prefab);
            platformGo.transform.SetParent(platformPosition.transform.parent);
            platformGo.transform.position = platformPosition.transform.position;
            platform = platformGo.GetComponent<PlatformScript>();
        }

        platform.spawnCoin = spawnCoin;
        platform.centerPlayer = centerPlayer;

        platform.Init();
        UpdateMovementSettings();

        movementScript.enabled = true;
        // Movement is enabled but starts paused; Init or ResumeMovement makes it move.
        movementScript.paused = true;
    }

    public void SetMovementTime(float time)
    {
        movementScript.SetMovementTime(time);
    }

    public void UpdateMovementSettings()
    {
        // A speed of 0 leaves the movement script's own speed unchanged.
        if(speed != 0)
            movementScript.speed = speed;
        movementScript.speedMultiplier = speedMultiplier;
        if(movementScript is LinearPlatformMovementScript)
        {
            var linearMovementScript = (movementScript as LinearPlatformMovementScript);
            linearMovementScript.startPosition = startPosition;
            linearMovementScript.endPosition = endPosition;
        }
        
        movementScript.pingPong = pingPong;
        movementScript.looped = looped;
        movementScript.UpdateMovementSettings();
    }

    public int GetScaleSign()
    {
        return transform.lossyScale.x > 0 ? 1 : -1;
    }

    public void SetDirection(int dir)
    {
        int sign = GetScaleSign();
        // The direction is multiplied by the scale sign, so under a mirrored controller a dir of 1
        // becomes -1.
        movementScript.SetSign(dir * sign);
    }

    public void SetCurrentPosition(Vector3 position)
    {
        platformPosition.transform.position = position;
        platform.transform.position = position;
    }

    void Start()
    {
        if (autoStart)
            Init();
    }

    public void ResumeMovement()
    {
        movementScript.Resume();
        UpdateMovement(true);
    }

    public void Init()
    {
        if (init)
            return;

        init = true;
        playerJumpedOn = false;
        ResumeMovement();
        UpdateSignEnabled();
    }

    void UpdateSignEnabled()
    {
        bool signEnabled = startOnJump || stopOnJump || changeDirectionOnJumpOn;
        
        // Below a speed of 0.01 the direction signs are hidden even when a jump flag is set.
        if (Mathf.Abs(speed) < 0.01f)
        {
            signEnabled = false;
        }

        platform.SetSignEnabled(signEnabled);
    }

    void UpdateMovement(bool isFirstMove = false)
    {
        if(!isFirstMove && straightMov != null)
        {
            // straightMov moves only while this platform is paused and straightMovOnLeaves is set;
            // the first move leaves it unchanged.
            straightMov.moving = (straightMovOnLeaves && movementScript.paused);
        }
    }

    void OnPlatformDestroyed(ZoiTileScript obj)
    {
        platform.EventOnDestroyed -= OnPlatformDestroyed;
        platform.EventOnPlayerJumpOn -= OnPlayerJumpOn;
        platform.EventOnPlayerLeavesPlatform -= OnPlayerLeavesPlatform;

        PoolManager2.ReturnToPoolOrDestroy(platform.gameObject);
        platform = null;
    }

    /// <summary>
    /// Order matters: stop or start first, then the power reset, then a direction change or resume,
    /// the external event, pausing destroyTheseOnJump, the first-jump direction, and finally
    /// resuming startTheseOnJump with this platform's sign.
    /// </summary>
    void OnPlayerJumpOn(ZoiTileScript obj)
    {
        if (stopOnJump)
        {
            movementScript.Pause();
        }
        else if (startOnJump)
        {
            Init();
        }
        if(losePlayerPowersOnJump)
        {
            PlayerController.Instance.GetPlayerInstance().ResetPowers();
        }
        if (changeDirectionOnJumpOn)
        {
            movementScript.ToggleDirection();
            UpdateMovement();
        }
        else  if( stopMovementOnLeaves && resumeMovementAfterStopOnLeaves)
        {
            movementScript.Resume();

            ResumeMovement(startTheseOnJump);

            UpdateMovement();
        }

        if (EventOnPlayerJumpOn != null)
            EventOnPlayerJumpOn(this);

        StopMovement(destroyTheseOnJump);

        if(!playerJumpedOn && setStartDirectionRelativeToPlayer)
        {
            // On the first jump only, the platform heads away from the player's side of x = 0; a
            // player at x 2 under an unmirrored controller gives sign -1.
            int sign = transform.lossyScale.x > 0 ? 1 : -1;
            float playerX = PlayerController.Instance.GetPlayerInstance().transform.position.x;
            movementScript.SetSign( sign * (playerX > 0 ? -1 : 1));
        }

        ResumeMovement(startTheseOnJump);

        playerJumpedOn = true;
    }

    void StopMovement(PlatformController[] list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                var p = list[i];
                p.StopMovement();
            }
        }
    }

    void ResumeMovement(PlatformController[] list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                var p = list[i];
                // Each controller copies this platform's current sign before resuming, so it moves
                // in the same direction.
                p.movementScript.SetSign(this.movementScript.GetSign());
                p.ResumeMovement();
            }
        }
    }

    public void StopMovement()
    {
        movementScript.Pause();
        UpdateMovement(false);
    }

    void OnPositionChanged(Vector3 position)
    {
        
        for(int i = 0, c = objectsFollowingPlatform.Length; i < c; ++i)
        {
            var obj = objectsFollowingPlatform[i];
            // Followers are placed exactly at the reported position with no offset.
            obj.transform.position = position;
        }
        
    }

    public virtual void OnPlayerLeavesPlatform(PlatformScript platform)
    {
        // Leaving pauses this platform and every controller that jumping on it started.
        if (stopMovementOnLeaves)
        {
            StopMovement();
            
            StopMovement(startTheseOnJump);
        }

        if (EventOnPlayerLeaves != null)
            EventOnPlayerLeaves(this);
    }
}
