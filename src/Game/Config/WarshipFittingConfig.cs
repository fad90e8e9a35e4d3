/*
 * Holds one row of ship fitting data keyed by id. Five grid columns each give a list of Item
 * materials, five float parameters are read as loaded, and fittingConfig is split into
 * AccessoriesSlot entries of type, level and maxStrLv. Lists are parsed on first read and cached.
 * AfterInit forces the five material lists to parse, while AccessoriesSlotList waits for its first
 * read.
 */
using LitJson;
using System.Collections.Generic;

namespace Game.Config
{
    public class WarshipFittingConfig : IConfig, IConfigAfterInit
    {
        public uint id;
        /// <summary>
        ///     第1槽评级(1-5,对应耐久度,影射装备等级)  强化道具：通用强化
        /// </summary>
        public string FittingGrid1;
        /// <summary>
        /// Each materialsListN caches the parse of FittingGridN; the five properties below share
        /// one scheme.
        /// </summary>
        List<Item> materialsList1;
        /// <summary>
        ///     第2槽评级(1-5,炮击伤害,影射装备等级) 强化道具：主炮强化
        /// </summary>
        public string FittingGrid2;
        List<Item> materialsList2;
        /// <summary>
        ///     第3槽评级(1-5,鱼雷威力,影射装备等级) 强化道具：鱼雷强化
        /// </summary>
        public string FittingGrid3;
        List<Item> materialsList3;
        /// <summary>
        ///     第4槽评级(1-5,机队攻击力,影射装备等级)  强化道具：战机强化
        /// </summary>
        public string FittingGrid4;
        List<Item> materialsList4;
        /// <summary>
        ///     第5槽评级(1-5,搜索索敌效率,影射装备等级)  强化道具：侦察强化
        /// </summary>
        public string FittingGrid5;
        List<Item> materialsList5;

        /// <summary>
        ///     第1槽配件参数(1-99 千分的加成)
        /// </summary>
        public float FittingParameter1;

        /// <summary>
        ///     第2槽配件参数(1-99 千分的加成)
        /// </summary>
        public float FittingParameter2;

        /// <summary>
        ///     第3槽配件参数(1-99 千分的加成)
        /// </summary>
        public float FittingParameter3;

        /// <summary>
        ///     第4槽配件参数(1-99 千分的加成)
        /// </summary>
        public float FittingParameter4;

        /// <summary>
        ///     第5槽配件参数(1-99 千分的加成)
        /// </summary>
        public float FittingParameter5;
        
        /// <summary>
        /// 配件等级
        /// </summary>
        public string fittingConfig;
        List<AccessoriesSlot> accessoriesSlotList;

        public int Key
        {
            get
            {
                return (int)id;
            }

        }


        /// <summary>
        /// "null" gives an empty list. Otherwise the first and last characters are dropped and
        /// doubled quotes collapsed, leaving a JSON array of Item objects.
        /// </summary>
        public List<Item> MaterialsList1
        {
            get
            {
                if (materialsList1 == null)
                {
                    materialsList1 = new List<Item>();
                    if (FittingGrid1 != "null")
                    {
                        string json = FittingGrid1.Substring(1, FittingGrid1.Length - 2).Replace("\"\"", "\"");
                        materialsList1 = JsonMapper.ToObject<List<Item>>(json);
                    }
                }
                return materialsList1;
            }
        }
        /// <summary>
        /// Same scheme as MaterialsList1, applied to FittingGrid2.
        /// </summary>
        public List<Item> MaterialsList2
        {
            get
            {
                if (materialsList2 == null)
                {
                    materialsList2 = new List<Item>();
                    if (FittingGrid2 != "null")
                    {
                        string json = FittingGrid2.Substring(1, FittingGrid2.Length - 2).Replace("\"\"", "\"");
                        materialsList2 = JsonMapper.ToObject<List<Item>>(json);
                    }
                }
                return materialsList2;
            }
        }
        /// <summary>
        /// Same scheme as MaterialsList1, applied to FittingGrid3.
        /// </summary>
        public List<Item> MaterialsList3
        {
            get
            {
                if (materialsList3 == null)
                {
                    materialsList3 = new List<Item>();
                    if (FittingGrid3 != "null")
                    {
                        string json = FittingGrid3.Substring(1, FittingGrid3.Length - 2).Replace("\"\"", "\"");
                        materialsList3 = JsonMapper.ToObject<List<Item>>(json);
                    }
                }
                return materialsList3;
            }
        }
        /// <summary>
        /// Same scheme as MaterialsList1, applied to FittingGrid4.
        /// </summary>
        public List<Item> MaterialsList4
        {
            get
            {
                if (materialsList4 == null)
                {
                    materialsList4 = new List<Item>();
                    if (FittingGrid4 != "null")
                    {
                        string json = FittingGrid4.Substring(1, FittingGrid4.Length - 2).Replace("\"\"", "\"");
                        materialsList4 = JsonMapper.ToObject<List<Item>>(json);
                    }
                }
                return materialsList4;
            }
        }    
        /// <summary>
        /// Same scheme as MaterialsList1, applied to FittingGrid5.
        /// </summary>
        public List<Item> MaterialsList5
        {
            get
            {
                if (materialsList5 == null)
                {
                    materialsList5 = new List<Item>();
                    if (FittingGrid5 != "null")
                    {
                        string json = FittingGrid5.Substring(1, FittingGrid5.Length - 2).Replace("\"\"", "\"");
                        materialsList5 = JsonMapper.ToObject<List<Item>>(json);
                    }
                }
                return materialsList5;
            }
        }
        /// <summary>
        /// Cuts two characters from each end of fittingConfig and reads the comma-separated values
        /// three at a time as type, level and maxStrLv. For example, "1,3,10,2,1,5" gives two
        /// entries, (1,3,10) and (2,1,5). The value count is expected to be a multiple of three,
        /// and "null" gives an empty list.
        /// </summary>
        public List<AccessoriesSlot> AccessoriesSlotList
        {
            get
            {
                if (accessoriesSlotList == null)
                {
                    accessoriesSlotList = new List<AccessoriesSlot>();
                    // One AccessoriesSlot instance is created here and filled again for each
                    // triple before being added.
                    AccessoriesSlot temp = new AccessoriesSlot();
                    if (fittingConfig != "null")
                    {
                        string[] str = fittingConfig.Substring(2,fittingConfig.Length-4).Split(',');
                        for (int i = 0; i < str.Length; i++)
                        {
                            temp.type = int.Parse(str[i]);
                            temp.level = int.Parse(str[i+1]);
                            temp.maxStrLv = int.Parse(str[i+2]);
                            // Together with the loop's own i++, this advances i by three to the
                            // start of the next triple.
                            i = i + 2;
                            accessoriesSlotList.Add(temp);
                        }
                    }
                }
                return accessoriesSlotList;
            }
        }       
        /// <summary>
        /// Reads each material list once, so parse errors in the grid columns surface during this
        /// call.
        /// </summary>
        public void AfterInit()
        {
            var o= MaterialsList1;
            o= MaterialsList2;
            o= MaterialsList3;
            o= MaterialsList4;
            o= MaterialsList5;
        }

    }
}
