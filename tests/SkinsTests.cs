/*
 * Checks the skins menu end to end through the host's commands, then checks SkinsManager directly.
 * The menu tests build prefs with TestGame.New, reach the menu with Enter and read the `buttons:`
 * line through Buttons. The direct tests start on empty prefs via Start and call SkinsManager's
 * unlock, change and game-over methods, seeding UnityEngine.Random where a pick must repeat.
 * Several tests restart on the same prefs to check that selections, unlocks and their reasons
 * persist.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Job 8: the skins menu. Browse and select a skin, unlock one by score, and one at random with
/// the coins bar; then the rules of SkinsManager that these rest on.
/// </summary>
public class SkinsTests
{
	/// <summary>
	/// A later play on new prefs reaches the skins menu; unless the gift is ready, its timer has
	/// just restarted.
	/// </summary>
	static string ToSkinsMenu(bool giftReady = false)
	{
		// With giftReady, only the first play is cleared and no gift time is written. Otherwise
		// LaterPlay saves the current time as the last gift.
		TestGame.New(giftReady ? () => GameStatePrefs.SaveFirstPlay(false) : TestGame.LaterPlay);
		return Enter();
	}

	/// <summary>
	/// From the start, Skip on a later play opens the skins menu.
	/// </summary>
	static string Enter()
	{
		return TestGame.Run("wait 1.5", "click Skip", "wait 2.5", "show");
	}

	static void Start()
	{
		TestGame.New();
		TestGame.Run("wait 1");
	}

	static string Buttons(string shown)
	{
		// The appended space lets every button name, including the last, be matched as " Name "
		// without also matching a longer name.
		return shown.Split('\n').First(l => l.StartsWith("buttons:")) + " ";
	}

	static Skin SkinOf(string key)
	{
		return SkinsManager.Instance.GetSkins().Find(s => s.nameKey == key);
	}

	[Fact]
	public void BrowsingAndSelectingASkinStartsARunWithItAndTheChoiceLasts()
	{
		Assert.Contains("SkinName SCALONI", ToSkinsMenu());
		Assert.Contains("SkinName RANDOM", TestGame.Run("swipe 1", "wait 0.5", "show"));
		// Each swipe is followed by a wait so the slider settles before `show` reads the centred
		// skin.
		string shown = TestGame.Run("swipe -1", "wait 0.5", "show");
		Assert.Contains("SkinName VETERAN", shown);
		Assert.Contains("RequiredScore 500", shown);
		// VETERAN needs a score of 500, so it is still locked and offers no Select.
		Assert.DoesNotContain(" Select ", Buttons(shown));
		shown = TestGame.Run("swipe 0.3", "wait 0.5", "swipe 0.3", "wait 0.5", "show");
		Assert.Contains("SkinName ESTI", shown);
		shown = TestGame.Run("click Select", "wait 1.5", "show");
		Assert.Contains("state: PLAYING", shown);
		Assert.Contains("skin: SKIN_ESTI", shown);
		// The choice is saved through the configuration manager, so the restart below opens on
		// ESTI again.
		Assert.Equal("SKIN_ESTI", SkinsManager.Instance.ConfigurationManager.GetSkinConfiguration().skinKey);

		TestGame.Restart();
		Assert.Contains("SkinName ESTI", Enter());
	}

	[Fact]
	public void ATouchPressedBelowTheSliderAndDraggedIntoItDoesNotMoveIt()
	{
		ToSkinsMenu();
		// The press begins at 10% of the screen height, below the slider, and each step holds it
		// at 40%. A drag the slider did not begin must not move it, so SCALONI stays centred.
		UnityEngine.Engine.MouseDown(0, new UnityEngine.Vector3(UnityEngine.Screen.width * 0.9f, UnityEngine.Screen.height * 0.1f, 0f));
		for (int i = 0; i < 5; i++)
		{
			UnityEngine.Engine.Step();
			UnityEngine.Engine.MouseHold(0, new UnityEngine.Vector3(UnityEngine.Screen.width * 0.9f, UnityEngine.Screen.height * 0.4f, 0f));
		}
		Assert.Contains("SkinName SCALONI", TestGame.Run("wait 0.5", "show"));
	}

	[Fact]
	public void AScorePastASkinsThresholdMakesItNewAndGettingItUnlocksIt()
	{
		ToSkinsMenu();
		Assert.False(SkinOf("SKIN_RUNNER").IsNew());
		TestGame.Run("click Select", "wait 1.5");
		// Reaching RUNNER's scoreToUnlock in a run marks it new, so after the game-over the menu
		// shows it with Get. Getting and selecting it must survive a restart.
		TestGame.Manager.AddScore(SkinOf("SKIN_RUNNER").scoreToUnlock, null);
		TestGame.Manager.GameOver();
		string shown = TestGame.Run("wait 2", "click Skip", "wait 6", "show");
		Assert.Contains("SkinName RUNNER", shown);
		Assert.Contains(" Get ", Buttons(shown));
		shown = TestGame.Run("click Get", "wait 3", "show");
		Assert.Contains("SkinName RUNNER", shown);
		TestGame.Run("click Select", "wait 1.5");

		TestGame.Restart();
		shown = Enter();
		Assert.Contains("SkinName RUNNER", shown);
		Assert.Contains(" Select ", Buttons(shown));
	}

	[Fact]
	public void TheCoinsBarsClaimUnlocksARandomSkinForItsCostOnlyWhenFull()
	{
		ToSkinsMenu(true);
		string shown = TestGame.Run("wait 8", "show");
		Assert.Contains("randomSkinBarText GET IT NOW!", shown);
		int coins = TestGame.Info.TotalCoins;
		Assert.True(coins >= Constants.UNLOCK_SKIN_RANDOM_COST);
		// Claim spends exactly the cost and unlocks JIMMY, which becomes selectable.
		shown = TestGame.Run("click Claim", "wait 3", "show");
		Assert.Contains("SkinName JIMMY", shown);
		Assert.Contains(" Select ", Buttons(shown));
		Assert.Equal(coins - Constants.UNLOCK_SKIN_RANDOM_COST, TestGame.Info.TotalCoins);

		Assert.DoesNotContain(" Claim ", Buttons(shown));
		Assert.DoesNotContain(" UnlockRandom ", Buttons(shown));
		// GameHost.Run is called directly because TestGame.Run fails on any output that starts
		// with "no ".
		Assert.Equal("no button Claim\n", GameHost.Run("click Claim"));
		TestGame.Restart();
		TestGame.Run("wait 1");
		Assert.False(SkinOf("SKIN_JIMMY").IsLocked());
		Assert.True(SkinOf("SKIN_JESUS").IsLocked());
	}

	[Fact]
	public void CoinsWonOnABarAlreadyPastTheCostCountUpToTheTotal()
	{
		TestGame.New(() =>
		{
			GameStatePrefs.SaveFirstPlay(false);
			GameStatePrefs.TotalGifts = 1;
			GameStatePrefs.SaveTotalCoins(1200);
		});
		TestGame.Run("wait 1.5", "click Skip");
		int shown = 1200;
		// Samples the coin count every quarter second for ten seconds (40 × 0.25). A sample may be
		// missing while the counter is hidden, but when present it must never drop below the last
		// one seen.
		for (int i = 0; i < 40; i++)
		{
			Match m = Regex.Match(TestGame.Run("wait 0.25", "show"), @"currentCoins (\d+)");
			Assert.True(!m.Success || int.Parse(m.Groups[1].Value) >= shown, m.Value + " after " + shown);
			shown = m.Success ? int.Parse(m.Groups[1].Value) : shown;
		}
		Assert.True(TestGame.Info.TotalCoins > 1200);
		Assert.Equal(TestGame.Info.TotalCoins, shown);
	}

	[Fact]
	public void ScoreTotalScoreAndFacebookMarkSkinsNewAndTheirReasonLastsARestart()
	{
		Start();
		GameStateInfo info = TestGame.Info;
		// Highscore 5 with a total of 499 yields only RUNNER. At a total of 500 with Facebook
		// login, three skins come back in the order SCORE, TOTAL_SCORE, FACEBOOK, each new and
		// still locked until UnlockSkin.
		info.Highscore = 5;
		info.TotalScore = 499;
		Assert.Equal(new[] { "SKIN_RUNNER" }, SkinsManager.Instance.CheckUnlockedSkins(info).Select(s => s.nameKey));
		info.TotalScore = 500;
		GameStatePrefs.FacebookLogin = true;
		Skin[] got = SkinsManager.Instance.CheckUnlockedSkins(info).ToArray();
		Assert.Equal(new[] { SkinUnlockedBy.SCORE, SkinUnlockedBy.TOTAL_SCORE, SkinUnlockedBy.FACEBOOK }, got.Select(s => s.unlockedBy));
		Assert.All(got, s => Assert.True(s.IsNew() && s.IsLocked()));
		foreach (Skin s in got)
			SkinsManager.Instance.UnlockSkin(s);

		TestGame.Restart();
		TestGame.Run("wait 1");
		// After the restart all three are unlocked, and each keeps the reason that unlocked it.
		Assert.Equal(new[] { SkinUnlockedBy.SCORE, SkinUnlockedBy.TOTAL_SCORE, SkinUnlockedBy.FACEBOOK },
			new[] { "SKIN_RUNNER", "SKIN_VETERAN", "SKIN_FACEBOOK" }.Select(k => SkinOf(k)).Where(s => !s.IsLocked()).Select(s => s.unlockedBy));
	}

	[Fact]
	public void ASavedSelectionThatIsLockedFallsBackToSkinOne()
	{
		Start();
		// VETERAN is locked on fresh prefs, so the saved selection is not honoured and the restart
		// falls back to ID 1.
		GameStatePrefs.SaveSelectedSkin(SkinOf("SKIN_VETERAN").ID);
		GameStatePrefs.Save();
		TestGame.Restart();
		TestGame.Run("wait 1");
		Assert.Equal(1, SkinsManager.Instance.GetSelectedSkin().ID);
	}

	[Fact]
	public void TheRandomSkinPlaysOneUnlockedSkinARunAndPicksAgainAfterIt()
	{
		Start();
		SkinsManager skins = SkinsManager.Instance;
		skins.ChangeSkin(SkinOf("SKIN_RANDOM"));
		Skin pick = skins.GetSelectedSkin();
		Assert.True(!pick.isRandom && !pick.IsLocked());
		Assert.Same(pick, skins.GetSelectedSkin());
		// Each of the twenty game-overs draws again, and on fresh prefs the distinct draws are
		// exactly IDs 1 and 2.
		int[] picks = Enumerable.Range(0, 20).Select(i => { skins.OnGameOver(); return skins.GetSelectedSkin().ID; }).Distinct().OrderBy(i => i).ToArray();
		Assert.Equal(new[] { 1, 2 }, picks);
	}

	[Fact]
	public void ASkinUnlockedWhileTheRandomSkinIsChosenIsThisRunsPick()
	{
		Start();
		UnityEngine.Random.InitState(1);
		SkinsManager.Instance.ChangeSkin(SkinOf("SKIN_RANDOM"));
		SkinsManager.Instance.UnlockSkin(SkinOf("SKIN_JIMMY"));
		Assert.Equal("SKIN_JIMMY", SkinsManager.Instance.GetSelectedSkin().nameKey);
	}

	[Fact]
	public void APaidUnlockTakesTheFirstRandomSkinAndSpendsItsCostAGiftSpendsNothing()
	{
		int coins = 0;
		// For each of four seeds, a paid unlock on fresh prefs returns JIMMY and spends the cost,
		// so the first paid unlock does not depend on the random state.
		foreach (int seed in new[] { 1, 2, 3, 4 })
		{
			Start();
			UnityEngine.Random.InitState(seed);
			coins = TestGame.Info.TotalCoins;
			Assert.Equal("SKIN_JIMMY", SkinsManager.Instance.UnlockRandomSkin(false).nameKey);
			Assert.Equal(coins - Constants.UNLOCK_SKIN_RANDOM_COST, TestGame.Info.TotalCoins);
		}
		// On the last seed's prefs, a gift unlock yields JESUS and leaves the coins unchanged.
		// After that nothing is left to unlock, and UnlockRandomSkin returns null.
		Assert.Equal("SKIN_JESUS", SkinsManager.Instance.UnlockRandomSkin(true).nameKey);
		Assert.Equal(coins - Constants.UNLOCK_SKIN_RANDOM_COST, TestGame.Info.TotalCoins);
		Assert.False(SkinsManager.Instance.CanUnlockSkinRandom());
		Assert.Null(SkinsManager.Instance.UnlockRandomSkin(false));
	}
}
