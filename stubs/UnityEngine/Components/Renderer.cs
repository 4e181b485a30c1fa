// Plain stand-ins for UnityEngine.Renderer and SpriteRenderer (not the real engine): nothing is drawn;
// isVisible says whether the renderer is enabled, its object active and its position inside the
// main camera's view.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool isVisible
        {
            get
            {
                if (!m_enabled || !gameObject.activeInHierarchy)
                    return false;
                Camera cam = Camera.main;
                return cam != null && cam.IsInView(transform.position);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
}
