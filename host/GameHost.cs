using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start of the game and the commands that drive it: what a player does on the device, one
/// command at a time, with frames run in between.
/// </summary>
public static class GameHost
{
	/// <summary>
	/// A new start: a clean engine, the scenes registered, and the first scene of the build loaded.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene(Scenes.MenuScene);
	}

	/// <summary>
	/// Runs one command line; returns what it prints (only `show` and errors print).
	/// </summary>
	public static string Run(string command)
	{
		string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		switch (words[0])
		{
			case "tap":
				Engine.MouseDown(0, new Vector3(Screen.width * 0.5f, Screen.height * 0.4f, 0f));
				Engine.Step();
				Engine.Step();
				return "";
			case "swipe" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx):
				for (int i = 0; i <= 10; i++)
				{
					Vector3 at = new Vector3(Screen.width * (0.5f + dx * (i / 10f - 0.5f)), Screen.height * 0.4f, 0f);
					if (i == 0)
						Engine.MouseDown(0, at);
					else
						Engine.MouseHold(0, at);
					Engine.Step();
				}
				Engine.Step();
				return "";
			case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
				Engine.KeyDown(key);
				Engine.Step();
				return "";
			case "click" when words.Length == 2:
				Button button = Visible<Button>().FirstOrDefault(b => b.name == words[1] && b.IsInteractable());
				if (button == null)
					return "no button " + words[1] + "\n";
				button.onClick.Invoke();
				Engine.Step();
				return "";
			case "pick" when words.Length == 3 && int.TryParse(words[2], out int option):
				Dropdown dropdown = Visible<Dropdown>().FirstOrDefault(d => d.name == words[1] && d.IsInteractable());
				if (dropdown == null)
					return "no dropdown " + words[1] + "\n";
				dropdown.value = option;
				Engine.Step();
				return "";
			case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
				Engine.Run(seconds);
				return "";
			case "show" when words.Length == 1:
				return Show();
		}
		return "unknown command: " + command + " (tap, swipe DX, key NAME, click NAME, pick NAME N, wait S, show)\n";
	}

	static IEnumerable<T> Visible<T>() where T : Component
	{
		return Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
	}

	/// <summary>
	/// The game state and loaded scenes, the visible menus with their texts, the other texts and
	/// the buttons on screen, score and coins, muted sounds, Google Play and the address opened,
	/// and the player.
	/// </summary>
	static string Show()
	{
		StringBuilder s = new StringBuilder();
		GameObject manager = GameObject.FindGameObjectWithTag("GameStateManager");
		GameStateInfo info = manager != null ? manager.GetComponent<GameStateManager>().GetGameInfo() : null;
		s.Append("state: ").Append(info != null ? info.CurrentState.ToString() : "LOADING").Append("  scenes: ").Append(string.Join(" ", Engine.LoadedScenes)).Append('\n');
		List<MenuUIController> menus = Visible<MenuUIController>().ToList();
		foreach (MenuUIController menu in menus)
			s.Append("menu ").Append(menu.name).Append(": ").Append(Texts(menu.GetComponentsInChildren<Component>())).Append('\n');
		string others = Texts(Visible<Component>().Where(c => c.GetComponentsInParent<MenuUIController>().Length == 0));
		if (others.Length > 0)
			s.Append("texts: ").Append(others).Append('\n');
		s.Append("buttons: ").Append(string.Join(" ", Visible<Button>().Where(b => b.IsInteractable()).Select(b => b.name).Distinct())).Append('\n');
		if (info != null)
			s.AppendFormat("score: {0}  coins: {1}  total coins: {2}  highscore: {3}\n", info.Score, info.CurrentGameCoins, info.TotalCoins, info.Highscore);
		if (MasterAudio.MixerMuted || MasterAudio.PlaylistsMuted)
			s.Append("muted:").Append(MasterAudio.MixerMuted ? " sfx" : "").Append(MasterAudio.PlaylistsMuted ? " music" : "").Append('\n');
		if (Social.localUser.authenticated)
			s.Append("google play: ").Append(Social.localUser.userName).Append(Social.LastShownUI != null ? ", shown " + Social.LastShownUI : "").Append('\n');
		if (Application.LastOpenedURL != null)
			s.Append("opened: ").Append(Application.LastOpenedURL).Append('\n');
		GameObject players = GameObject.FindGameObjectWithTag("PlayerController");
		PlayerInstanceController player = players != null ? players.GetComponent<PlayerController>().GetPlayerInstance() : null;
		if (player != null)
			s.AppendFormat(CultureInfo.InvariantCulture, "player: {0:0.00} {1:0.00}{2}\n", player.transform.position.x, player.transform.position.y,
				player.modelContainer.childCount > 0 ? "  skin: " + player.modelContainer.GetChild(0).name.Replace("(Clone)", "") : "");
		return s.ToString();
	}

	/// <summary>
	/// "name text" for each shown text; a floating text's letters count as its one text.
	/// </summary>
	static string Texts(IEnumerable<Component> parts)
	{
		return string.Join(" | ", parts.Select(c => c is FloatingTextScript f ? f.name + " " + f.text
			: c is Text t && t.enabled && !string.IsNullOrEmpty(t.text) && t.GetComponentsInParent<FloatingTextScript>().Length == 0 ? t.name + " " + t.text : null)
			.Where(x => x != null));
	}
}
