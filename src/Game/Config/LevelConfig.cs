/*
 * Holds one battle level node: its translated name and pass text, several item and id lists parsed
 * from text columns, and unlock conditions. Every list is parsed on first read and cached, but the
 * columns use different encodings. Some are parsed as is, some have all quotes stripped, and some
 * are escaped arrays that lose their outer characters and doubled quotes. The literal text null is
 * handled per property: it gives null for the drop-display lists and an empty list for
 * CompleteReward. TaskAward is the entry type for the reward list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;

namespace Game.Config
{
    public class LevelConfig : IConfig
    {
        /// <summary>
        /// 节点编号
        /// </summary>
        public Int32 id;

        /// <summary>
        /// 节点名称
        /// </summary>
        public Int32 nameTrans;

        /// <summary>
        /// 节点类型
        /// </summary>
        public Int32 sceneId;

        /// <summary>
        /// 展示掉落
        /// </summary>
        public string limitShow;
        /// <summary>
        /// Cache for limitLoot; stays null when limitShow is the text null.
        /// </summary>
        private List<uint> LimitLoot;

        /// <summary>
        /// 限时展示
        /// </summary>
        public string timeLimitShow;
        private List<uint> timeLimitShowList;

        /// <summary>
        /// 实际掉落
        /// </summary>
        public string dropShow;
        private List<uint> loot;

        /// <summary>
        /// 道具加倍
        /// </summary>
        public string dropUpShow;
        private List<uint> dropUpShowList;

        /// <summary>
        /// 子节点编号
        /// </summary>
        public string nodeId;
        private List<int> childrenList;

        /// <summary>
        /// 节点坐标X
        /// </summary>
        public float pointX;

        /// <summary>
        /// 节点坐标Y
        /// </summary>
        public float pointY;

        /// <summary>
        /// 节点地图资源
        /// </summary>
        public string mapResource;

        /// <summary>
        /// 节点坐标资源
        /// </summary>
        public string pointResource;

        /// <summary>
        /// 节点结算描述语言ID
        /// </summary>
        public int passDesTrans;
        /// <summary>
        /// Cache for the translated pass text, filled by PassDes.
        /// </summary>
        string _passDes;
        public string taskId;
        private List<int> levelTaskId;
        public string taskAward;
        private List<TaskAward> awardList;

        public string pointLimit;
        /// <summary>
        /// Cache for UnLockCondition; an empty list is treated like null and rebuilt.
        /// </summary>
        private List<UnlockOrShowCondition> unlockCondition;

        /// <summary>
        /// 舰队容量总和
        /// </summary>
        public int capacity;

        /// <summary>
        /// 剧情ID
        /// </summary>
        public string plotTriggeredId;
        private List<int> plotTriggeredIdList;
        /// <summary>
        /// 活动ID
        /// </summary>
        public string activityId;
        private List<int> activityIdList;
        /// <summary>
        /// 按钮
        /// </summary>
        public string button;

        private string _name=string.Empty;
        /// <summary>
        /// 节点名称
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    // A missing translation is logged and leaves _name empty, so the lookup and
                    // the log repeat on each read.
                    TranslationConfig tlc = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(nameTrans);
                    if (tlc==null)
                    {
                        UDebug.LogError("get TranslationConfig fail id:  " + nameTrans);
                    }
                    else
                    {
                        _name = tlc.text;
                    }
                }
                return _name;
            }
        }

        /// <summary>
        /// 节点结算描述
        /// </summary>
        public string PassDes
        {
            get
            {
                if (string.IsNullOrEmpty(_passDes))
                {
                    // Cached once non-empty; an empty text is looked up again on the next read.
                    _passDes = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(passDesTrans).text;
                }
                return _passDes;
            }
        }

        /// <summary>
        /// 节点类型 配表的节点类型 根据服务器节点类型转枚举
        /// </summary>
        public EnumBattleLevelType LevelType
        {
            // Casts sceneId straight to EnumBattleLevelType with no mapping table.
            get { return (EnumBattleLevelType)sceneId; }
        }

        /// <summary>
        /// 展示掉落
        /// </summary>
        public List<uint> limitLoot
        {
            get
            {
                if (LimitLoot == null)
                {
                    // The text null leaves LimitLoot null, so callers get null rather than an
                    // empty list, and the check repeats on the next read. Other values are parsed
                    // as is, with quotes kept.
                    if (limitShow != "null")
                    {
                        LimitLoot = JsonMapper.ToObject<List<uint>>(limitShow);
                    }
                }
                return LimitLoot;
            }
        }

        // 限时展示掉落
        public List<uint> TimeLimitShowList
        {
            get
            {
                if (timeLimitShowList == null)
                {
                    // Same rule as limitLoot: the text null gives null, and other text is parsed
                    // without removing quotes.
                    if (timeLimitShow != "null")
                    {
                        timeLimitShowList = JsonMapper.ToObject<List<uint>>(timeLimitShow);
                    }
                }
                return timeLimitShowList;
            }
        }

        // 道具加倍
        public List<uint> DropUpShowList
        {
            get {
                if (dropUpShowList == null)
                {
                    if (dropUpShow!="null")
                    {
                        dropUpShowList = JsonMapper.ToObject<List<uint>>(dropUpShow);
                    }
                }
                return dropUpShowList; 
            }
        }

        /// <summary>
        /// 掉落
        /// </summary>
        public List<uint> Loot
        {
            get
            {
                if (loot == null)
                {
                    if (dropShow != "null")
                    {
                        // Unlike the other drop lists, Loot strips all quotes before parsing.
                        loot = JsonMapper.ToObject<List<uint>>(dropShow.Replace("\"", string.Empty));
                    }
                }
                return loot;
            }
        }

        /// <summary>
        /// 子节点编号
        /// </summary>
        public List<int> ChildrenList
        {
            get
            {
                if (childrenList == null)
                {
                    childrenList = new List<int>();
                    // The empty list created just above is replaced by the parse result.
                    childrenList = JsonMapper.ToObject<List<int>>(nodeId.Replace("\"", string.Empty));
                }
                return childrenList;
            }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public List<int> LevelTaskId
        {
            get
            {
                if (levelTaskId == null)
                {
                    // All quotes are removed, so a quoted [101,102] gives the ids 101 and 102.
                    levelTaskId = JsonMapper.ToObject<List<int>>(taskId.Replace("\"", string.Empty));
                }
                return levelTaskId;
            }
        }

        /// <summary>
        /// 任务完成奖励
        /// </summary>
        public List<TaskAward> CompleteReward
        {
            get
            {
                if (awardList == null)
                {
                    awardList = new List<TaskAward>();
                    // The text null gives an empty list. Otherwise taskAward is overwritten with
                    // its unwrapped form, so the field no longer holds the raw text after the
                    // first read.
                    if (!taskAward.Equals("null"))
                    {
                        taskAward = taskAward.Substring(1, taskAward.Length - 2).Replace("\"\"", "\"");
                        awardList = JsonMapper.ToObject<List<TaskAward>>(taskAward);
                    }
                }
                return awardList;
            }
        }

        /// <summary>
        /// 解锁条件类型及值
        /// </summary>
        public List<UnlockOrShowCondition> UnLockCondition
        {
            get
            {
                if (unlockCondition == null || unlockCondition.Count == 0)
                {   
                    unlockCondition = new List<UnlockOrShowCondition>();
                    // An empty [] becomes one condition of type 0 instead of an empty list, which
                    // also stops the list from being rebuilt on every read. Any other value has
                    // its outer characters removed and doubled quotes collapsed before parsing. If
                    // that yields no entries, the next read parses again.
                    if (pointLimit.Equals("[]"))
                    {
                        unlockCondition.Add(new UnlockOrShowCondition() { type = 0 });
                    }
                    else
                    {
                        unlockCondition = JsonMapper.ToObject<List<UnlockOrShowCondition>>(pointLimit.Substring(1, pointLimit.Length - 2).Replace("\"\"", "\""));
                    }
                        
                }
                
                return unlockCondition;
            }
        }


        // 剧情ID
        public List<int> PlotTriggeredIdList
        {
            get
            {
                if (plotTriggeredIdList == null)
                {
                    // plotTriggeredId and activityId are both parsed as quote-stripped arrays of
                    // ints.
                    plotTriggeredIdList = JsonMapper.ToObject<List<int>>(plotTriggeredId.Replace("\"", string.Empty));
                }
                return plotTriggeredIdList;
            }
        }

        // 活动ID
        public List<int> ActivityIdList
        {
            get
            {
                if (activityIdList == null)
                {
                    activityIdList = JsonMapper.ToObject<List<int>>(activityId.Replace("\"", string.Empty));
                }
                return activityIdList;
            }
        }

        public int Key { get { return id; } }
    }

    /// <summary>
    /// Entry type for CompleteReward; JsonMapper fills itemId and itemQuantity by matching these
    /// field names.
    /// </summary>
    public class TaskAward
    {
        public int itemId;
        public int itemQuantity;
    }
}
