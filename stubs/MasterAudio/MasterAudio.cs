// Stand-in for Master Audio (DarkTonic.MasterAudio): an audio device that records what plays: sounds started, sounds still playing, muted buses, playlist clip and volume (faded over frames).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		// Stand-in state, read by tests: every sound started, in order.
		public static readonly List<string> PlayedSounds = new List<string>();
		// Stand-in state: sounds started with PlaySound and not yet stopped.
		public static readonly List<SoundGroupVariation> PlayingSounds = new List<SoundGroupVariation>();
		// Stand-in state: buses muted now.
		public static readonly HashSet<string> MutedBuses = new HashSet<string>();
		// Stand-in state: the playlist clip last triggered, and the playlist volume.
		public static string CurrentPlaylistClip;
		public static float PlaylistVolume = 1f;

		static float fadeTarget = 1f;
		static float fadeSpeed;

		static MasterAudio()
		{
			Engine.Resetting += () =>
			{
				PlayedSounds.Clear();
				PlayingSounds.Clear();
				MutedBuses.Clear();
				CurrentPlaylistClip = null;
				PlaylistVolume = fadeTarget = 1f;
				Engine.Updating -= fade;
			};
		}

		public static void MuteBus(string busName)
		{
			MutedBuses.Add(busName);
		}

		public static void UnmuteBus(string busName)
		{
			MutedBuses.Remove(busName);
		}

		public static bool PlaySoundAndForget(string sType)
		{
			PlayedSounds.Add(sType);
			return true;
		}

		public static PlaySoundResult PlaySound(string sType)
		{
			PlayedSounds.Add(sType);
			var variation = new SoundGroupVariation(sType);
			PlayingSounds.Add(variation);
			return new PlaySoundResult { ActingVariation = variation };
		}

		public static void TriggerPlaylistClip(string clipName)
		{
			CurrentPlaylistClip = clipName;
		}

		// Moves the playlist volume to targetVolume over fadeTime seconds of game time.
		public static void FadePlaylistToVolume(float targetVolume, float fadeTime)
		{
			fadeTarget = targetVolume;
			Engine.Updating -= fade;
			if (fadeTime <= 0f)
			{
				PlaylistVolume = targetVolume;
				return;
			}
			fadeSpeed = System.Math.Abs(targetVolume - PlaylistVolume) / fadeTime;
			Engine.Updating += fade;
		}

		static void fade()
		{
			float step = fadeSpeed * Time.deltaTime;
			if (System.Math.Abs(fadeTarget - PlaylistVolume) <= step)
			{
				PlaylistVolume = fadeTarget;
				Engine.Updating -= fade;
				return;
			}
			PlaylistVolume += PlaylistVolume < fadeTarget ? step : -step;
		}
	}

	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation;
	}

	// One playing voice of a sound group.
	public class SoundGroupVariation
	{
		public readonly string SoundGroupName;

		public SoundGroupVariation(string soundGroupName)
		{
			SoundGroupName = soundGroupName;
		}

		public void Stop()
		{
			MasterAudio.PlayingSounds.Remove(this);
		}
	}
}
