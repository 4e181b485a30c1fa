// Plain stand-in for part of UnityEngine (not the real engine): the frame loop and object registry
// behind the stand-ins (internal class Engine), and the host-side API EngineHost (host-side: not
// Unity API) with which a program registers scenes and assets, feeds input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-side: not Unity API. Registers scenes and assets, feeds input and runs frames.</summary>
    public static class EngineHost
    {
        private static string s_playerPrefsPath;

        /// <summary>The fixed frame step in seconds (unscaled).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>Set by Application.Quit; Run stops when it is true.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The PlayerPrefs file: env var PLAYERPREFS_PATH, else playerprefs.txt in the current directory.</summary>
        public static string PlayerPrefsPath
        {
            get
            {
                if (!string.IsNullOrEmpty(s_playerPrefsPath))
                    return s_playerPrefsPath;
                string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
            }
            set { s_playerPrefsPath = value; }
        }

        /// <summary>Adds a scene in build order (its index is the order of registration).</summary>
        public static void RegisterScene(string name, Action build)
        {
            for (int i = 0; i < Engine.s_sceneRegistry.Count; i++)
            {
                if (string.Equals(Engine.s_sceneRegistry[i].Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    Engine.s_sceneRegistry[i] = new KeyValuePair<string, Action>(name, build);
                    return;
                }
            }
            Engine.s_sceneRegistry.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Runs build in asset mode: every GameObject made there is a prefab asset (no scene, no messages).</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            Engine.s_assetMode++;
            try
            {
                return build();
            }
            finally
            {
                Engine.s_assetMode--;
            }
        }

        /// <summary>What Resources.Load(resourcePath) returns (case-insensitive, without extension).</summary>
        public static void RegisterAsset(string resourcePath, Object asset)
        {
            Resources.s_registered[Resources.Key(resourcePath)] = asset;
        }

        /// <summary>One frame.</summary>
        public static void Step() { Engine.Step(); }

        /// <summary>Frames until that much unscaled time has passed, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            double target = Engine.s_unscaledTime + seconds;
            while (!QuitRequested && Engine.s_unscaledTime + 1e-7 < target)
                Engine.Step();
        }

        /// <summary>The key is down on the next frame and up on the one after.</summary>
        public static void PressKey(KeyCode key) { Input.s_queuedKeys.Add(key); }

        /// <summary>Mouse button 0 and touch 0 at screenPos from the next frame on (queued: one state a frame).</summary>
        public static void SetPointer(Vector2 screenPos, bool down)
        {
            Input.s_queuedPointer.Enqueue(new KeyValuePair<Vector2, bool>(screenPos, down));
        }

        /// <summary>On the next frame, the Nth GUI.Button drawn with this text returns true (once).</summary>
        public static void PressGuiButton(string label, int n = 1) { GUI.s_queuedPresses.Add(new KeyValuePair<string, int>(label ?? "", n)); }

        /// <summary>The labels that the last frame's OnGUI drew, with their text colour.</summary>
        public static IList<KeyValuePair<string, Color>> GuiLabels { get { return GUI.s_labels; } }

        /// <summary>Sends OnApplicationFocus(focus) and OnApplicationPause(!focus) to every active behaviour.</summary>
        public static void SetFocus(bool focus)
        {
            Engine.Broadcast("OnApplicationFocus", focus);
            Engine.Broadcast("OnApplicationPause", !focus);
        }

        /// <summary>Forgets every object, scene, registration, input and the time (for tests; no messages are sent).</summary>
        public static void Reset() { Engine.Reset(); }
    }

    /// <summary>The object registry, lifecycle messages, coroutines and the frame loop.</summary>
    internal static class Engine
    {
        #region State
        internal static readonly List<GameObject> s_objects = new List<GameObject>();     // scene objects, creation order
        internal static readonly List<KeyValuePair<string, Action>> s_sceneRegistry = new List<KeyValuePair<string, Action>>();
        internal static readonly List<SceneData> s_loadedScenes = new List<SceneData>();
        internal static SceneData s_activeScene;
        internal static SceneData s_buildingScene;
        internal static SceneData s_dontDestroyScene;
        internal static int s_assetMode;

        internal static int s_frameCount;
        internal static double s_time, s_unscaledTime;
        internal static float s_timeScale = 1f;
        internal static bool s_quitPending;

        private static bool s_inFrame, s_drainingScenes;
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_delayedDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Action> s_sceneOps = new List<Action>();
        private static readonly Dictionary<(Type, string, int), Message> s_messageCache = new Dictionary<(Type, string, int), Message>();

        internal static SceneData ActiveScene
        {
            get
            {
                if (s_activeScene == null)
                {
                    s_activeScene = new SceneData { m_name = "", m_buildIndex = -1, m_loaded = true };
                    s_loadedScenes.Add(s_activeScene);
                }
                return s_activeScene;
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
            }
            s_objects.Clear();
            s_sceneRegistry.Clear();
            s_loadedScenes.Clear();
            s_activeScene = s_buildingScene = s_dontDestroyScene = null;
            s_assetMode = 0;
            s_frameCount = 0;
            s_time = s_unscaledTime = 0;
            s_timeScale = 1f;
            s_quitPending = false;
            s_inFrame = s_drainingScenes = false;
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_delayedDestroys.Clear();
            s_sceneOps.Clear();
            EngineHost.QuitRequested = false;
            Resources.Clear();
            Input.Reset();
            GUI.s_queuedPresses.Clear();
            GUI.s_pressed.Clear();
            PlayerPrefs.Forget();
            SceneManager.ClearEvents();
        }
        #endregion

        #region Registry
        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>(s_objects.Count);
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed)
                    list.Add(go);
            }
            return list;
        }

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in s_objects)
            {
                if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                        result.Add(c);
                }
            }
            return result;
        }

        /// <summary>Puts new objects into the scene of parent (or the current target) and runs their Awake/OnEnable.</summary>
        internal static void RegisterCreated(List<GameObject> created, GameObject parent)
        {
            SceneData scene;
            bool asset;
            if (parent != null)
            {
                scene = parent.m_scene;
                asset = parent.m_isAsset;
            }
            else if (s_assetMode > 0)
            {
                scene = null;
                asset = true;
            }
            else
            {
                scene = s_buildingScene ?? ActiveScene;
                asset = false;
            }
            foreach (GameObject go in created)
            {
                go.m_scene = scene;
                go.m_isAsset = asset;
                if (!asset)
                    s_objects.Add(go);
            }
            foreach (GameObject go in created)
                RefreshActive(go, false);
        }

        internal static void SetSceneRecursive(GameObject go, SceneData scene, bool asset)
        {
            if (go.m_isAsset && !asset)
                s_objects.Add(go);
            else if (!go.m_isAsset && asset)
                s_objects.Remove(go);
            go.m_scene = scene;
            go.m_isAsset = asset;
            foreach (Transform child in go.transform.m_children)
                SetSceneRecursive(child.gameObject, scene, asset);
        }

        internal static void MoveToDontDestroy(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            if (root.m_isAsset)
                return;
            if (s_dontDestroyScene == null)
                s_dontDestroyScene = new SceneData { m_name = "DontDestroyOnLoad", m_buildIndex = -1, m_loaded = true };
            SetSceneRecursive(root, s_dontDestroyScene, false);
        }
        #endregion

        #region Lifecycle
        private static bool IsLiveActive(GameObject go)
        {
            return go != null && !go.m_destroyed && !go.m_destroying && !go.m_isAsset && go.m_scene != null
                && !go.m_scene.m_building && go.activeInHierarchy;
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is live and active.</summary>
        internal static void ActivateComponent(Component c)
        {
            GameObject go = c.m_gameObject;
            if (c.m_destroyed || !IsLiveActive(go))
                return;
            go.m_liveActive = true;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                Safe(c.EngineAwake);
                if (c is MonoBehaviour awaking)
                    SendMessage(awaking, "Awake", null, false);
                if (c.m_destroyed || !IsLiveActive(go))
                    return;
            }
            if (c.EngineEnabled && !c.m_enabledState)
            {
                c.m_enabledState = true;
                Safe(c.EngineOnEnable);
                if (c is MonoBehaviour enabling)
                    SendMessage(enabling, "OnEnable", null, false);
            }
        }

        private static void DeactivateComponent(Component c, bool objectGoesInactive)
        {
            if (c.m_enabledState)
            {
                c.m_enabledState = false;
                if (c is MonoBehaviour disabling)
                    SendMessage(disabling, "OnDisable", null, false);
                Safe(c.EngineOnDisable);
            }
            if (objectGoesInactive && c is MonoBehaviour mb)
                StopCoroutines(mb);
        }

        /// <summary>Behaviour.enabled changed.</summary>
        internal static void RefreshComponent(Behaviour b)
        {
            if (b.m_enabled)
                ActivateComponent(b);
            else
                DeactivateComponent(b, false);
        }

        /// <summary>Brings the lifecycle of an object (and its children) in line with its active state.</summary>
        internal static void RefreshActive(GameObject go, bool recursive)
        {
            if (go.m_destroyed)
                return;
            if (IsLiveActive(go))
            {
                foreach (Component c in go.m_components.ToArray())
                    ActivateComponent(c);
            }
            else if (go.m_liveActive)
            {
                go.m_liveActive = false;
                foreach (Component c in go.m_components.ToArray())
                    DeactivateComponent(c, true);
            }
            if (recursive)
            {
                foreach (Transform child in go.transform.m_children.ToArray())
                    RefreshActive(child.gameObject, true);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
                s_delayedDestroys.Add(new KeyValuePair<Object, double>(obj, s_time + t));
            else if (!s_destroyQueue.Contains(obj))
                s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Component c)
                DestroyComponent(c);
            else
                obj.m_destroyed = true;
        }

        private static void DestroyGameObject(GameObject root)
        {
            if (root.m_destroyed || root.m_destroying)
                return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
                go.m_destroying = true;
            foreach (GameObject go in tree)
            {
                go.m_liveActive = false;
                foreach (Component c in go.m_components.ToArray())
                    DeactivateComponent(c, true);
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components.ToArray())
                    SendOnDestroy(c);
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
                go.m_destroyed = true;
                if (!go.m_isAsset)
                    s_objects.Remove(go);
            }
            root.transform.AttachTo(null);
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            if (go.m_destroyed || go.m_destroying)
                return;
            tree.Add(go);
            foreach (Transform child in go.transform.m_children)
                CollectTree(child.gameObject, tree);
        }

        private static void DestroyComponent(Component c)
        {
            // A Transform is skipped silently here; Unity also refuses to destroy one, but it logs
            // an error.
            if (c.m_destroyed || c is Transform)
                return;
            DeactivateComponent(c, true);
            SendOnDestroy(c);
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
        }

        private static void SendOnDestroy(Component c)
        {
            if (!c.m_awoken)
                return;
            c.m_awoken = false;
            Safe(c.EngineOnDestroy);
            if (c is MonoBehaviour mb)
                SendMessage(mb, "OnDestroy", null, false);
        }
        #endregion

        #region Messages
        /// <summary>A message method of a script type and its parameter count.</summary>
        private sealed class Message
        {
            public MethodInfo method;
            public int parameterCount;
        }

        /// <summary>The method named name on the most-derived class (up to MonoBehaviour) that declares it, any access.</summary>
        private static Message FindMessage(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            if (s_messageCache.TryGetValue(key, out Message cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                bool declared = false;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    declared = true;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero = m;
                    else if (n == 1) one = m;
                }
                if (declared)
                {
                    found = argCount == 1 ? one ?? zero : zero;
                    break;
                }
            }
            Message message = found == null ? null : new Message { method = found, parameterCount = found.GetParameters().Length };
            s_messageCache[key] = message;
            return message;
        }

        /// <summary>Calls a message; an exception is logged and the caller goes on. A returned IEnumerator runs as a coroutine.</summary>
        private static bool SendMessage(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            Message m = FindMessage(mb.GetType(), name, hasArg ? 1 : 0);
            if (m == null)
                return false;
            object result = Call(m.method, mb, m.parameterCount == 0 ? null : new[] { arg });
            // Any message that returns an IEnumerator becomes a coroutine here, Awake included,
            // whereas Unity does not run Awake as a coroutine.
            if (result is IEnumerator routine && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy && !mb.m_destroyed)
                StartCoroutine(mb, routine);
            return true;
        }

        /// <summary>GameObject.SendMessage: true when the script has such a method.</summary>
        internal static bool SendUserMessage(MonoBehaviour mb, string name, object value)
        {
            return SendMessage(mb, name, value, value != null);
        }

        private static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Sends a message to every enabled script on an active object.</summary>
        internal static void Broadcast(string name, object arg)
        {
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_enabledState && !mb.m_destroyed && IsLiveActive(go))
                        SendMessage(mb, name, arg, arg != null);
                }
            }
        }

        /// <summary>Runs a per-frame message (Update, LateUpdate, OnGUI) on started, enabled scripts.</summary>
        private static void FramePhase(string name, bool engineUpdate)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!IsLiveActive(go))
                    continue;
                List<Component> components = go.m_components;
                for (int i = 0, n = components.Count; i < n && i < components.Count; i++)
                {
                    Component c = components[i];
                    if (c.m_destroyed || !c.m_enabledState || !IsLiveActive(go))
                        continue;
                    // Built-in components such as the Animator advance here, in component order
                    // among the scripts' Update calls, whereas Unity runs its animation step after
                    // every Update and before LateUpdate.
                    if (engineUpdate)
                        Safe(c.EngineUpdate);
                    if (c is MonoBehaviour mb && mb.m_started && mb.m_enabledState)
                        SendMessage(mb, name, null, false);
                }
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == (object)owner && !co.m_done)
                    co.m_done = true;
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        private static void Resume(Coroutine co)
        {
            co.m_waitFrame = 0;
            co.m_waitTime = double.MinValue;
            co.m_waitCoroutine = null;
            co.m_waitOperation = null;
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0)
                {
                    co.m_done = true;
                    return;
                }
                IEnumerator e = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.m_done = true;
                    return;
                }
                if (co.m_done)
                    return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object yielded = e.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                // A yielded null, or any value not matched below (Unity's WaitForEndOfFrame or
                // WaitForFixedUpdate, for example), only waits for the next frame's coroutine pass
                // after Update; there is no end-of-frame or fixed-step wait.
                co.m_waitFrame = s_frameCount + 1;
                if (yielded is WaitForSeconds wait)
                    co.m_waitTime = s_time + wait.m_seconds;
                else if (yielded is Coroutine other)
                    co.m_waitCoroutine = other;
                else if (yielded is AsyncOperation op)
                    co.m_waitOperation = op;
                return;
            }
        }

        private static bool IsReady(Coroutine co)
        {
            return s_frameCount >= co.m_waitFrame && s_time + 1e-6 >= co.m_waitTime
                && (co.m_waitCoroutine == null || co.m_waitCoroutine.m_done)
                && (co.m_waitOperation == null || co.m_waitOperation.isDone);
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            int count = s_coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = s_coroutines[i];
                if (co.m_done)
                    continue;
                if (!Object.IsAlive(co.m_owner))
                {
                    co.m_done = true;
                    continue;
                }
                if (!endOfFrame && IsReady(co))
                    Resume(co);
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }
        #endregion

        #region Scenes
        internal static int SceneIndex(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < s_sceneRegistry.Count)
                return buildIndex;
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
            return -1;
        }

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < s_sceneRegistry.Count; i++)
            {
                if (string.Equals(s_sceneRegistry[i].Key, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return -1;
        }

        /// <summary>Done at the end of the frame (at once when asked for outside a frame).</summary>
        internal static void RequestLoad(int index, LoadSceneMode mode)
        {
            if (index < 0)
                return;
            s_sceneOps.Add(() => LoadNow(index, mode));
            if (!s_inFrame)
                DrainSceneOps();
        }

        private static void DrainSceneOps()
        {
            if (s_drainingScenes)
                return;
            s_drainingScenes = true;
            try
            {
                for (int guard = 0; s_sceneOps.Count > 0 && guard < 1000; guard++)
                {
                    Action op = s_sceneOps[0];
                    s_sceneOps.RemoveAt(0);
                    op();
                    ProcessDestroys();
                }
            }
            finally
            {
                s_drainingScenes = false;
            }
        }

        private static void UnloadNow(SceneData scene)
        {
            if (!scene.m_loaded)
                return;
            foreach (GameObject go in LiveObjects())
            {
                if (go.m_scene == scene && go.transform.m_parent == null)
                    DestroyGameObject(go);
            }
            scene.m_loaded = false;
            s_loadedScenes.Remove(scene);
            if (s_activeScene == scene)
                s_activeScene = s_loadedScenes.Count > 0 ? s_loadedScenes[0] : null;
        }

        private static void LoadNow(int index, LoadSceneMode mode)
        {
            KeyValuePair<string, Action> entry = s_sceneRegistry[index];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_loadedScenes.ToArray())
                    UnloadNow(old);
            }
            SceneData scene = new SceneData { m_name = entry.Key, m_buildIndex = index, m_loaded = true, m_building = true };
            s_loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single)
                s_activeScene = scene;
            SceneData outer = s_buildingScene;
            s_buildingScene = scene;
            try
            {
                entry.Value?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_buildingScene = outer;
                scene.m_building = false;
            }
            foreach (GameObject go in LiveObjects())
            {
                if (go.m_scene == scene)
                    RefreshActive(go, false);
            }
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }
        #endregion

        #region Frame
        private static void ProcessDestroys()
        {
            for (int i = s_delayedDestroys.Count - 1; i >= 0; i--)
            {
                if (s_time + 1e-6 >= s_delayedDestroys[i].Value)
                {
                    if (!s_destroyQueue.Contains(s_delayedDestroys[i].Key))
                        s_destroyQueue.Add(s_delayedDestroys[i].Key);
                    s_delayedDestroys.RemoveAt(i);
                }
            }
            while (s_destroyQueue.Count > 0)
            {
                Object obj = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                if (Object.IsAlive(obj))
                    DestroyNow(obj);
            }
        }

        internal static void Step()
        {
            if (s_inFrame)
                throw new InvalidOperationException("EngineHost.Step was called inside a frame");
            s_inFrame = true;
            try
            {
                Input.ApplyFrame();
                GUI.ApplyFrame();

                // Start, before the first Update of each enabled script.
                foreach (GameObject go in LiveObjects())
                {
                    if (!IsLiveActive(go))
                        continue;
                    foreach (Component c in go.m_components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.m_started && mb.m_enabledState && !mb.m_destroyed && IsLiveActive(go))
                        {
                            mb.m_started = true;
                            SendMessage(mb, "Start", null, false);
                        }
                    }
                }

                FramePhase("Update", true);
                ResumeCoroutines(false);
                FramePhase("LateUpdate", false);
                // Trigger contacts are found once a frame, after LateUpdate, whereas Unity runs
                // its physics step, and so OnTriggerEnter2D, before Update.
                Safe(Physics2D.SimulateTriggers);
                // OnGUI runs once a frame here, whereas Unity calls it at least twice a frame
                // (layout and repaint) and again for each input event.
                FramePhase("OnGUI", false);

                // End of frame.
                ResumeCoroutines(true);
                for (int guard = 0; guard < 100; guard++)
                {
                    ProcessDestroys();
                    if (s_quitPending)
                    {
                        s_quitPending = false;
                        Broadcast("OnApplicationQuit", null);
                    }
                    if (s_sceneOps.Count == 0)
                        break;
                    DrainSceneOps();
                }
            }
            finally
            {
                s_inFrame = false;
            }
            s_frameCount++;
            // Each frame advances time by the fixed FrameTime, not by measured wall-clock time as
            // Unity does; scaled time also multiplies by timeScale. For example, at 1/60 s and
            // timeScale 0.5, unscaled time gains about 0.01667 s a frame and scaled time about
            // 0.00833 s.
            s_unscaledTime += EngineHost.FrameTime;
            s_time += EngineHost.FrameTime * s_timeScale;
        }
        #endregion
    }
}
