/*
 * Pairs a button object with its red-dot object so callers can reach both through read-only
 * properties.
 */
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// 按钮子对象数据类，用于包含被按钮和红点Prefab节点
    /// </summary>
	public class ButtonChildObjData
	{
		GameObject btnObj;
		GameObject redFlagObj;
		/// <summary>
		/// Takes the red-dot object first and the button second.
		/// </summary>
		public ButtonChildObjData(GameObject mRedFlagObj, GameObject mBtnObj)
		{
			this.btnObj = mBtnObj;
			this.redFlagObj = mRedFlagObj;
		}

		public GameObject BtnObj { get { return btnObj; } }
		public GameObject RedFlagObj { get { return redFlagObj; } }
	}
}
