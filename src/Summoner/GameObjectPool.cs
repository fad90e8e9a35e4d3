/*
 * Keeps a queue of inactive copies of one prefab GameObject and hands them out, making a fresh
 * copy when none is left. Init must run first: it creates the queue and deactivates the prefab, so
 * every clone starts inactive. Recycle goes through the base class, which enqueues into the queue
 * this class exposes through Pool. RemoveOne, RemoveAllPooled and End destroy queued copies, and
 * End destroys the prefab as well.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Summoner {
    public class GameObjectPool : PoolBase<GameObject> {
        Queue<GameObject> _pool;
        GameObject _prefab;

        public GameObjectPool() {
        }

        public override void Init(GameObject prefab) {
            _pool = new Queue<GameObject>();
            _prefab = prefab;
            _prefab.SetActive(false);
        }

        /// <summary>
        /// With poolOnly true, a new clone is made, queued and still returned. With false, a queued
        /// clone is taken. Only if none is left, or the dequeued one was destroyed and so compares
        /// equal to null, is the queue emptied and a fresh inactive clone made. Either way the
        /// returned object is unparented and stays inactive.
        /// </summary>
        public override GameObject Instantiate(bool poolOnly) {
            GameObject item = null;

            if (poolOnly) {
                item = GameObject.Instantiate(_prefab);
                if (item != null) {
                    if (poolOnly) {
                        item.SetActive(false);
                        _pool.Enqueue(item);
                    }
                }
                return item;
            }

            if (_pool.Count > 0) {
                item = _pool.Dequeue();
            }

            if (item == null) {
                RemoveAllPooled();
                item = GameObject.Instantiate(_prefab);
                item.SetActive(false);
            }

            item.transform.SetParent(null);
            return item;
        }

        public override void Recycle(GameObject obj) {
            base.Recycle(obj);
            obj.SetActive(false);
        }

        /// <summary>
        /// This removes the oldest queued copy, and Queue.Dequeue throws if the queue is empty.
        /// </summary>
        public override void RemoveOne() {
            GameObject pooled = Pool.Dequeue();
            pooled.transform.SetParent(null);
            GameObject.Destroy(pooled);
        }

        public override void RemoveAllPooled() {
            while (Pool.Count > 0) {
                GameObject pooled = Pool.Dequeue();
                if (pooled != null) {
                    pooled.transform.SetParent(null);
                    GameObject.Destroy(pooled);
                }
            }
        }

        public override void End() {
            RemoveAllPooled();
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
