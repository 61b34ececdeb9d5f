/*
 * Serializable settings for placing party items, with a level range that ValidateLevel checks; a
 * negative bound turns that side of the check off.
 */
using UnityEngine;

[System.Serializable]
public class PartyItemPositions {
	public int minLevel;
	public int maxLevel = -1;
	public int maxInstances;
	public Transform[] positions;
	public float itemProbability = 1f;

	public bool ValidateLevel(int level) {
		if (minLevel >= 0 && level < minLevel)
			return false;

		if (maxLevel >= 0 && level > maxLevel)
			return false;

		return true;
	}
}
