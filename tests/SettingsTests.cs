/*
 * Drives the game through TestGame's host commands to check the settings in the skins menu,
 * reading the `show` output or static state such as MasterAudio.PlayedCount, Localization and
 * StageController. ToSkinsMenu(false) restarts on the same prefs file, which is how the tests
 * check that a setting survives a restart. The last two tests call Localization directly through
 * Load.
 */
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using Xunit;

/// <summary>
/// Jobs 16, 17 and 18: the sound toggles, the language buttons and the debug stage selector, all in
/// the skins menu's settings.
/// </summary>
public class SettingsTests
{
	/// <summary>
	/// A later play's start, on to the skins menu with its bars shown.
	/// </summary>
	static void ToSkinsMenu(bool newPrefs = true)
	{
		// New prefs come from LaterPlay, so Skip opens the skins menu, while Restart keeps the
		// prefs that the first half of a test saved.
		if (newPrefs)
			TestGame.New(TestGame.LaterPlay);
		else
			TestGame.Restart();
		TestGame.Run("wait 1.5", "click Skip", "wait 2.5");
		Assert.Equal(GameStateType.SKINS_MENU, TestGame.Info.CurrentState);
	}

	[Fact]
	public void TheSoundTogglesMuteMasterAudioAtOnceAndAfterARestart()
	{
		ToSkinsMenu();
		Assert.DoesNotContain("muted", TestGame.Run("show"));
		Assert.Contains("muted: sfx music", TestGame.Run("click Sfx", "click Music", "show"));
		// Starting a run with both toggles on must leave the play counter unchanged, so the mute
		// applies without a restart.
		int played = MasterAudio.PlayedCount;
		TestGame.Run("click Select", "wait 1");
		Assert.Equal(played, MasterAudio.PlayedCount);

		ToSkinsMenu(false);
		Assert.Contains("muted: sfx music", TestGame.Run("show"));
		// The trailing newline ensures that music is the only muted entry left after Sfx is
		// unmuted.
		Assert.Contains("muted: music\n", TestGame.Run("click Sfx", "show"));
		played = MasterAudio.PlayedCount;
		TestGame.Run("click Select", "wait 1");
		Assert.True(MasterAudio.PlayedCount > played);
	}

	[Fact]
	public void TheLanguageButtonsChangeTheTextsAndTheChoiceSurvivesARestart()
	{
		ToSkinsMenu();
		Assert.Equal("COINS", Localization.GetText("COINS", true));
		Assert.Contains("SkinName 随机", TestGame.Run("click NextLanguage", "swipe 1", "wait 0.5", "show"));
		Assert.Equal("金币", Localization.GetText("COINS", true));

		ToSkinsMenu(false);
		Assert.Equal("金币", Localization.GetText("COINS", true));
		TestGame.Run("click PreviousLanguage");
		Assert.Equal("COINS", Localization.GetText("COINS", true));
		// Going back twice from the saved language passes English and reaches ES_MX, which the
		// prefs record, and NextLanguage then returns to English.
		TestGame.Run("click PreviousLanguage");
		Assert.Equal("MONEDAS", Localization.GetText("COINS", true));
		Assert.Equal((int)Languages.ES_MX, GameStatePrefs.GetLanguage());
		TestGame.Run("click NextLanguage");
		Assert.Equal("COINS", Localization.GetText("COINS", true));
	}

	[Fact]
	public void TheDebugSelectorsBlockAndDifficultyAreWhatTheNextRunPlays()
	{
		ToSkinsMenu();
		// Picking entry 4 shows difficulty 3, so the entries are offset by one. The block's name
		// is read from the output, not assumed.
		string shown = TestGame.Run("pick DebugBlock 2", "pick DebugDifficulty 4", "show");
		string block = Regex.Match(shown, @"DebugBlock (\w+)").Groups[1].Value;
		Assert.Contains("DebugDifficulty 3", shown);
		shown = TestGame.Run("click Select", "wait 3", "show");
		Assert.Contains("state: PLAYING", shown);
		Assert.Contains("Stage " + block + " - diff 3", shown);
	}

	[Fact]
	public void TheDebugDashClearsAChoiceAndABlockAloneSetsTheDifficultyToBlockNumberLessOne()
	{
		ToSkinsMenu();
		TestGame.Run("pick DebugBlock 2", "pick DebugDifficulty 4");
		Assert.Equal(3, StageController.GetDifficultyByBlockNumber(20));
		// Entry 0 clears the difficulty to -1, and with the block still set, block 20 gives 20 - 1
		// = 19. Clearing the block as well gives 14.
		TestGame.Run("pick DebugDifficulty 0");
		Assert.Equal(-1, StageController.Instance.DebugDifficulty);
		Assert.Equal(19, StageController.GetDifficultyByBlockNumber(20));
		TestGame.Run("pick DebugBlock 0");
		Assert.Equal(14, StageController.GetDifficultyByBlockNumber(20));
	}

	[Theory]
	[InlineData(2, "nd"), InlineData(4, "th"), InlineData(12, "th"), InlineData(21, "st")]
	public void ThePositionPosfixFollowsTheLastDigitsInEnglish(int position, string posfix)
	{
		// Example: 12 gives th, not nd, and 21 gives st.
		Load(Languages.EN);
		Assert.Equal(posfix, Localization.GetPositionPosfix(position));
	}

	[Fact]
	public void AMissingTextFallsBackToTheDefaultLanguageOnlyWhenAskedThenToItsKey()
	{
		// SKIN_SCALONI has no French text, so it falls back to English only when the second
		// argument is true and otherwise returns its key. A key missing everywhere returns itself.
		Load(Languages.FR);
		Assert.Equal("PIÈCES", Localization.GetText("COINS"));
		Assert.Equal("SCALONI", Localization.GetText("SKIN_SCALONI", true));
		Assert.Equal("SKIN_SCALONI", Localization.GetText("SKIN_SCALONI"));
		Assert.Equal("NOPE", Localization.GetText("NOPE", true));
	}

	static void Load(Languages language)
	{
		// The default language must be set before loading, because the fallback cases read it.
		Localization.DefaultLanguageConfiguration = new LanguageConfiguration { language = Languages.EN };
		Localization.LoadLanguage(new LanguageConfiguration { language = language });
	}
}
