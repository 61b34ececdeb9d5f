/*
 * Gathers accessory prefab groups for a party type from two lists: every default configuration
 * that lists the type, plus each skin configuration whose key matches the selected skin. The
 * selected skin is read from SkinsManager at Start and kept current through its change event,
 * which OnDestroy unsubscribes from.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinCharacterAccessoriesProvider : MonoBehaviour
{
    Skin selectedSkin;

    public List<SkinCharacterAccessoryConfiguration> defaultConfigurations = new List<SkinCharacterAccessoryConfiguration>();
    public List<SkinCharacterAccessoryConfiguration> skinsConfigurations = new List<SkinCharacterAccessoryConfiguration>();

    void Start()
    {
        SetSkin(SkinsManager.Instance.GetSelectedSkin());
        SkinsManager.Instance.EventChangeSkin += SetSkin;
    }

    void OnDestroy()
    {
        if (SkinsManager.Instance != null) SkinsManager.Instance.EventChangeSkin -= SetSkin;
    }

    public void GetAccessoryPrefabs(PartyType type, ref List<GameObject[]> prefabGroups)
    {
        // The caller's list is cleared first, so one list can be reused across calls.
        prefabGroups.Clear();
        
        for (int i = 0; i < defaultConfigurations.Count; i++)
        {
            var c = defaultConfigurations[i];
            if (c.types.Contains(type))
            {
				prefabGroups.Add(c.prefabs);
			}
		}

        if (selectedSkin != null)
        {
            for (int i = 0; i < skinsConfigurations.Count; i++)
            {
                var c = skinsConfigurations[i];
                // An empty type list makes a skin accessory apply to every party type; default
                // entries have no such rule and must list the type.
                if (c.types.Count == 0 || c.types.Contains(type))
                {
                    if (c.skinKey == selectedSkin.nameKey)
                    {
                        prefabGroups.Add(c.prefabs);
                    }
                }
            }
        }
    }

    public void SetSkin(Skin skin)
    {
        selectedSkin = skin;
    }
}
