/*
 * Looks up per-skin settings by matching each entry's skinKey against the skin's nameKey. It
 * returns the first match's background component, custom logic prefab or block-start flag, or null
 * or false when nothing matches. A second serializable type lists accessory prefabs for a skin and
 * its party types, with DEFAULT as the default type.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinBackgroundProvider : MonoBehaviour {

    public List<SkinBackgroundConfiguration> skinsConfigurations = new List<SkinBackgroundConfiguration>();

    public SkinBackground GetBackgroundBySkin(Skin skin) {
        for (int i = 0; i < skinsConfigurations.Count; i++) {
            var config = skinsConfigurations[i];

            if (config.skinKey == skin.nameKey) {
                // GetComponent runs on every call, and a background object without a
                // SkinBackground yields null.
                return config.background.GetComponent<SkinBackground>();
            }
        }

        return null;
    }

    public GameObject GetStageBlockCustomLogicPrefabBySkin(Skin skin) {
        for (int i = 0; i < skinsConfigurations.Count; i++) {
            var config = skinsConfigurations[i];

            if (config.skinKey == skin.nameKey) {
                return config.stageBlockCustomLogicPrefab;
            }
        }

        return null;
    }

    public bool IsCustomLogicOnBlockStart(Skin skin) {
        for (int i = 0; i < skinsConfigurations.Count; i++) {
            var config = skinsConfigurations[i];

            if (config.skinKey == skin.nameKey) {
                return config.customLogicOnBlockStart;
            }
        }

        return false;
    }
}

[System.Serializable]
public class SkinCharacterAccessoryConfiguration {
	public string skinKey;
	public List<PartyType> types = new List<PartyType>() { PartyType.DEFAULT };
	public GameObject[] prefabs;
}
