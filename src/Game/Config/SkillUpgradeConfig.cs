/*
 * Describes one step of a skill slot upgrade. Its list cells are JSON-style arrays in quoted
 * strings. Each list property strips the quotes, parses with LitJson on first read and caches the
 * result, giving an empty list when the cell is the literal "null". SlotDesList instead reads its
 * JSON from the translated text of slotDesId.
 */
using System.Collections.Generic;
using Game.Config;
using LitJson;
using System;

namespace Game.Config
{
    public class SkillUpgradeConfig : IConfig
    {
        public int id;
        public byte slotType;
        public byte star;
        public string preSlot;
        /// <summary>
        /// The fields without an access modifier are private caches for the list properties; null
        /// means not yet parsed.
        /// </summary>
        List<int> preSlotList;
        public byte slot;
        public int level;
        public byte valueType;
        public int attrType;
        public string attrValue;
        List<double> attrValueList;
        public string itemId;
        List<uint> itemIdList;
        public string itemQuantity;
        List<int> itemQuantityList;
        public byte unlockCondition;
        public float parameter;
        public string upgradeTime;
        List<int> upgradeTimeList;
        
        public int slotMaxLevel;
        public int slotDesId;
        string Slotdes;            
        List<string> slotDesList;

        public string icon;


        /// <summary>
        /// For example, preSlot "[3,4]" gives 3 and 4. Later reads return the same cached instance,
        /// so changes a caller makes to it persist.
        /// </summary>
        public List<int> PreSlotList
        {
            get
            {
                if (null == preSlotList)
                {
                    preSlotList = new List<int>();
                    if (preSlot != "null")
                    {
                        preSlotList = JsonMapper.ToObject<List<int>>(preSlot.Replace("\"",string.Empty));
                    }
                }
                return preSlotList;
            }
        }

        public List<double> AttrValueList
        {
            get
            {
                if (null == attrValueList)
                {
                    attrValueList = new List<double>();
                    if (attrValue != "null")
                    {
                        attrValueList = JsonMapper.ToObject<List<double>>(attrValue.Replace("\"",string.Empty));
                    }
                }
                return attrValueList;
            }
        }

        /// <summary>
        /// Checks the branches in the opposite order to the other lists but has the same outcome:
        /// "null" gives an empty list, and anything else is parsed as unsigned ids.
        /// </summary>
        public List<uint> ItemIdList//解锁条件
        {
            get
            {
                if (null == itemIdList)
                {
                    if (itemId != "null")
                    {
                        itemIdList = JsonMapper.ToObject<List<uint>>(itemId.Replace("\"",string.Empty));
                    }
                    else
                    {
                        itemIdList = new List<uint>();
                    }
                }
                return itemIdList;
            }
        }
        public List<int> ItemQuantityList
        {
            get
            {
                if (null == itemQuantityList)
                {
                    itemQuantityList = new List<int>();
                    if (itemQuantity != "null")
                    {
                        itemQuantityList = JsonMapper.ToObject<List<int>>(itemQuantity.Replace("\"",string.Empty));
                    }
                }
                return itemQuantityList;
            }
        }

        public List<int> UpgradeTimeList
        {
            get
            {
                if (null == upgradeTimeList)
                {
                    upgradeTimeList = new List<int>();
                    if (upgradeTime != "null")
                    {
                        upgradeTimeList = JsonMapper.ToObject<List<int>>(upgradeTime.Replace("\"",string.Empty));
                    }
                }
                return upgradeTimeList;
            }
        }

        /// <summary>
        /// The translated text must be a JSON string array wrapped in one extra character at each
        /// end, with doubled inner quotes. The ends are cut and "" is collapsed to " before
        /// parsing. Empty text or the text "null" yields an empty list.
        /// </summary>
        public List<string> SlotDesList
        {
            get
            {
                if (null == slotDesList)
                {
                    slotDesList = new List<string>();        
                    // Also stores the raw translated text in Slotdes as a side effect.
                    Slotdes = DataCenter.Instance.GetConfigData<TranslationConfig>(slotDesId).text;
                    if (Slotdes != "null" && !string.IsNullOrEmpty(Slotdes))
                    {
                        slotDesList = LitJson.JsonMapper.ToObject<List<string>>(Slotdes.Substring(1, Slotdes.Length - 2).Replace("\"\"", "\""));
                    }
                }
                return slotDesList;
            }
        }

        public int Key
        {
            get
            {
                return this.id;
            }
        }
    }
}
