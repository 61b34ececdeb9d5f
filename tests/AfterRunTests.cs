/*
 * Drives the game through TestGame from a start to the screens that follow a run, and checks the
 * saved prefs and the shown menu text against each other. Each test sets up prefs in the callback
 * given to TestGame.New, feeds TestGame.Run a script of waits, taps, clicks and shows, then reads
 * back GameStatePrefs, TestGame.Info or TestGame.Manager. To check what a new start makes of
 * changed prefs, a test saves them, calls Save and then Restart. The helpers hold steps that
 * several tests share: keeping the free gift from appearing, reaching the game over, and getting
 * past a tournament view.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// Jobs 7, 9, 10 and 11: game over, the free gift, the roulette and the coins multiplier menu.
/// </summary>
public class AfterRunTests
{
	/// <summary>
	/// Marks the free gift as just taken, so its timer is running and no gift screen comes between
	/// the run and its menus; it is passed to TestGame.New as the prefs setup.
	/// </summary>
	static void NoGiftReady()
	{
		GameStatePrefs.SaveLastFreeGiftTime(DateTime.Now);
	}

	/// <summary>
	/// From the start (a first play) to the game over: jumps until a death brings the continue
	/// menu, and quits it.
	/// </summary>
	static string PlayToGameOver()
	{
		TestGame.New(NoGiftReady);
		TestGame.Run("wait 3", "click Skip", "wait 3");
		// Tries up to 60 jump cycles of 1.3 seconds each and stops as soon as a shown screen has a
		// Quit button, which is the continue menu after a death. The loop condition does all the
		// work, so the body is empty.
		for (int i = 0; i < 60 && !TestGame.Run("tap", "wait 1.3", "show").Contains(" Quit"); i++)
		{
		}
		// Quitting the continue menu leads to the game over, and the 3-second wait lets that menu
		// come up before it is shown.
		return TestGame.Run("click Quit", "wait 3", "show");
	}

	/// <summary>
	/// Closes the tournament view if the run changed the player's place, as the skins menu opens it
	/// first then.
	/// </summary>
	static string SkinsMenu(string shown)
	{
		// Matches the menu name in the shown text. When it is there, quitting and waiting 6
		// seconds brings up the skins menu, and that menu's text is returned instead.
		return shown.Contains("menu Tournament") ? TestGame.Run("click Quit", "wait 6", "show") : shown;
	}

	[Fact]
	public void GameOverShowsTheRunAndItsCoinsTripledByDoubleCoinsGoIntoTheSavedTotal()
	{
		string shown = PlayToGameOver();
		// These are read after the game over, so they are the run's final values. Both must be
		// above zero, or tripled coins could not be told apart from plain ones.
		int score = TestGame.Info.Score, coins = TestGame.Info.CurrentGameCoins;
		Assert.True(score > 0 && coins > 0);
		Assert.Contains("scoreText " + score + " | totalScoreText " + score, shown);
		Assert.Contains("coinsWonText " + coins + "\n", shown);
		Assert.Contains("highscore: " + score, shown);
		Assert.Equal(score, GameStatePrefs.GetMainHighscore());

		// DoubleCoins is expected to triple the run's coins, not double them, and then to
		// disappear. For example, 5 coins from the run show as 15 and the button can't be clicked
		// again.
		shown = TestGame.Run("click DoubleCoins", "wait 3", "show");
		Assert.Contains("coinsWonText " + coins * 3 + "\n", shown);
		Assert.DoesNotContain("DoubleCoins", shown);

		shown = SkinsMenu(TestGame.Run("click Skip", "wait 6", "show"));
		// The saved total is the starting coins plus the tripled run coins, so the run is credited
		// once, at its multiplied amount.
		Assert.Contains("currentCoins " + (Constants.INITIAL_COINS + coins * 3), shown);
		Assert.Equal(Constants.INITIAL_COINS + coins * 3, GameStatePrefs.GetTotalCoins());
	}

	[Fact]
	public void AReadyFreeGiftPaysGiftMinToMaxCoinsAndRestartsItsTimer()
	{
		// Not a first play, one gift already taken, and the last gift a minute older than the gift
		// duration, so a gift is ready as soon as the game starts.
		TestGame.New(() =>
		{
			GameStatePrefs.SaveFirstPlay(false);
			GameStatePrefs.TotalGifts = 1;
			GameStatePrefs.SaveLastFreeGiftTime(DateTime.Now - Constants.FREE_GIFT_DURATION - TimeSpan.FromMinutes(1));
		});
		// The scheduled notification is only visible on standard error, so error output is sent to
		// a buffer while the run schedules it. It is put back before the asserts run.
		StringWriter log = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(log);
		string shown = TestGame.Run("wait 3", "click Skip", "wait 3.6", "show");
		// The gift is the only coin gain this early, so its size is the difference from the
		// starting coins. The range that follows ends at GIFT_MAX_COINS - 1, so the maximum itself
		// is never paid.
		int gift = GameStatePrefs.GetTotalCoins() - Constants.INITIAL_COINS;
		string after = TestGame.Run("wait 6", "show");
		Console.SetError(stderr);
		Assert.InRange(gift, Constants.GIFT_MIN_COINS, Constants.GIFT_MAX_COINS - 1);
		Assert.Contains("coinsText +" + gift, shown);
		Assert.Equal(2, GameStatePrefs.TotalGifts);
		Assert.Contains("currentCoins " + (Constants.INITIAL_COINS + gift), after);
		// A timer text starting with 5:59:5 means the countdown has just restarted, a few seconds
		// in. The Gift button is gone, and the same countdown is sent to the notification.
		Assert.Contains("Timer 5:59:5", after);
		Assert.DoesNotContain(" Gift ", after);
		Assert.Contains("Notification scheduled in 5:59:5", log.ToString());
		Assert.True(DateTime.Now - GameStatePrefs.GetLastFreeGiftTime() < TimeSpan.FromMinutes(1));
	}

	[Fact]
	public void ARouletteSpinPaysItsPrizeAndTheLastSpinStartsTheCooldown()
	{
		// A later play, so the run leads to the skins menu, where the Roulette button is.
		TestGame.New(TestGame.LaterPlay);
		TestGame.Run("wait 3", "click Skip", "wait 6", "click Roulette", "wait 2", "click Spin");
		// GameHost.Run is called directly, with no wait, to check that the Spin button is gone
		// right after the first click, so a second spin can't be started mid-spin.
		Assert.Equal("no button Spin\n", GameHost.Run("click Spin"));
		string shown = TestGame.Run("wait 12", "show");
		// The first spin is expected to pay 200 coins; the 12-second wait covers the spin and its
		// payout.
		Assert.Contains("coinsNumber " + (Constants.INITIAL_COINS + 200), shown);
		Assert.Equal(Constants.INITIAL_COINS + 200, GameStatePrefs.GetTotalCoins());

		// Spins the rest of the allowance. After a spin the game may be back on the skins menu or
		// still on the roulette screen, so Roulette is clicked only in the first case.
		for (int spins = 2; spins <= Constants.ROULETTE_MAX_SPINS; spins++)
		{
			Assert.True(TestGame.Manager.CanSpinRoulette());
			if (TestGame.Info.CurrentState == GameStateType.SKINS_MENU)
				TestGame.Run("click Roulette", "wait 2");
			TestGame.Run("click Spin", "wait 12");
		}
		Assert.False(TestGame.Manager.CanSpinRoulette());
		// The cooldown counts from the last spin, so the saved spin time must be recent.
		// Afterwards the skins menu shows a timer starting with 5:5 instead of the Roulette
		// button.
		Assert.True(DateTime.Now - GameStatePrefs.GetLastRouletteSpinTime() < TimeSpan.FromMinutes(2));
		TestGame.Run("wait 6");
		// A last spin on TRY AGAIN stays on the roulette screen.
		if (TestGame.Info.CurrentState == GameStateType.GIFT_SCREEN)
			TestGame.Run("click Quit", "wait 6");
		shown = SkinsMenu(TestGame.Run("show"));
		Assert.Equal(GameStateType.SKINS_MENU, TestGame.Info.CurrentState);
		Assert.Contains("Timer 5:5", shown);
		Assert.DoesNotContain(" Roulette ", shown);
	}

	[Fact]
	public void AcceptingTheMultiplierDoublesInRunCoinsUntilItExpires()
	{
		// Starts in the PLAYING state; the change to the multiplier menu is forced through the
		// manager rather than reached by play.
		TestGame.Play();
		TestGame.Manager.ChangeStateTo(GameStateType.COINS_MULTIPLIER_MENU);
		Assert.Contains("menu CoinsMultiplierMenu", TestGame.Run("wait 1", "show"));
		TestGame.Run("click Accept", "wait 1");
		Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
		TestGame.Run("tap", "wait 1");
		// One coin tap after accepting gives 2 in-run coins, which shows the multiplier is 2.
		Assert.Equal(2, TestGame.Info.CurrentGameCoins);

		// Saved as started exactly one duration ago, so after the restart it counts as expired and
		// the next coin counts 1.
		GameStatePrefs.SaveCoinMultiplier(2, DateTime.Now - Constants.COINS_MULTIPLIER_DURATION);
		GameStatePrefs.Save();
		TestGame.Restart();
		TestGame.Run("wait 3", "click Skip", "wait 3", "tap", "wait 1");
		Assert.Equal(1, TestGame.Info.CurrentGameCoins);
	}

	[Fact]
	public void AGameOverWithNoCoinsOffersNoDoubleCoins()
	{
		TestGame.New(NoGiftReady);
		TestGame.Run("wait 3", "click Skip", "wait 3");
		// Ending the run at once, before any jump, gives a game over with zero coins.
		TestGame.Manager.GameOver();
		string shown = TestGame.Run("wait 3", "show");
		Assert.Contains("coinsWonText 0", shown);
		// The newline right after Skip makes it the only button, so DoubleCoins is not offered.
		Assert.Contains("buttons: Skip\n", shown);
		shown = SkinsMenu(TestGame.Run("click Skip", "wait 6", "show"));
		Assert.Contains("currentCoins " + Constants.INITIAL_COINS, shown);
	}

	[Fact]
	public void TheFirstGiftBringsTheTotalToTheRandomSkinCostAndTheNextWaitsForItsTimer()
	{
		// Only the first-play flag is cleared, and no gift has been taken, so the first gift comes
		// during the 10-second wait.
		TestGame.New(() => GameStatePrefs.SaveFirstPlay(false));
		TestGame.Run("wait 3", "click Skip", "wait 10");
		// The first gift tops the total up to just above the random skin cost, from 1 to 14 coins
		// over it.
		Assert.InRange(GameStatePrefs.GetTotalCoins(), Constants.UNLOCK_SKIN_RANDOM_COST + 1, Constants.UNLOCK_SKIN_RANDOM_COST + 14);
		Assert.Equal(1, GameStatePrefs.TotalGifts);

		int total = GameStatePrefs.GetTotalCoins();
		TestGame.Restart();
		string shown = TestGame.Run("wait 3", "click Skip", "wait 10", "show");
		// After the restart the total is unchanged and a fresh timer shows, so the second gift
		// waits out its duration.
		Assert.Equal(total, GameStatePrefs.GetTotalCoins());
		Assert.Contains("Timer 5:59:", shown);
		Assert.DoesNotContain(" Gift ", shown);
	}

	[Fact]
	public void TheRouletteStaysClosedDuringItsCooldownAndOpensAfterIt()
	{
		// The last spin was an hour ago, so the cooldown is still running when the skins menu
		// comes up.
		TestGame.New(() => { TestGame.LaterPlay(); GameStatePrefs.SaveLastRouletteSpinTime(DateTime.Now - TimeSpan.FromHours(1)); });
		string shown = TestGame.Run("wait 3", "click Skip", "wait 6", "show");
		Assert.False(TestGame.Manager.CanSpinRoulette());
		Assert.Contains("Timer 4:59:", shown);
		Assert.DoesNotContain(" Roulette ", shown);

		// Dated exactly one cooldown back, so after the restart the roulette opens and a spin
		// moves the game to GIFT_SCREEN.
		GameStatePrefs.SaveLastRouletteSpinTime(DateTime.Now - Constants.ROULETTE_COOLDOWN_DURATION);
		GameStatePrefs.Save();
		TestGame.Restart();
		TestGame.Run("wait 3", "click Skip", "wait 6", "click Roulette", "wait 2", "click Spin");
		Assert.Equal(GameStateType.GIFT_SCREEN, TestGame.Info.CurrentState);
	}

	[Fact]
	public void RewardCoinsTakeTheMultiplierOnlyWhenAllowedAndNotOnceItExpired()
	{
		TestGame.New();
		TestGame.Run("wait 1");
		// With multiplier 2, only the flagged call is doubled: 10 × 2 + 10 = 30. Once the
		// multiplier has expired, the same flagged call adds just 10, bringing the total to 40.
		TestGame.Manager.SetCoinsMultiplier(2);
		TestGame.Manager.AddCoins(10, true, true);
		TestGame.Manager.AddCoins(10);
		Assert.Equal(Constants.INITIAL_COINS + 30, GameStatePrefs.GetTotalCoins());

		GameStatePrefs.SaveCoinMultiplier(2, DateTime.Now - Constants.COINS_MULTIPLIER_DURATION);
		GameStatePrefs.Save();
		TestGame.Restart();
		TestGame.Run("wait 1");
		TestGame.Manager.AddCoins(10, true, true);
		Assert.Equal(Constants.INITIAL_COINS + 40, GameStatePrefs.GetTotalCoins());
	}

	[Fact]
	public void SkippingTheMultiplierMenuPlaysARunWithSingleCoins()
	{
		TestGame.Play();
		TestGame.Manager.ChangeStateTo(GameStateType.COINS_MULTIPLIER_MENU);
		TestGame.Run("wait 1", "click Skip", "wait 1", "tap", "wait 1");
		Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
		// Skipping leaves the coins multiplier at 1, so one coin tap counts 1.
		Assert.Equal(1, TestGame.Info.CurrentGameCoins);
	}
}
