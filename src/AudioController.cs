using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// The game's sounds and music, played through Master Audio groups and playlists.
/// </summary>
public class AudioController : MonoBehaviour
{
	public static AudioController Instance { get; private set; }

	void Awake()
	{
		Instance = this;
		MasterAudio.MixerMuted = GameStatePrefs.SfxOff;
		MasterAudio.PlaylistsMuted = GameStatePrefs.MusicOff;
	}

	public void PlayMenuButtonPress()
	{
		MasterAudio.PlaySound("menu_button_press");
	}

	public void PlayGameStartSound()
	{
		MasterAudio.PlaySound("game_start_sound");
	}

	/// <summary>
	/// With restart the playlist starts again from its first song.
	/// </summary>
	public void PlayMainMenuMusic(bool restart)
	{
		if (restart)
			MasterAudio.RestartPlaylist("PlaylistControllerMainMenu");
		else
			MasterAudio.StartPlaylist("PlaylistControllerMainMenu", "MainMenuMusic");
	}

	/// <summary>
	/// "item_collect_coin", "item_collect_bonus_box", ...
	/// </summary>
	public void PlayItemCollectSound(CollectableType type)
	{
		MasterAudio.PlaySound("item_collect_" + type.ToString().ToLower());
	}

	/// <summary>
	/// "explosion_player", ..., and the death voice with playVoice.
	/// </summary>
	public void PlayExplosionSound(Enums.ExplosionType type, bool playVoice)
	{
		MasterAudio.PlaySound("explosion_" + type.ToString().ToLower());
		if (playVoice)
			MasterAudio.PlaySound("death_voice");
	}
}
