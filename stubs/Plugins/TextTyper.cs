// Plain stand-in for the RedBlueGames TextTyper plug-in (not the real plug-in): a behaviour beside a
// UI Text that reveals a string one character per print delay (scaled time), and invokes
// PrintCompleted once the whole string shows (at once for an empty string, or on Skip).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RedBlueGames.Tools.TextTyper
{
    public class TextTyper : MonoBehaviour
    {
        private float m_defaultPrintDelay = 0.02f;
        private UnityEvent m_printCompleted = new UnityEvent();

        [NonSerialized] private string m_fullText;
        [NonSerialized] private int m_shownCount;
        [NonSerialized] private float m_printDelay;
        [NonSerialized] private float m_timer;
        [NonSerialized] private bool m_isTyping;

        public UnityEvent PrintCompleted
        {
            get { return m_printCompleted ?? (m_printCompleted = new UnityEvent()); }
        }

        /// <summary>printDelay: seconds per character; negative: the default delay.</summary>
        public void TypeText(string text, float printDelay = -1f)
        {
            m_fullText = text ?? string.Empty;
            m_printDelay = printDelay > 0f ? printDelay : m_defaultPrintDelay;
            m_shownCount = 0;
            m_timer = 0f;
            m_isTyping = true;
            Reveal(m_fullText.Length > 0 ? 1 : 0);
        }

        public bool IsSkippable()
        {
            return m_isTyping;
        }

        public void Skip()
        {
            if (m_isTyping)
                Reveal(m_fullText.Length);
        }

        internal override void EngineUpdate()
        {
            if (!m_isTyping)
                return;
            m_timer += Time.deltaTime;
            int count = m_shownCount;
            while (m_timer >= m_printDelay && count < m_fullText.Length)
            {
                m_timer -= m_printDelay;
                count++;
            }
            if (count != m_shownCount)
                Reveal(count);
        }

        private void Reveal(int count)
        {
            m_shownCount = count;
            Text label = GetComponent<Text>();
            if (label != null)
                label.text = m_fullText.Substring(0, count);
            if (count >= m_fullText.Length)
            {
                m_isTyping = false;
                PrintCompleted.Invoke();
            }
        }
    }
}
