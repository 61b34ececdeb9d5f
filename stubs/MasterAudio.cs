// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio): plays nothing; keeps the mute flags and each
// controller's playlist, counts the sounds played and logs each (and each playlist started) to standard error unless
// muted. Volumes and fades are not kept: nothing reads them back.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		// Playlist names by controller name; how many sounds were played.
		static readonly Dictionary<string, string> playlists = new Dictionary<string, string>();
		public static int PlayedCount;
		public static bool MixerMuted { get; set; }
		public static bool PlaylistsMuted { get; set; }

		// A new start of the game is a new process: nothing playing, nothing muted.
		internal static void Reset()
		{
			playlists.Clear();
			PlayedCount = 0;
			MixerMuted = PlaylistsMuted = false;
		}

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null)
		{
			if (!MixerMuted)
			{
				PlayedCount++;
				Console.Error.WriteLine("[sound] " + sType);
			}
			return new PlaySoundResult { ActingVariation = new SoundGroupVariation() };
		}

		public static void StartPlaylist(string playlistControllerName, string playlistName)
		{
			playlists[playlistControllerName] = playlistName;
			if (!PlaylistsMuted)
				Console.Error.WriteLine("[music] " + playlistName);
		}

		public static void RestartPlaylist(string playlistControllerName)
		{
			if (playlists.TryGetValue(playlistControllerName, out string name))
				StartPlaylist(playlistControllerName, name);
		}

		public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime) { }
	}

	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation
	{
		public void Stop(bool stopEndDetection = false) { }
		public void FadeToVolume(float newVolume, float fadeTime) { }
		public void FadeOutNow(float fadeTime) { }
	}
}
