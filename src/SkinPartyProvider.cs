/*
 * Selects the party configuration whose skinKey matches the current skin and follows
 * SkinsManager's change event. It serves that configuration's party prefabs and its item prefabs
 * looked up by key. With no match the current configuration is null, and both getters return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinPartyItemPrefabsByKey
{
    public string key;
    public GameObject[] prefabs;
}

[Serializable]
public class SkinPartyConfiguration
{
    public string skinKey;

    public GameObject[] partyPrefabs;
    public SkinPartyItemPrefabsByKey[] itemPrefabsByKey;
}

public class SkinPartyProvider : MonoBehaviour
{
    SkinPartyConfiguration currentConfiguration;

    public List<SkinPartyConfiguration> skinsConfigurations = new List<SkinPartyConfiguration>();

    void Start()
    {
        SetSkin(SkinsManager.Instance.GetSelectedSkin());
		SkinsManager.Instance.EventChangeSkin += SetSkin;
    }

    void OnDestroy()
    {
        if (SkinsManager.Instance != null) SkinsManager.Instance.EventChangeSkin -= SetSkin;
    }
    
	public GameObject[] GetPartyPrefabs()
	{
        if (currentConfiguration == null)
        {
            return null;
		}
		return currentConfiguration.partyPrefabs;
	}


    /// <summary>
    /// The first entry with an equal key wins; a key that is not present yields null.
    /// </summary>
    public GameObject[] GetItemPrefabs(string key)
    {
		if (currentConfiguration == null || currentConfiguration.itemPrefabsByKey == null)
		{
			return null;
		}

        for(int i=0,c= currentConfiguration.itemPrefabsByKey.Length; i < c; i++)
        {
            var item = currentConfiguration.itemPrefabsByKey[i];
            if (item.key == key)
            {
                return item.prefabs;
            }
        }
        return null;
	}

	public void SetSkin(Skin skin)
	{
        // This is cleared first so that a skin with no entry does not keep the previous skin's
        // configuration.
        currentConfiguration = null;

        for (int i = 0; i < skinsConfigurations.Count; i++)
        {
            var c = skinsConfigurations[i];
            if (c.skinKey == skin.nameKey)
            {
                currentConfiguration = c;
                break;
            }
        }
        
	}
}
