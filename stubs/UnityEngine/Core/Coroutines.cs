// Plain stand-in for part of UnityEngine (not the real engine): the things a coroutine can yield
// (Coroutine, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction,
// AsyncOperation). The frame loop (Engine) resumes coroutines once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;

        // What it waits for (all must hold).
        internal int m_waitFrame;
        internal double m_waitTime = double.MinValue;
        internal double m_waitRealtime = double.MinValue;
        internal bool m_endOfFrame;
        internal Coroutine m_waitCoroutine;
        internal AsyncOperation m_waitOperation;

        internal Coroutine() { }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A custom wait: the coroutine waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>Waits the given seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_until = -1;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0)
                    m_until = Engine.s_unscaledTime + waitTime;
                if (Engine.s_unscaledTime + 1e-6 >= m_until)
                {
                    m_until = -1;
                    return false;
                }
                return true;
            }
        }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    /// <summary>An operation that finishes at a later frame (scene and resource loads).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal int m_doneFrame = int.MaxValue;
        private Action<AsyncOperation> m_completed;

        public bool isDone
        {
            get
            {
                if (!m_isDone && Engine.s_frameCount >= m_doneFrame)
                    Finish();
                return m_isDone;
            }
        }

        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value(this);
                else
                    m_completed += value;
            }
            remove { m_completed -= value; }
        }

        internal void Finish()
        {
            if (m_isDone)
                return;
            m_isDone = true;
            Action<AsyncOperation> handlers = m_completed;
            m_completed = null;
            handlers?.Invoke(this);
        }
    }
}
