/*
 * Picks the platform sprite set for the current skin and falls back to defaultConfiguration when
 * no entry's skinKey matches. The choice is kept current through SkinsManager's change event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinSpritesConfiguration
{
    public string skinKey;
    public Sprite[] platformsBySize;
}

public class SkinSpritesProvider : MonoBehaviour
{
    public SkinSpritesConfiguration defaultConfiguration;

    SkinSpritesConfiguration currentConfiguration;


    public List<SkinSpritesConfiguration> skinsConfigurations = new List<SkinSpritesConfiguration>();

    // Use this for initialization
    void Start()
    {
        SetSkin(SkinsManager.Instance.GetSelectedSkin());
        SkinsManager.Instance.EventChangeSkin += SetSkin;
    }

    void OnDestroy()
    {
        if (SkinsManager.Instance != null) SkinsManager.Instance.EventChangeSkin -= SetSkin;
    }

    public Sprite GetPlatformSprite(int size)
    {
        if (currentConfiguration == null)
        {
            currentConfiguration = defaultConfiguration;
        }

        // The array is indexed by size - 2, so size 2 gets the first sprite; smaller sizes or
        // sizes past the array end throw.
        return currentConfiguration.platformsBySize[size - 2];
    }

    public void SetSkin(Skin skin)
    {
        // The field is reset to the default before the search, so an unmatched skin does not keep
        // the previous skin's sprites.
        currentConfiguration = defaultConfiguration;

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
