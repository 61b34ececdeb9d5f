/*
 * Scene-wide owner of the single active player object, located lazily by tag. RestartPlayer tears
 * down any existing instance, spawns a fresh one from the prefab at a given position, wires up its
 * health event and camera, and links it back to this controller. Most other methods forward to
 * that instance only when one exists. The restarting flag brackets teardown so that health events
 * raised during it are dropped by OnEvent.
 */
using UnityEngine;
using Facebook.Unity;

public class PlayerController : MonoBehaviour, IEventObserver 
{
    private static PlayerController _instance = null;

    /// <summary>
    /// Finds the GameObject tagged "PlayerController" on first access and caches it, so the scene
    /// must contain one.
    /// </summary>
    public static PlayerController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindGameObjectWithTag("PlayerController").GetComponent<PlayerController>();
            }
            return _instance;
        }
    }

    public Transform playerPrefab;
    public Transform playerPosition;
    private RelativeScreenPosition playerPositionScript;
    public PlayingController playingController;

    private PlayerInstanceController playerInstance;

    private HealthScript playerHealth;

    private bool restarting = false;

	/// <summary>
	/// Cached once; RestartPlayer skips repositioning if this component is missing.
	/// </summary>
	void Awake()
    {
        playerPositionScript = playerPosition.gameObject.GetComponent<RelativeScreenPosition>();
	}

    public void EnablePlayer()
    {
        if (playerInstance != null)
        {
            playerInstance.EnablePlayer();
        }
    }

    public void DisablePlayer()
    {
        if (playerInstance != null)
        {
            playerInstance.DisablePlayer();
        }
    }

    public void RestartPlayer(bool isContinue, Vector3 position)
    {
        // Set before KillPlayer so that any ENERGY_ZERO event from the old instance is ignored.
        restarting = true;
        KillPlayer(false);
        
        if (playerPositionScript != null)
        {
            playerPositionScript.UpdatePosition();
        }

        if (playerPrefab != null && playerPosition != null)
        {
            // Spawns at the passed-in position, not at playerPosition, which only has to be
            // non-null.
            Transform playerTransform = Instantiate(playerPrefab, position, playerPrefab.rotation);
            playerTransform.parent = this.transform;
            playerHealth = playerTransform.GetComponent<HealthScript>();
            // Registers for ENERGY_ZERO only; the prefab must carry HealthScript and
            // PlayerInstanceController or these lines throw.
            playerHealth.AttachObserver(obleren.EventType.ENERGY_ZERO, this);
            playerInstance = playerTransform.GetComponent<PlayerInstanceController>();
            playerInstance.playerController = this;
            CameraController.Instance.Follow(playerInstance.transform);
        }

        restarting = false;
    }

    public void ContinuePlayer()
    {
        
    }

    public void QuitGame()
    {
        restarting = true;
        KillPlayer(false);
        restarting = false;
    }

    public void KillPlayer()
    {
        KillPlayer(true);
    }

    /// <summary>
    /// Clears the reference, so later forwarding calls do nothing until the next RestartPlayer.
    /// </summary>
    public void KillPlayer(bool explode)
    {
        if (playerInstance != null)
        {
            playerInstance.DestroyPlayer(explode, true);
            playerInstance = null;
        }
    }

    public void OnEvent(obleren.EventType e, System.Object target, System.Object args)
    {
        if (restarting) return;
    }

    /// <summary>
    /// Unlike KillPlayer, this never explodes or plays the voice, and it keeps the reference.
    /// </summary>
    public void DestroyPlayer()
    {
        if (playerInstance != null)
        {
            playerInstance.DestroyPlayer(false, false);
        }
    }

    public PlayerInstanceController GetPlayerInstance()
    {
        return playerInstance;
    }

    public void StageClear()
    {
        if (playerInstance != null)
        {
            playerInstance.StageClear();
        }
    }

    /// <summary>
    /// No null check here, so it requires a live instance.
    /// </summary>
    public void PillPowerup(bool enable)
    {
        playerInstance.PillPowerup(enable);
    }

    public void OnModeCompleted()
    {
    }
}
