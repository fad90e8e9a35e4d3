using System.Collections.Generic;
using UnityEngine;

namespace Summoner {
    public class GameObjectPool : PoolBase<GameObject> {
        Queue<GameObject> _pool;
        GameObject _prefab;

        public GameObjectPool() {
        }

        /// <summary>
        /// The prefab itself is deactivated, so clones made from it start inactive.
        /// </summary>
        public override void Init(GameObject prefab) {
            _pool = new Queue<GameObject>();
            _prefab = prefab;
            _prefab.SetActive(false);
        }

        /// <summary>
        /// With poolOnly, a new clone is queued inactive and also returned while it stays in the
        /// queue. Without it, a queued object is handed out, or a new one is built.
        /// </summary>
        public override GameObject Instantiate(bool poolOnly) {
            GameObject obj = null;

            if (poolOnly) {
                obj = GameObject.Instantiate(_prefab);
                if (obj != null) {
                    if (poolOnly) {
                        obj.SetActive(false);
                        _pool.Enqueue(obj);
                    }
                }
                return obj;
            }

            if (_pool.Count > 0) {
                obj = _pool.Dequeue();
            }

            // Runs when the queue was empty or held a destroyed object, which Unity compares equal
            // to null. The rest of the queue is purged before a fresh clone is made.
            if (obj == null) {
                RemoveAllPooled();
                obj = GameObject.Instantiate(_prefab);
                obj.SetActive(false);
            }

            obj.transform.SetParent(null);
            return obj;
        }

        public override void Recycle(GameObject obj) {
            base.Recycle(obj);
            obj.SetActive(false);
        }

        /// <summary>
        /// The queue must not be empty, or Dequeue throws InvalidOperationException.
        /// </summary>
        public override void RemoveOne() {
            GameObject obj = Pool.Dequeue();
            obj.transform.SetParent(null);
            GameObject.Destroy(obj);
        }

        public override void RemoveAllPooled() {
            while (Pool.Count > 0) {
                GameObject obj = Pool.Dequeue();
                if (obj != null) {
                    obj.transform.SetParent(null);
                    GameObject.Destroy(obj);
                }
            }
        }

        public override void End() {
            RemoveAllPooled();
            // Ending a pool also destroys its prefab, so the pool cannot build again afterwards.
            GameObject.Destroy(Prefab);
            Prefab = null;
        }

        protected override void Dispose(bool disposing) {
            End();
            base.Dispose(disposing);
        }

        public override Queue<GameObject> Pool {
            get {
                return _pool;
            }
        }

        /// <summary>
        /// Counts only idle queued objects, not those handed out.
        /// </summary>
        public override int Count {
            get {
                return base.Count;
            }
        }

        public override GameObject Prefab {
            get {
                return _prefab;
            }
            set {
                _prefab = value;
            }
        }
    }
}
