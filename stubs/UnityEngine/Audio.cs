// Stand-in for the Unity engine: audio sources, clips and the listener (silent; they hold values and play state).
namespace UnityEngine
{
    public enum AudioRolloffMode { Linear = 1 }

    public sealed class AudioClip : Object
    {
        internal float m_Length;
        public float length { get { return m_Length; } }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartTime;
        int m_StartFrame;

        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public float dopplerLevel { get; set; }

        public AudioSource()
        {
            volume = 1f;
            playOnAwake = true;
            minDistance = 1f;
            maxDistance = 500f;
            dopplerLevel = 1f;
        }

        // Plays for the clip's length (a silent clip: for the frame it was started in), or until Stop when looping.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null) return false;
                return loop || Time.frameCount == m_StartFrame || Time.time - m_StartTime < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_StartTime = Time.time;
            m_StartFrame = Time.frameCount;
        }

        public void Stop() { m_Playing = false; }
    }
}
