/*
 * Maps each saved value to one PlayerPrefs key, read with a default when the key is missing, so a
 * fresh install gets sensible starting values. The plain Save methods only set the value and leave
 * the write to disk for Save; among them, only SaveLanguage and SaveTournamentJson flush at once.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Everything the game keeps between sessions, in PlayerPrefs. Save writes it to disk; the
/// properties write at once. Times are kept as tick strings and flags as 0/1. The sound settings
/// also mute the sounds or the music (AudioController applies the saved ones at start).
/// </summary>
public static class GameStatePrefs
{
	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True on a missing key, so a fresh install counts as a first play until SaveFirstPlay(false)
	/// is called.
	/// </summary>
	public static bool IsFirstPlay() { return GetBool("FirstPlay", true); }
	public static void SaveFirstPlay(bool value) { SetBool("FirstPlay", value); }

	public static int GetMainHighscore() { return PlayerPrefs.GetInt("MainHighscore", 0); }
	public static void SaveMainHighscore(int value) { PlayerPrefs.SetInt("MainHighscore", value); }

	public static int GetTotalScore() { return PlayerPrefs.GetInt("TotalScore", 0); }
	public static void SaveTotalScore(int value) { PlayerPrefs.SetInt("TotalScore", value); }

	/// <summary>
	/// A missing key starts the player with Constants.INITIAL_COINS (100) rather than 0.
	/// </summary>
	public static int GetTotalCoins() { return PlayerPrefs.GetInt("TotalCoins", Constants.INITIAL_COINS); }
	public static void SaveTotalCoins(int value) { PlayerPrefs.SetInt("TotalCoins", value); }

	public static int GetTotalDeaths() { return PlayerPrefs.GetInt("TotalDeaths", 0); }
	public static void SaveTotalDeaths(int value) { PlayerPrefs.SetInt("TotalDeaths", value); }

	/// <summary>
	/// Uses one key per stage, e.g. stage 3 reads "StageUnlocked3"; any stage that was never saved
	/// reads as locked.
	/// </summary>
	public static bool GetUnlocked(int stage) { return GetBool("StageUnlocked" + stage, false); }
	public static void SaveUnlocked(int stage, bool value) { SetBool("StageUnlocked" + stage, value); }

	/// <summary>
	/// Returns 1 on a missing key, which is the neutral factor for a multiplier.
	/// </summary>
	public static int GetCoinMultiplier() { return PlayerPrefs.GetInt("CoinMultiplier", 1); }
	public static DateTime GetLastCoinMultiplierTime() { return GetTime("CoinMultiplierTime"); }

	/// <summary>
	/// The multiplier and its time are set together, so once saved, a read of both returns a
	/// matching pair.
	/// </summary>
	public static void SaveCoinMultiplier(int multiplier, DateTime time)
	{
		PlayerPrefs.SetInt("CoinMultiplier", multiplier);
		SetTime("CoinMultiplierTime", time);
	}

	public static DateTime GetLastFreeGiftTime() { return GetTime("LastFreeGiftTime"); }
	public static void SaveLastFreeGiftTime(DateTime time) { SetTime("LastFreeGiftTime", time); }

	public static DateTime GetLastRouletteSpinTime() { return GetTime("LastRouletteSpinTime"); }
	public static void SaveLastRouletteSpinTime(DateTime time) { SetTime("LastRouletteSpinTime", time); }

	/// <summary>
	/// Zero on a missing key; the count is stored on its own, apart from the last spin time.
	/// </summary>
	public static int GetSpinRouletteCount() { return PlayerPrefs.GetInt("SpinRouletteCount", 0); }
	public static void SaveSpinRouletteCount(int value) { PlayerPrefs.SetInt("SpinRouletteCount", value); }

	/// <summary>
	/// Uses one key per tutorial name, reading false until that tutorial is marked completed.
	/// </summary>
	public static bool GetTutorialCompleted(string name) { return GetBool("TutorialCompleted" + name, false); }
	public static void SetTutorialCompleted(string name, bool value) { SetBool("TutorialCompleted" + name, value); }

	/// <summary>
	/// -1 while the player has not chosen a language. A choice is written to disk at once.
	/// </summary>
	public static int GetLanguage() { return PlayerPrefs.GetInt("Language", -1); }
	public static void SaveLanguage(int value) { PlayerPrefs.SetInt("Language", value); Save(); }

	public static void SaveUserSignedOut(bool value) { SetBool("UserSignedOut", value); }

	/// <summary>
	/// Skin id 1 is selected on a missing key.
	/// </summary>
	public static int GetSelectedSkin() { return PlayerPrefs.GetInt("SelectedSkin", 1); }
	public static void SaveSelectedSkin(int id) { PlayerPrefs.SetInt("SelectedSkin", id); }

	public static string GetSkinsUnlocked() { return PlayerPrefs.GetString("SkinsUnlocked", string.Empty); }
	public static void SaveSkinsUnlocked(string value) { PlayerPrefs.SetString("SkinsUnlocked", value); }

	public static string GetSkinsNew() { return PlayerPrefs.GetString("SkinsNew", string.Empty); }
	public static void SaveSkinsNew(string value) { PlayerPrefs.SetString("SkinsNew", value); }

	public static int GetSkinsGivenAsGift() { return PlayerPrefs.GetInt("SkinsGivenAsGift", 0); }
	public static void SaveSkinsGivenAsGift(int value) { PlayerPrefs.SetInt("SkinsGivenAsGift", value); }

	public static int GetSkinsGivenAsGiftCount() { return PlayerPrefs.GetInt("SkinsGivenAsGiftCount", 0); }
	public static void SaveSkinsGivenAsGiftCount(int value) { PlayerPrefs.SetInt("SkinsGivenAsGiftCount", value); }

	public static bool GetSkinBought() { return GetBool("SkinBought", false); }
	public static void SaveSkinBought(bool value) { SetBool("SkinBought", value); }

	/// <summary>
	/// A tournament saved as JSON under its name ("friends", "local"); empty when none is saved.
	/// </summary>
	public static string GetTournamentJson(string name) { return PlayerPrefs.GetString("Tournament_" + name, string.Empty); }
	/// <summary>
	/// The name is appended to the prefix, e.g. "local" uses the key "Tournament_local"; unlike
	/// most Save methods, this one flushes to disk at once.
	/// </summary>
	public static void SaveTournamentJson(string name, string json) { PlayerPrefs.SetString("Tournament_" + name, json); Save(); }

	public static bool FacebookLogin
	{
		get { return GetBool("FacebookLogin", false); }
		set { SetBool("FacebookLogin", value); Save(); }
	}

	public static bool SocialLogin
	{
		get { return GetBool("SocialLogin", false); }
		set { SetBool("SocialLogin", value); Save(); }
	}

	public static int TotalGifts
	{
		get { return PlayerPrefs.GetInt("TotalGifts", 0); }
		set { PlayerPrefs.SetInt("TotalGifts", value); Save(); }
	}

	public static int TotalRoulettes
	{
		get { return PlayerPrefs.GetInt("TotalRoulettes", 0); }
		set { PlayerPrefs.SetInt("TotalRoulettes", value); Save(); }
	}

	public static bool SfxOff
	{
		get { return GetBool("SfxOff", false); }
		set { SetBool("SfxOff", value); Save(); MasterAudio.MixerMuted = value; }
	}

	public static bool MusicOff
	{
		get { return GetBool("MusicOff", false); }
		set { SetBool("MusicOff", value); Save(); MasterAudio.PlaylistsMuted = value; }
	}

	static bool GetBool(string key, bool defaultValue)
	{
		// Any nonzero int reads as true, so only 0 means false; the default is given in its stored
		// form, 1 or 0.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	static DateTime GetTime(string key)
	{
		// A missing key parses "0", giving DateTime.MinValue, so a time that was never saved lies
		// far in the past; a non-numeric stored string makes long.Parse throw a FormatException.
		return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")));
	}

	static void SetTime(string key, DateTime time)
	{
		// Only ticks are stored, so the Kind is lost: a UTC time reads back as Unspecified.
		PlayerPrefs.SetString(key, time.Ticks.ToString());
	}
}
