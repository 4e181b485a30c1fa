// Plain stand-in for UnityEngine.ParticleSystem (not the real engine): no particles; keeps its
// timing settings (duration host-side settable) and whether it plays.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float m_duration = 5f;
        private float m_startDelay;
        private bool m_loop = true;

        [NonSerialized] private bool m_isPlaying;

        /// <summary>Seconds; host-side setter.</summary>
        public float duration { get { return m_duration; } set { m_duration = value; } }
        public float startDelay { get { return m_startDelay; } set { m_startDelay = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool isPlaying { get { return m_isPlaying; } }

        public void Play(bool withChildren = true)
        {
            m_isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            m_isPlaying = false;
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            m_isPlaying = false;
        }
    }
}
