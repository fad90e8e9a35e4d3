/*
 * Holds one fitting row: translated name and limit text looked up in DataCenter's
 * TranslationConfig table, plus four lists parsed from JSON text columns. Each list property
 * parses once and caches its result. AfterInit reads all four, so their parsing happens at load
 * rather than at first use. The text properties cache only non-empty results, so a missing or
 * empty translation is looked up again on each read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Game.Config
{  
    public class FittingConfig : IConfig, IConfigAfterInit
    {
        /// <summary>
        /// 配件id
        /// </summary>
        public int id;

        /// <summary>
        /// 名称
        /// </summary>
        public string namestr;

        /// <summary>
        /// 名称
        /// </summary>
        public int nameTrans;

        /// <summary>
        /// 类型（探险、作战）
        /// </summary>
        public byte type;

        /// <summary>
        /// 稀有度
        /// </summary>
        public int quality;

        /// <summary>
        /// 属性
        /// </summary>
        public string suitProperty;
        private List<AccessAttri> attriList;

        /// <summary>
        /// 强化等级上限
        /// </summary>
        public ushort reinforceLimit;

        /// <summary>
        /// 舰船类型限制
        /// </summary>
        public string shipType;
        private List<byte> shipTypeList;

        /// <summary>
        /// 默认受限制舰船
        /// </summary>
        public string shipId;
        private List<int> shipIdList;

        public int fittSkill;

        /// <summary>
        /// 分解奖励
        /// </summary>
        public string dismantle;
        private List<Item> awardList;

        /// <summary>
        /// 图标URL
        /// </summary>
        public string icon;

        /// <summary>
        /// 搭配类型
        /// </summary>
        public string limitstr;

        public int Key { get { return id; } }

        private string _name = string.Empty;
        public string name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    _name = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(nameTrans).text;
                }
                return _name;
            }
        }

        private string _limit = string.Empty;
        public string limit
        {
            get
            {
                if (string.IsNullOrEmpty(_limit))
                {
                    // limitstr must hold an integer id, or int.Parse throws. When no translation
                    // exists, an error is logged and an empty string returned, and both happen
                    // again on each later read.
                    TranslationConfig lcd = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(int.Parse(limitstr));
                    if (lcd != null)
                    {
                        _limit = lcd.text;
                    }
                    else
                    {
                        UDebug.LogError("config is null: " + limitstr);
                    }
                }
                return _limit;
            }
        }

        public List<AccessAttri> AttriList
        {
            get
            {
                if (attriList == null)
                {
                    // Drops suitProperty's first and last characters and collapses doubled quotes,
                    // turning an escaped JSON array of objects into one LitJson can map onto
                    // AccessAttri.
                    attriList = JsonMapper.ToObject<List<AccessAttri>>
                        (suitProperty.Substring(1, suitProperty.Length - 2).Replace("\"\"", "\""));
                }
                return attriList;
            }
        }

        public List<Item> AwardList
        {
            get
            {
                if (awardList == null)
                {
                    // Same unwrapping as AttriList; the objects are matched by name to Item's
                    // itemid and itemcnt fields.
                    awardList = JsonMapper.ToObject<List<Item>>(dismantle.Substring(1, dismantle.Length - 2).Replace("\"\"", "\""));
                }
                return awardList;
            }
        }

        public List<byte> ShipTypeList
        {
            get
            {
                if (shipTypeList == null)
                {
                    // Quotes are stripped and each number is read as a byte, so values must lie in
                    // 0 to 255.
                    shipTypeList = JsonMapper.ToObject<List<byte>>(shipType.Replace("\"", string.Empty));
                }
                return shipTypeList;
            }
        }

        public List<int> ShipIdList
        {
            get
            {
                if (shipIdList == null)
                {
                    // shipId is parsed as is, without removing quotes, so it must already be a
                    // bare JSON array.
                    shipIdList = JsonMapper.ToObject<List<int>>(shipId);
                }
                return shipIdList;
            }
        }

        public void AfterInit()
        {
            // These locals exist only to run each getter; their values are discarded.
            List<int> shipId = ShipIdList;
            List<byte> shipType = ShipTypeList;
            List<Item> awardList = AwardList;
            List<AccessAttri> attriList = AttriList;
        }
    }
}
