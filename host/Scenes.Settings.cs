using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
	/// <summary>
	/// A configuration for each language, in the order of the enum.
	/// </summary>
	static LanguageConfiguration[] LanguageConfigurations()
	{
		return Array.ConvertAll((Languages[])Enum.GetValues(typeof(Languages)), l => new LanguageConfiguration { language = l, font1Scale = 1f, font2Scale = 1f });
	}

	/// <summary>
	/// The settings beside the skins menu's other bar buttons: sound toggles, language buttons and
	/// the debug stage selector, whose choice the next run started there plays.
	/// </summary>
	static void Settings(GameObject canvas)
	{
		GameObject go = Go("Settings", canvas.GetComponentInChildren<SkinMenuUIController>(true).barsContainer);
		SfxAndMusicButtonsController sound = go.AddComponent<SfxAndMusicButtonsController>();
		sound.sfxButton = SoundButton(go, "Sfx", sound.ToggleSfxButton, out sound.sfxButtonSprites);
		sound.musicButton = SoundButton(go, "Music", sound.ToggleMusicButton, out sound.musicButtonSprites);

		LoadLanguageScript language = Add<LoadLanguageScript>(go, "Language");
		language.configuration = LanguageConfigurations();
		Button(language.gameObject, "PreviousLanguage", language.SelectPrevious);
		Button(language.gameObject, "NextLanguage", language.SelectNext);

		DebugStageSelectorScript debug = Add<DebugStageSelectorScript>(go, "DebugStage");
		debug.blockCombo = Dropdown(debug.gameObject, "DebugBlock", debug.OnBlockValueChanged);
		debug.difficultyCombo = Dropdown(debug.gameObject, "DebugDifficulty", debug.OnDifficultyValueChanged);
	}

	/// <summary>
	/// The sprites on, on pressed, off, off pressed.
	/// </summary>
	static Button SoundButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick, out Sprite[] sprites)
	{
		Button button = Button(parent, name, onClick);
		button.targetGraphic = button.gameObject.AddComponent<Image>();
		sprites = Array.ConvertAll(new[] { "On", "OnPressed", "Off", "OffPressed" }, s => Resources.Load<Sprite>("Settings/" + name + s));
		return button;
	}

	static Dropdown Dropdown(GameObject parent, string name, UnityEngine.Events.UnityAction<int> onValueChanged)
	{
		Dropdown dropdown = Add<Dropdown>(parent, name);
		dropdown.captionText = Label(dropdown.gameObject, name, "");
		dropdown.onValueChanged.AddListener(onValueChanged);
		return dropdown;
	}
}
