using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Loads assets from Resources by folder and name. A GameObject comes back as a new instance;
    /// instances of prefabs that carry an ObjectPoolCtrl are reused once they are handed back.
    /// </summary>
    public sealed class ResourceManager : GameObjectSingleton<ResourceManager>
    {
        #region Variables
        private Dictionary<string, Object> m_assetCache = new Dictionary<string, Object>();
        private Dictionary<string, Stack<ObjectPoolCtrl>> m_poolDict = new Dictionary<string, Stack<ObjectPoolCtrl>>();
        #endregion

        #region Functions
        public T GetResource<T>(string path, string name) where T : Object
        {
            string fullPath = FullPath(path, name);
            if (typeof(T) == typeof(GameObject))
            {
                GameObject prefab = LoadAsset<GameObject>(fullPath);
                if (prefab == null)
                {
                    Debugger.Error("[ResourceManager] prefab not found: {0}", fullPath);
                    return null;
                }
                return Spawn(prefab, fullPath) as T;
            }

            T asset = LoadAsset<T>(fullPath);
            if (asset == null)
            {
                Debugger.Error("[ResourceManager] {0} not found: {1}", typeof(T).Name, fullPath);
            }
            return asset;
        }

        /// <summary>
        /// Starts loading the asset at path/name; null when there is no such asset. With isCache the
        /// asset is kept, so later requests for it are done at once.
        /// </summary>
        public ResRequest GetResourceAsync(string path, string name, bool isCache)
        {
            string fullPath = FullPath(path, name);
            Object cached;
            if (m_assetCache.TryGetValue(fullPath, out cached) && cached != null)
            {
                return new ResRequest(null, cached);
            }

            ResourceRequest request = Resources.LoadAsync(fullPath);
            if (request == null || request.asset == null)
            {
                Debugger.Warning("[ResourceManager] asset not found: {0}", fullPath);
                return null;
            }
            if (isCache)
            {
                m_assetCache[fullPath] = request.asset;
            }
            return new ResRequest(request, request.asset);
        }

        private static string FullPath(string path, string name)
        {
            return string.IsNullOrEmpty(path) ? name : path + "/" + name;
        }

        private T LoadAsset<T>(string fullPath) where T : Object
        {
            Object cached;
            if (m_assetCache.TryGetValue(fullPath, out cached) && cached is T && cached != null)
            {
                return (T)cached;
            }

            T asset = Resources.Load<T>(fullPath);
            if (asset != null)
            {
                m_assetCache[fullPath] = asset;
            }
            return asset;
        }

        /// <summary>
        /// A new instance of prefab, or a handed-back one of its pool (made active again).
        /// </summary>
        private GameObject Spawn(GameObject prefab, string fullPath)
        {
            if (prefab.GetComponent<ObjectPoolCtrl>() == null)
            {
                return Instantiate(prefab);
            }

            Stack<ObjectPoolCtrl> pool;
            if (m_poolDict.TryGetValue(fullPath, out pool) == false)
            {
                pool = new Stack<ObjectPoolCtrl>();
                m_poolDict.Add(fullPath, pool);
            }

            while (pool.Count > 0)
            {
                ObjectPoolCtrl pooled = pool.Pop();
                // Pooled objects destroyed with their scene or parent are dropped.
                if (pooled != null)
                {
                    pooled.TakeFromPool();
                    return pooled.gameObject;
                }
            }

            GameObject go = Instantiate(prefab);
            go.GetComponent<ObjectPoolCtrl>().SetPool(pool);
            return go;
        }
        #endregion
    }

    /// <summary>
    /// An asset being loaded by ResourceManager.GetResourceAsync.
    /// </summary>
    public sealed class ResRequest
    {
        private ResourceRequest m_request;
        private Object m_asset;

        internal ResRequest(ResourceRequest request, Object asset)
        {
            m_request = request;
            m_asset = asset;
        }

        public bool IsDone
        {
            get { return m_request == null || m_request.isDone; }
        }

        public T GetAsset<T>() where T : Object
        {
            return m_asset as T;
        }
    }
}
