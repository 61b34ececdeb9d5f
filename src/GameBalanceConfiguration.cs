/*
 * Holds per-difficulty tuning arrays for one block type, identified by key. Each getter indexes
 * its array by difficulty. A missing or empty array yields the caller's default, and a difficulty
 * past the end reuses the last entry, so an array only needs entries up to where its values stop
 * changing. Lava speed is the exception: it falls back to a formula instead of the last entry.
 */
using UnityEngine;

public class GameBalanceConfiguration : MonoBehaviour
{
	public string key;

	public int minDifficulty;

	public int maxDifficulty;

	public int[] blockCount;

	public float[] lavaSpeedMultiplier;

	public GameObject[] prefabs;

	public float[] speedMultiplier;

	public int[] deathCount;

	public int[] blocksWithoutDeath;

	public float[] movementTimeMultiplier;

	public bool[] stopOnJump;

	public bool[] stopMovementOnLeaves;

	public bool[] resumeMovementAfterStopOnLeaves;

	public float[] delay;

	public int[] blocksPerDirection;

	public GameObject GetPrefab(int difficulty, GameObject defaultValue)
	{
		return GetValue(prefabs, difficulty, defaultValue);
	}

	public float GetSpeedMultiplier(int difficulty, float defaultValue)
	{
		return GetValue(speedMultiplier, difficulty, defaultValue);
	}

	public int GetDeathCount(int difficulty, int defaultValue)
	{
		return GetValue(deathCount, difficulty, defaultValue);
	}

	public int GetBlocksWithoutDeath(int difficulty, int defaultValue)
	{
		return GetValue(blocksWithoutDeath, difficulty, defaultValue);
	}

	public float GetMovementTimeMultiplier(int difficulty, float defaultValue)
	{
		return GetValue(movementTimeMultiplier, difficulty, defaultValue);
	}

	public int GetBlocksPerDirection(int difficulty, int defaultValue)
	{
		return GetValue(blocksPerDirection, difficulty, defaultValue);
	}

	public int GetBlockCount(int difficulty, int defaultValue)
	{
		return GetValue(blockCount, difficulty, defaultValue);
	}

	public bool GetStopOnJump(int difficulty, bool defaultValue)
	{
		return GetValue(stopOnJump, difficulty, defaultValue);
	}

	public bool GetStopMovementOnLeaves(int difficulty, bool defaultValue)
	{
		return GetValue(stopMovementOnLeaves, difficulty, defaultValue);
	}

	public bool GetResumeMovementAfterStopOnLeaves(int difficulty, bool defaultValue)
	{
		return GetValue(resumeMovementAfterStopOnLeaves, difficulty, defaultValue);
	}

	public float GetDelay(int difficulty, float defaultValue)
	{
		return GetValue(delay, difficulty, defaultValue);
	}

	public float GetLavaSpeedMultiplier(int difficulty, float defaultValue)
	{
		// The array is used only if it is long enough for this difficulty; a shorter array is
		// ignored rather than clamped, and the formula below applies.
		if (lavaSpeedMultiplier != null && lavaSpeedMultiplier.Length > difficulty)
		{
			return GetValue(lavaSpeedMultiplier, difficulty, defaultValue);
		}
		// The formula gives 0.75 up to difficulty 5, then adds 0.075 per level, capped at 1.7:
		// difficulty 9 gives 1.05, and from difficulty 18 on the value is 1.7.
		float baseMultiplier = 0.75f;
		if (difficulty <= 5)
		{
			return 1f * baseMultiplier;
		}
		return Mathf.Min(1.7f, 1f * baseMultiplier + (difficulty - 5) * 0.075f);
	}

	/// <summary>
	/// The four GetValue overloads share this rule, e.g. values {1, 1.2, 1.5} give 1.2 for
	/// difficulty 1 and 1.5 for difficulty 5; difficulty is the index itself, so difficulty 0 reads
	/// the first entry.
	/// </summary>
	private static bool GetValue(bool[] array, int index, bool defaultValue)
	{
		if (array == null || array.Length == 0)
		{
			return defaultValue;
		}
		if (array.Length <= index)
		{
			return array[array.Length - 1];
		}
		return array[index];
	}

	private static float GetValue(float[] array, int index, float defaultValue)
	{
		if (array == null || array.Length == 0)
		{
			return defaultValue;
		}
		if (array.Length <= index)
		{
			return array[array.Length - 1];
		}
		return array[index];
	}

	private static int GetValue(int[] array, int index, int defaultValue)
	{
		if (array == null || array.Length == 0)
		{
			return defaultValue;
		}
		if (array.Length <= index)
		{
			return array[array.Length - 1];
		}
		return array[index];
	}

	private static GameObject GetValue(GameObject[] array, int index, GameObject defaultValue)
	{
		if (array == null || array.Length == 0)
		{
			return defaultValue;
		}
		if (array.Length <= index)
		{
			return array[array.Length - 1];
		}
		return array[index];
	}
}
