// Plain stand-in for UnityEngine.UI.Graphic (not the real engine): the base of Text and Image;
// nothing is drawn, only the colour is kept.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_color = Color.white;

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }
}
