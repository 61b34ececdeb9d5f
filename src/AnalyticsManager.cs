/*
 * Turns each game event into one Debug.Log line of the form "Analytics <event> <args>", with the
 * arguments joined by spaces. Every public method only names its event and forwards its arguments
 * to Log.
 */
using UnityEngine;

/// <summary>
/// Game events for analytics. No analytics service is attached, so each event is one log line.
/// </summary>
public static class AnalyticsManager
{
	public static void ScreenVisited(GameScreen screen) { Log("ScreenVisited", screen); }
	public static void FacebookConnectClick(GameScreen screen) { Log("FacebookConnectClick", screen); }
	public static void FacebookConnectCompleted(GameScreen screen) { Log("FacebookConnectCompleted", screen); }
	public static void VideoAdOffer(GameScreen screen) { Log("VideoAdOffer", screen); }
	public static void VideoAdClick(GameScreen screen) { Log("VideoAdClick", screen); }

	/// <summary>
	/// block and blockNumber are logged as given, e.g. LevelStart("A", 2) logs "Analytics
	/// LevelStart A 2".
	/// </summary>
	public static void LevelStart(string block, int blockNumber) { Log("LevelStart", block, blockNumber); }
	public static void LevelComplete(string block, int blockNumber) { Log("LevelComplete", block, blockNumber); }
	public static void LevelFail(string block, int blockNumber, int score) { Log("LevelFail", block, blockNumber, score); }
	public static void Continue(string block, int blockNumber, int score) { Log("Continue", block, blockNumber, score); }

	/// <summary>
	/// CoinsPopupController.GiveCoins reports here the amount already multiplied when
	/// allowMultiplier is set, with type Reward.
	/// </summary>
	public static void CoinsGained(int amount, GameResourceItemType type, GameResourceItemId id) { Log("CoinsGained", amount, type, id); }
	public static void CoinsSpent(int amount, GameResourceItemType type, GameResourceItemId id) { Log("CoinsSpent", amount, type, id); }

	public static void RouletteSpin() { Log("RouletteSpin"); }
	public static void SkinUnlocked(string skin) { Log("SkinUnlocked", skin); }
	public static void TournamentStart(int day) { Log("TournamentStart", day); }
	public static void TournamentFinished(int day, int position) { Log("TournamentFinished", day, position); }

	static void Log(string ev, params object[] args)
	{
		// Enum arguments print by their names; with no arguments, as in RouletteSpin, the line
		// ends in a trailing space.
		Debug.Log("Analytics " + ev + " " + string.Join(" ", args));
	}
}
