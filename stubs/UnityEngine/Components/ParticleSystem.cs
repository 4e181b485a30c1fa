// Plain stand-in for UnityEngine.ParticleSystem (not the real engine): no particles; keeps its
// timing settings.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float m_duration = 5f;
        private float m_startDelay;
        private bool m_loop = true;

        /// <summary>Seconds.</summary>
        public float duration { get { return m_duration; } }
        public float startDelay { get { return m_startDelay; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }

        public void Play(bool withChildren = true)
        {
        }

        public void Stop(bool withChildren = true)
        {
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
        }
    }
}
