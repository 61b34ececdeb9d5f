/*
 * Keeps the configuration asset for the selected skin. On each skin change it searches
 * configurationPaths for the skin's key and loads the matching asset from Resources, or else falls
 * back to one shared empty instance that Start creates before the first SetSkin call. In both
 * cases the inspector-set default sprites and accessories are copied into the current
 * configuration, which GetSkinConfiguration hands out.
 */
using UnityEngine;

public class SkinConfigurationManager : MonoBehaviour
{
    public SkinConfigurationDataPath[] configurationPaths;
    public string basePath;
    SkinConfigurationData currentConfiguration;
    SkinConfigurationData emptyConfiguration;

    public SkinSpritesConfiguration defaultSprites;
    public SkinCharacterAccessoryConfiguration[] defaultAccessories;

    public SkinBackgroundMaterialsConfiguration[] basicMaterialsVariations;

    void Start()
    {
        emptyConfiguration = ScriptableObject.CreateInstance<SkinConfigurationData>();
        SetSkin(SkinsManager.Instance.GetSelectedSkin());
        SkinsManager.Instance.EventChangeSkin += SetSkin;
    }

    void OnDestroy()
    {
        if (SkinsManager.Instance != null) SkinsManager.Instance.EventChangeSkin -= SetSkin;
    }

    public void SetSkin(Skin skin)
    {
        bool hasUnloadedConfiguration = false;
        // Set when the previous configuration belonged to a different skin; only the fallback path
        // below then asks Resources to unload unused assets.
        if (currentConfiguration != null && skin.nameKey != currentConfiguration.skinKey)
        {
            hasUnloadedConfiguration = true;
        }

        for (int i = 0; i < configurationPaths.Length; i++)
        {
            var c = configurationPaths[i];
            if (c.skinKey == skin.nameKey)
            {
                LoadSkinConfiguration(c);
                return;
            }
        }

        currentConfiguration = emptyConfiguration;
        // Only basic skins get the shared material variations. The empty instance is reused, so
        // this also clears any earlier assignment.
        currentConfiguration.backgroundMaterialsVariations = skin.basicSkin ? basicMaterialsVariations : null;
        LoadDefaults();

        if (hasUnloadedConfiguration)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    void LoadSkinConfiguration(SkinConfigurationDataPath c)
    {
        // The as cast yields null when the asset is missing or of another type, and LoadDefaults
        // then does nothing.
        currentConfiguration = Resources.Load(basePath + "/" + c.configurationPath, typeof(SkinConfigurationData)) as SkinConfigurationData;
        LoadDefaults();
    }

    void LoadDefaults()
    {
        if (currentConfiguration != null)
        {
            currentConfiguration.defaultSprites = defaultSprites;
            currentConfiguration.defaultAccessories = defaultAccessories;
        }
    }

    public SkinConfigurationData GetSkinConfiguration()
    {
        return currentConfiguration;
    }
}
