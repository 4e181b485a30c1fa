// Plain stand-ins for UnityEngine.Animator and its info types (not the real engine). No curves are
// evaluated: an Animator holds named states (host-side AddState: a name, a length in seconds and an
// optional message sent to the object's behaviours when the state ends, as a clip's animation event
// would). Play(name) enters the state of that name at once; SetTrigger(name) enters it when the
// current state ends (its end message sent first), as a transition with exit time does, or at once
// when no state is playing or the current one has ended; a trigger naming no state is kept as a
// parameter. The default state (host-side) is entered when the Animator is enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; host-side setter.</summary>
        public float length { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }

        /// <summary>"State" or "Base Layer.State".</summary>
        public bool IsName(string name)
        {
            return m_name != null && (name == m_name || name == "Base Layer." + m_name);
        }
    }

    /// <summary>Legacy Animation component: only its clip is read.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        /// <summary>One state: asset data kept by Instantiate.</summary>
        [Serializable]
        private class State
        {
            public string name;
            public float length;
            public string endMessage;
            public AnimationClip clip;
        }

        private List<State> m_states = new List<State>();
        private string m_defaultState;

        [NonSerialized] private State m_current;
        [NonSerialized] private float m_stateTime;
        [NonSerialized] private bool m_endSent;
        [NonSerialized] private State m_pending;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private List<AnimatorControllerParameter> m_parameters;
        [NonSerialized] private Dictionary<string, object> m_values;

        #region Host-side setup
        /// <summary>Host-side: adds a state (length in seconds; endMessage sent once when it ends).</summary>
        public void AddState(string name, float length, string endMessage = null)
        {
            AnimationClip clip = length > 0f ? new AnimationClip() : null;
            if (clip != null)
            {
                clip.name = name;
                clip.length = length;
            }
            m_states.RemoveAll(s => s.name == name);
            m_states.Add(new State { name = name, length = length, endMessage = endMessage, clip = clip });
        }

        /// <summary>Host-side: the state entered on enable (null: none).</summary>
        public string defaultState
        {
            get { return m_defaultState; }
            set { m_defaultState = value; }
        }
        #endregion

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        #region Engine hooks
        internal override void EngineOnEnable()
        {
            if (m_playing)
                return;
            m_playing = true;
            Enter(FindState(m_defaultState), 0f);
        }

        internal override void EngineOnDisable()
        {
            m_playing = false;
        }

        internal override void EngineUpdate()
        {
            if (m_current == null)
                return;
            m_stateTime += Time.deltaTime;
            if (!m_endSent && m_stateTime >= m_current.length)
            {
                m_endSent = true;
                if (!string.IsNullOrEmpty(m_current.endMessage))
                    gameObject.SendMessage(m_current.endMessage);
                if (m_pending != null)
                    Enter(m_pending, 0f);
            }
        }
        #endregion

        #region Playing
        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!EnsurePlaying())
                return;
            State state = FindState(stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator.Play: State could not be found: " + stateName);
                return;
            }
            // Without a normalized time, playing the current state again keeps it going.
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == m_current)
                    return;
                normalizedTime = 0f;
            }
            Enter(state, normalizedTime);
        }

        public void SetTrigger(string name)
        {
            if (!EnsurePlaying())
                return;
            State state = FindState(name);
            if (state != null && m_current != null && m_stateTime < m_current.length)
                m_pending = state;
            else if (state != null)
                Enter(state, 0f);
            else
                SetParameter(name, true);
        }

        public void ResetTrigger(string name)
        {
            if (m_values != null && m_values.ContainsKey(name))
                m_values[name] = false;
        }

        public void ResetTrigger(int id)
        {
            if (m_parameters == null)
                return;
            foreach (AnimatorControllerParameter p in m_parameters)
                if (p.nameHash == id)
                    ResetTrigger(p.name);
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return m_parameters != null ? m_parameters.ToArray() : new AnimatorControllerParameter[0]; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_current == null)
                return new AnimatorStateInfo();
            float length = m_current.length;
            return new AnimatorStateInfo
            {
                m_name = m_current.name,
                length = length,
                normalizedTime = length > 0f ? m_stateTime / length : 1f,
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (m_current == null || m_current.clip == null)
                return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { clip = m_current.clip } };
        }
        #endregion

        #region Internals
        private State FindState(string name)
        {
            if (name == null)
                return null;
            return m_states.Find(s => s.name == name);
        }

        private void Enter(State state, float normalizedTime)
        {
            m_current = state;
            m_stateTime = state != null ? normalizedTime * state.length : 0f;
            m_endSent = false;
            m_pending = null;
        }

        /// <summary>
        /// An Animator plays only while it is enabled on an active object (calls on others are
        /// ignored, as the engine does); when one is called in the same pass that enables it but
        /// before its own enable hook, it starts here.
        /// </summary>
        private bool EnsurePlaying()
        {
            if (m_playing)
                return true;
            if (!isActiveAndEnabled)
                return false;
            EngineOnEnable();
            return true;
        }

        private void SetParameter(string name, object value)
        {
            if (m_parameters == null)
            {
                m_parameters = new List<AnimatorControllerParameter>();
                m_values = new Dictionary<string, object>();
            }
            if (!m_values.ContainsKey(name))
                m_parameters.Add(new AnimatorControllerParameter { name = name });
            m_values[name] = value;
        }
        #endregion
    }
}
