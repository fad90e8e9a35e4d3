/*
 * Holds a Sciamachy type row: Name looks up nameTrans in TranslationConfig through DataCenter, and
 * the open time and stage id cells parse lazily into int lists.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Config
{
    /// <summary>
    /// 据点战副本类型配置
    /// </summary>
    public class SciamachyTypeConfig:IConfig
    {
        public int id;//副本id
        public string name;//副本名字
		/// <summary>
		/// Cache for Name, kept apart from the name field, which Name does not read.
		/// </summary>
		string _name = string.Empty;

        public int nameTrans;
        public string openTime;//参与时间
		List<int> openTimeList = null;
        public int showOpenTime;//预告时间
        public int joinNum;//参与人数
        public int startMessage;//系统全频通知开始提示

        public int messageModel;//公告传话模板
        public int showTarget;//副本目标
        public int desText;//副本简介
        public string sciamachyId;//包含的僚机战副本列表
		List<int> sciamachyIdList = null;

        public string Name
        {
			get
			{
				// An empty translation is not kept, so the lookup repeats on each read.
				if(string.IsNullOrEmpty(_name))
				{
					_name = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(nameTrans).text;
				}
				return _name;
			}
        }

        public int Key { get { return id; } }

		public List<int> SciamachyIdList
		{
			get
			{
				if (null == sciamachyIdList)
				{
                    // With no AfterInit in this class, a malformed cell only fails on its first
                    // read.
                    sciamachyIdList = LitJson.JsonMapper.ToObject<List<int>>(sciamachyId.Replace("\"", string.Empty));
				}
				return sciamachyIdList;
			}
		}

		public List<int> OpenTimeList
		{
			get
			{
				if (null == openTimeList)
				{
					openTimeList = LitJson.JsonMapper.ToObject<List<int>>(openTime.Replace("\"", string.Empty));
				}
				return openTimeList;
			}
		}
    }
}
