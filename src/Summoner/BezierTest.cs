/*
 * Pressing Space rents a pooled missile object, stores it under an incrementing id and starts a
 * curve tracker for that id. Each progress callback moves and rotates the missile to the tracker's
 * pose. On completion the missile goes back to the pool and leaves the map. On quit, any missiles
 * still in flight are returned before the pool is disposed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Summoner
{			
	public class BezierTest : MonoBehaviour
	{
		public GameObject misslie;
		public TextAsset curveJson;
		public Transform startTrans;
		public Transform endTrans;

		public int startID = 1001;
		public float duration = 1.0f;
		private GameObjectPoolCtr _poolCtr;
		/// <summary>
		/// Holds the prefab name without the "(Clone)" suffix; it is passed to RentPooledObject on
		/// every launch.
		/// </summary>
		private string assetName = string.Empty;
		private Dictionary<int, GameObject> _id2missile = new Dictionary<int, GameObject>();

		// Use this for initialization
		void Start ()
		{
			//初始化对象池控制器
			_poolCtr = new GameObjectPoolCtr();
			if(misslie != null) 
			{
				//实例化BezierMissle对象池 预先池化一个
				assetName = GetObjectName(misslie.name);
				_poolCtr.PrePooled(Instantiate(misslie),1,0);
			}
		}
		
        string GetObjectName(string name)
        {
            //实例化出来的对象 名称都会有一个(Clone)后缀
            int index = name.IndexOf("(Clone)");
            // The check is index > 0, so a name that starts with "(Clone)" comes back unchanged;
            // "Missile(Clone)" has index 7 and yields "Missile".
            if(index > 0) {
                return name.Substring(0,index);
            }
            return name;
        }

		// Update is called once per frame
		void Update ()
		{
			if(Input.GetKeyDown(KeyCode.Space))
			{
				// The map entry uses the current startID, and the tracker call then
				// post-increments it, so both use the same id and the next launch gets a new one.
				_id2missile[startID] = _poolCtr.RentPooledObject(assetName,true);
				//启动一个导弹轨道
				MissileTrackerMgr.CreateMisslieTracker(startID++,startTrans.position,endTrans,curveJson.text,duration,OnProcess,OnCompleted);
			}
		}
		
		void OnProcess(int id, float process)
		{
			//执行轨道动画
			if( _id2missile.ContainsKey(id) )
			{
				_id2missile[id].transform.position = MissileTrackerMgr.GetTrackerPosition(id,process);
				_id2missile[id].transform.rotation = MissileTrackerMgr.GetTrackerRotation(id, process, Vector3.up);
			}
		}
		void OnCompleted(int id)
		{
			if( _id2missile.ContainsKey(id) )
			{
				_poolCtr.ReturnToPool(_id2missile[id]);
				_id2missile.Remove(id);
			}
		}
        
        void OnDrawGizmos()
        {
			//显示轨道
            MissileTrackerMgr.OnDrawGizmos();
        }

		void OnGUI()
		{
			GUILayout.Label("Bezier Curve Test!\nUse SpaceBar to launch missle!");
			GUILayout.Label("Set Duration Time:");
			float newDuration = 0.0f;
			if(float.TryParse(GUILayout.TextField(duration.ToString()),out newDuration)) {
				duration = newDuration;
			}
			else {
				// Text that doesn't parse resets the duration to 1.0 on every GUI pass.
				duration = 1.0f;
			}
		}

		void OnApplicationQuit ()
		{
			//回收
			List<int> removedId = new List<int>(_id2missile.Keys);
			for(int i=0; i<removedId.Count; i++) {
				_poolCtr.ReturnToPool(_id2missile[removedId[i]]);
			}
			_poolCtr.Dispose();
		}
	}
}
