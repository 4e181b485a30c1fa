// Plain stand-in for UnityEngine.UI.Toggle (not the real engine): an on/off value.
namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        private bool m_isOn;

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                    return;
                m_isOn = value;
            }
        }
    }
}
