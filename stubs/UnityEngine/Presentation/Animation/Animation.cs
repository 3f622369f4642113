// Stand-in for the Unity engine: the legacy Animation component. Nothing is animated; each clip
// lasts one second of game time and plays at its state's speed, forwards (speed above 0) until
// normalizedTime reaches 1 or backwards until it reaches 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        private float m_time;
        private float m_start;
        private float m_speed = 1f;
        private bool m_playing;

        public AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }

        public float normalizedTime
        {
            get { return m_playing ? m_time + (Time.time - m_start) * m_speed : m_time; }
            set
            {
                m_time = value;
                m_start = Time.time;
            }
        }

        public float speed
        {
            get { return m_speed; }
            set
            {
                normalizedTime = normalizedTime;
                m_speed = value;
            }
        }

        /// <summary>
        /// Still inside the clip in the direction it plays.
        /// </summary>
        internal bool playing
        {
            get
            {
                if (!m_playing)
                {
                    return false;
                }
                float t = normalizedTime;
                return m_speed >= 0f ? t < 1f : t > 0f;
            }
        }

        /// <summary>
        /// Starts playing from the current time; a clip past its end in the playing direction
        /// starts again from that end's opposite.
        /// </summary>
        internal void Play()
        {
            float t = normalizedTime;
            if (m_speed >= 0f && t >= 1f)
            {
                t = 0f;
            }
            else if (m_speed < 0f && t <= 0f)
            {
                t = 1f;
            }
            normalizedTime = t;
            m_playing = true;
        }

        internal void Stop()
        {
            normalizedTime = normalizedTime;
            m_playing = false;
        }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_states.TryGetValue(name, out state))
                {
                    state = new AnimationState(name);
                    m_states.Add(name, state);
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in m_states.Values)
                {
                    if (state.playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state;
            return m_states.TryGetValue(name, out state) && state.playing;
        }

        /// <summary>
        /// Plays the named clip and stops the others.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState played = this[animation];
            foreach (AnimationState state in m_states.Values)
            {
                if (state != played)
                {
                    state.Stop();
                }
            }
            played.Play();
            return true;
        }
    }
}
