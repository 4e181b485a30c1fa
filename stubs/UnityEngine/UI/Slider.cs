// Plain stand-in for UnityEngine.UI.Slider (not the real engine): a value kept between 0 and 1.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        private float m_minValue;
        private float m_maxValue = 1f;
        private float m_value;

        public float value
        {
            get { return m_value; }
            set { m_value = value < m_minValue ? m_minValue : (value > m_maxValue ? m_maxValue : value); }
        }
    }
}
