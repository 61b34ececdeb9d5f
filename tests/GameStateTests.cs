/*
 * Checks GameStateManager's state changes, its score and coin multipliers, and its highscore
 * bookkeeping, mostly in a game started by TestGame; one test uses GameStateInfo on its own. A
 * Recorder observer, attached for given states, collects play, stop and event calls as strings, so
 * a test can compare their order. The prefs tests save through GameStatePrefs, call Save, then
 * Restart, and read back what the new start loaded.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The state machine of GameStateManager and the prefs it keeps, in the game as the host starts it.
/// </summary>
public class GameStateTests
{
	/// <summary>
	/// Records only play, stop and event calls, each tagged with its state. Init, pause and resume
	/// are left empty, so they never show up in Calls.
	/// </summary>
	class Recorder : IGameStateObserver
	{
		public List<string> Calls = new List<string>();
		public void OnGameStateInit(GameStateType t) { }
		public void OnGameStatePlay(GameStateType t) { Calls.Add("play " + t); }
		public void OnGameStateStop(GameStateType t) { Calls.Add("stop " + t); }
		public void OnGameStatePause(GameStateType t) { }
		public void OnGameStateResume(GameStateType t) { }
		public void OnGameStateEvent(GameStateType t, GameStateEventType e, object arg) { Calls.Add(e + " " + t); }
	}

	[Fact]
	public void AChangeStopsTheOldStateAndPlaysTheNewAfterItsDelayAndARepeatIsIgnored()
	{
		TestGame.Play();
		Recorder r = new Recorder();
		TestGame.Manager.AttachObserver(GameStateType.PLAYING, r);
		TestGame.Manager.AttachObserver(GameStateType.CONTINUE_MENU, r);
		TestGame.Manager.ChangeStateTo(GameStateType.CONTINUE_MENU);
		// The old state is stopped at once and the current state already reads CONTINUE_MENU, but
		// the new state's play waits for its delay.
		Assert.Equal(new[] { "stop PLAYING" }, r.Calls);
		Assert.Equal(GameStateType.CONTINUE_MENU, TestGame.Info.CurrentState);
		// A second change to the state the game is already in adds nothing: after the wait, play
		// CONTINUE_MENU appears only once.
		TestGame.Manager.ChangeStateTo(GameStateType.CONTINUE_MENU);
		TestGame.Run("wait 0.5");
		Assert.Equal(new[] { "stop PLAYING", "play CONTINUE_MENU" }, r.Calls);
		Assert.Equal(GameStateType.PLAYING, TestGame.Manager.PreviousGameState);
	}

	[Fact]
	public void TheScoreMultiplierMultipliesTheStoredScoreOnlyWhilePlaying()
	{
		TestGame.Play();
		Recorder r = new Recorder();
		TestGame.Manager.AttachObserver(GameStateType.PLAYING, r);
		int before = TestGame.Info.Score;
		// Adding 2 and then 3 gives 3, not 5 or 6, so added multipliers don't stack.
		TestGame.Manager.AddScoreMultiplier(2);
		TestGame.Manager.AddScoreMultiplier(3);
		Assert.Equal(3, TestGame.Manager.GetScoreMultiplier());
		TestGame.Manager.AddScore(10, null);
		// 10 points at a multiplier of 3 add 30.
		Assert.Equal(before + 30, TestGame.Info.Score);
		Assert.Contains("ADD_SCORE PLAYING", r.Calls);
		// Once the game is over, AddScore changes nothing and the multiplier is back to 1.
		TestGame.Manager.GameOver();
		TestGame.Manager.AddScore(10, null);
		Assert.Equal(before + 30, TestGame.Info.Score);
		Assert.Equal(1, TestGame.Manager.GetScoreMultiplier());
	}

	[Fact]
	public void TheHighscoreFlagFollowsTheScoreAndAZeroScoreClearsIt()
	{
		GameStateInfo info = new GameStateInfo();
		int zeros = 0;
		info.EventOnScoreZero += () => zeros++;
		info.Highscore = 50;
		// 40 stays under the highscore of 50. Adding 20 takes the score to 60 and sets
		// IsHighscore, yet Highscore itself stays 50.
		info.AddScore(40);
		Assert.False(info.IsHighscore);
		info.AddScore(20);
		Assert.True(info.IsHighscore);
		Assert.Equal(50, info.Highscore);
		Assert.Equal(60, info.TotalScore);
		// Setting the score to 0 clears the flag and raises EventOnScoreZero once, but TotalScore
		// keeps its 60.
		info.Score = 0;
		Assert.False(info.IsHighscore);
		Assert.Equal(1, zeros);
		Assert.Equal(60, info.TotalScore);
	}

	[Fact]
	public void GameOverKeepsTheBetterScoreAsHighscore()
	{
		TestGame.Play();
		TestGame.Info.Highscore = 50;
		// Only 20 is added against a highscore of 50, so GameOver keeps 50 both as Highscore and
		// as PrevHighscore.
		TestGame.Manager.AddScore(20, null);
		TestGame.Manager.GameOver();
		TestGame.Run("wait 1");
		Assert.Equal(50, TestGame.Info.Highscore);
		Assert.Equal(50, TestGame.Info.PrevHighscore);
	}

	[Fact]
	public void TheCoinsMultiplierLastsItsDurationAndThenDropsBackToOne()
	{
		TestGame.New();
		TestGame.Run("wait 1");
		TestGame.Manager.SetCoinsMultiplier(2);
		Assert.Equal(2, TestGame.Manager.GetCoinsMultiplier());
		// A minute past its duration, so the restarted game reads the multiplier as expired.
		GameStatePrefs.SaveCoinMultiplier(2, DateTime.Now - Constants.COINS_MULTIPLIER_DURATION - TimeSpan.FromMinutes(1));
		GameStatePrefs.Save();
		TestGame.Restart();
		TestGame.Run("wait 1");
		Assert.Equal(1, TestGame.Manager.GetCoinsMultiplier());
	}

	[Fact]
	public void PrefsSurviveANewStart()
	{
		TestGame.New();
		DateTime gift = new DateTime(2026, 1, 2, 3, 4, 5);
		GameStatePrefs.SaveMainHighscore(77);
		GameStatePrefs.SaveTotalCoins(345);
		GameStatePrefs.SaveLastFreeGiftTime(gift);
		GameStatePrefs.SaveLanguage(3);
		GameStatePrefs.FacebookLogin = true;
		GameStatePrefs.SaveFirstPlay(false);
		GameStatePrefs.Save();
		TestGame.Restart();
		Assert.Equal(77, GameStatePrefs.GetMainHighscore());
		Assert.Equal(345, GameStatePrefs.GetTotalCoins());
		Assert.Equal(gift, GameStatePrefs.GetLastFreeGiftTime());
		Assert.Equal(3, GameStatePrefs.GetLanguage());
		Assert.True(GameStatePrefs.FacebookLogin);
		Assert.False(GameStatePrefs.IsFirstPlay());
	}
}
