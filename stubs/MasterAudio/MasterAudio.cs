// Stand-in for Master Audio (DarkTonic.MasterAudio): an audio device that records what plays: sounds started, sounds still playing, muted buses, playlist clip and volume (faded over frames).
using System.Collections.Generic;
using DG.Tweening;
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

		static Tween fade;

		static MasterAudio()
		{
			Engine.Resetting += () =>
			{
				PlayedSounds.Clear();
				PlayingSounds.Clear();
				MutedBuses.Clear();
				CurrentPlaylistClip = null;
				PlaylistVolume = 1f;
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

		// Moves the playlist volume to targetVolume over fadeTime seconds of game time with a DOTween tween (which Engine reset kills); a new fade replaces the running one.
		public static void FadePlaylistToVolume(float targetVolume, float fadeTime)
		{
			fade.Kill();
			if (fadeTime <= 0f)
			{
				PlaylistVolume = targetVolume;
				return;
			}
			float start = 0f;
			fade = DOTween.To(null, fadeTime, () => start = PlaylistVolume, f => PlaylistVolume = Mathf.Lerp(start, targetVolume, f)).SetEase(Ease.Linear);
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
