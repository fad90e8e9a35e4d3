/*
 * Holds one dormitory favor row whose list-like columns arrive as text containing JSON number
 * arrays. Each public list property turns its column into a list the first time it is read. It
 * removes every double quote, hands the rest to LitJson's JsonMapper, and keeps the result in a
 * private cache field that later reads return directly. The properties share no state, so they can
 * be read in any order. There is no AfterInit hook, so no column is parsed until its property is
 * first touched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Game.Config
{
    public class DormFavorConfig : IConfig
    {
        /// <summary>
        /// Id
        /// </summary>
        public int id;

        /// <summary>
        /// 图标
        /// </summary>
        public string icon;

        /// <summary>
        /// 模型
        /// </summary>
        public string model;

        /// <summary>
        /// 好感度等级上限
        /// </summary>
        public string happinessLimit;
        /// <summary>
        /// Cache for HappinessLimitList; null means happinessLimit has not been parsed yet. After
        /// the first read, editing happinessLimit no longer changes what the property returns.
        /// </summary>
        private List<int> happinessLimitList;

        /// <summary>
        /// 每日好感上限
        /// </summary>
        public ushort happinessParameter;

        /// <summary>
        /// 心情值存储的上限
        /// </summary>
        public ushort happinessStorage;


        /// <summary>
        /// 属性
        /// </summary>
        public string rewardAttr;
        /// <summary>
        /// rewardAttr, rewardValue and rate are parsed into three separate caches. Nothing here
        /// checks that the three lists have the same length, so callers that pair them by index
        /// depend on the data matching.
        /// </summary>
        private List<int> rewardAttrList;

        /// <summary>
        /// 数值
        /// </summary>
        public string rewardValue;
        /// <summary>
        /// Holds floats, unlike the other caches, because rewardValue is parsed as
        /// List&lt;float&gt;.
        /// </summary>
        private List<float> rewardValueList;

        /// <summary>
        /// 好感度等级 对应 属性加成系数
        /// </summary>
        public string rate;
        /// <summary>
        /// Cache for RewardRateList, filled from the rate column.
        /// </summary>
        private List<int> rewardRateList;


        /// <summary>
        /// 突破结果
        /// </summary>
        public string breakLimit;


        /// <summary>
        /// 突破奖励
        /// </summary>
        public string breakGift;

        /// <summary>
        /// 放置时 随机问候1 文本Id
        /// </summary>
        public string greetings;


        /// <summary>
        /// 空闲时 自动对话库1（休闲类） 文本Id
        /// </summary>
        public string lines1;

        /// <summary>
        /// 空闲时 自动对话库2（悲伤类） 文本Id
        /// </summary>
        public string lines2;

        /// <summary>
        /// 空闲时 自动对话库2（高兴类） 文本Id
        /// </summary>
        public string lines3;

        /// <summary>
        /// 空闲时 自动对话库2（生气类） 文本Id
        /// </summary>
        public string lines4;

        /// <summary>
        /// 触摸录入时 自动对话库5 (身体2D)
        /// </summary>
        public string lines5;

        /// <summary>
        /// 触摸录入时 随机问候2库(心)
        /// </summary>
        public string lines6;


        /// <summary>
        /// 放置时 随机问候2 文本Id
        /// </summary>
        public string greetings2;

        /// <summary>
        /// 给予爱心 文本Id
        /// </summary>
        public string giftlines;

        /// <summary>
        /// Cache for GreetingLineList, filled from greetings.
        /// </summary>
        private List<int> greetingLineList;

        /// <summary>
        /// Caches for LineList1 to LineList6, each filled from the lines column with the same
        /// number.
        /// </summary>
        private List<int> lineList1;
        private List<int> lineList2;
        private List<int> lineList3;
        private List<int> lineList4;
        private List<int> lineList5;
        private List<int> lineList6;
        /// <summary>
        /// Cache for GreetingLine2List, filled from greetings2.
        /// </summary>
        private List<int> greetingLine2List;

        /// <summary>
        /// Cache for GiftLineListList, filled from giftlines.
        /// </summary>
        private List<int> giftLineList;

        /// <summary>
        /// Cache for BreakLimitList, filled from breakLimit.
        /// </summary>
        private List<int> breakLimitList;



        /// <summary>
        /// Lookup key required by IConfig; it is the row id.
        /// </summary>
        public int Key
        {
            get { return id; }
        }


        public List<int> HappinessLimitList
        {
            get
            {
                if (happinessLimitList == null)
                {
                    // Stripping all quotes lets a column stored as a quoted string parse: a value
                    // such as "[1,2,3]" with its outer quotes becomes [1,2,3] and then a list of
                    // 1, 2 and 3. happinessLimit must be non-null, since Replace is called on it
                    // directly.
                    happinessLimitList = JsonMapper.ToObject<List<int>>(happinessLimit.Replace("\"", string.Empty));
                }
                return happinessLimitList;
            }
        }
        public List<int> RewardAttrIdList
        {
            get
            {
                if (rewardAttrList == null)
                {
                    rewardAttrList = JsonMapper.ToObject<List<int>>(rewardAttr.Replace("\"", string.Empty));
                }
                return rewardAttrList;
            }
        }
        public List<float> RewardAttrValueList
        {
            get
            {
                if (rewardValueList == null)
                {
                    // Parsed as float, so fractional values such as [0.5,1] keep their decimals.
                    rewardValueList = JsonMapper.ToObject<List<float>>(rewardValue.Replace("\"", string.Empty));
                }
                return rewardValueList;
            }
        }
        public List<int> RewardRateList
        {
            get
            {
                if (rewardRateList == null)
                {
                    rewardRateList = JsonMapper.ToObject<List<int>>(rate.Replace("\"", string.Empty));
                }
                return rewardRateList;
            }
        }

        public List<int> GreetingLineList
        {
            get
            {
                if (greetingLineList == null)
                {
                    greetingLineList = JsonMapper.ToObject<List<int>>(greetings.Replace("\"", string.Empty));
                }
                return greetingLineList;
            }
        }

        /// <summary>
        /// LineList1 through LineList6 repeat the pattern of HappinessLimitList, each on its own
        /// column and cache, so a parse failure in one leaves the others unaffected.
        /// </summary>
        public List<int> LineList1
        {
            get
            {
                if (lineList1 == null)
                {
                    lineList1 = JsonMapper.ToObject<List<int>>(lines1.Replace("\"", string.Empty));
                }
                return lineList1;
            }
        }

        public List<int> LineList2
        {
            get
            {
                if (lineList2 == null)
                {
                    lineList2 = JsonMapper.ToObject<List<int>>(lines2.Replace("\"", string.Empty));
                }
                return lineList2;
            }
        }

        public List<int> LineList3
        {
            get
            {
                if (lineList3 == null)
                {
                    lineList3 = JsonMapper.ToObject<List<int>>(lines3.Replace("\"", string.Empty));
                }
                return lineList3;
            }
        }

        public List<int> LineList4
        {
            get
            {
                if (lineList4 == null)
                {
                    lineList4 = JsonMapper.ToObject<List<int>>(lines4.Replace("\"", string.Empty));
                }
                return lineList4;
            }
        }
        public List<int> LineList5
        {
            get
            {
                if (lineList5 == null)
                {
                    lineList5 = JsonMapper.ToObject<List<int>>(lines5.Replace("\"", string.Empty));
                }
                return lineList5;
            }
        }

        public List<int> LineList6
        {
            get
            {
                if (lineList6 == null)
                {
                    lineList6 = JsonMapper.ToObject<List<int>>(lines6.Replace("\"", string.Empty));
                }
                return lineList6;
            }
        }


        public List<int> GreetingLine2List
        {
            get
            {
                if (greetingLine2List == null)
                {
                    greetingLine2List = JsonMapper.ToObject<List<int>>(greetings2.Replace("\"", string.Empty));
                }
                return greetingLine2List;
            }
        }

        public List<int> GiftLineListList
        {
            get
            {
                if (giftLineList == null)
                {
                    giftLineList = JsonMapper.ToObject<List<int>>(giftlines.Replace("\"", string.Empty));
                }
                return giftLineList;
            }
        }

        public List<int> BreakLimitList
        {
            get
            {
                if (breakLimitList == null)
                {
                    breakLimitList = JsonMapper.ToObject<List<int>>(breakLimit.Replace("\"", string.Empty));
                }
                return breakLimitList;
            }
        }

    }
}
