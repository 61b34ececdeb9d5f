/*
 * Holds one skin's configuration as a ScriptableObject asset and answers lookups for party
 * prefabs, item prefabs by key, platform sprites, background pieces and accessories. The
 * [NonSerialized] fields defaultSprites, defaultAccessories and backgroundMaterialsVariations are
 * not saved in the asset. SkinConfigurationManager fills them after it picks or loads a
 * configuration, so the sprite, accessory and material lookups rely on that step having run. Each
 * background materials entry pairs a material and sky color with snow, rain and leaves flags and a
 * list of sprite names to hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinBackgroundMaterialsConfiguration
{
    public string variationName;
    public Material backgroundMaterial;
    public MaterialConfiguration[] backgroundCustomConfiguration;
    public Color backgroundSkyColor;
    public bool snow;
    public bool rain;
    public bool leaves;
    public List<string> backgroundHiddenSprites = new List<string>();
}

[CreateAssetMenu(fileName = "NewSkinConfigurationData", menuName = "ScriptableObjects/SkinConfigurationData", order = 1)]
public class SkinConfigurationData : ScriptableObject
{
    public string skinKey;


    [NonSerialized]
    public SkinSpritesConfiguration defaultSprites;
    public SkinCharacterAccessoryConfiguration[] defaultAccessories;

    public SkinSpritesConfiguration sprites;
    public SkinPartyConfiguration party;
    public SkinBackgroundConfiguration background;
    public SkinCharacterAccessoryConfiguration accessories;
    public SkinBackgroundMaterialsConfiguration backgroundMaterials;
    [NonSerialized]
    public SkinBackgroundMaterialsConfiguration[] backgroundMaterialsVariations;

    public GameObject[] GetPartyPrefabs()
    {
        if (party == null)
        {
            return null;
        }
        return party.partyPrefabs;
    }


    /// <summary>
    /// Linear search in which the first entry with an equal key wins, so later duplicates are
    /// ignored; a missing key or missing party data yields null.
    /// </summary>
    public GameObject[] GetItemPrefabs(string key)
    {
        if (party == null || party.itemPrefabsByKey == null)
        {
            return null;
        }

        for (int i = 0, c = party.itemPrefabsByKey.Length; i < c; i++)
        {
            var item = party.itemPrefabsByKey[i];
            if (item.key == key)
            {
                return item.prefabs;
            }
        }
        return null;
    }

    public Sprite GetPlatformSprite(int size)
    {
        if(sprites == null || sprites.platformsBySize == null || sprites.platformsBySize.Length == 0)
        {
            // A missing or empty sprite array falls back to the defaults by overwriting the field,
            // so later calls keep using the defaults.
            sprites = defaultSprites;
        }
        // The array is indexed by size - 2, so platform size 2 maps to element 0 and size 4 to
        // element 2; sizes below 2 or past the array end throw.
        return sprites.platformsBySize[size - 2];
    }

    public SkinBackground GetBackgroundBySkin()
    {
        if(background.background != null)
        {
            return background.background.GetComponent<SkinBackground>();
        }
        return null;
    }

    public SkinBackgroundMaterialsConfiguration GetBackgroundMaterials()
    {
        if(backgroundMaterialsVariations != null && backgroundMaterialsVariations.Length > 0)
        {
            // With no recorded deaths (PlayerDeaths zero or less) the first variation is always
            // used; after that one is picked at random, the int overload of Range excluding the
            // upper bound.
            if (GameStateManager.Instance.PlayerDeaths <= 0)
            {
                return backgroundMaterialsVariations[0];
            }
            return backgroundMaterialsVariations[UnityEngine.Random.Range(0, backgroundMaterialsVariations.Length)];
        }
        // Without variations the single serialized entry is returned.
        return backgroundMaterials;
    }

    public GameObject GetStageBlockCustomLogicPrefabBySkin()
    {
        return background.stageBlockCustomLogicPrefab;
    }

    public bool IsCustomLogicOnBlockStart()
    {
        return background.customLogicOnBlockStart;
    }

    /// <summary>
    /// Default accessories need the type in their list, while the skin's single accessory entry
    /// applies to all types when its type list is empty.
    /// </summary>
    public void GetAccessoryPrefabs(PartyType type, ref List<GameObject[]> prefabGroups)
    {
        prefabGroups.Clear();

        for (int i = 0; i < defaultAccessories.Length; i++)
        {
            var c = defaultAccessories[i];
            if (c.types.Contains(type))
            {
                prefabGroups.Add(c.prefabs);
            }
        }

        if (accessories == null || accessories.prefabs == null)
        {
            return;
        }

        // An empty prefab array adds no group.
        if (accessories.prefabs.Length > 0)
        {
            if (accessories.types.Count == 0 || accessories.types.Contains(type))
            {
                prefabGroups.Add(accessories.prefabs);
            }
        }
    }
}
