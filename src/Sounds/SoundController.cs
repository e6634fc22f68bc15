/*
 * Keeps game-wide audio state in static fields and drives MasterAudio buses and the playlist from
 * it. The two mute flags are read from PlayerPrefs by OnLoadSoundSettings and written back
 * whenever they change. The effects flag and the active sound group together decide which area bus
 * gets unmuted. Music requests are kept on a stack, so stopping the top track falls back to the
 * one beneath it, and unmuting music replays whatever is on top. Only one looping effect is
 * tracked, and it must be stopped with StopLoopingSound before another can start.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sounds
{
    public static class SoundController
    {
        private const string PREFS_MUSIC_KEY = "MusicMuted";
        private const string PREFS_SOUND_EFECTS_KEY = "SoundEffectsMuted";
        public static bool MusicMuted = false;
        public static bool SoundEffectsMuted = false;
        /// <summary>
        /// The top of the stack is the track that should be audible. PlayZoneMusic and
        /// PlayVaultMusic push onto it, and StopMusic pops from it.
        /// </summary>
        private static Stack<MusicTracks> musicTrackStack = new Stack<MusicTracks>();
        /// <summary>
        /// Non-null while a looping effect is playing. PlayLoopingSound refuses to start another
        /// until StopLoopingSound clears it.
        /// </summary>
        private static PlaySoundResult loopingSound = null;
        /// <summary>
        /// Remembered so that unmuting effects brings back only the bus of the area last activated.
        /// With DEFAULT, none of the three area buses is unmuted.
        /// </summary>
        private static SoundGroup activeSoundGroup = SoundGroup.DEFAULT;

        /// <summary>
        /// Call once at startup. Missing keys default to 0, which means unmuted. The setters return
        /// early when the value equals the current field, and both fields start false, so a stored
        /// 0 makes no bus or playlist calls.
        /// </summary>
        public static void OnLoadSoundSettings() {
            bool musicMuted = PlayerPrefs.GetInt(PREFS_MUSIC_KEY, 0) == 1;
            bool soundEffectsMuted = PlayerPrefs.GetInt(PREFS_SOUND_EFECTS_KEY, 0) == 1;

            SetMusicMuted(musicMuted);
            SetSoundEffectsMuted(soundEffectsMuted);
        }

        /// <summary>
        /// Mutes/unmutes the sound effects bus. Also saves settings.
        /// </summary>
        /// <param name="muted"></param>
        public static void SetSoundEffectsMuted(bool muted)
        {
            // The early exit also skips the PlayerPrefs write, so passing the current value does
            // nothing.
            if (SoundEffectsMuted == muted)
            {
                return;
            }
            SoundEffectsMuted = muted;
            if (SoundEffectsMuted)
            {
                // All four buses are muted whichever group is active.
                MasterAudio.MuteBus("CardCastle");
                MasterAudio.MuteBus("Zone");
                MasterAudio.MuteBus("Vault");
                MasterAudio.MuteBus("Static");
            }
            else
            {
                // Only the active area's bus comes back. With DEFAULT no area bus is unmuted, and
                // the other two stay muted as ActivateSoundGroup left them.
                switch (activeSoundGroup)
                {
                    case SoundGroup.Vault:
                        MasterAudio.UnmuteBus("Vault");
                        break;
                    case SoundGroup.CardCastle:
                        MasterAudio.UnmuteBus("CardCastle");
                        break;
                    case SoundGroup.Zone:
                        MasterAudio.UnmuteBus("Zone");
                        break;
                }
                MasterAudio.UnmuteBus("Static");
            }
            PlayerPrefs.SetInt(PREFS_SOUND_EFECTS_KEY, SoundEffectsMuted ? 1 : 0);
        }

        /// <summary>
        /// Mutes/unmutes the music. Also saves settings.
        /// </summary>
        /// <param name="muted"></param>
        public static void SetMusicMuted(bool muted)
        {
            if (MusicMuted == muted)
            {
                return;
            }
            MusicMuted = muted;
            if (MusicMuted)
            {
                // A near-instant fade to silence. The stack is left untouched, so the current
                // track can resume on unmute.
                MasterAudio.FadePlaylistToVolume(0f, 0.01f);
            }
            else
            {
                MasterAudio.FadePlaylistToVolume(1f, 0.01f);
                // Replays the clip for the track on top of the stack, if there is one, since the
                // stack may have changed while music was muted.
                PlayMusicTrack();
            }
            PlayerPrefs.SetInt(PREFS_MUSIC_KEY, MusicMuted ? 1 : 0);
        }

        /// <summary>
        /// Unmutes the chosen area bus and mutes the other two. Any other value, such as DEFAULT,
        /// changes no buses but is still recorded as the active group.
        /// </summary>
        public static void ActivateSoundGroup(SoundGroup soundGroup) {
            switch (soundGroup)
            {
                case SoundGroup.Vault:
                    MasterAudio.UnmuteBus("Vault");
                    MasterAudio.MuteBus("CardCastle");
                    MasterAudio.MuteBus("Zone");
                    break;
                case SoundGroup.CardCastle:
                    MasterAudio.UnmuteBus("CardCastle");
                    MasterAudio.MuteBus("Vault");
                    MasterAudio.MuteBus("Zone");
                    break;
                case SoundGroup.Zone:
                    MasterAudio.UnmuteBus("Zone");
                    MasterAudio.MuteBus("Vault");
                    MasterAudio.MuteBus("CardCastle");
                    break;
            }
            activeSoundGroup = soundGroup;
        }

        /// <summary>
        /// Mutes only the given group's bus, but always resets the active group to DEFAULT. A later
        /// effects unmute then restores only the Static bus.
        /// </summary>
        public static void DeactivateSoundGroup(SoundGroup soundGroup) {
            switch (soundGroup)
            {
                case SoundGroup.Vault:
                    MasterAudio.MuteBus("Vault");
                    break;
                case SoundGroup.CardCastle:
                    MasterAudio.MuteBus("CardCastle");
                    break;
                case SoundGroup.Zone:
                    MasterAudio.MuteBus("Zone");
                    break;
            }
            activeSoundGroup = SoundGroup.DEFAULT;
        }

        /// <summary>
        /// Fire and forget: nothing is kept, so the sound can't be stopped through this class. The
        /// call is skipped entirely while effects are muted.
        /// </summary>
        public static void PlaySoundClip(string soundClipName)
        {
            if (SoundEffectsMuted)
            {
                return;
            }

            MasterAudio.PlaySoundAndForget(soundClipName);
        }

        public static void PlayLoopingSound(string soundClipName)
        {
            if (SoundEffectsMuted)
            {
                return;
            }

            if (loopingSound != null)
            {
                Debug.LogWarning("You can only play one looping sound effect at a time");
                return;
            }

            // The result is kept so StopLoopingSound can reach the playing variation.
            loopingSound = MasterAudio.PlaySound(soundClipName);
        }

        public static void StopLoopingSound()
        {
            if (loopingSound != null)
            {
                loopingSound.ActingVariation.Stop();
                loopingSound = null;
            }
        }

        /// <summary>
        /// Only Forest and Vault map to playlist clips. An empty stack does nothing.
        /// </summary>
        private static void PlayMusicTrack()
        {
            if (musicTrackStack.Count > 0)
            {
                switch (musicTrackStack.Peek())
                {
                    case MusicTracks.Forest:
                        MasterAudio.TriggerPlaylistClip("Forest"); // trigger the playlist or it will do nothing.
                        break;
                    case MusicTracks.Vault:
                        MasterAudio.TriggerPlaylistClip("Vault"); // trigger the playlist or it will do nothing.
                        break;
                }
            }
        }

        public static void PlayZoneMusic()
        {
            // The track is pushed even while music is muted. It is remembered and played once
            // SetMusicMuted(false) calls PlayMusicTrack.
            musicTrackStack.Push(MusicTracks.Forest);
            if (!MusicMuted) {
                MasterAudio.FadePlaylistToVolume(1f, 0.2f);
            }
            PlayMusicTrack();
        }

        public static void PlayVaultMusic()
        {
            musicTrackStack.Push(MusicTracks.Vault);
            if (!MusicMuted) {
                MasterAudio.FadePlaylistToVolume(1f, 0.2f);
            }
            PlayMusicTrack();
        }

        /// <summary>
        /// Pops the current track. If another remains beneath it, that track resumes; otherwise the
        /// playlist fades out over 0.2 s. Example: push Zone then Vault, call StopMusic, and Vault
        /// is popped while Forest replays. An empty stack returns at once.
        /// </summary>
        public static void StopMusic()
        {
            if (musicTrackStack.Count == 0)
            {
                return;
            }
            musicTrackStack.Pop();
            
            if (musicTrackStack.Count > 0)
            {
                PlayMusicTrack();
            }
            else
            {
                if (!MusicMuted) {
                    MasterAudio.FadePlaylistToVolume(0f, 0.2f);
                }
            }
        }
    }
}
