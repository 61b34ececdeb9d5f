using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as `dotnet run --project host` does, on a prefs file of the test's own, and
/// drives it with the host's commands.
/// </summary>
public static class TestGame
{
	public static string Prefs;

	/// <summary>
	/// A first start on empty prefs.
	/// </summary>
	public static void New()
	{
		Prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		Restart();
	}

	/// <summary>
	/// A first start, then a new start on the prefs that `set` writes (the timers read the wall
	/// clock, so a test moves their saved times instead of waiting).
	/// </summary>
	public static void New(Action set)
	{
		New();
		set();
		GameStatePrefs.Save();
		Restart();
	}

	/// <summary>
	/// Prefs of a later play whose free gift has just been given: Skip opens the skins menu.
	/// </summary>
	public static void LaterPlay()
	{
		GameStatePrefs.SaveFirstPlay(false);
		GameStatePrefs.SaveLastFreeGiftTime(DateTime.Now);
	}

	/// <summary>
	/// A new start on the same prefs file.
	/// </summary>
	public static void Restart()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS", Prefs);
		GameHost.Start();
	}

	/// <summary>
	/// Runs the commands, one a line, and returns what the last `show` printed.
	/// </summary>
	public static string Run(params string[] commands)
	{
		string shown = "";
		foreach (string c in commands)
		{
			string output = GameHost.Run(c);
			Assert.False(output.StartsWith("no ") || output.StartsWith("unknown"), output);
			if (c == "show")
				shown = output;
		}
		return shown;
	}

	public static GameStateManager Manager { get { return GameStateManager.Instance; } }

	public static GameStateInfo Info { get { return GameStateManager.Instance.GetGameInfo(); } }

	/// <summary>
	/// From the start to a first run in PLAYING.
	/// </summary>
	public static void Play()
	{
		New();
		Run("wait 3", "click Skip", "wait 3");
		Assert.Equal(GameStateType.PLAYING, Info.CurrentState);
	}
}
