using System;

/// <summary>
/// `dotnet run --project host`: starts the game and reads commands from standard input, one a
/// line, until its end.
/// </summary>
static class Program
{
	static void Main()
	{
		GameHost.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(GameHost.Run(line));
		// Unity writes the prefs when the player quits.
		UnityEngine.PlayerPrefs.Save();
	}
}
