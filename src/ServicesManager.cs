/*
 * Static wrapper over Unity's Social API for Google Play Games sign-in, achievements, leaderboards
 * and score reporting. Login saves the outcome in GameStatePrefs, passes it to ServicesGooglePlay,
 * and then raises EventAuthenticate.
 */
using UnityEngine;
using System;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public static class ServicesManager
{
    static Action<bool> pm;
        
    public static event Action<bool> EventAuthenticate;

    public static void Init()
    {
        ServicesGooglePlay.Init();
    }

    public static void Login()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            GameStatePrefs.SocialLogin = success;
            GameStatePrefs.Save();

            ServicesGooglePlay.OnAuthenticateCallback(success);

            if (EventAuthenticate != null)
            {
                EventAuthenticate(success);
            }
        });
    }

    public static bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    public static void Logout()
    {
        // Clears the saved preference before signing out of Play Games.
        GameStatePrefs.SocialLogin = false;
        PlayGamesPlatform.Instance.SignOut();
    }

    public static void ShowAchievements()
    {
        // When not signed in, this starts sign-in and returns without opening the UI, so the
        // caller has to ask again.
        if (!IsAuthenticated())
        {
            Login();
            return;
        }

        Social.ShowAchievementsUI();
        AnalyticsManager.ScreenVisited(GameScreen.SocialAchievements);
    }

    public static void ShowLeaderboards()
    {
        if (!IsAuthenticated())
        {
            Login();
            return;
        }

        Social.ShowLeaderboardUI();
        AnalyticsManager.ScreenVisited(GameScreen.SocialLeaderboards);
    }

    public static void ReportScore(long score)
    {
        // Scores are dropped silently when there is no session. The callback is null, so the
        // outcome is never observed.
        if (!IsAuthenticated()) {
            return;
        }
        
        Social.ReportScore(score, LeaderboardsIdMap.GetLeaderboardId(LeaderboardIdentifier.WORLD_RANKING), null);
    }

    public static void RateApp()
    {
        Application.OpenURL(string.Format("market://details?id={0}", Constants.ANDROID_APPID));
    }
}
