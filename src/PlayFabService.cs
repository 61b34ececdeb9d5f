/*
 * Wraps the PlayFab client API for this game: login with a Facebook token, display name and avatar
 * updates, writes to the Global statistic, and loading a leaderboard into a PlayerData list.
 * Results come back only through the three events. A friend load is two requests in a row. The
 * leaderboard request fills friends and friendsDict, then the friends list request adds Facebook
 * ids and names to matching entries before EventLoadFriendsCallback passes the list on. The
 * request objects are fields that are reused for every call.
 */
using UnityEngine;     // We need to reference Unity
using System;          // Needed in order to do exception handling
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;

public class PlayFabService
{
    private const string LEADERBOARD_GLOBAL = "Global";

    private string loggedUserId;

    /// <summary>
    /// friends keeps leaderboard order, and friendsDict indexes the same PlayerData objects by
    /// PlayFab id. Both are cleared at the start of each load, and the list itself is handed to
    /// subscribers.
    /// </summary>
    private List<PlayerData> friends = new List<PlayerData>();
    private Dictionary<string, PlayerData> friendsDict = new Dictionary<string, PlayerData>();

    /// <summary>
    /// This is a single shared request. ReportScoreViaPlayFab overwrites its one statistic value,
    /// and the success handler reads that value back.
    /// </summary>
    UpdatePlayerStatisticsRequest updatePlayerStatsRequest = new UpdatePlayerStatisticsRequest()
    {
        Statistics = new List<StatisticUpdate>()
        {
            new StatisticUpdate()
            {
                StatisticName = LEADERBOARD_GLOBAL,
                Value = 0
            }
        }
    };

    GetFriendLeaderboardRequest friendLeaderboardRequest = new GetFriendLeaderboardRequest()
    {
        IncludeFacebookFriends = true,
        IncludeSteamFriends = false,
        StatisticName = LEADERBOARD_GLOBAL,
        ProfileConstraints = new PlayerProfileViewConstraints()
        {
            ShowAvatarUrl = true,
            ShowDisplayName = true
        }
    };

    /// <summary>
    /// Fetches the top 15 entries of the Global statistic.
    /// </summary>
    GetLeaderboardRequest worldLeaderboardRequest = new GetLeaderboardRequest()
    {
        MaxResultsCount = 15,
        StatisticName = LEADERBOARD_GLOBAL,
        ProfileConstraints = new PlayerProfileViewConstraints()
        {
            ShowAvatarUrl = true,
            ShowDisplayName = true
        }
    };

    #region LOGIN

    public event Action<bool, string> EventLoginCallback;

    public bool IsLoggedIn()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            return false;
        }

        return true;
    }

    public void LoginPlayFab(string accessToken)
    {
        try
        {
            // CreateAccount lets PlayFab create an account the first time it sees this Facebook
            // user. An exception thrown while sending is only logged and raises no event.
            LoginWithFacebookRequest request = new LoginWithFacebookRequest()
            {
                AccessToken = accessToken,
                CreateAccount = true
            };
            PlayFabClientAPI.LoginWithFacebook(request, PlayFabOnLoginSuccess, PlayFabOnLoginFailure);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
    }

    private void PlayFabOnLoginSuccess(LoginResult result)
    {
        Debug.Log("Congratulations, you made your first successful API call!");

        // Kept so that leaderboard entries with this id are marked as the local player.
        loggedUserId = result.PlayFabId;

        if (EventLoginCallback != null)
        {
            EventLoginCallback(true, loggedUserId);
        }
    }

    public void UpdatePlayerData(string displayName, string avatarUrl)
    {
        try
        {
            // Each non-empty value is sent as its own request, and failures are only logged
            // through PlayFabOnError.
            if (!string.IsNullOrEmpty(displayName))
            {
                UpdateUserTitleDisplayNameRequest titleRequest = new UpdateUserTitleDisplayNameRequest()
                {
                    DisplayName = displayName
                };
                PlayFabClientAPI.UpdateUserTitleDisplayName(titleRequest, PlayFabUpdateUserTitleSuccess, PlayFabOnError);
            }

            if (!string.IsNullOrEmpty(avatarUrl))
            {
                UpdateAvatarUrlRequest request = new UpdateAvatarUrlRequest()
                {
                    ImageUrl = avatarUrl
                };
                PlayFabClientAPI.UpdateAvatarUrl(request, PlayFabEmptyResultCallback, PlayFabOnError);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
    }
    #endregion

    #region Report Score

    public void ReportScoreViaPlayFab (int score)
    {
        try
        {
            updatePlayerStatsRequest.Statistics[0].Value = score;
            PlayFabClientAPI.UpdatePlayerStatistics(updatePlayerStatsRequest, PlayFabOnUpdateStatisticsSuccess, PlayFabOnError);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
    }
    #endregion

    #region Friends

    /// <summary>
    /// Uses the same success path as LoadFriends, so world results also get Facebook info merged in
    /// and arrive through EventLoadFriendsCallback.
    /// </summary>
    public void LoadWorldLeaderboard()
    {
        friends.Clear();
        friendsDict.Clear();

        PlayFabClientAPI.GetLeaderboard(worldLeaderboardRequest, PlayFabOnGetFriendLeaderboardSuccess, PlayFabGetFriendsLeaderboardError);
    }

    public void LoadFriends()
    {
        friends.Clear();
        friendsDict.Clear();

        PlayFabClientAPI.GetFriendLeaderboard(friendLeaderboardRequest, PlayFabOnGetFriendLeaderboardSuccess, PlayFabGetFriendsLeaderboardError);
    }

    public void LoadFacebookFriendsInfo()
    {
        GetFriendsListRequest friendsRequest = new GetFriendsListRequest()
        {
            IncludeFacebookFriends = true,
        };

        PlayFabClientAPI.GetFriendsList (friendsRequest, PlayFabOnGetFacebookFriendsSuccess, PlayFabGetFriendsLeaderboardError);
    }

    private void PlayFabOnGetFacebookFriendsSuccess(GetFriendsListResult result)
    {
        Debug.Log("PlayFabOnGetFacebookFriendsSuccess Count = " + result.Friends.Count);
        for (int i = 0; i < result.Friends.Count; i++)
        {
            FriendInfo fInfo = result.Friends[i];
            // Friends without a leaderboard entry are ignored; only existing entries are filled
            // in.
            if (friendsDict.ContainsKey(fInfo.FriendPlayFabId))
            {
                PlayerData player = friendsDict[fInfo.FriendPlayFabId];

                player.facebookUserId = fInfo.FacebookInfo.FacebookId;
                player.facebookUserName = fInfo.FacebookInfo.FullName;
            }
        }

        if (EventLoadFriendsCallback != null)
        {
            EventLoadFriendsCallback(true, friends);
        }
    }

    public static string ProcessName(string name)
    {
        // Null or empty names are returned unchanged. Otherwise one fixed substring is shortened
        // and every ñ becomes n.
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }
        if (name.Contains("Bartholomew"))
        {
            name = name.Replace("Bartholomew", "Bart");
        }
        return name.Replace('ñ', 'n');
    }

    private void PlayFabOnGetFriendLeaderboardSuccess(GetLeaderboardResult result)
    {
        Debug.Log("GetFriendLeaderboardSuccess Count = " + result.Leaderboard.Count);
        for (int i = 0; i < result.Leaderboard.Count; i++)
        {
            PlayerLeaderboardEntry friend = result.Leaderboard[i];
            int score = friend.StatValue;

            PlayerData friendPlayerData;
            string friendId = friend.PlayFabId;
            // Entries are merged by PlayFab id, and the higher score is kept. For example, id A
            // with 300 and then A with 500 gives one A entry with 500.
            if (!friendsDict.ContainsKey(friendId))
            {
                friendPlayerData = new PlayerData()
                {
                    userId = friendId,
                    userName = ProcessName(friend.DisplayName),
                    score = friend.StatValue,
                    avatarUrl = friend.Profile.AvatarUrl,
                    isMe = friendId == this.loggedUserId,
                    isFacebook = true
                };
                friendsDict.Add(friendPlayerData.userId, friendPlayerData);
                friends.Add(friendPlayerData);
            }
            else
            {
                friendPlayerData = friendsDict[friendId];
            }

            friendPlayerData.score = Mathf.Max(friendPlayerData.score, score);
        }

        // The friends-list request starts only after the leaderboard is processed, and its success
        // raises the event. A failure in either step goes to PlayFabGetFriendsLeaderboardError.
        LoadFacebookFriendsInfo();
    }

    /// <summary>
    /// Shared by both loading steps; it reports failure with a null list.
    /// </summary>
    private void PlayFabGetFriendsLeaderboardError(PlayFabError error)
    {
        if (EventLoadFriendsCallback != null)
        {
            EventLoadFriendsCallback(false, null);
        }
    }

    private void PlayFabUpdateUserTitleSuccess(UpdateUserTitleDisplayNameResult result)
    {
    }

    private void PlayFabEmptyResultCallback(EmptyResult result)
    {
    }

    public event Action<bool, List<PlayerData>> EventLoadFriendsCallback;

    /// <summary>
    /// Subscribers are notified before the error report is logged.
    /// </summary>
    private void PlayFabOnLoginFailure(PlayFabError error)
    {
        if (EventLoginCallback != null)
        {
            EventLoginCallback(false, null);
        }

        Debug.LogError(error.GenerateErrorReport());
    }



    public event Action<int> EventReportScoreSuccess;
    private void PlayFabOnUpdateStatisticsSuccess(UpdatePlayerStatisticsResult result)
    {
        Debug.Log("UpdateStatisticsSuccess!");

        if (EventReportScoreSuccess != null)
        {
            // Reports the value currently held in the shared request, which is the score most
            // recently sent.
            EventReportScoreSuccess(updatePlayerStatsRequest.Statistics[0].Value);
        }
    }

    /// <summary>
    /// Used for the name, avatar and statistic calls. It raises no event, so a failed score write
    /// leaves the manager's confirmed score unchanged.
    /// </summary>
    private void PlayFabOnError(PlayFabError error)
    {

        Debug.LogWarning("Error on PlayFab call");
        Debug.LogError(error.GenerateErrorReport());
    }
    #endregion
}
