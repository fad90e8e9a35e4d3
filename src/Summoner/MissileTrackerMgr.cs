/*
 * Runs path trackers for missiles, each stored under an integer id, and passes per-frame updates
 * and path queries on to them. CreateMisslieTracker takes a MissileTrackerData from a reusable
 * pool, initialises it with the path data, and stores it with the caller's completion callback.
 * Every tracker gets the same cached static completion handler. That handler removes both entries,
 * calls the caller's callback, ends the tracker and returns it to the pool. Queries for unknown
 * ids return fixed fallback values, and quitting the application disposes all live trackers and
 * empties the pool.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Summoner
{
    public class MissileTrackerMgr : MonoBehaviour {
        private static MissileTrackerMgr _instance;
        
        /// <summary>
        /// Finds an existing component in the scene on first use, or creates a GameObject carrying
        /// one if none exists, so the static methods work without any scene setup.
        /// </summary>
        public static MissileTrackerMgr Instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<MissileTrackerMgr>();
                }

                if (_instance == null) {
                    _instance = new GameObject("MissileTrackerMgr").AddComponent<MissileTrackerMgr>();
                }
                return _instance;
            }
        }

        private ObjectPool<MissileTrackerData> _trackerPool = new ObjectPool<MissileTrackerData>();
        private Dictionary<int, MissileTrackerData> _id2tracker = new Dictionary<int, MissileTrackerData>();
        private Dictionary<int, Action<int>> _id2callback = new Dictionary<int, Action<int>>();

        /// <summary>
        /// 跟踪轨道
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="startPos">起点坐标</param>
        /// <param name="endTrans">终点Transform</param>
        /// <param name="curveJson">曲线控制点json格式数据</param>
        /// <param name="duration">跟踪时间(秒)</param>
        /// <param name="onCompleted">结束跟踪回调</param>
        public static void CreateMisslieTracker(int id, Vector3 startPos, Transform endTrans, string curveJson, float duration, Action<int, float> onProcess, Action<int> onCompleted) {
            // Reusing an id overwrites its callback and tracker entries, and the earlier tracker
            // is then no longer updated or reachable through that id.
            MissileTrackerData trackerData = Instance._trackerPool.Get();
            Instance._id2callback[id] = onCompleted;
            // The handler is created once and shared by all trackers, so no new delegate is
            // allocated per call.
            if (dwx == null) {
                dwx = OnCompleted;
            }
            trackerData.Init(id, startPos, endTrans, curveJson, duration, onProcess, dwx);
            Instance._id2tracker[id] = trackerData;
        }

        static Action<int> dwx; //Hot Fix修复闭包问题，这里缓存闭包防止每次GC
        private static void OnCompleted(int id) {
            // An id with no stored callback is ignored. For a known id, End and the return to the
            // pool happen only after the caller's callback has run.
            if (Instance._id2callback.ContainsKey(id)) {
                // Both entries are taken out before the callback, so a tracker it starts under the
                // same id is kept.
                Action<int> callback = Instance._id2callback[id];
                MissileTrackerData data = Instance._id2tracker[id];
                Instance._id2callback.Remove(id);
                Instance._id2tracker.Remove(id);
                callback(id);
                data.End();
                Instance._trackerPool.Put(data);
                return;
            }
        }

        /// <summary>
        /// 获取位置
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="process">0~1 进度</param>
        /// <returns></returns>
        public static Vector3 GetTrackerPosition(int id, float process) {
            // An unknown id returns Vector3.zero, and the progress value is passed to the tracker
            // unchanged.
            if (Instance._id2tracker.ContainsKey(id)) {
                return Instance._id2tracker[id].GetPoint(process);
            }
            return Vector3.zero;
        }

        /// <summary>
        /// 获取朝向
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="process">0~1 进度</param>
        /// <param name="up">TBN的up</param>
        /// <returns></returns>
        public static Quaternion GetTrackerRotation(int id, float process, Vector3 up) {
            // An unknown id returns Quaternion.identity.
            if (Instance._id2tracker.ContainsKey(id)) {
                return Instance._id2tracker[id].GetRotation(process, up);
            }
            return Quaternion.identity;
        }

        /// <summary>
        /// 获取切线
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="process">0~1 进度</param>
        /// <returns></returns>
        public static Vector3 GetTrackerTangent(int id, float process) {
            // An unknown id returns Vector3.forward.
            if (Instance._id2tracker.ContainsKey(id)) {
                return Instance._id2tracker[id].GetTangent(process);
            }
            return Vector3.forward;
        }

        /// <summary>
        /// 获取法向
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="process">0~1 进度</param>
        /// <param name="up">TBN的up</param>
        /// <returns></returns>
        public static Vector3 GetTrackerNomal(int id, float process, Vector3 up) {
            // An unknown id returns Vector3.up.
            if (Instance._id2tracker.ContainsKey(id)) {
                return Instance._id2tracker[id].GetNormal(process, up);
            }
            return Vector3.up;
        }

        /// <summary>
        /// 获取副法向
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="process">0~1 进度</param>
        /// <param name="up">TBN的up</param>
        /// <returns></returns>
        public static Vector3 GetTrackerBinormal(int id, float process, Vector3 up) {
            // An unknown id returns Vector3.down.
            if (Instance._id2tracker.ContainsKey(id)) {
                return Instance._id2tracker[id].GetBinormal(process, up);
            }
            return Vector3.down;
        }

        void Update() {
            // The keys are copied first, so trackers that complete during Update can remove
            // themselves or start new ones without breaking the loop. The ContainsKey check skips
            // ids already removed earlier in the same pass.
            List<int> keys = new List<int>(_id2tracker.Keys);
            for (int i = 0; i < keys.Count; i++) {
                if (_id2tracker.ContainsKey(keys[i])) {
                    _id2tracker[keys[i]].Update();
                }
            }
        }

        void End() {
            // Callbacks are dropped first, so live trackers are disposed without their completion
            // callbacks running. Trackers waiting in the pool are then disposed by the pool's
            // Clear.
            _id2callback.Clear();
            List<int> keys = new List<int>(_id2tracker.Keys);
            for (int i = 0; i < keys.Count; i++) {
                if (_id2tracker.ContainsKey(keys[i])) {
                    _id2tracker[keys[i]].Dispose();
                }
            }
            _id2tracker.Clear();
            _trackerPool.Clear();
        }

        //用于Scene窗口绘制
        public static void OnDrawGizmos() {
            // This asks every live tracker to draw its gizmos, and calling it creates the manager
            // through Instance if none exists.
            foreach (var id in Instance._id2tracker.Values) {
                id.OnDrawGizmos();
            }
        }

        void OnApplicationQuit() {
            End();
        }
    }
}
