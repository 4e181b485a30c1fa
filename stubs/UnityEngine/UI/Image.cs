// Plain stand-in for UnityEngine.UI.Image (not the real engine): keeps its sprite and colour.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private Sprite m_sprite;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        /// <summary>Would size the rect to the sprite; there is no RectTransform here, so nothing changes.</summary>
        public void SetNativeSize()
        {
        }
    }
}
