// Plain stand-in for part of UnityEngine (not the real engine): UnityEngine.SceneManagement. Scenes
// are registered by the host (EngineHost.RegisterScene) in build order; loading one runs its build
// function. A load asked for during a frame is done at the end of that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>One loaded (or loading) instance of a registered scene.</summary>
    internal sealed class SceneData
    {
        internal string m_name;
        internal int m_buildIndex;
        internal bool m_loaded;
        internal bool m_building;
    }

    public struct Scene
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data) { m_data = data; }

        public string name { get { return m_data?.m_name; } }
        public int buildIndex { get { return m_data != null ? m_data.m_buildIndex : -1; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (m_data == null)
                return roots.ToArray();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_scene == m_data && go.transform.m_parent == null)
                    roots.Add(go);
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
    }

    public static class SceneManager
    {
        /// <summary>Raised after a scene was built and its objects had Awake/OnEnable.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return Engine.s_loadedScenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

        public static Scene GetSceneAt(int index) { return new Scene(Engine.s_loadedScenes[index]); }

        /// <summary>A loaded scene with this name (compared case-insensitively), or an invalid one.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in Engine.s_loadedScenes)
            {
                if (string.Equals(s.m_name, name, StringComparison.OrdinalIgnoreCase))
                    return new Scene(s);
            }
            return new Scene(null);
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Engine.RequestLoad(Engine.SceneIndex(sceneBuildIndex), mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestLoad(Engine.SceneIndex(sceneName), mode);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) { Raise(sceneLoaded, scene, mode); }

        /// <summary>Each handler on its own: an exception is logged and the next handler still runs.</summary>
        private static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
                return;
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }
        internal static void ClearEvents() { sceneLoaded = null; }
    }
}
