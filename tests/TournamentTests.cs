/*
 * Ends runs through TestGame and reads the tournament screen, the HUD and Google Play or PlayFab
 * state. Expected ranks are computed from Local, the tournament manager's local championship.
 * StartBack edits the prefs JSON on disk to age the championship, so it must run before Restart
 * for the new start to read it. Board extracts the leaderboard line, and FriendsOnPlayFab reads
 * the friends board through the PlayFab client.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12 to 15: the championship, the friends tournament, Facebook connect and Google Play.
/// The shipped rivals score in rising bands under the day's top score (50 on day 1): the lowest
/// 4 to 9, the next 12 to 19, then 20 to 27, ... the best at most 51.
/// </summary>
public class TournamentTests
{
	/// <summary>
	/// The run ends with this score and the game-over screen is skipped to the skins menu, which
	/// opens the tournament screen when the ranks moved.
	/// </summary>
	static void RunEnds(int score)
	{
		TestGame.Manager.AddScore(score, null);
		TestGame.Manager.GameOver();
		TestGame.Run("wait 2", "click Skip");
	}

	/// <summary>
	/// A start that is not the first play, so Skip (or a tap, when signed in to Facebook) leads
	/// to the skins menu.
	/// </summary>
	static void LaterStart(string start = "click Skip")
	{
		// The prefs are saved before Restart, because the new start reads the file.
		GameStatePrefs.SaveFirstPlay(false);
		GameStatePrefs.Save();
		TestGame.Restart();
		TestGame.Run("wait 3", start, "wait 4");
	}

	/// <summary>
	/// Sets the saved championship's start date back, as the clock moving on would.
	/// </summary>
	static void StartBack(TimeSpan by)
	{
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(TestGame.Prefs));
		// The championship is stored as a JSON string inside the prefs' strings map, so it is
		// parsed, moved back by the span's ticks and written back as a string.
		JsonNode local = JsonNode.Parse((string)prefs["strings"]["Tournament_local"]);
		local["startDateTicks"] = (long)local["startDateTicks"] - by.Ticks;
		prefs["strings"]["Tournament_local"] = local.ToJsonString();
		File.WriteAllText(TestGame.Prefs, prefs.ToJsonString());
	}

	static string Board(string shown)
	{
		// Substring throws if the output has no "Rank 1 " board.
		return shown.Substring(shown.IndexOf("Rank 1 ")).Split('\n')[0];
	}

	static string FriendsOnPlayFab()
	{
		string board = null;
		// The result callback sets board, and the null error callback leaves board null. The tests
		// read it right after the call, so the callback must already have run.
		PlayFabClientAPI.GetFriendLeaderboard(new GetFriendLeaderboardRequest { StatisticName = "Global" },
			r => board = string.Join(", ", r.Leaderboard.Select(e => e.DisplayName + " " + e.StatValue)), null);
		return board;
	}

	static Tournament Local { get { return TestGame.Manager.GetTournamentManager().GetLocalTournament(); } }

	[Fact]
	public void ARunsScoreRanksThePlayerBehindAnEqualRivalPaysTheRanksPassedAndTheButtonShowsThePosition()
	{
		TestGame.Play();
		// Tying the third-lowest rival places the player behind it at rank 5, two ranks up from 7.
		// That pays 2 × 5 on top of 100, giving 110.
		PlayerData third = Local.players.Where(p => !p.isMe).OrderBy(p => p.score).ElementAt(2);
		RunEnds(third.score);
		string shown = TestGame.Run("wait 6", "show");
		Assert.Contains("Title Local | EndsIn ENDS IN | Time 23:5", shown);
		Assert.Contains("Day 1 | Prize 100 | Position 5 | Posfix th", shown);
		Assert.Contains("Rank 4 | Name " + third.userName + " | Score " + third.score + " | Rank 5 | Name PLAYER | Score " + third.score + " | Rank 6", shown);
		Assert.Equal(100 + 2 * 5, TestGame.Info.TotalCoins);
		Assert.Contains("localPositionText 5 | friendsPositionText -", TestGame.Run("click Quit", "wait 8", "show"));
	}

	[Fact]
	public void WhenTheTimeIsOverTheRanksPassedArePaidAndANewChampionshipStarts()
	{
		TestGame.New();
		TestGame.Run("wait 3");
		// A championship started a day ago is over at this start. A score of 20 lifts the player
		// from 7 to 5 for 110 coins while the timer reads 00:00, and a fresh championship then
		// puts the player last on 0.
		StartBack(TimeSpan.FromDays(1));
		TestGame.Restart();
		TestGame.Run("wait 3", "click Skip", "wait 3");
		RunEnds(20);
		string shown = TestGame.Run("wait 4", "show");
		Assert.Contains("NextIn NEXT IN | Time 00:00", shown);
		Assert.Contains("Rank 5 | Name PLAYER | Score 20", shown);
		Assert.Equal(110, TestGame.Info.TotalCoins);
		shown = TestGame.Run("wait 6", "show");
		Assert.Contains("EndsIn ENDS IN | Time 23:5", shown);
		Assert.Contains("Day 1 | Prize 100 | Position 7 | Posfix th", shown);
		Assert.EndsWith("Rank 7 | Name PLAYER | Score 0", Board(shown));
		Assert.True(Local.RemainingTime > TimeSpan.FromHours(23));
	}

	[Fact]
	public void AWinPaysTheDayRewardClosesTheBoardAndWhenTimeIsOverTheNextDayStarts()
	{
		TestGame.Play();
		// A score of 60 beats every rival (the best scores at most 51 on day 1). That passes five
		// ranks and adds the day's prize: 100 + 5 × 5 + 100.
		RunEnds(60);
		string shown = TestGame.Run("wait 9", "show");
		Assert.Contains("Closed CLOSED", shown);
		Assert.Contains("Text CHAMPIONSHIP WON", shown);
		Assert.Equal(100 + 5 * 5 + 100, TestGame.Info.TotalCoins);
		GameStatePrefs.SaveFirstPlay(false);
		GameStatePrefs.Save();
		StartBack(TimeSpan.FromDays(1));
		TestGame.Restart();
		shown = TestGame.Run("wait 3", "click Skip", "wait 5", "show");
		Assert.Contains("EndsIn ENDS IN", shown);
		Assert.Contains("Day 2 | Prize 150 | Position 7", shown);
		// Day 2's saved prices, 150 and 7, match the Prize and Position shown.
		Assert.Equal(new[] { 150, 7 }, Local.prices);
	}

	[Fact]
	public void InARunTheHudShowsThePointsToTheNextRivalAndMovesOnOncePassed()
	{
		TestGame.Play();
		PlayerData[] rivals = Local.players.Where(p => !p.isMe).OrderBy(p => p.score).ToArray();
		Assert.Contains("RivalName " + rivals[0].userName + " | RivalScore " + rivals[0].score + "\n", TestGame.Run("show"));
		TestGame.Manager.AddScore(10, null);
		// After 10 points the lowest rival, who scored 4 to 9, is passed, and the HUD shows the
		// next rival's score minus 10.
		Assert.Contains("RivalName " + rivals[1].userName + " | RivalScore " + (rivals[1].score - 10) + "\n", TestGame.Run("wait 1.5", "show"));
	}

	[Fact]
	public void TheChampionshipAndThePlayersRankSurviveARestart()
	{
		TestGame.Play();
		RunEnds(20);
		string before = Board(TestGame.Run("wait 6", "show"));
		LaterStart();
		Assert.Contains("localPositionText 5", TestGame.Run("show"));
		string shown = TestGame.Run("click Tournament", "wait 3", "show");
		// The board captured after the run must be identical when reopened from the skins menu
		// after a restart.
		Assert.Equal(before, Board(shown));
	}

	[Fact]
	public void TournamentConnectSignsInReportsTheScoreThroughPlayFabAndTheFriendsBoardShowsThePlayer()
	{
		TestGame.Play();
		RunEnds(20);
		Assert.Contains("TournamentConnect", TestGame.Run("wait 6", "click FriendsTab", "wait 2", "show"));
		string shown = TestGame.Run("click TournamentConnect", "wait 3", "show");
		Assert.Contains("Title Friends | Position 1 | Posfix st | Rank 1 | Name Local Player | Score 20", shown);
		Assert.DoesNotContain("FacebookConnect", shown);
		Assert.True(UnityEngine.Object.FindObjectOfType<TournamentUIController>().friendsLeaderboard.GetComponentInChildren<LeaderboardItemViewUI>().flag.enabled);
		// The restart reads 20 back from PlayFab. A lower report of 15 leaves it, while 30
		// replaces it, so only the best score is kept.
		LaterStart("tap");
		Assert.Equal("Local Player 20", FriendsOnPlayFab());
		Assert.Contains("friendsPositionText 1", TestGame.Run("show"));
		FacebookManager.Instance.ReportScore(15);
		Assert.Equal("Local Player 20", FriendsOnPlayFab());
		FacebookManager.Instance.ReportScore(30);
		Assert.Equal("Local Player 30", FriendsOnPlayFab());
		LaterStart("tap");
		Assert.Equal("PF000001 30", string.Join(", ", FacebookManager.Instance.GetFriends().Select(p => p.userId + " " + p.score)));
	}

	[Fact]
	public void ConnectOnTheMainMenuSignsInStartsTheGameAndLaterStartsOfferTapToStart()
	{
		TestGame.New();
		// Connect signs in to Facebook and starts the run directly. Later starts show only the tap
		// prompt, with an empty button list.
		TestGame.Run("wait 3", "click Connect", "wait 3");
		Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
		Assert.True(FacebookManager.Instance.IsLoggedIn());
		TestGame.Restart();
		string shown = TestGame.Run("wait 3", "show");
		Assert.Contains("texts: TapToStart TAP TO START\nbuttons: \n", shown);
		TestGame.Run("tap", "wait 3");
		Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
	}

	[Fact]
	public void GooglePlaySignsInFromTheSkinsMenuAndAtLaterStartsItsScreensShowAndRateOpensTheStore()
	{
		TestGame.Play();
		RunEnds(35);
		// The skins menu neither signs in to Google Play nor reports a score. The first
		// Leaderboards click signs in and saves SocialLogin, and the second shows the board.
		string shown = TestGame.Run("wait 6", "click Quit", "wait 8", "show");
		Assert.DoesNotContain("google play", shown);
		Assert.Empty(Social.Scores);
		Assert.Contains("google play: Local Player\n", TestGame.Run("click Leaderboards", "show"));
		Assert.True(GameStatePrefs.SocialLogin);
		Assert.Contains("google play: Local Player, shown leaderboard", TestGame.Run("click Leaderboards", "show"));
		Assert.Contains("google play: Local Player, shown achievements", TestGame.Run("click Achievements", "show"));
		Assert.Contains("opened: market://details?id=" + Constants.ANDROID_APPID + "\n", TestGame.Run("click RateApp", "show"));
		// Because SocialLogin was saved, this start signs in at launch, and the next run's 40 is
		// reported to the world ranking board.
		TestGame.Restart();
		Assert.Contains("google play: Local Player\n", TestGame.Run("wait 3", "show"));
		TestGame.Run("click Skip", "wait 3");
		RunEnds(40);
		Assert.Equal(40, Social.Scores[LeaderboardsIdMap.GetLeaderboardId(LeaderboardIdentifier.WORLD_RANKING)]);
	}

	[Fact]
	public void GooglePlayLogoutSignsOutAndLaterStartsStaySignedOut()
	{
		TestGame.New(() => GameStatePrefs.SocialLogin = true);
		Assert.Contains("google play: Local Player\n", TestGame.Run("wait 3", "show"));
		// Logout takes effect at once, and the next start stays signed out even though the prefs
		// began with SocialLogin true.
		ServicesManager.Logout();
		Assert.DoesNotContain("google play", TestGame.Run("show"));
		TestGame.Restart();
		Assert.DoesNotContain("google play", TestGame.Run("wait 3", "show"));
	}
}
