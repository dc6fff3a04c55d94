using System.Collections.Generic;
using UnityEngine;

namespace buffet
{
    /// <summary>
    /// Prefabs by resource path, and a pool of their instances per path. Instances live under a
    /// root kept across scene loads; a recycled one is deactivated there until GetRes hands it out
    /// again.
    /// </summary>
    public class CacheCenter
    {
        private static CacheCenter _inst;

        public static CacheCenter Instance()
        {
            if (_inst == null)
            {
                _inst = new CacheCenter();
            }
            return _inst;
        }

        private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();
        // 实例 id -> 资源路径
        private Dictionary<int, string> _paths = new Dictionary<int, string>();
        private GameObject _root;

        public GameObject LoadGameRes(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        public void InitResPool(string path, GameObject prefab)
        {
            _prefabs[path] = prefab;
            if (!_pools.ContainsKey(path))
            {
                _pools[path] = new Stack<GameObject>();
            }
        }

        /// <summary>
        /// A pooled instance, or a new one; the prefab is loaded when the path is not pooled yet.
        /// Returns null when there is no such resource.
        /// </summary>
        public GameObject GetRes(string path)
        {
            GameObject prefab;
            if (!_prefabs.TryGetValue(path, out prefab) || prefab == null)
            {
                prefab = LoadGameRes(path);
                InitResPool(path, prefab);
            }
            var pool = _pools[path];
            while (pool.Count > 0)
            {
                var pooled = pool.Pop();
                // Skips instances destroyed while in the pool.
                if (pooled != null)
                {
                    pooled.SetActive(true);
                    return pooled;
                }
            }
            if (prefab == null)
            {
                Debug.LogErrorFormat("CacheCenter can't load {0}", path);
                return null;
            }
            var res = GameObject.Instantiate(prefab, GetRoot().transform);
            _paths[res.GetInstanceID()] = path;
            return res;
        }

        /// <summary>
        /// An object GetRes did not hand out (or handed out before Release) is destroyed.
        /// </summary>
        public void RecycleRes(GameObject go)
        {
            string path;
            if (!_paths.TryGetValue(go.GetInstanceID(), out path))
            {
                GameObject.Destroy(go);
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(GetRoot().transform, false);
            if (!_pools[path].Contains(go))
            {
                _pools[path].Push(go);
            }
        }

        public void Release()
        {
            foreach (var pool in _pools.Values)
            {
                foreach (var go in pool)
                {
                    if (go != null)
                    {
                        GameObject.Destroy(go);
                    }
                }
            }
            _pools.Clear();
            _prefabs.Clear();
            _paths.Clear();
        }

        private GameObject GetRoot()
        {
            if (_root == null)
            {
                _root = new GameObject("CacheCenter");
                GameObject.DontDestroyOnLoad(_root);
            }
            return _root;
        }
    }
}
