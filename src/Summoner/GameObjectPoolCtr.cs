/*
 * Keeps one GameObjectPool per prefab name, with the prefab and a size limit stored under the same
 * key, and parents pooled objects under a root object that survives scene loads. PrePooled
 * registers a prefab and fills its pool, RentPooledObject hands out a copy by name, and
 * ReturnToPool takes a copy back and trims the pool past its limit. Names are compared after
 * cutting off the "(Clone)" suffix, so clones and their prefab share a key. While the manager is
 * disabled, returned objects are destroyed instead of pooled, and End disables it before tearing
 * down every pool and the root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Summoner {
    public class GameObjectPoolCtr : IDisposable {
        bool _poolManagerEnabled;
        Dictionary<string, GameObjectPool> _name2pool;
        Dictionary<string, GameObject> _name2prefab;
        Dictionary<string, int> _name2limit;

        private GameObject _poolroot;

        public GameObjectPoolCtr() {
            _poolManagerEnabled = true;
            _name2pool = new Dictionary<string, GameObjectPool>();
            _name2prefab = new Dictionary<string, GameObject>();
            _name2limit = new Dictionary<string, int>();
            // The root's name gets a random hex suffix from GetFormNumber, so roots made by
            // different controllers get distinct names.
            _poolroot = new GameObject("Pool-" + GetFormNumber());
            GameObject.DontDestroyOnLoad(_poolroot);
        }

        public string GetFormNumber() {
            // This folds the 16 GUID bytes into one 32-bit value by XOR of its four words and
            // prints it as uppercase hex without leading zeros, so the result has at most 8
            // characters.
            byte[] buffer = System.Guid.NewGuid().ToByteArray();
            return (System.BitConverter.ToUInt32(buffer, 0) ^ System.BitConverter.ToUInt32(buffer, 4) ^ System.BitConverter.ToUInt32(buffer, 8) ^ System.BitConverter.ToUInt32(buffer, 12)).ToString("X");
        }

        private string GetObjectName(string name) {
            // A match is only cut when it comes after position 0. "Bullet(Clone)" becomes
            // "Bullet", while a name that is just "(Clone)" or has no suffix comes back unchanged.
            int index = name.IndexOf("(Clone)");
            if (index > 0) {
                return name.Substring(0, index);
            }

            return name;
        }

        /// <summary>
        /// 预先将对象放入对象姐，低内存，低GC
        /// </summary>
        /// <param name="prefab">对象</param>
        /// <param name="count">预先放入的数量</param>
        /// <param name="limit">该对象池中允许的最大对象数量，0为不限制</param>
        public void PrePooled(GameObject prefab, int count = 1, int limit = 0) {
            if ((prefab != null) && _poolManagerEnabled) {
                if (_poolroot != null) {
                    // 设置对象父级
                    prefab.transform.SetParent(_poolroot.transform);
                }

                GameObjectPool pool;
                string prefabName = GetObjectName(prefab.name);
                // The first prefab registered under a name is kept along with its limit. A later
                // prefab with the same name is destroyed, and its count is still added to the
                // existing pool.
                if (!_name2prefab.ContainsKey(prefabName)) {
                    _name2prefab[prefabName] = prefab;
                    _name2limit[prefabName] = limit;
                } else {
                    GameObject.Destroy(prefab);
                }
                if (!_name2pool.ContainsKey(prefabName)) {
                    pool = CreateObjectPool(prefab);
                    _name2pool[prefabName] = pool;
                } else {
                    pool = _name2pool[prefabName];
                }

                // Each pass adds one inactive clone to the queue and moves it under the root, so a
                // count of zero or less adds nothing.
                for (int i = 0; i < count; i++) {
                    GameObject clone = pool.Instantiate(true);
                    if (clone != null && _poolroot != null) {
                        // 设置对象父级
                        clone.transform.SetParent(_poolroot.transform);
                    }
                }
            }
        }

        private GameObjectPool CreateObjectPool(GameObject prefab) {
            GameObjectPool pool = new GameObjectPool();
            pool.Init(prefab);
            return pool;
        }

        /// <summary>
        /// Looks up the pool by the stripped name, creating one if it is missing, takes a copy out
        /// and sets its active state. The name is then cut at the first "(" past position 0, so
        /// "Bullet(Clone)" is handed out as "Bullet" and ReturnToPool can find its pool.
        /// </summary>
        private GameObject CreatePooledObject(GameObject prefab, bool active = true) {
            if (prefab == null) {
                UDebug.LogError("prefab is null");
                return null;
            }

            GameObjectPool pool;
            string clonePrefab = GetObjectName(prefab.name);
            if (!_name2pool.ContainsKey(clonePrefab)) {
                pool = CreateObjectPool(prefab);
                _name2pool[clonePrefab] = pool;
            } else {
                pool = _name2pool[clonePrefab];
            }

            var item = pool.Instantiate(false);
            if (item != null) {
                item.SetActive(active);
            }
            int index = item.name.IndexOf("(");
            if (index > 0) {
                item.name = item.name.Substring(0, index);
            }
            return item;
        }

        /// <summary>
        /// Only names registered by PrePooled can be rented. Any other name, or any call while the
        /// manager is disabled, logs an error and returns null.
        /// </summary>
        public GameObject RentPooledObject(string name, bool active = true) {
            if (_poolManagerEnabled && _name2prefab.ContainsKey(name)) {
                return CreatePooledObject(_name2prefab[name], active);
            }
            UDebug.LogError("there is no " + name + " object in the pool！ 找俞踵加AV");
            return null;
        }

        // 删除所有对象池内对象
        public void DeleteAllPooledObjects() {
            // End on each pool destroys its queued copies and its prefab, but the entries stay in
            // the dictionaries until DeleteAllPools clears them.
            foreach (var kv in _name2pool) {
                kv.Value.End();
            }
        }
        public void DeleteAllPools() {
            foreach (var kv in _name2pool) {
                kv.Value.Dispose();
            }
            _name2pool.Clear();
            _name2prefab.Clear();
            _name2limit.Clear();
        }

        // 返回对象至对象池
        public void ReturnToPool(GameObject obj) {
            if (obj != null) {
                string name = GetObjectName(obj.name);

                if (!_poolManagerEnabled) {
                    GameObject.Destroy(obj);
                } else if (_name2pool.ContainsKey(name)) {
                    // Unparenting first and then parenting to the root moves the object under the
                    // root. Without a root, the object is left at the top level of the scene.
                    obj.transform.SetParent(null);
                    if (_poolroot != null) {
                        obj.transform.SetParent(_poolroot.transform);
                    }
                    _name2pool[name].Recycle(obj);

                    // A limit of 0 means no limit. Otherwise, once the queue holds more than the
                    // limit, the oldest queued copy is destroyed. For example, with a limit of 3,
                    // returning a fourth copy makes the count 4, so one is removed and the count
                    // goes back to 3.
                    if (_name2limit[name] != 0 && _name2limit[name] < GetPoolCount(obj)) {
                        _name2pool[name].RemoveOne();
                    }
                } else {
                    // An object whose name has no pool is destroyed rather than kept.
                    GameObject.Destroy(obj);
                }
            }
        }

        // 移除池对象池
        private void RemoveFromPool(string name) {
            if (_name2pool.ContainsKey(name)) {
                GameObjectPool pool = _name2pool[name];
                pool.Dispose();
                _name2pool.Remove(name);
                _name2prefab.Remove(name);
                _name2limit.Remove(name);
            }
        }

        // 按照给定的预置对象引用删除对象池中的物体
        public void DeletePooledObject(GameObject prefab) {
            if (prefab != null) {
                if (!_poolManagerEnabled) {
                    GameObject.Destroy(prefab);
                    return;
                }

                string name = GetObjectName(prefab.name);
                if (_name2pool.ContainsKey(name)) {
                    GameObjectPool pool = _name2pool[name];
                    // The given object is queued into its pool before the pool is disposed.
                    // Disposing ends the pool, so this object is destroyed together with the
                    // queued copies and the pool's prefab.
                    prefab.transform.SetParent(null);
                    pool.Recycle(prefab);

                    RemoveFromPool(name);
                }
            }
        }

        // 按照名字删除对象池中的物体
        public void DeletePooledObject(string name) {
            if (_name2pool.ContainsKey(name)) {
                RemoveFromPool(name);
            }
        }

        public void DisablePoolManager() {
            this._poolManagerEnabled = false;
        }
        public void EnablePoolManager() {
            this._poolManagerEnabled = true;
        }

        public bool poolManagerEnabled {
            get {
                return _poolManagerEnabled;
            }
        }

        // 获取对象池内对象数量
        public int GetPoolCount(string name) {
            if (_name2pool.ContainsKey(name)) {
                return _name2pool[name].Count;
            }
            return 0;
        }
        public int GetPoolCount(GameObject prefab) {
            return GetPoolCount(GetObjectName(prefab.name));
        }

        public bool HasPooledObject(string name) {
            return _name2prefab.ContainsKey(GetObjectName(name));
        }

        /// <summary>
        /// Pools are ended first, then disposed and the dictionaries cleared, and only after that
        /// is the root destroyed.
        /// </summary>
        public void Clear() {
            DeleteAllPooledObjects();
            DeleteAllPools();
            if (_poolroot != null) {
                GameObject.Destroy(_poolroot);
            }
        }
        /// <summary>
        /// Disabling comes first, so objects returned after End are destroyed instead of pooled.
        /// </summary>
        public void End() {
            _poolManagerEnabled = false;
            Clear();
        }

        #region IDisposable
        private bool disposed = false;

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing, and End runs only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing) {
                    End();
                }

                disposed = true;
            } //if
        } //Dispose
        #endregion
    }
}
