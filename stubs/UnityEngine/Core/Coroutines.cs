// Plain stand-in for part of UnityEngine (not the real engine): the things a coroutine can yield
// (Coroutine, WaitForSeconds, AsyncOperation). The frame loop (Engine) resumes coroutines once a
// frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;

        // What it waits for (all must hold).
        internal int m_waitFrame;
        internal double m_waitTime = double.MinValue;
        internal Coroutine m_waitCoroutine;
        internal AsyncOperation m_waitOperation;

        internal Coroutine() { }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    /// <summary>An operation that finishes at a later frame (scene and resource loads).</summary>
    public class AsyncOperation
    {
        internal bool m_isDone;
        internal int m_doneFrame = int.MaxValue;

        public bool isDone
        {
            get
            {
                if (!m_isDone && Engine.s_frameCount >= m_doneFrame)
                    Finish();
                return m_isDone;
            }
        }

        internal void Finish()
        {
            m_isDone = true;
        }
    }
}
