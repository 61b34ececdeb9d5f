// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active platform signs in one
// local user; score reports are kept and logged; the platform's screens are not shown, only recorded and logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public string userName => "Local Player";
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
	}

	public class Local
	{
		public LocalUser localUser { get; } = new LocalUser();

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				Social.Scores[board] = score;
				Debug.Log("Social: score " + score + " to " + board);
			}
			callback?.Invoke(localUser.authenticated);
		}

		public void ShowAchievementsUI() { Show("achievements"); }
		public void ShowLeaderboardUI() { Show("leaderboard"); }

		void Show(string ui)
		{
			Social.LastShownUI = ui;
			Debug.Log("Social: show " + ui);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// Last score reported to each leaderboard id, and the last screen asked for ("achievements", "leaderboard").
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static string LastShownUI;
		internal static Local Active = new Local();
		public static LocalUser localUser => Active.localUser;

		// A new start of the game is a new process: the default platform, signed out, nothing reported or shown.
		internal static void Reset()
		{
			Scores.Clear();
			LastShownUI = null;
			Active = new Local();
		}

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
