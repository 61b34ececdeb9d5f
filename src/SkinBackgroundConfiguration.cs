/*
 * Holds, for one skin key, a background and a stage block prefab.
 */
using UnityEngine;

[System.Serializable]
public class SkinBackgroundConfiguration
{
	public string skinKey;
	public GameObject background;
	public GameObject stageBlockCustomLogicPrefab;
	public bool customLogicOnBlockStart;
}
