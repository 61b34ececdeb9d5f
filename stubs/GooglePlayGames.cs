// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): PlayGamesPlatform is the Social
// platform that signs in (and out) one local user, keeps score reports and records the screens asked for (see Social).
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform instance;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = instance ??= new PlayGamesPlatform();
			return instance;
		}

		public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

		public void SignOut() { localUser.authenticated = false; }
	}
}
