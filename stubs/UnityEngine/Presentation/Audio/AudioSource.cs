// Stand-in for the Unity engine: audio. No sound is made; a clip lasts its length in game time
// (one second for a clip with no length given), and every Play is recorded in PlayedClips so a
// test or the host can see what plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Stand-in only: the names of the clips played, oldest first (a test may clear it).
        /// </summary>
        public static readonly List<string> PlayedClips = new List<string>();

        private AudioClip m_clip;
        private bool m_playing;
        private float m_time;
        private float m_start;

        /// <summary>
        /// A new clip stops the source and goes back to its start.
        /// </summary>
        public AudioClip clip
        {
            get { return m_clip; }
            set
            {
                if (value != m_clip)
                {
                    m_playing = false;
                    m_time = 0f;
                }
                m_clip = value;
            }
        }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        /// <summary>
        /// The play position in seconds.
        /// </summary>
        public float time
        {
            get
            {
                if (!m_playing || m_clip == null)
                {
                    return m_time;
                }
                float t = m_time + (Time.time - m_start);
                return loop && m_clip.length > 0f ? t % m_clip.length : t;
            }
            set
            {
                m_time = value;
                m_start = Time.time;
            }
        }

        /// <summary>
        /// Playing and, unless looping, not yet at the clip's end.
        /// </summary>
        public bool isPlaying
        {
            get { return m_playing && m_clip != null && (loop || time < m_clip.length); }
        }

        /// <summary>
        /// Plays from the position where it was paused or set, or from the start when it was
        /// playing or had played to the end.
        /// </summary>
        public void Play()
        {
            if (m_clip == null)
            {
                return;
            }
            time = m_playing ? 0f : m_time;
            m_playing = true;
            PlayedClips.Add(m_clip.name);
        }

        public void Pause()
        {
            time = time;
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
        }
    }
}
