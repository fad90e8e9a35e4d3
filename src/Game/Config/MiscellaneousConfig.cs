/*
 * Holds a row whose condition cells are stored as text and turned on first read into item pairs,
 * integer or float lists, per-skill level lists and nested long lists. Each getter builds its
 * cache once and returns it on later reads, and a cell equal to "null" gives an empty list.
 * condition feeds both itemList and ConditionDoubleList, and condition2 feeds both the integer and
 * float views.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Config
{
    public class MiscellaneousConfig : IConfig
    {
        public int id;

        public int itemId;

        public string condition;

        private List<Item> ItemList = null;

        public string des;

        /// <summary>
        /// 传recordtype，配整数
        /// </summary>
        public string condition2;

        /// <summary>
        /// 传记录玩家的部分成就
        /// </summary>
        public string condition3;

        private List<int> condition2List = null;

        private List<float> condition2FloatList = null;

        private List<CharSkillDegreeLevel> condition3Item = null;

        private List<List<long>> conditionDoubleList = null;


        public List<Item> itemList
        {
            get
            {
                if (null == ItemList)
                    ItemList = ReadMiscellaneousNum(this.condition);
                return ItemList;
            }
        }

        public List<int> Condition2List
        {
            get
            {
                if (condition2List == null)
                {
                    condition2List = new List<int>();
                    if (condition2 != "null")
                    {
                        Debug.Log("condition2:::" + condition2);
                        string str;
                        // A cell containing a comma loses its first and last characters, so a
                        // quoted [1,2] becomes [1,2]; a comma-free cell is parsed unchanged. Each
                        // element is then read through its text with int.Parse.
                        if (condition2.Contains(","))
                             str = condition2.Substring(1, condition2.Length - 2);
                        else
                             str = this.condition2;
                        JsonData itemData = JsonMapper.ToObject(str);
                        for (int i = 0; i < itemData.Count; i++)
                        {
                            condition2List.Add(int.Parse(itemData[i].ToString()));
                        }
                    }
                }
                return condition2List;
            }
        }

        public List<float> Condition2FloatList
        {
            get
            {
                if (condition2FloatList == null)
                {
                    condition2FloatList = new List<float>();
                    if (condition2 != "null")
                    {
                        Debug.Log("condition2:::" + condition2);
                        string str;
                        // Same trimming as Condition2List, but each element goes through
                        // float.Parse.
                        if (condition2.Contains(","))
                            str = condition2.Substring(1, condition2.Length - 2);
                        else
                            str = this.condition2;
                        JsonData itemData = JsonMapper.ToObject(str);
                        for (int i = 0; i < itemData.Count; i++)
                        {
                            condition2FloatList.Add(float.Parse(itemData[i].ToString()));
                        }
                    }
                }
                return condition2FloatList;
            }
        }

        public List<CharSkillDegreeLevel> Condition3Item
        {
            get
            {
                if (condition3Item == null)
                {
                    condition3Item = new List<CharSkillDegreeLevel>();
                    if (condition3 != "null")
                    {
                        // Strips the outer characters and collapses doubled quotes, then reads a
                        // JSON object whose values are int arrays.
                        string str = condition3.Substring(1, condition3.Length - 2).Replace("\"\"", "\"");
                        JsonData itemData = JsonMapper.ToObject(str);
                        // First pass builds one entry per object member in index order, filling
                        // only gradeRequestLevel.
                        for (int i = 0; i < itemData.Count; i++)
                        {
                            CharSkillDegreeLevel item = new CharSkillDegreeLevel();
                            item.gradeRequestLevel = new List<int>();
                            for (int j = 0; j < itemData[i].Count; j++)
                            {
                                item.gradeRequestLevel.Add(int.Parse(itemData[i][j].ToString()));
                            }
                            condition3Item.Add(item);
                        }
                        // Second pass assigns each key, parsed as int, to the entry at the same
                        // position, so it relies on key order matching index order;
                        // {"301":[1,2],"302":[3]} yields skill 301 with [1,2] and skill 302 with
                        // [3].
                        IDictionary idict = itemData;
                        int ii = 0;
                        foreach (string key in idict.Keys)
                        {
                            condition3Item[ii].skillID = int.Parse(key);
                            ii++;
                        }

                    }
                }

                return condition3Item;
            }
        }

        public List<Item> ReadMiscellaneousNum(string str)
        {
            List<Item> list = new List<Item>();
            Item item = default(Item);
            if (str != "null")
            {
                // A cell without a comma returns an empty list.
                if (str.Contains(","))
                {
                    // Drops three characters from each end, then merges the pairs: a quoted
                    // [[1001,5],[1002,3]] becomes 1001,5],[1002,3 and then 1001,5,1002,3.
                    string itemStr = str.Substring(3, str.Length - 6);
                    itemStr = itemStr.Replace("],[", ",");
                    string[] itemChunks = itemStr.Split(',');
                    // Steps two chunks at a time, reading an id and then a count, so the example
                    // above yields (1001, 5) and (1002, 3).
                    for (int i = 0; i < itemChunks.Length; i++)
                    {
                        item.itemid = int.Parse(itemChunks[i]);
                        item.itemcnt = int.Parse(itemChunks[i + 1]);
                        i++;
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 类似活动，获取条件双列表
        /// </summary>
        public List<List<long>> ConditionDoubleList
        {
            get
            {
                if (conditionDoubleList == null)
                {
                    conditionDoubleList = new List<List<long>>();
                    if (!string.IsNullOrEmpty(this.condition) && this.condition != "null")
                    {
						// Removes the outer characters and collapses doubled quotes, then parses
						// with Newtonsoft.Json instead of LitJson; a cell wrapping [[1,2],[3,4]]
						// gives two lists of two longs.
						string str = this.condition.Substring (1, this.condition.Length - 2);
						str = str.Replace ("\"\"", "\"");
						conditionDoubleList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<long>>> (str);
                    }
                }
                return conditionDoubleList;
            }
        }

        public int Key
        {
            get { return id; }
        }
    }

    /// <summary>
    /// Pairs one skill id with the level numbers parsed for it by Condition3Item.
    /// </summary>
    public class CharSkillDegreeLevel
    {
        public int skillID;
        public List<int> gradeRequestLevel;
    }
}
