// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio): plays nothing; keeps the playlists, mute flags and
// volumes that the code sets and reads back, and logs each sound played to standard error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		public class Playlist
		{
			public string Name;
			public bool IsPlaying;
			public float Volume = 1f;
		}

		// Playlists by controller name.
		public static readonly Dictionary<string, Playlist> Playlists = new Dictionary<string, Playlist>();
		static readonly Dictionary<string, SoundGroupVariation> lastOfSound = new Dictionary<string, SoundGroupVariation>();
		public static string LastSound;
		public static int PlayedCount;
		public static bool MixerMuted { get; set; }
		public static bool PlaylistsMuted { get; set; }
		public static float MasterVolumeLevel { get; set; } = 1f;
		public static float PlaylistMasterVolume { get; set; } = 1f;

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null)
		{
			var v = new SoundGroupVariation { GroupName = sType, IsPlaying = !MixerMuted, VarVolume = volumePercentage, Pitch = pitch ?? 1f };
			if (v.IsPlaying)
			{
				LastSound = sType;
				PlayedCount++;
				lastOfSound[sType] = v;
				Console.Error.WriteLine("[sound] " + sType);
			}
			return new PlaySoundResult { SoundPlayed = v.IsPlaying, ActingVariation = v };
		}

		public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null)
		{
			return PlaySound(sType, volumePercentage, pitch).SoundPlayed;
		}

		public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null)
		{
			return PlaySound(sType, volumePercentage, pitch);
		}

		public static void StopAllOfSound(string sType)
		{
			if (lastOfSound.Remove(sType, out var v))
				v.Stop();
		}

		public static void FadeOutAllOfSound(string sType, float fadeTime)
		{
			StopAllOfSound(sType);
		}

		public static void MuteEverything() { MixerMuted = PlaylistsMuted = true; }
		public static void UnmuteEverything() { MixerMuted = PlaylistsMuted = false; }
		public static void MuteAllPlaylists() { PlaylistsMuted = true; }
		public static void UnmuteAllPlaylists() { PlaylistsMuted = false; }

		static Playlist Controller(string name)
		{
			if (!Playlists.TryGetValue(name, out var p))
				Playlists[name] = p = new Playlist();
			return p;
		}

		public static void StartPlaylist(string playlistControllerName, string playlistName)
		{
			var p = Controller(playlistControllerName);
			p.Name = playlistName;
			p.IsPlaying = true;
			if (!PlaylistsMuted)
				Console.Error.WriteLine("[music] " + playlistName);
		}

		public static void RestartPlaylist(string playlistControllerName)
		{
			var p = Controller(playlistControllerName);
			if (p.Name != null)
				StartPlaylist(playlistControllerName, p.Name);
		}

		public static void StopPlaylist(string playlistControllerName)
		{
			Controller(playlistControllerName).IsPlaying = false;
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
		public string GroupName;
		public bool IsPlaying;
		public float VarVolume;
		public float Pitch;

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
