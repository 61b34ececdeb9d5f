/*
 * Chains Facebook login, PlayFab login with the Facebook token, loading the user's name and avatar
 * URL, the PlayFab friend leaderboard, and each friend's picture. InitializationCoroutine runs
 * these steps in order. It starts each asynchronous call, then waits on a bool flag that the
 * matching callback sets. Every callback path, success or error, has to set its flag, or the
 * coroutine keeps waiting. GetFriends returns the list built here, and ReportScore sends scores
 * through the same PlayFabService.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FacebookManagerImpl : FacebookManager
{
    private const string APP_ID = "YOUR_FACEBOOK_APP_ID";
    public PlayersConfigurationData fakePlayersData;

    private PlayFabService playFabService = new PlayFabService();

    private int highscoreReportedOk;
    private int newHighscore;
    private string loggedFacebookUserName;
    private string loggedFacebookAvatarUrl;

    private bool loginSuccessful;
    private bool loginFailed;

    private bool loadUserDataCompleted;

    private bool loadFriendsCompleted;

    private List<PlayerData> friends = new List<PlayerData>();
    private List<PlayerData> fakePlayers = new List<PlayerData>();

    /// <summary>
    /// Subscribes to the service's events. The service itself comes from the field initializer, so
    /// each component has its own.
    /// </summary>
    public FacebookManagerImpl()
    {
        // LOGIN

        playFabService.EventLoginCallback += OnPlayFabLoginCallback;

        // FRIENDS

        playFabService.EventLoadFriendsCallback += OnPlayFabLoadFriendCallback;

        // SCORE

        playFabService.EventReportScoreSuccess += OnPlayFabReportScoreSuccess;
    }

    /// <summary>
    /// Empties fakePlayers before it is appended to friends, so repeated friend loads do not stack
    /// earlier entries.
    /// </summary>
    private void LoadFakePlayers()
    {
        fakePlayers.Clear();
    }

    #region PlayFab

    public string LoggedFacebookUserId
    {
        get 
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        }
    }

    /// <summary>
    /// The user's name and avatar URL must be loaded before friends, because the friend callback
    /// copies them into the local player's entry. Each flag is reset just before its request, so a
    /// value left from an earlier run cannot end a wait early. If login fails the coroutine stops
    /// and EventLogin is not raised.
    /// </summary>
    public override IEnumerator InitializationCoroutine()
    {
        loginSuccessful = false;
        loginFailed = false;

        Init();

        yield return new WaitUntil(() => loginSuccessful || loginFailed);
        if (loginFailed)
        {
            yield break;
        }

        loadUserDataCompleted = false;

        LoadLoggedUserData();

        yield return new WaitUntil(() => loadUserDataCompleted);

        loadFriendsCompleted = false;
        UpdateFriends();

        yield return new WaitUntil(() => loadFriendsCompleted);

        // Avatar lookups run only when the friend load produced entries. URLs are filled in first,
        // because pictures are downloaded from them.
        if (friends != null && friends.Count > 0)
        {
            yield return StartCoroutine(LoadProfileAvatarUrls());
            yield return StartCoroutine(LoadProfilePictures());
        }

        OnLogin();
    }

	public override void Init()
	{
		AndroidJNIHelper.debug = true;
		
		if (!FB.IsInitialized)
		{
			FB.Init(() =>
			{
                Login();
			});
		}
		else
		{
			FB.ActivateApp();

            Login();
		}
	}

	public override bool IsLoggedIn()
	{
		// Both sessions are required: a Facebook session with a non-empty token and a PlayFab
		// client session.
		if (!FB.IsInitialized || !FB.IsLoggedIn || AccessToken.CurrentAccessToken == null || string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString))
		{
			return false;
		}

        if (!playFabService.IsLoggedIn())
        {
            return false;
        }

        return true;
	}

    private void Login()
    {
        // A user who is already logged in skips the permission dialog. The callback is then passed
        // null, which works because it reads FB.IsLoggedIn and not the result.
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>(){"user_friends"};
            FB.LogInWithReadPermissions(perms, HandleLoginCallback);
        }
        else
        {
            HandleLoginCallback(null);
        }
    }

    void HandleLoginCallback (ILoginResult result)
    {
        // This only confirms Facebook login. loginSuccessful waits for PlayFab, whose outcome
        // arrives in OnPlayFabLoginCallback.
        if (FB.IsLoggedIn)
        {
            GameStatePrefs.FacebookLogin = true;
            playFabService.LoginPlayFab(AccessToken.CurrentAccessToken.TokenString);
        }
        else
        {
            loginFailed = true;
        }
    }



    private void OnPlayFabLoginCallback(bool success, string playFabUserId)
    {
        if (success)
        {
            loginSuccessful = true;
        }
        else
        {
            loginFailed = true;
        }
    }

    #endregion

    #region User Data

    private void LoadLoggedUserData()
    {
        // This is the first of two chained requests. The name handler starts the avatar request,
        // and loadUserDataCompleted is set only when the avatar handler finishes, or earlier if
        // either request fails.
        FB.API("/me?fields=name", HttpMethod.GET, emptyDict, HandleGetLoggedUserName);
    }

    Dictionary<string,string> emptyDict = new Dictionary<string,string>();
    void HandleGetLoggedUserName (IGraphResult result)
    {
        Debug.Log("HandleGetLoggedUserName = " + result.RawResult);
        // On cancel or error the chain ends here with name and avatar URL unset. The flag is still
        // set so InitializationCoroutine can go on.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            loadUserDataCompleted = true;
            return;
        }

        Dictionary<string,object> data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        loggedFacebookUserName = data["name"].ToString();
        loggedFacebookUserName = PlayFabService.ProcessName(loggedFacebookUserName);

        LoadLoggedUserAvatarUrl();
    }

    private void LoadLoggedUserAvatarUrl()
    {
        // With redirect=false the Graph picture endpoint returns JSON holding data.url instead of
        // the image, and the handlers parse that JSON.
        FB.API(string.Format("{0}/picture?", LoggedFacebookUserId),
            HttpMethod.GET,
            new Dictionary<string,string>(){{"width", "100"}, {"height", "100"}, {"redirect", "false"}},
            HandleGetLoggedUserPicture);
    }

    private void LoadFriendUserAvatarUrl(string facebookUserId)
    {
        FB.API(string.Format("{0}/picture?", facebookUserId),
            HttpMethod.GET,
            new Dictionary<string,string>(){{"width", "100"}, {"height", "100"}, {"redirect", "false"}},
            HandleGetFriendUserPicture);
    }

    /// <summary>
    /// There is one shared result slot and one flag, so friend avatar requests must run one at a
    /// time, as LoadProfileAvatarUrls runs them.
    /// </summary>
    private string friendAvatarUrl;
    bool loadFriendAvatarUrlCompleted;
    void HandleGetFriendUserPicture (IGraphResult result)
    {
        Debug.Log("HandleGetFriendUserPicture = " + result.RawResult);
        // On failure friendAvatarUrl keeps the null the caller set, so the friend's avatarUrl is
        // replaced with null.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            loadFriendAvatarUrlCompleted = true;
            return;
        }

        Dictionary<string,object> data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        Dictionary<string,object> innerData = (Dictionary<string,object>)data["data"];
        friendAvatarUrl = (string)innerData["url"];

        loadFriendAvatarUrlCompleted = true;
    }

    void HandleGetLoggedUserPicture (IGraphResult result)
    {
        Debug.Log("HandleGetLoggedUserPicture = " + result.RawResult);
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            loadUserDataCompleted = true;
            return;
        }

        Dictionary<string,object> data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        Dictionary<string,object> innerData = (Dictionary<string,object>)data["data"];
        loggedFacebookAvatarUrl = (string)innerData["url"];

        // Name and avatar are sent to PlayFab together, and only when a URL came back.
        if (!string.IsNullOrEmpty(loggedFacebookAvatarUrl))
        {
            playFabService.UpdatePlayerData(loggedFacebookUserName, loggedFacebookAvatarUrl);
        }

        loadUserDataCompleted = true;
    }

    #endregion

    #region Friends

    public void UpdateFriends()
    {
        // Without both sessions the friend list stays as it was and the wait is released at once.
        if (!IsLoggedIn())
        {
            loadFriendsCompleted = true;
            return;
        }

        playFabService.LoadFriends();
    }

    private void OnPlayFabLoadFriendCallback(bool success, List<PlayerData> list)
    {
        if (!success)
        {
            loadFriendsCompleted = true;
            return;
        }

        // This is the service's own list object, so a later LoadFriends on the service clears the
        // same list that GetFriends returns.
        friends = list;
        bool playerFound = false;
        if (friends != null)
        {
            for (int i = 0, cnt = friends.Count; i < cnt; i++)
            {
                PlayerData playerData = friends[i];
                // The first entry marked as the logged user gets the Facebook id, name and avatar.
                // Its server score becomes the last confirmed score, and newHighscore is reset to
                // -1.
                if (playerData != null && playerData.isMe)
                {
                    playerData.facebookUserId = LoggedFacebookUserId;
                    playerData.avatarUrl = loggedFacebookAvatarUrl;
                    playerData.userName = loggedFacebookUserName;
                    highscoreReportedOk = playerData.score;
                    newHighscore = -1;
                    playerFound = true;
                    break;
                }
            }
        }

        // When the user has no leaderboard entry yet, one is added with the local highscore, or 0
        // when no game state is available.
        if (!playerFound)
        {
            int localScore = 0;
            if (GameStateManager.Instance != null)
            {
                GameStateInfo gameInfo = GameStateManager.Instance.GetGameInfo();
                if (gameInfo != null)
                {
                    localScore = gameInfo.Highscore;
                }
            }

            PlayerData playerData = new PlayerData()
            {
                facebookUserId = LoggedFacebookUserId,
                avatarUrl = loggedFacebookAvatarUrl,
                isFacebook = true,
                isMe = true,
                score = localScore,
                userName = loggedFacebookUserName
            };
            friends.Add(playerData);
        }

        LoadFakePlayers();
        friends.AddRange(fakePlayers);

        loadFriendsCompleted = true;
    }

    public override List<PlayerData> GetFriends()
    {
        return friends;
    }
    #endregion

    #region Report Score

    public override void ReportScore(int score)
    {
        // Only positive scores that exceed neither the confirmed score nor the last attempted
        // score are skipped. Example: after a friend load the confirmed score is 500 and
        // newHighscore is -1. ReportScore(300) is sent, because 300 <= -1 fails. A following
        // ReportScore(200) is skipped, because 200 <= 500 and 200 <= 300. Zero and negative scores
        // are never skipped.
        if (score > 0 && score <= highscoreReportedOk && score <= newHighscore)
        {
            return;
        }

        // This is recorded even when not logged in, so it still affects the skip check for later
        // calls.
        newHighscore = score;

        if (!IsLoggedIn())
        {
            return;
        }

        playFabService.ReportScoreViaPlayFab(score);
    }
        

    /// <summary>
    /// The score passed in is the value the service last placed in its request.
    /// </summary>
    private void OnPlayFabReportScoreSuccess(int score)
    {
        highscoreReportedOk = score;
    }

    #endregion

    #region Avatars
    IEnumerator LoadProfileAvatarUrls()
    {
        // Requests run one after another because they share friendAvatarUrl. Entries without a
        // Facebook id are skipped.
        for (int i = 0; i < friends.Count; i++)
        {
            PlayerData playerData = friends[i];
            if (string.IsNullOrEmpty(playerData.facebookUserId))
            {
                continue;
            }

            friendAvatarUrl = null;
            loadFriendAvatarUrlCompleted = false;
            LoadFriendUserAvatarUrl(playerData.facebookUserId);

            yield return new WaitUntil(() => loadFriendAvatarUrlCompleted);

            playerData.avatarUrl = friendAvatarUrl;
        }
    }

    IEnumerator LoadProfilePictures()
    {
        for (int i = 0; i < friends.Count; i++)
        {
            PlayerData playerData = friends[i];
            if (string.IsNullOrEmpty(playerData.avatarUrl))
            {
                continue;
            }

            yield return StartCoroutine(FetchProfilePic(playerData.userId, playerData.avatarUrl));
        }
    }

    IEnumerator FetchProfilePic(string user_id, string url)
    {
        Debug.Log("FetchProfilePic url = " + url + " - user = " + user_id);
        var www = new WWW(url);
        yield return www;
        // A failed download leaves the player's avatar as it was.
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield break;
        }

        // The sprite goes to the first entry whose userId equals the requested one. It has a
        // centred pivot and 200 pixels per unit.
        for (int i = 0; i < friends.Count; i++)
        {
            PlayerData playerData = friends[i];
            if (playerData.userId == user_id)
            {
                playerData.avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f,.5f), 200f);	
                Debug.Log("FetchProfilePic Sprite created");
                break;
            }
        }
        www.Dispose();
    }
    #endregion
}
