/*
 * Holds per-run gameplay tuning in a singleton that is found in the scene or created on demand,
 * and changes that tuning over time. Update counts down two timers. One toggles a timed scalon
 * mode, which saves the normal pancho delay range and swaps in its own. The other raises
 * difficulty, which shrinks the max pancho delay and the max movement time by a fraction of their
 * baseline values. Init records the inspector values as that baseline in normalModeSettings, and
 * Restart copies them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Register: MonoBehaviour
{
	public List<GameObject> charList = new List<GameObject>();
	public List<GameObject> accesoryList = new List<GameObject>();
	public Character currentSelectedCharIndex;

	public float jumpPitch = 1f;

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
	public float difficultyIncrement;

	/// <summary>
	/// Baseline values that Restart restores and that each difficulty step subtracts a fraction of;
	/// Init overwrites these literals when the component is enabled.
	/// </summary>
	public Dictionary<string, float> normalModeSettings = new Dictionary<string, float>()
	{
		{ "minPanchoDelay", 0.6f },
		{ "maxPanchoDelay", 1.4f },
		{ "minMovementTime", 1f },
		{ "maxMovementTime", 1.6f }
	};

	public float difficulty = 1f;

	public bool scalonMode = false;
	float currentScalonCooldown = 0f;
	float timeCooldown = 0f;

	/// <summary>
	/// Pancho delay range saved when scalon mode starts and restored when it ends; while scalon
	/// mode is on, difficulty shrinks this saved max instead of the live one.
	/// </summary>
	float minPanchoDelayBeforeScalon;
	float maxPanchoDelayBeforeScalon;

	private static Register s_Instance = null;
	public static Register instance
	{
		get
		{
			// Looks for an existing Register in the scene first, and creates a new GameObject
			// carrying one only if none is found.
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Register)) as Register;
			}

			if (s_Instance == null)
			{
				var obj = new GameObject("Register");
				s_Instance = obj.AddComponent(typeof(Register)) as Register;
			}

			return s_Instance;
		}
	}

	public void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		currentScalonCooldown = Random.Range(minTimeForScalonMode, maxTimeForScalonMode);
		timeCooldown = difficultyIncreaseTime;

		normalModeSettings["minPanchoDelay"] = minPanchoDelay;
		normalModeSettings["maxPanchoDelay"] = maxPanchoDelay;
		normalModeSettings["minMovementTime"] = minMovementTime;
		normalModeSettings["maxMovementTime"] = maxMovementTime;
	}

	public void Restart()
	{
		currentScalonCooldown = Random.Range(minTimeForScalonMode, maxTimeForScalonMode);
		scalonMode = false;
		sideProbability = .5f;
		timeCooldown = difficultyIncreaseTime;
		difficulty = 1f;

		minPanchoDelay = normalModeSettings["minPanchoDelay"];
		maxPanchoDelay = normalModeSettings["maxPanchoDelay"];
		minMovementTime = normalModeSettings["minMovementTime"];
		maxMovementTime = normalModeSettings["maxMovementTime"];
	}

	public void Update()
	{
		currentScalonCooldown -= TimeController.Instance.DeltaTime;
		if (currentScalonCooldown <= 0f)
		{
			ToggleScalonMode();
		}

		timeCooldown -= TimeController.Instance.DeltaTime;
		if (timeCooldown <= 0f)
		{
			IncreaseDifficulty();
			timeCooldown = difficultyIncreaseTime;
		}
	}

	public void IncreaseDifficulty()
	{
		// Difficulty climbs by 1 from 1 until it equals maxDifficultyMultiplier, so a cap of 5
		// allows four increases.
		if (difficulty == maxDifficultyMultiplier)
			return;
		
		difficulty++;

		if (scalonMode)
			maxPanchoDelayBeforeScalon -= normalModeSettings["maxPanchoDelay"] * difficultyIncrement;
		else
			maxPanchoDelay -= normalModeSettings["maxPanchoDelay"] * difficultyIncrement;

		// Example: with a baseline max movement time of 1.6 and a difficultyIncrement of 0.1, each
		// increase subtracts 0.16, so 1.6 becomes 1.44, then 1.28, until it is clamped at
		// minMovementTime.
		maxMovementTime -= normalModeSettings["maxMovementTime"] * difficultyIncrement;

		// Clamps keep each max, and the saved one in scalon mode, from falling below its min.
		if (maxPanchoDelay < minPanchoDelay)
		{
			maxPanchoDelay = minPanchoDelay;
		}

		if (maxMovementTime < minMovementTime)
		{
			maxMovementTime = minMovementTime;
		}

		if (scalonMode && maxPanchoDelayBeforeScalon < minPanchoDelayBeforeScalon)
		{
			maxPanchoDelayBeforeScalon = minPanchoDelayBeforeScalon;
		}
	}

	public void ToggleScalonMode()
	{
		scalonMode = !scalonMode;

		if (scalonMode)
		{
			ApplyScalonSettings();
			currentScalonCooldown = Random.Range(minScalonModeDuration, maxScalonModeDuration);
			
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

		// Random.Range with int arguments returns 0 or 1, so sideProbability stays at 0 or 1 for
		// the whole scalon period.
		sideProbability = Random.Range(0, 2);

		minPanchoDelayBeforeScalon = minPanchoDelay;
		maxPanchoDelayBeforeScalon = maxPanchoDelay;
		minPanchoDelay = minPanchoDelayScalonMode;
		maxPanchoDelay = maxPanchoDelayScalonMode;
		
	}

	public void RemoveScalonSettings()
	{
		scalonMode = false;

		sideProbability = .5f;

		minPanchoDelay = minPanchoDelayBeforeScalon;
		maxPanchoDelay = maxPanchoDelayBeforeScalon;
	}
}
