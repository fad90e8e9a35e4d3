/*
 * Holds one task row from the loaded configuration and turns its text columns into typed values on
 * first read. The name and description come from TranslationConfig rows looked up by nameTrans and
 * descTrans. Prerequisite ids, award ids and award counts are parsed from bracketed lists, and the
 * start and end of the task window are cut from fixed positions in timeRequired. Parsed results
 * are cached in private fields, and the list and time columns give null when they hold the text
 * "null".
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Config
{
    public class TaskConfig : IConfig
    {
        public int id;
        public string namestr;
        public int nameTrans;
        public string descstr;
        public int descTrans;
        public string icon;
        public byte type;

        public string preTaskID;
        List<int> preTaskIDList;

        public byte lvRequired;
        public string condition;
        public uint conditionParam1;
        public uint conditionParam2;
        public uint conditionParam3;
        public uint preParam;

        public string awardId;
        List<int> awardIdList;
        public string awardNum;
        List<int> awardNumList;
        public int jumpId;
        public string time;
        public int timetype;

        public string timeRequired;

        TaskTimeClass taskTime;
        public int ActivityId;

        /// <summary>
        /// Empty until first read. Because the cache test is IsNullOrEmpty, an empty translated
        /// text is fetched again on every read.
        /// </summary>
        string _name = string.Empty, _desc = string.Empty;
        public string name
        {
            get
            {
               if(string.IsNullOrEmpty(_name))
                {
                    _name = DataCenter.Instance.GetConfigData<TranslationConfig>(nameTrans).text;
                }
                return _name;
            }
        }
        public string desc
        {
            get
            {
                if (string.IsNullOrEmpty(_desc))
                {
                    _desc = DataCenter.Instance.GetConfigData<TranslationConfig>(descTrans).text;
                }
                return _desc;
            }
        }
        /// <summary>
        /// 计算任务结束时间
        /// </summary>
        public TaskTimeClass TaskTime {
            get
            {
                if (taskTime == null)
                {
                    // Caches the result. When timeRequired is "null" the method returns null, so
                    // the null cache makes every later read repeat that quick check.
                    taskTime = GetTaskTimeClass(timeRequired);
                }
                return taskTime;
            }
        }
        /// <summary>
        /// Expects the start time as 16 characters at offset 15 and the end time as 16 characters
        /// at offset 44, each ordered year, month, day, hour, minute and separated by '/' or '-'.
        /// After '/' becomes '-', both must match "yyyy-MM-dd-HH-mm" exactly or ParseExact throws
        /// FormatException. A string shorter than 60 characters makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        TaskTimeClass GetTaskTimeClass(string str)
        {
            if (str == "null")
                return null;
            string time1 = str.Substring(15, 16).Replace('/', '-');
            string time2 = str.Substring(44, 16).Replace('/', '-');
            Debug.Log(time1);
            TaskTimeClass tc = new TaskTimeClass();

            DateTime t1 = DateTime.ParseExact(time1, "yyyy-MM-dd-HH-mm", null);
            DateTime t2 = DateTime.ParseExact(time2, "yyyy-MM-dd-HH-mm", null);
            tc.start = t1;
            tc.end = t2;
            return tc;
        }
        /// <summary>
        /// 解析前序任务Id
        /// </summary>
        public List<int> PreTaskIDList
        {
            get
            {
                // The first and last characters are dropped as braces, so "{3,5}" gives [3,5].
                // "{0}" leaves the list null, meaning no prerequisite, and that case is parsed
                // again on each read.
                if (preTaskIDList == null && preTaskID != "null")
                {
                    string idstr = preTaskID;
                    //移除前后大括号
                    idstr = idstr.Substring(1, idstr.Length - 2);
                    if (idstr != "0")
                    {
                        preTaskIDList = new List<int>();
                        string[] strs = idstr.Split(',');
                        int length = strs.Length;
                        for (int i = 0; i < length; i++)
                        {
                            preTaskIDList.Add(int.Parse(strs[i]));
                        }
                    }
                }
                return preTaskIDList;
            }
        }
        /// <summary>
        /// 解析道具Id
        /// </summary>
        public List<int> AwardIdList
        {
            get
            {
                if (awardIdList == null && awardId != "null")
                {
                    //[x,x]
                    awardIdList = JsonMapper.ToObject<List<int>>(awardId.Replace("\"", string.Empty));
                }
                return awardIdList;
            }
        }
        /// <summary>
        /// 解析道具数量
        /// </summary>
        public List<int> AwardNumList
        {
            get
            {
                if (awardNumList == null && awardNum != "null")
                {
                    awardNumList = JsonMapper.ToObject<List<int>>(awardNum.Replace("\"", string.Empty));
                }
                return awardNumList;
            }
        }

        public int Key
        {
            get
            {
                return id;
            }
        }
    }
    public class TaskTimeClass
    {
        public DateTime start, end;
    }
}
