/*
 * Chooses the UI language at startup and lets the player step through languages, loading each
 * language's font-scale configuration into Localization. The saved choice in GameStatePrefs wins.
 * Otherwise the device language is mapped to a supported language, with English as the fallback.
 */
using System;
using UnityEngine;

/// <summary>
/// Font scale factors for one language, set in the inspector on LoadLanguageScript.configuration.
/// </summary>
[Serializable]
public class LanguageConfiguration
{
    public Languages language;
    public float font1Scale;
    public float font2Scale;
}


public class LoadLanguageScript : MonoBehaviour
{
    public Languages language;

    private Languages defaultLanguage;
    public LanguageConfiguration[] configuration;

    /// <summary>
    /// The default configuration is looked up while defaultLanguage still holds the enum's default
    /// value. The game starts in the saved or the device's language.
    /// </summary>
    private void Awake()
    {
        Localization.DefaultLanguageConfiguration = GetLanguageConfiguration(defaultLanguage);
        language = GetSystemLanguage();
        SetLanguage(language);
    }

    /// <summary>
    /// A saved value of 0 or more is used as the enum value directly. Any device language not
    /// listed maps to EN.
    /// </summary>
    private Languages GetSystemLanguage() {
        int lang = GameStatePrefs.GetLanguage();
        if (lang >= 0) return (Languages)lang;
        switch (Application.systemLanguage) {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                return Languages.ZH_CN;
            case SystemLanguage.German:
                return Languages.DE_DE;
            case SystemLanguage.French:
                return Languages.FR;
            case SystemLanguage.Portuguese:
                return Languages.PT_BR;
            case SystemLanguage.Russian:
                return Languages.RU_RU;
            case SystemLanguage.Spanish:
                return Languages.ES_MX;
            default:
                return Languages.EN;
        }
    }

    /// <summary>
    /// Loads each supported language in turn and writes its character set file, named by the
    /// lowercased enum name, such as "es_mx". ZH_CN remains loaded afterwards.
    /// </summary>
    private void GenerateAllCharacterSets()
    {
        Languages lang = Languages.ES_MX;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());

        lang = Languages.FR;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());

        lang = Languages.PT_BR;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());

        lang = Languages.RU_RU;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());

        lang = Languages.DE_DE;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());

        lang = Languages.EN;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());

        lang = Languages.ZH_CN;
        SetLanguage(lang);
        Localization.SaveCharacterSetFile(lang.ToString().ToLower());
    }

    private void SetLanguage(Languages language)
    {
        this.language = language;
        LanguageConfiguration c = GetLanguageConfiguration(language);

        Localization.LoadLanguage(c);
    }

    /// <summary>
    /// Returns the first entry for the language, or entry 0 if none matches. An empty array throws
    /// IndexOutOfRangeException.
    /// </summary>
    private LanguageConfiguration GetLanguageConfiguration(Languages language)
    {
        for (int i = 0; i < configuration.Length; i++)
        {
            LanguageConfiguration c = configuration[i];
            if (c.language == language)
                return c;
        }
        return configuration[0];
    }

    /// <summary>
    /// Steps by enum value and wraps at the configuration count. With 7 entries and language 6,
    /// next is 0. The index is saved as the language preference.
    /// </summary>
    public void SelectNext()
    {
        int next = ((int)this.language + 1) % configuration.Length;
        SetLanguage((Languages)next);
        GameStatePrefs.SaveLanguage(next);
    }

    /// <summary>
    /// Wraps below zero to the last configuration index. With 7 entries and language 0, the result
    /// is 6.
    /// </summary>
    public void SelectPrevious()
    {
        int previous = (int)this.language - 1;
        if (previous < 0)
            previous = configuration.Length - 1;
        SetLanguage((Languages)previous);
        GameStatePrefs.SaveLanguage(previous);
    }
}
