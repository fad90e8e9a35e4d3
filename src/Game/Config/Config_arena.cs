/*
 * Defines arena rank rows, an id/count pair type and auto-skill rules. A rank row's reward text is
 * cut apart by hand into id/count pairs on first read. The auto-skill row stores each condition
 * and skill column as a quoted JSON integer array, which is parsed on first read and cached, with
 * the literal text "null" giving a null list. SkillIDs further resolves each id into its
 * SkillConfig through the shared DataCenter.
 */
using System;
using System.Collections.Generic;
using LitJson;
namespace Game.Config
{
    #region 竞技场
    public class ArenaRankConfig : IConfig
    {
        public int id;
        public int type;
        public int lev;
        public float upInterval;
        public float downInterval;
        public string matching1;
        public string matching2;

        public string matching3;
        public string battleReward;
        public string rankreward;
        List<ItemAtt> itemList;

        public int winPoint;
        public int losePoint;

        public int Key
        {
            get { return id; }
        }

        public List<ItemAtt> ItemList
        {
            get {
                // An empty or null rankreward leaves the list null and caches nothing, so the
                // check repeats on each read.
                if (itemList == null && !string.IsNullOrEmpty(rankreward))
                {
                    itemList = new List<ItemAtt>();

                    // Two characters come off each end, so "[[1001,5],[1002,3]]" with its outer
                    // quotes becomes [1001,5],[1002,3].
                    string rewardInfo = rankreward.Substring(2, rankreward.Length - 4);
                    // For several pairs, the outer brackets are cut and each ],[ becomes ;. The
                    // text above then becomes 1001,5;1002,3 and yields the items (1001,5) and
                    // (1002,3).
                    if (rewardInfo.Contains("],["))
                    {
                        rewardInfo = rewardInfo.Substring(1,rewardInfo.Length -2).Replace("],[", ";");
                        string[] tempStr3 = rewardInfo.Split(';');
                        foreach (var item in tempStr3)
                        {
                            string[] tempStr = item.Split(',');
                            itemList.Add(new ItemAtt(int.Parse(tempStr[0]), int.Parse(tempStr[1])));
                        }
                    }
                    else
                    {
                        // For one pair such as [1001,5], the [ is at 0 and the ] at 7, so
                        // Substring(1, 6) gives 1001,5. This length is right only when [ is the
                        // first character.
                        rewardInfo = rewardInfo.Substring(rewardInfo.IndexOf("[") + 1, rewardInfo.IndexOf("]") - 1);
                        string[] tempStr = rewardInfo.Split(',');
                        itemList.Add(new ItemAtt(int.Parse(tempStr[0]), int.Parse(tempStr[1])));
                    }
                }
                return itemList;
            }
        }
    }
    /// <summary>
    /// An item id and a count; the parameterless constructor leaves both at 0.
    /// </summary>
    public class ItemAtt
    {
        public int id;
        public int count;

        public ItemAtt(int _id,int _count)
        {
            id = _id;
            count = _count;
        }
        public ItemAtt() { }
    }
    public class AutoUseSkillConfig : IConfig
    {
        public int id;
        public string if_hp;
        public string if_StartTime;
        public string if_RemainingTime;
        public string if_ShipNum;
        public string skillIDs;
        public string skillLvs;
        public string skillCDs;

        /// <summary>
        /// Caches for the parsed columns; null means not parsed yet.
        /// </summary>
        List<SkillConfig> _SkillIDs = null;
        List<int> _SkillLvs = null;
        List<int> _SkillCDs = null;
        List<int> _If_hp = null;
        List<int> _If_StartTime = null;
        List<int> _If_RemainingTime = null;
        List<int> _If_ShipNum = null;
        public int Key
        {
            get { return id; }
        }
        public List<SkillConfig> SkillIDs
        {
            get
            {
                // The literal "null" is checked before the cache, so such a column returns null on
                // every read and is never parsed.
                if (skillIDs == "null")
                {
                    return null;
                }
                if (_SkillIDs == null)
                {
                    try
                    {
                        // Quotes are stripped, so a column like "[101,0,102]" with outer quotes
                        // parses as a plain integer array.
                        var skillIDArr = JsonMapper.ToObject<List<int>>(skillIDs.Replace("\"", string.Empty));                        
                        _SkillIDs = new List<SkillConfig>();
                        for (int i = 0; i < skillIDArr.Count; i++)
                        {
                            // Ids of 0 are skipped, and ids with no SkillConfig are logged and
                            // dropped. SkillIDs can therefore be shorter than SkillLvs and
                            // SkillCDs, and its positions need not line up with theirs.
                            if (skillIDArr[i] != 0)
                            {
                                var _skillConfig = Singleton<DataCenter>.Instance.GetConfigData<SkillConfig>(skillIDArr[i]);
                                if (_skillConfig != null)
                                {
                                    _SkillIDs.Add(_skillConfig);
                                }
                                else
                                {
                                    UDebug.LogError("未找到目标技能 = " + skillIDArr[i]);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The failure is logged with the stripped text. If it happens before the
                        // list is created, the cache stays null and the next read tries again;
                        // otherwise the partly filled list is kept.
                        UDebug.LogError(e);
                        UDebug.Log("Skill list read Error:" + skillIDs.Replace("\"", string.Empty));
                    }
                }
                return _SkillIDs;
            }
        }

        public List<int> SkillLvs
        {
            get
            {
                if (skillLvs == "null")
                {
                    return null;
                }
                if (_SkillLvs == null)
                {
                    // This uses the same quote stripping as SkillIDs but has no error handling, so
                    // a malformed column throws to the caller.
                    _SkillLvs = JsonMapper.ToObject<List<int>>(skillLvs.Replace("\"", string.Empty));
                }
                return _SkillLvs;
            }
        }
        public List<int> SkillCDs
        {
            get
            {
                if (skillCDs == "null")
                {
                    return null;
                }
                if (_SkillCDs == null)
                {
                    _SkillCDs = JsonMapper.ToObject<List<int>>(skillCDs.Replace("\"", string.Empty));
                }
                return _SkillCDs;
            }
        }
        public List<int> If_hp
        {
            get
            {
                if (if_hp == "null")
                {
                    return null;
                }
                if (_If_hp == null)
                {
                    _If_hp = JsonMapper.ToObject<List<int>>(if_hp.Replace("\"", string.Empty));
                }
                return _If_hp;
            }
        }

        public List<int> If_StartTime
        {
            get
            {
                if (if_StartTime == "null")
                {
                    return null;
                }
                if (_If_StartTime == null)
                {
                    _If_StartTime = JsonMapper.ToObject<List<int>>(if_StartTime.Replace("\"", string.Empty));
                }
                return _If_StartTime;
            }
        }

        public List<int> If_RemainingTime
        {
            get
            {
                if (if_RemainingTime == "null")
                {
                    return null;
                }
                if (_If_RemainingTime == null)
                {
                    _If_RemainingTime = JsonMapper.ToObject<List<int>>(if_RemainingTime.Replace("\"", string.Empty));
                }
                return _If_RemainingTime;
            }
        }

        public List<int> If_ShipNum
        {
            get
            {
                if (if_ShipNum == "null")
                {
                    return null;
                }
                if (_If_ShipNum == null)
                {
                    _If_ShipNum = JsonMapper.ToObject<List<int>>(if_ShipNum.Replace("\"", string.Empty));
                }
                return _If_ShipNum;
            }
        }
    }


    #endregion
}
