/*
 * Base class for pools of a single prefab type. Init creates the queue and stores the prefab,
 * Recycle enqueues through the virtual Pool property, and the removal methods only dequeue,
 * leaving any destruction to subclasses. Instantiate returns default here, so creating objects is
 * up to a subclass. Dispose runs End once, guarded by a flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Summoner {
    public class PoolBase<T> : IDisposable {
        Queue<T> _pool;
        T _prefab;

        public PoolBase() {
        }

        public virtual void Init(T prefab) {
            _pool = new Queue<T>();
            _prefab = prefab;
        }

        public virtual T Instantiate(bool poolOnly) {
            return default(T);
        }

        public virtual void Recycle(T obj) {
            Pool.Enqueue(obj);
        }

        public virtual void RemoveOne() {
            Pool.Dequeue();
        }

        /// <summary>
        /// Empties the queue and then forces a full garbage collection, which happens on every
        /// call, including through End and Dispose.
        /// </summary>
        public virtual void RemoveAllPooled() {
            while (Pool.Count > 0) {
                Pool.Dequeue();
            }
            GC.Collect();
        }

        public virtual void End() {
            RemoveAllPooled();
        }

        public virtual Queue<T> Pool {
            get {
                return _pool;
            }
        }

        public virtual int Count {
            get {
                return Pool.Count;
            }
        }

        public virtual T Prefab {
            get {
                return _prefab;
            }
            set {
                _prefab = value;
            }
        }

        #region IDisposable
        private bool disposed = false;
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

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
