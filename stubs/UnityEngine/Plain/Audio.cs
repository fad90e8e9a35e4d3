// Stand-in for UnityEngine (Unity engine): AudioSource, AudioClip and AudioListener. No sound is made: a source counts as
// playing from Play until its clip's length has passed (looping sources until stopped).
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public sealed class AudioClip : Object
    {
        private float[] m_Data = new float[0];

        public AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public bool loadInBackground { get; set; }
        public bool preloadAudioData { get; set; } = true;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.samples = lengthSamples;
            c.channels = Math.Max(1, channels);
            c.frequency = frequency;
            c.m_Data = new float[Math.Max(0, lengthSamples) * c.channels];
            return c;
        }

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++) data[i] = start + i < m_Data.Length ? m_Data[start + i] : 0f;
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length && start + i < m_Data.Length; i++) m_Data[start + i] = data[i];
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartTime;
        private float m_PausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }

        private float Elapsed
        {
            get
            {
                float now = m_Paused ? m_PausedAt : Time.time;
                return (now - m_StartTime) * Math.Abs(pitch);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null) return false;
                if (loop) return true;
                if (Elapsed >= clip.length)
                {
                    m_Playing = false;
                    return false;
                }
                return true;
            }
        }

        public float time
        {
            get
            {
                if (!m_Playing || clip == null || clip.length <= 0f) return 0f;
                float e = Elapsed;
                return loop ? e % clip.length : Math.Min(e, clip.length);
            }
            set { m_StartTime = (m_Paused ? m_PausedAt : Time.time) - value / Math.Max(0.0001f, Math.Abs(pitch)); }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(time * clip.frequency) : 0; }
            set { if (clip != null && clip.frequency > 0) time = (float)value / clip.frequency; }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        /// <summary>
        /// The delay argument is ignored and playback starts at once; Unity waits that many
        /// samples, counted at 44100 Hz, before starting.
        /// </summary>
        public void Play(ulong delay) { Play(); }

        public void PlayDelayed(float delay)
        {
            Play();
            m_StartTime += delay;
        }

        /// <summary>
        /// The scheduled time is ignored and playback starts now; Unity starts the source when
        /// AudioSettings.dspTime reaches that time.
        /// </summary>
        public void PlayScheduled(double time) { Play(); }

        // One-shots overlap the source's own clip and are not tracked.
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Paused = true;
            m_PausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_StartTime += Time.time - m_PausedAt;
            m_Paused = false;
        }

        /// <summary>
        /// Nothing is created here; Unity makes a temporary GameObject with an AudioSource at the
        /// position, plays the clip on it and destroys it afterwards.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
