// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio): plays nothing; keeps the playlists, mute flags and
// volumes that the code sets, and logs each sound played (and each playlist started) to standard error unless muted.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		public class Playlist
		{
			public string Name;
			public float Volume = 1f;
		}

		// Playlists by controller name; the last sound played and how many were played.
		public static readonly Dictionary<string, Playlist> Playlists = new Dictionary<string, Playlist>();
		public static string LastSound;
		public static int PlayedCount;
		public static bool MixerMuted { get; set; }
		public static bool PlaylistsMuted { get; set; }

		// A new start of the game is a new process: nothing playing, nothing muted.
		internal static void Reset()
		{
			Playlists.Clear();
			LastSound = null;
			PlayedCount = 0;
			MixerMuted = PlaylistsMuted = false;
		}

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null)
		{
			var v = new SoundGroupVariation { IsPlaying = !MixerMuted, VarVolume = volumePercentage };
			if (v.IsPlaying)
			{
				LastSound = sType;
				PlayedCount++;
				Console.Error.WriteLine("[sound] " + sType);
			}
			return new PlaySoundResult { SoundPlayed = v.IsPlaying, ActingVariation = v };
		}

		static Playlist Controller(string name)
		{
			if (!Playlists.TryGetValue(name, out var p))
				Playlists[name] = p = new Playlist();
			return p;
		}

		public static void StartPlaylist(string playlistControllerName, string playlistName)
		{
			Controller(playlistControllerName).Name = playlistName;
			if (!PlaylistsMuted)
				Console.Error.WriteLine("[music] " + playlistName);
		}

		public static void RestartPlaylist(string playlistControllerName)
		{
			string name = Controller(playlistControllerName).Name;
			if (name != null)
				StartPlaylist(playlistControllerName, name);
		}

		public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime)
		{
			Controller(playlistControllerName).Volume = targetVolume;
		}
	}

	public class PlaySoundResult
	{
		public bool SoundPlayed;
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation
	{
		public bool IsPlaying;
		public float VarVolume;

		public void Stop(bool stopEndDetection = false)
		{
			IsPlaying = false;
		}

		public void FadeToVolume(float newVolume, float fadeTime)
		{
			VarVolume = newVolume;
		}

		public void FadeOutNow(float fadeTime)
		{
			VarVolume = 0f;
			Stop();
		}
	}
}
