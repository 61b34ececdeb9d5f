// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): a plain local game server. Facebook login opens
// (or creates) the account of that access token; the player's display name, avatar and reported statistics are kept
// (last value reported wins), and the world and friends leaderboards are built from them (the only friend is the
// player; the Facebook friends list is empty). Each call answers at once through its callbacks. The server outlives
// the game: its accounts are kept in the JSON file named by GAME_PREFS (default prefs.json) with ".playfab" after it,
// read at each start and written when they change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab.ClientModels
{
	public class LoginWithFacebookRequest { public string AccessToken; public bool? CreateAccount; }
	public class LoginResult { public string PlayFabId; }
	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult { }
	public class UpdateAvatarUrlRequest { public string ImageUrl; }
	public class EmptyResult { }
	public class StatisticUpdate { public string StatisticName; public int Value; }
	public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
	public class UpdatePlayerStatisticsResult { }
	public class PlayerProfileViewConstraints { public bool ShowAvatarUrl, ShowDisplayName; }
	public class GetLeaderboardRequest { public int? MaxResultsCount; public string StatisticName; public PlayerProfileViewConstraints ProfileConstraints; }
	public class GetFriendLeaderboardRequest { public bool? IncludeFacebookFriends, IncludeSteamFriends; public string StatisticName; public PlayerProfileViewConstraints ProfileConstraints; }
	public class PlayerProfileModel { public string AvatarUrl; }
	public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue; public PlayerProfileModel Profile; }
	public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetFriendsListRequest { public bool? IncludeFacebookFriends; }
	public class UserFacebookInfo { public string FacebookId, FullName; }
	public class FriendInfo { public string FriendPlayFabId; public UserFacebookInfo FacebookInfo; }
	public class GetFriendsListResult { public List<FriendInfo> Friends; }
}

namespace PlayFab
{
	public class PlayFabError
	{
		public string ErrorMessage;

		public string GenerateErrorReport()
		{
			return "PlayFab error: " + ErrorMessage;
		}
	}

	public static class PlayFabClientAPI
	{
		class Player
		{
			public string Id, DisplayName, AvatarUrl;
			public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		}

		// The accounts by Facebook access token, and the one signed in.
		static Dictionary<string, Player> players = new Dictionary<string, Player>();
		static Player me;
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
		static string FilePath => (Environment.GetEnvironmentVariable("GAME_PREFS") is string p && p != "" ? p : "prefs.json") + ".playfab";

		// A new start of the game is a new process: nobody signed in, the accounts read back.
		internal static void Reset()
		{
			players = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, Player>>(File.ReadAllText(FilePath), json) : new Dictionary<string, Player>();
			me = null;
		}

		static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(players, json));

		public static bool IsClientLoggedIn()
		{
			return me != null;
		}

		// Answers false (after the error callback) when no player is signed in.
		static bool LoggedIn(Action<PlayFabError> error)
		{
			if (me == null)
				error?.Invoke(new PlayFabError { ErrorMessage = "Must be logged in to call this method" });
			return me != null;
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!players.TryGetValue(request.AccessToken, out me))
			{
				players[request.AccessToken] = me = new Player { Id = "PF" + (players.Count + 1).ToString("D6") };
				Save();
			}
			resultCallback?.Invoke(new LoginResult { PlayFabId = me.Id });
		}

		// A change to the signed-in player's account: kept, written, then answered.
		static void Change<T>(Action<PlayFabError> error, Action change, Action<T> result, T answer)
		{
			if (!LoggedIn(error))
				return;
			change();
			Save();
			result?.Invoke(answer);
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Change(errorCallback, () => me.DisplayName = request.DisplayName, resultCallback, new UpdateUserTitleDisplayNameResult());
		}

		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Change(errorCallback, () => me.AvatarUrl = request.ImageUrl, resultCallback, new EmptyResult());
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Change(errorCallback, () => request.Statistics.ForEach(s => me.Statistics[s.StatisticName] = s.Value), resultCallback, new UpdatePlayerStatisticsResult());
		}

		static GetLeaderboardResult Board(IEnumerable<Player> from, string statistic, int max, PlayerProfileViewConstraints show)
		{
			show = show ?? new PlayerProfileViewConstraints();
			var board = from.Where(p => p.Statistics.ContainsKey(statistic)).OrderByDescending(p => p.Statistics[statistic]).Take(max)
				.Select(p => new PlayerLeaderboardEntry
				{
					PlayFabId = p.Id,
					DisplayName = p.DisplayName,
					StatValue = p.Statistics[statistic],
					Profile = new PlayerProfileModel { AvatarUrl = show.ShowAvatarUrl ? p.AvatarUrl : null }
				});
			return new GetLeaderboardResult { Leaderboard = board.ToList() };
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (LoggedIn(errorCallback))
				resultCallback?.Invoke(Board(players.Values, request.StatisticName, request.MaxResultsCount ?? 10, request.ProfileConstraints));
		}

		public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (LoggedIn(errorCallback))
				resultCallback?.Invoke(Board(new[] { me }, request.StatisticName, 100, request.ProfileConstraints));
		}

		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (LoggedIn(errorCallback))
				resultCallback?.Invoke(new GetFriendsListResult { Friends = new List<FriendInfo>() });
		}
	}
}
