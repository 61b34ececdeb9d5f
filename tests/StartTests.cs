/*
 * Checks the launch screen, where Skip leads on a first and on a later play, and that a run's
 * score and coins are read back after a restart.
 */
using Xunit;

/// <summary>
/// Jobs 1, 2 and 19: launch, start a game, progress that lasts.
/// </summary>
public class StartTests
{
	[Fact]
	public void LaunchLoadsTheGameSceneAndOffersSkipAndConnect()
	{
		TestGame.New();
		string shown = TestGame.Run("wait 3", "show");
		Assert.Contains("scenes: MainMenu Game", shown);
		Assert.Contains("buttons: Skip Connect", shown);
		Assert.Equal("nd", Localization.GetText("POSITION_POSFIX_2"));
	}

	[Fact]
	public void SkipOnAFirstPlayGoesStraightToPlayingAndUnloadsTheMenu()
	{
		TestGame.Play();
		// The trailing newline means Game is the only scene still loaded.
		Assert.Contains("scenes: Game\n", TestGame.Run("show"));
		Assert.NotNull(PlayerController.Instance.GetPlayerInstance());
	}

	[Fact]
	public void SkipOnALaterPlayGoesToTheSkinsMenu()
	{
		TestGame.New(() => GameStatePrefs.SaveFirstPlay(false));
		TestGame.Run("wait 3", "click Skip", "wait 3");
		Assert.Equal(GameStateType.SKINS_MENU, TestGame.Info.CurrentState);
	}

	[Fact]
	public void HighscoreAndCoinsOfARunAreReadBackByANewStart()
	{
		TestGame.Play();
		TestGame.Manager.AddScore(25, null);
		TestGame.Manager.AddCoins(40);
		TestGame.Manager.GameOver();
		TestGame.Run("wait 1");
		TestGame.Restart();
		string shown = TestGame.Run("wait 3", "show");
		// The 140 coins are 100 more than the 40 added in the run.
		Assert.Contains("total coins: 140  highscore: 25", shown);
	}
}
