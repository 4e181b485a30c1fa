// Plain stand-in for part of UnityEngine (not the real engine): Resources, ResourceRequest and
// TextAsset. Assets come from what the host registers (EngineHost.RegisterAsset), text files in
// the Resources folder beside the program, and blank placeholders for art that is not there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text
        {
            get
            {
                // Skips a UTF-8 byte order mark.
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
    }

    /// <summary>A Resources.LoadAsync: the asset is there at once, isDone from the next frame.</summary>
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }

    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".csv", ".txt", ".json", ".bytes", ".xml" };
        internal static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static string Key(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string ext = Path.GetExtension(path);
            if (ext.Length > 0)
                path = path.Substring(0, path.Length - ext.Length);
            return path.ToLowerInvariant();
        }

        internal static void Clear()
        {
            s_registered.Clear();
            s_cache.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            if (s_registered.TryGetValue(key, out Object asset) && Object.IsAlive(asset))
            {
                if (systemTypeInstance.IsInstanceOfType(asset))
                    return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                    return go.GetComponent(systemTypeInstance);
                return null;
            }

            string cacheKey = key + "|" + systemTypeInstance.FullName;
            if (s_cache.TryGetValue(cacheKey, out Object cached))
                return cached;

            Object result = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                result = LoadText(path);
            // When no text file matches, this stub builds a blank instance of any concrete,
            // non-component asset type that has a parameterless constructor and names it after the
            // path, whereas Unity's Resources.Load gives null for a path with no asset. The result
            // is cached per path and type, so later calls return the same object.
            if (result == null && IsPlaceholderType(systemTypeInstance))
            {
                // Art that is not there: a blank asset named after the path.
                result = (Object)Activator.CreateInstance(systemTypeInstance);
                result.name = Path.GetFileNameWithoutExtension((path ?? "").Replace('\\', '/').TrimEnd('/'));
            }
            if (result != null)
                s_cache[cacheKey] = result;
            return result;
        }

        private static bool IsPlaceholderType(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
                && t != typeof(GameObject) && t != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null;
        }

        private static TextAsset LoadText(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string rel = (path ?? "").Replace('\\', '/').Trim('/');
            string ext = Path.GetExtension(rel);
            List<string> candidates = new List<string>();
            if (ext.Length > 0)
                candidates.Add(rel);
            foreach (string e in s_textExtensions)
                candidates.Add(rel + e);
            foreach (string candidate in candidates)
            {
                string file = Path.Combine(folder, candidate);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_asset = Load(path, type);
            request.m_doneFrame = Engine.s_frameCount + 1;
            return request;
        }
    }
}
