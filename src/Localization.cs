using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The texts of the loaded language, from Resources/Languages/&lt;language&gt;.json (key to text).
/// </summary>
public static class Localization
{
	static Dictionary<string, string> texts = new Dictionary<string, string>();
	static Dictionary<string, string> defaultTexts = new Dictionary<string, string>();

	public static LanguageConfiguration DefaultLanguageConfiguration
	{
		set { defaultTexts = Load(value.language); }
	}

	public static void LoadLanguage(LanguageConfiguration configuration)
	{
		texts = Load(configuration.language);
	}

	/// <summary>
	/// A key missing from the language is looked up in the default language when useDefault is set;
	/// still missing, the key itself is the text.
	/// </summary>
	public static string GetText(string key, bool useDefault = false)
	{
		string text;
		if (texts.TryGetValue(key, out text) || useDefault && defaultTexts.TryGetValue(key, out text))
			return text;
		return key;
	}

	/// <summary>
	/// The text after a position: 1 "st", 2 "nd", 3 "rd", else "th" (11 to 13 too), as the language
	/// writes them.
	/// </summary>
	public static string GetPositionPosfix(int position)
	{
		int n = position % 100 >= 11 && position % 100 <= 13 ? 0 : position % 10;
		return GetText(n >= 1 && n <= 3 ? "POSITION_POSFIX_" + n : "POSITION_POSFIX_N", true);
	}

	/// <summary>
	/// Writes the characters the loaded texts use, each once, to "&lt;name&gt;.txt".
	/// </summary>
	public static void SaveCharacterSetFile(string name)
	{
		File.WriteAllText(name + ".txt", new string(string.Concat(texts.Values).Distinct().OrderBy(c => c).ToArray()));
	}

	static Dictionary<string, string> Load(Languages language)
	{
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + language.ToString().ToLower());
		return JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
	}
}
