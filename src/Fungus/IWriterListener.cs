/*
 * Callbacks a text writer sends to listeners: input, start with an audio clip, pause, resume, end
 * with a stop-audio flag, each glyph, and a voiceover clip.
 */
using UnityEngine.Events;

namespace Fungus
{
    public interface IWriterListener
    {
        void OnInput();
        void OnStart(UnityEngine.AudioClip audioClip);
        void OnPause();
        void OnResume();
        void OnEnd(bool stopAudio);
        void OnGlyph();
        void OnVoiceover(UnityEngine.AudioClip voiceOverClip);
    }

}
