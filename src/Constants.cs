using System;

public static class Constants
{
	public const int TARGET_FRAME_RATE = 60;

	/// <summary>
	/// The state the game scene starts in. The menu scene sets it before the game scene loads.
	/// </summary>
	public static GameStateType INITIAL_GAMESTATE = GameStateType.MAIN_MENU;

	// Must be 0: setting the score to 0 is what starts a new run (GameStateInfo.Score).
	public const int INITIAL_SCORE = 0;
	public const int INITIAL_COINS = 100;

	public const bool ALLOW_CONTINUE = true;
	public const int CONTINUE_MAX_INAROW = 2;
	public const int MIN_SCORE_TO_CONTINUE = 0;
	// Seconds the continue bar takes to drain.
	public const float TIME_TO_CONTINUE = 5f;

	public const int UNLOCK_SKIN_RANDOM_COST = 1000;
	// Nothing takes a payment, so skins are never sold.
	public const bool SKINS_ALLOW_BUY = false;

	// Random.Range(int, int): the maximum is excluded.
	public const int GIFT_MIN_COINS = 100;
	public const int GIFT_MAX_COINS = 300;
	public static readonly TimeSpan FREE_GIFT_DURATION = TimeSpan.FromHours(6);

	public const int ROULETTE_MAX_SPINS = 3;
	public static readonly TimeSpan ROULETTE_COOLDOWN_DURATION = TimeSpan.FromHours(6);

	public static readonly TimeSpan COINS_MULTIPLIER_DURATION = TimeSpan.FromMinutes(60);

	// Day N of the local championship uses entry N-1; later days use the last entry.
	public static readonly int[] TOURNAMENT_LOCAL_DAILY_REWARDS = { 100, 150, 200, 300, 400, 500, 1000 };
	public static readonly int[] TOURNAMENT_LOCAL_DAILY_MAXSCORES = { 50, 80, 120, 160, 200, 250, 300 };
	public static readonly TimeSpan TOURNAMENT_LOCAL_DURATION = TimeSpan.FromDays(1);

	public const int LIVESCORES_REMAINING_MAX_SCORE_TO_SHOW = 50;

	public const string ANDROID_APPID = "com.obleren.game";
}
