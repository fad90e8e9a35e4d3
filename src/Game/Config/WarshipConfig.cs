/*
 * Holds one warship row and turns its many text columns into typed data on first read: target
 * priorities, skills, AI skills, weapon slot bindings, supply amounts, dismantle items, skins,
 * slot levels, strengthening bonuses and energy times. Skill, AI, attribute and text lookups go
 * through DataCenter by id, so those configs must be loaded before the first read. GetWeaponSlots
 * builds fresh WeaponSlot objects from the parsed bindings and, as a side effect, counts air slots
 * into planeNum, which PlaneNum reports. AfterInit reads several lazy properties so their parsing
 * happens at that point.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    public class WarshipConfig : IConfig, IConfigAfterInit
    {
        public int id;
        /// <summary>
        ///     舰船名字
        /// </summary>
        public string namestr;

        public byte type;
        /// <summary>
        ///     稀有度:1-5
        /// </summary>
        public byte star;
        public int expId;
        /// <summary>
        ///     基础属性ID
        /// </summary>
        public uint attrId;
        /// <summary>
        /// Cached WarshipAttrConfig row, fetched by attrId on the first read of Attribute.
        /// </summary>
        protected WarshipAttrConfig attribute;
        /// <summary>
        ///     舰船形象ID
        /// </summary>
        public int figureId;
        /// <summary>
        /// 技能ID槽1
        /// </summary>
        public string skillId;
        /// <summary>
        /// Parsed from skillId. Zero ids are skipped, so this list may be shorter than the id list.
        /// </summary>
        List<SkillConfig> skillList;
        public string ais;
        List<AutoUseSkillConfig> _AIList;
        /// <summary>
        /// 舰载配置
        /// </summary>
        public string weaponConfig;

        /// <summary>
        /// 索敌优先级
        /// </summary>
        public string target;
        protected List<byte> targetList;

        public ushort maxLevel;
        public byte shipType;
        public string dismantle;
        List<Item> dismantleList;
        public string supplyCapacity;
        protected ResNum supplyCapacityNum;
        public string supplyExpend;
        protected ResNum supplyExpendNum;
        /// <summary>
        /// 位置
        /// </summary>
        public byte position;
        /// <summary>
        /// 材料获取信息ID
        /// </summary>
        public int materialsInfoId;
        /// <summary>
        /// 舰船资料简介
        /// </summary>
        public int desint;
        /// <summary>
        /// 开启等级
        /// </summary>
        public string slot;
        List<int> slotList;
        public bool open;
        /// <summary>
        /// 强化属性加成
        /// </summary>
        public string intensifyProperty;
        List<int> intensifyPropertyList;
        /// <summary>
        /// Parsed from weaponConfig by BindDataArray and also reassigned by GetWeaponSlots.
        /// </summary>
        protected WeaponBindData[] bindData;
        /// <summary>
        /// 造船时消耗的资源点
        /// </summary>
        public ushort cost;

        /// <summary>
        /// 能量上限
        /// </summary>
        public int MaxEnergy;
        /// <summary>
        /// 能量局内回复时间(秒),格式:"[x,x,x,x,x]"
        /// </summary>
        public string EnergyTime;
        List<long> energyTimeList;
        /// <summary>
        /// 修理时间(燃油数量*时间)（次/每万）
        /// </summary>
        public float repairExpend;
        public int nationality;
        public string girlSkin;
        public string shipSkin;

        string _name = string.Empty;
        string _des = string.Empty;

        /// <summary>
        /// Counted by GetWeaponSlots; stays zero until that method runs with a weaponConfig other
        /// than "null".
        /// </summary>
        int planeNum;

        List<int> girlSkinList;
        /// <summary>
        /// A "null" column gives an empty list instead of null. Otherwise quotes are stripped and
        /// the text is parsed as a JSON int array, so "[101,102]" gives two ids.
        /// </summary>
        public List<int> GirlSkinList
        {
            get
            {
                if (girlSkinList == null)
                {
                    if (girlSkin != "null")
                    {
                        girlSkinList = JsonMapper.ToObject<List<int>>(girlSkin.Replace("\"", string.Empty));
                    }
                    else
                    {
                        girlSkinList = new List<int>();
                    }
                }

                return girlSkinList;
            }
        }
        List<int> shipSkinList;
        public List<int> ShipSkinList
        {
            get
            {
                if (shipSkinList == null)
                {
                    // Unlike GirlSkinList, a null field is also treated as empty here.
                    if(shipSkin!=null && shipSkin!="null")
                    {
                        shipSkinList = JsonMapper.ToObject<List<int>>(shipSkin.Replace("\"", string.Empty));
                    }
                    else
                    {
                        shipSkinList = new List<int>();
                    }

                }

                return shipSkinList;
            }
        }

        public string name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
            {
                // Takes two lookups: the ShipFigureConfig row for figureId gives shipName, a
                // translation id, and the text of that TranslationConfig row becomes the cached
                // name.
                ShipFigureConfig configData = DataCenter.Instance.GetConfigData<ShipFigureConfig>(figureId);
                TranslationConfig  tc = DataCenter.Instance.GetConfigData<TranslationConfig>(configData.shipName);
                _name = tc.text;
            }
                return _name;
            }
        }

        /// <summary>
        /// 获得舰船详细信息
        /// </summary>
        public string des
        {
            get
            {
                if (string.IsNullOrEmpty(_des))
                {
                _des = DataCenter.Instance.GetConfigData<TranslationConfig>(desint).text;
            }
                return _des;
            }
        }
        
        /// <summary>
        /// Touches TargetList, SkillList, BindDataArray and EneryTimeList so that each parses and
        /// caches now rather than on first use.
        /// </summary>
        public virtual void AfterInit()
        {
            //同时克隆多种引用类型的配置数据
            var d1 = TargetList;
            var d2 = SkillList;
            var d3 = BindDataArray;
            var d6 = EneryTimeList;
            var d7 = intensifyPropertyList; var d8 = slotList;
        }

        /// <summary>
        /// The base version fetches the WarshipAttrConfig row for attrId once and caches it;
        /// overrides replace this lookup.
        /// </summary>
        public virtual WarshipAttrConfig Attribute
        {
            get
            {
                if (attribute == null)
                {
                    attribute = DataCenter.Instance.GetConfigData<WarshipAttrConfig>((int)attrId);
                }

                return attribute;
            }
        }
        public WeaponBindData[] BindDataArray
        {
            get
            {
                // A "null" column gives null before any parse and is never cached. A parse failure
                // is logged along with the quote-stripped column and leaves bindData null, so the
                // parse is tried again on the next read.
                if (weaponConfig == "null")
                {
                    return null;
                }

                if (bindData == null)
                {
                    try
                    {
                        // Drops the first and last characters and collapses doubled quotes, so the
                        // rest parses as a JSON array of objects with weaponId, size, pos, isAir
                        // and isMain.
                        string json = weaponConfig.Substring(1, weaponConfig.Length - 2).Replace("\"\"","\"");
                        bindData = JsonMapper.ToObject<WeaponBindData[]>(json);
                    }
                    catch (Exception e)
                    {
                        UDebug.LogError(e);
                        UDebug.Log("BindDataArray read Error:" + weaponConfig.Replace("\"",string.Empty));
                    }
                }

                return bindData;
            }
        }

        /// <summary>
        /// Returns a new list on each call, empty for ShipType.DogShip or a "null" weaponConfig.
        /// Each binding becomes one WeaponSlot in binding order, and isAir and isMain equal to 1
        /// are read as true.
        /// </summary>
        public List<WeaponSlot> GetWeaponSlots()
        {
            var ret = new List<WeaponSlot>();
            //工程舰不初始化武器
            if(Class == ShipType.DogShip)
            {
                return ret;
            }
            if (weaponConfig != "null")
            {
                //读取武器数据
                bindData = BindDataArray;
                // Reset before counting so that repeated calls do not add to the previous total.
                planeNum = 0;
                for (int i = 0; i < bindData.Length; i++)
                {
                    var data = bindData[i];
                    var slot = new WeaponSlot(data.pos, data.isAir == 1, data.isMain == 1, data.size);
                    slot.DefaultWeaponTId = data.weaponId;
                    ret.Add(slot);
                    //兼容客户端配置
                    if (slot.IsAirType)
                        planeNum++;
                }

                // Splits garage across air slots, with the remainder going to the first ones. For
                // example, garage 10 with 3 air slots gives re 1, so the first air slot gets
                // 10/3+1 = 4 and the next two get 3 each, 10 in total.
                if (Attribute.garage != 0)
                {
                    int re = Attribute.garage % PlaneNum;
                    for (int i = 0; i < ret.Count; i++)
                    {
                        if (ret[i].IsAirType)
                            ret[i].GarageMax = Attribute.garage / planeNum + ((--re) <= -1 ? 0 : 1);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the default weapon id of the binding at slotId, or 0 when there are no bindings
        /// or slotId is past the end.
        /// </summary>
        public int GetWeaponConfigIdAtSlot(int slotId)
        {
            if (BindDataArray == null || slotId >= BindDataArray.Length)
            {
                return 0;
            }
            else
            {
                return BindDataArray[slotId].weaponId;
            }
        }
        /// <summary>
        /// Number of parsed bindings, or 0 when weaponConfig is "null" or failed to parse.
        /// </summary>
        public int GetSlotCount()
        {
            if (BindDataArray != null)
            {
                return BindDataArray.Length;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// No "null" check is made here: quotes are stripped and target is parsed directly as a
        /// JSON byte array such as "[1,3,2]".
        /// </summary>
        public List<byte> TargetList
        {
            get
            {
                if (targetList == null)
                {
                    targetList = JsonMapper.ToObject<List<byte>>(target.Replace("\"", string.Empty));
                }

                return targetList;
            }
        }
        /// <summary>
        /// "null" gives goods 0 and oil 0. Otherwise the first and last characters are dropped, and
        /// the rest, such as "[200,50]", is parsed as JSON, reading index 0 as goods and index 1 as
        /// oil: 200 and 50.
        /// </summary>
        public ResNum SupplyCapacityNum
        {
            get
            {
                if (supplyCapacityNum == null)
                {
                    supplyCapacityNum = new ResNum();
                    if (supplyCapacity!="null")
                    {
                        string json = supplyCapacity.Substring(1, supplyCapacity.Length - 2);
                        JsonData jd = JsonMapper.ToObject(json);
                        supplyCapacityNum.goods = int.Parse(jd[0].ToString());
                        supplyCapacityNum.oil = int.Parse(jd[1].ToString());
                    }
                }

                return supplyCapacityNum;
            }
        }
        /// <summary>
        /// Uses the same parsing as SupplyCapacityNum, applied to supplyExpend.
        /// </summary>
        public ResNum SupplyExpendNum
        {
            get
            {
                if (supplyExpendNum == null)
                {
                    supplyExpendNum = new ResNum();
                    if(supplyExpend!="null")
                    {
                        string json = supplyExpend.Substring(1, supplyExpend.Length - 2);
                        JsonData jd = JsonMapper.ToObject(json);
                        supplyExpendNum.goods = int.Parse(jd[0].ToString());
                        supplyExpendNum.oil = int.Parse(jd[1].ToString());
                    }
                }

                return supplyExpendNum;
            }
        }
        /// <summary>
        /// 舰船技能表获取
        /// </summary>
        public List<SkillConfig> SkillList
        {
            get
            {
                // A "null" column returns null without caching. If the id list fails to parse, the
                // error is logged, null is returned and the parse is retried on the next read.
                if (skillId == "null")
                {
                    return null;
                }

                if (skillList == null)
                {
                    try
                    {
                        List<int> values = JsonMapper.ToObject<List<int>>(skillId.Replace("\"", string.Empty));
                        skillList = new List<SkillConfig>();

                        for (int i = 0; i < values.Count; i++)
                        {
                            // Zero entries are skipped, so "[5,0,7]" yields the two skills 5 and
                            // 7.
                            if (values[i] != 0)
                            {
                                SkillConfig skill = DataCenter.Instance.GetConfigData<SkillConfig>(values[i]);
                                skillList.Add(skill);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        UDebug.LogError(e);
                        UDebug.Log("Skill list read Error:" + skillId.Replace("\"",string.Empty));
                    }
                }

                return skillList;
            }
        }
        /// <summary>
        /// 舰船技能表获取
        /// </summary>
        public List<AutoUseSkillConfig> AIList
        {
            get
            {
                // Follows the same scheme as SkillList, reading AutoUseSkillConfig rows from ais;
                // a null field is also treated as absent.
                if (ais == "null" || ais==null)
                {
                    return null;
                }

                if (_AIList == null)
                {
                    try
                    {
                        List<int> values = JsonMapper.ToObject<List<int>>(ais.Replace("\"", string.Empty));
                        _AIList = new List<AutoUseSkillConfig>();

                        for (int i = 0; i < values.Count; i++)
                        {
                            if (values[i] != 0)
                            {
                                AutoUseSkillConfig skill = DataCenter.Instance.GetConfigData<AutoUseSkillConfig>(values[i]);
                                _AIList.Add(skill);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        UDebug.LogError(e);
                        UDebug.Log("AI list read Error:" + ais.Replace("\"", string.Empty));
                    }
                }

                return _AIList;
            }
        }
        public List<Item> DismantleList
        {
            get
            {
                // "null" gives an empty list. Otherwise the outer characters are dropped and
                // doubled quotes collapsed before a JSON array of Item objects is parsed.
                if (dismantleList == null)
                {
                    dismantleList = new List<Item>();
                    if (dismantle != "null")
                    {
                        string json = dismantle.Substring(1, dismantle.Length - 2).Replace("\"\"", "\"");
                        dismantleList = JsonMapper.ToObject<List<Item>>(json);
                    }
                }

                return dismantleList;
            }
        }
        public List<int> SlotList
        {
            get
            {
                // "null" gives an empty list; other text is quote-stripped and parsed as a JSON
                // int array.
                if (slotList == null)
                {
                    slotList = new List<int>();
                    if(slot!="null")
                        slotList = JsonMapper.ToObject<List<int>>(slot.Replace("\"", string.Empty));
                }

                return slotList;
            }
        }
        public List<int> IntensifyPropertyList
        {
            get
            {
                // Unlike SlotList, a "null" column leaves this null and is checked again on each
                // read.
                if (intensifyPropertyList == null && intensifyProperty != "null")
                {
                    intensifyPropertyList = JsonMapper.ToObject<List<int>>(intensifyProperty.Replace("\"", string.Empty));
                }

                return intensifyPropertyList;
            }
        }

        public List<long> EneryTimeList
        {
            get
            {
                // Parsed as a JSON long array after quotes are removed. No "null" check is made,
                // so the column must hold an array.
                if (energyTimeList == null)
                {
                    energyTimeList = JsonMapper.ToObject<List<long>>(EnergyTime.Replace("\"", string.Empty));
                }
                return energyTimeList;
            }
        }

        public int Key
        {
            get
            {
                return id;
 

            }


        }
        /// <summary>
        /// Reads the type column as a ShipType; GetWeaponSlots compares it with DogShip.
        /// </summary>
        public ShipType Class
        {
            get
            {
                return (ShipType)type;
            }
        }

        /// <summary>
        /// 载机块数
        /// </summary>
        public int PlaneNum
        {
            get
            {
                return planeNum;
            }

            
        }
    }
    /// <summary>
    /// Goods and oil amounts parsed from a two-element array by SupplyCapacityNum and
    /// SupplyExpendNum.
    /// </summary>
    public class ResNum
    {
        public int goods;
        public int oil;
    }
    /// <summary>
    /// 舰船武器块绑定
    /// </summary>
    public class WeaponBindData
    {
        /// <summary>
        /// 武器ID
        /// </summary>
        public int weaponId;
        /// <summary>
        /// 武器槽尺寸，影响其能装载的武器口径
        /// </summary>
        public byte size;
        /// <summary>
        /// 武器槽Panel中的位置 从0开始
        /// </summary>
        public byte pos;
        /// <summary>
        /// 武器槽是否是舰载机 1表示是
        /// </summary>
        public byte isAir;
        /// <summary>
        /// 武器槽是否是主炮槽 仅火炮使用 1表示是
        /// </summary>
        public byte isMain;
    }
}
