// Stand-in for UnityEngine.AudioSource (Unity is not here; no sound device): keeps what plays.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        [field: NonSerialized] public bool isPlaying { get; private set; }
        // The last clip PlayOneShot played, for the host to show.
        [NonSerialized] public AudioClip lastOneShot;
        [NonSerialized] bool paused;

        public void Play() { isPlaying = true; paused = false; }

        // Counted as playing from the call.
        public void PlayDelayed(float delay) { Play(); }

        public void Stop() { isPlaying = false; paused = false; }

        public void Pause() { paused = isPlaying; isPlaying = false; }

        public void UnPause() { if (paused) Play(); }

        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
