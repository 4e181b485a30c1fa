// Plain stand-in for UnityEngine.UI.Slider (not the real engine): a value kept between minValue and maxValue.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        private float m_minValue;
        private float m_maxValue = 1f;
        private float m_value;

        public float minValue { get { return m_minValue; } set { m_minValue = value; this.value = m_value; } }
        public float maxValue { get { return m_maxValue; } set { m_maxValue = value; this.value = m_value; } }

        public float value
        {
            get { return m_value; }
            set { m_value = value < m_minValue ? m_minValue : (value > m_maxValue ? m_maxValue : value); }
        }
    }
}
