// Plain stand-in for part of UnityEngine (not the real engine): Component, Behaviour and
// MonoBehaviour (coroutines). The lifecycle messages are sent by the frame loop (Engine).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_enabledState;   // OnEnable sent and no OnDisable since

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.transform; } }

        internal override string GetName() { return m_gameObject != null ? m_gameObject.name : ""; }
        internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; }

        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        /// <summary>
        /// Only the generic lookups exist here, whereas Unity's Component also takes a Type or a
        /// type name.
        /// </summary>
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(false); }

        #region Engine hooks (for the built-in components)
        internal virtual void EngineAwake() { }
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
        internal virtual void EngineOnDestroy() { }
        internal virtual void EngineUpdate() { }

        /// <summary>Whether this component takes part in OnEnable/Update (Behaviour: its enabled flag).</summary>
        internal virtual bool EngineEnabled { get { return true; } }
        #endregion
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Engine.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy && !m_destroyed; }
        }

        internal override bool EngineEnabled { get { return m_enabled; } }
    }

    /// <summary>
    /// Unlike Unity's MonoBehaviour, only StartCoroutine(IEnumerator) and StopAllCoroutines exist
    /// here; StopCoroutine, the string-named coroutine forms and Invoke are absent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        #endregion
    }
}
