/*
 * Drives a timed difficulty curve and an alternating scalon mode, publishing the resulting delay,
 * movement-time and side-probability values as public fields. The owner must call UpdateManually
 * each frame. That call runs two countdowns on TimeController's clock: one flips scalon mode on
 * and off, and the other steps difficulty up through settingsByDifficulty. Entering scalon mode
 * saves the current delays and substitutes the scalon ones. Leaving it restores them, and a
 * difficulty change during scalon mode writes into the saved copies.
 */
using UnityEngine;
using System.Collections.Generic;


public class EstiModeController : MonoBehaviour
{
	private static EstiModeController s_Instance = null;
	/// <summary>
	/// The getter is lazy. It first searches the scene for an existing instance, and only when none
	/// exists does it create a new GameObject carrying this component.
	/// </summary>
	public static EstiModeController instance 
	{
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof (EstiModeController)) as EstiModeController;
			}
			
			if (s_Instance == null) {
				GameObject go = new GameObject("EstiModeController");
				s_Instance = go.AddComponent(typeof (EstiModeController)) as EstiModeController;
			}

			return s_Instance;
		}
	}
	
	/// <summary>
	/// Set to 0.5 outside scalon mode. Inside scalon mode it is forced to 0 or 1, so every choice
	/// falls on one side.
	/// </summary>
	public float sideProbability;
    public float minPanchoDelay;
    public float maxPanchoDelay;
    public float minMovementTime;
    public float maxMovementTime;
    public float maxDifficultyMultiplier;
    public float minPanchoDelayScalonMode;
    public float maxPanchoDelayScalonMode;
    public float minMovementTimeScalonMode;
    public float maxMovementTimeScalonMode;
    public float minTimeForScalonMode;
    public float maxTimeForScalonMode;
    public float minScalonModeDuration;
    public float maxScalonModeDuration;
    public float difficultyIncreaseTime;
    public bool scalonMode;
    /// <summary>
    /// Index into settingsByDifficulty, so it must stay between 0 and 8.
    /// </summary>
    public int difficulty;

    /// <summary>
    /// Seconds left until the next scalon toggle. It counts down whether or not scalonModeEnabled
    /// is set.
    /// </summary>
    private float currentScalonCooldown;
	private float timeCooldown;
    /// <summary>
    /// Copies of the normal delays, held while scalon mode overrides them and restored when it
    /// ends.
    /// </summary>
    private float minPanchoDelayBeforeScalon;
    private float maxPanchoDelayBeforeScalon;
    /// <summary>
    /// Gates only the toggle. If it is switched on after a long time disabled, the cooldown may
    /// already be negative, so the mode toggles on the next update.
    /// </summary>
    public bool scalonModeEnabled;

	/// <summary>
	/// Nine levels, indexed 0 to 8. Levels 0 to 5 are identical, so the first visible change
	/// happens at level 6.
	/// </summary>
	public Dictionary<string, float>[] settingsByDifficulty = 
	{
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.6f},
			{"maxPanchoDelay", 1.3f},
			{"minMovementTime", 2.05f},
			{"maxMovementTime", 2.35f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.6f},
			{"maxPanchoDelay", 1.3f},
			{"minMovementTime", 2.05f},
			{"maxMovementTime", 2.35f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.6f},
			{"maxPanchoDelay", 1.3f},
			{"minMovementTime", 2.05f},
			{"maxMovementTime", 2.35f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.6f},
			{"maxPanchoDelay", 1.3f},
			{"minMovementTime", 2.05f},
			{"maxMovementTime", 2.35f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.6f},
			{"maxPanchoDelay", 1.3f},
			{"minMovementTime", 2.05f},
			{"maxMovementTime", 2.35f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.6f},
			{"maxPanchoDelay", 1.3f},
			{"minMovementTime", 2.05f},
			{"maxMovementTime", 2.35f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.8f},
			{"maxPanchoDelay", 1.4f},
			{"minMovementTime", 1.85f},
			{"maxMovementTime", 1.85f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.8f},
			{"maxPanchoDelay", 1.4f},
			{"minMovementTime", 1.8f},
			{"maxMovementTime", 1.8f},
		},
		new Dictionary<string, float>() 
		{
			{"minPanchoDelay", 0.8f},
			{"maxPanchoDelay", 1.4f},
			{"minMovementTime", 1.7f},
			{"maxMovementTime", 1.8f},
		}
	}; 

	/// <summary>
	/// Init runs on every enable. It loads the table entry for the current difficulty without
	/// resetting difficulty or scalon state.
	/// </summary>
	public void OnEnable()
	{
		Init();
	}

	
	public void Init()
	{
		// Rolls the time until scalon mode first starts, and restarts the difficulty step timer.
		currentScalonCooldown = Random.Range(minTimeForScalonMode, maxTimeForScalonMode);
		timeCooldown = difficultyIncreaseTime;
		minPanchoDelay = settingsByDifficulty[difficulty]["minPanchoDelay"];
		maxPanchoDelay = settingsByDifficulty[difficulty]["maxPanchoDelay"];
		minMovementTime = settingsByDifficulty[difficulty]["minMovementTime"];
		maxMovementTime = settingsByDifficulty[difficulty]["maxMovementTime"];
	}
	
	//It is better to do this that restarting the whole gameObject probably
	public void Restart()
	{
		// Unlike Init, this returns difficulty to 0 and leaves scalon mode. The delays are loaded
		// straight from the table rather than from the saved pre-scalon copies.
		currentScalonCooldown = Random.Range(minTimeForScalonMode, maxTimeForScalonMode);
		scalonMode = false;
		sideProbability = 0.5f;
		timeCooldown = difficultyIncreaseTime;
		difficulty = 0;
		minPanchoDelay = settingsByDifficulty[difficulty]["minPanchoDelay"];
		maxPanchoDelay = settingsByDifficulty[difficulty]["maxPanchoDelay"];
		minMovementTime = settingsByDifficulty[difficulty]["minMovementTime"];
		maxMovementTime = settingsByDifficulty[difficulty]["maxMovementTime"];
	}
	
	public void UpdateManually()
	{
		// Both timers use TimeController's delta, so they only advance as fast as that clock does.
		currentScalonCooldown -= TimeController.Instance.DeltaTime;
		if (currentScalonCooldown <= 0 && scalonModeEnabled)
		{
			ToggleScalonMode();
		}

		timeCooldown -= TimeController.Instance.DeltaTime;
		if (timeCooldown <= 0)
		{
			// The timer is reset after every step. For example, with difficultyIncreaseTime 10,
			// difficulty rises one level per 10 seconds until it reaches the cap.
			IncreaseDifficulty();
			timeCooldown = difficultyIncreaseTime;
		}
	}
	public void IncreaseDifficulty()
	{
		// difficulty is an int compared with a float. The cap is reached only when difficulty
		// equals it exactly, and it must be at most 8 so that the next index stays inside the
		// table.
		if(difficulty == maxDifficultyMultiplier) 
		{
			return;
		}
		difficulty++;

		// In scalon mode the new delays are stored for restoring later, so the scalon values
		// stay in force.
		if(scalonMode)
        {
            minPanchoDelayBeforeScalon = settingsByDifficulty[difficulty]["minPanchoDelay"];
            maxPanchoDelayBeforeScalon = settingsByDifficulty[difficulty]["maxPanchoDelay"];
        }
        else
        {
            minPanchoDelay = settingsByDifficulty[difficulty]["minPanchoDelay"];
            maxPanchoDelay = settingsByDifficulty[difficulty]["maxPanchoDelay"];
        }
		// Movement times are applied immediately in both modes, because scalon mode only overrides
		// the delays.
		maxMovementTime = settingsByDifficulty[difficulty]["maxMovementTime"];
		minMovementTime = settingsByDifficulty[difficulty]["minMovementTime"];	
	}
    
    public void ToggleScalonMode()
    {
        // Each call alternates the mode. Entering rolls a scalon duration, and leaving rolls the
        // wait until the next entry.
        scalonMode = !scalonMode;
        
        if (scalonMode)
        {
            ApplyScalonSettings();
            currentScalonCooldown = Random.Range(minScalonModeDuration,maxScalonModeDuration);
        }
        else
        {
            RemoveScalonSettings();
            currentScalonCooldown = Random.Range(minTimeForScalonMode, maxTimeForScalonMode);
        }
    }
    
    public void ApplyScalonSettings()
    {
        scalonMode = true;
        // The int overload of Random.Range returns 0 or 1, so the probability is pinned fully to
        // one side.
        sideProbability = Random.Range(0, 2);
        // The live delays must be saved before being overwritten, otherwise RemoveScalonSettings
        // would restore the scalon values.
        minPanchoDelayBeforeScalon = minPanchoDelay;
        maxPanchoDelayBeforeScalon = maxPanchoDelay;
        minPanchoDelay = minPanchoDelayScalonMode;
        maxPanchoDelay = maxPanchoDelayScalonMode;
    }
    
    public void RemoveScalonSettings()
    {
        scalonMode = false;
        sideProbability = 0.5f;
        // If difficulty rose during scalon mode, these copies already hold the new level's delays.
        minPanchoDelay = minPanchoDelayBeforeScalon;
        maxPanchoDelay = maxPanchoDelayBeforeScalon;
    }
}
