// Plain stand-in for UnityEngine.UI.Text (not the real engine): keeps its string (null becomes empty).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }
    }
}
