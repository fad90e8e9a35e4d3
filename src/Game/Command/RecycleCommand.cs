/*
 * Hands a spawned GameObject back to the asset manager after DelayTime, first renaming it to the
 * given resource path; a null object is ignored.
 */
using Game.Battle;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
	public class RecycleCommand:CommandBase,IManagedObj
	{
		private GameObject mObj;
		private string mPath;
		public RecycleCommand ()
		{
		}

		public override void Excute ()
		{
			if (mObj == null) {
				return;
			}
			mObj.name = mPath;
			Summoner.AssetManager.DeleteAsset (mObj);
		}

		public void SetParam(GameObject obj,string path,float delayTime){
			DelayTime = delayTime;
			mObj = obj;
			mPath = path;
		}

		public void Reset ()
		{
		}

		public void Recycle ()
		{
			ObjectPool.Instance.Store (this);
		}
	}
}
