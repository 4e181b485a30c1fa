// Plain stand-in for part of UnityEngine (not the real engine): GameObject, a named, tagged,
// activatable holder of components with a Transform, belonging to a scene (or an asset).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal string m_tag = "Untagged";
        internal SceneData m_scene;     // null for an asset (prefab) object
        internal bool m_isAsset;
        internal bool m_liveActive;     // lifecycle state: OnEnable phase applied
        internal bool m_destroying;
        private readonly Transform m_transform;

        /// <summary>Not registered in any scene yet (Instantiate's copies).</summary>
        internal GameObject(string name, bool detached)
        {
            SetName(name);
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        public GameObject(string name) : this(name, true)
        {
            Engine.RegisterCreated(new List<GameObject> { this }, null);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is accepted here, and null or empty becomes "Untagged"; Unity instead
            // rejects a tag that is not defined in the Tag Manager with an error.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public Scene scene { get { return new Scene(m_scene); } }

        /// <summary>
        /// This is a plain string comparison with no check that the tag exists; Unity reports an
        /// error when asked to compare against a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            Engine.RefreshActive(this, true);
        }

        #region Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return m_transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            }
            Component c = (Component)Cloner.CreateInstance(componentType);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.ActivateComponent(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectComponents(this, list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectComponents(this, list, true, includeInactive);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectComponents(this, list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        private static void CollectComponents<T>(GameObject go, List<T> list, bool recurse, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components)
            {
                if (c is T t && !c.m_destroyed)
                    list.Add(t);
            }
            if (!recurse)
                return;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                CollectComponents(child.gameObject, list, true, includeInactive);
        }
        #endregion

        #region Messages
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        /// <summary>Calls the method on every script of this object (disabled ones too).</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.m_destroyed)
                    received |= Engine.SendUserMessage(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        #endregion
    }
}
