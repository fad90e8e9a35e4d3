/*
 * Reuses IDisposable objects. Get dequeues one, or, when the queue is empty, builds a new T
 * through reflection with the given constructor arguments. Put queues returned objects up to 100
 * and drops the rest, and Clear disposes and removes every queued object.
 */
using System;
using System.Collections.Generic;

namespace Summoner
{
    public class ObjectPool<T> where T : IDisposable
    {
        const int _maxObjects = 100;
        Queue<T> _pool = new Queue<T>();

        public T Get(params object[] parameters) {
            T item;
            if (_pool.Count < 1) {
                // The parameters are used only when a new instance is built; a dequeued object is
                // returned as it is.
                item = (T)Activator.CreateInstance(typeof(T), parameters);
            }
            else {
                item = _pool.Dequeue();
            }
            return item;
        }

        public void Put(T obj) {
            if (_pool.Count < _maxObjects) {
                _pool.Enqueue(obj);
            }
        }

        public void Clear() {
            if (_pool.Count > 0) {
                T[] objs = _pool.ToArray();
                for (int i = 0; i < objs.Length; i++) {
                    objs[i].Dispose();
                }
                _pool.Clear();
            }
        }
    }
}
