// Stand-in for the Unity engine: particle systems. No particle exists; the system keeps whether
// it plays and its main module's values.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>
        /// A view of the system's main settings: setting a value writes it to the system.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public MinMaxCurve startSpeed
            {
                get { return m_system.m_startSpeed; }
                set { m_system.m_startSpeed = value; }
            }

            public MinMaxCurve startSize
            {
                get { return m_system.m_startSize; }
                set { m_system.m_startSize = value; }
            }

            public MinMaxCurve gravityModifier
            {
                get { return m_system.m_gravityModifier; }
                set { m_system.m_gravityModifier = value; }
            }
        }

        private MinMaxCurve m_startSpeed = 5f;
        private MinMaxCurve m_startSize = 1f;
        private MinMaxCurve m_gravityModifier = 0f;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
