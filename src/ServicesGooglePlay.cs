using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

/// <summary>
/// Google Play Games as the platform behind Social, used by ServicesManager.
/// </summary>
public static class ServicesGooglePlay
{
	public static void Init()
	{
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
		PlayGamesPlatform.Activate();
	}

	public static void OnAuthenticateCallback(bool success)
	{
		Debug.Log(success ? "Google Play signed in as " + Social.localUser.userName : "Google Play sign-in failed");
	}
}
