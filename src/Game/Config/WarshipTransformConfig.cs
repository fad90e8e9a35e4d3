/*
 * Describes a ship transformation row with up to three stages and several id lists. Each stage has
 * a level list, attribute bonuses, material costs and extra attribute bonuses, and the id lists
 * cover tasks, turrets and predecessor ships. Every list starts as table text and is parsed into a
 * private cache the first time its property is read. A null source, or an empty one for the stage
 * lists, leaves the property returning null, and the parse is tried again on later reads. Integer
 * lists go through LitJson after all quotes are removed, while stage lists are split by hand into
 * comma-separated groups that feed the AttriInfo, ItemInfo and AttriInfoChange constructors.
 */
using LitJson;
using System.Collections.Generic;
namespace Game.Config
{
    //策划约定 字段名（可选）
    public class WarshipTransformConfig : IConfig
    {
        /// <summary>
        /// 船ID:id
        /// </summary>
        public int id;
        /// <summary>
        /// 获得剧情Id:plot
        /// </summary>
        public int plot;
        /// <summary>
        /// 改造需求任务ID:task
        /// </summary>
        public string task;
        /// <summary>
        /// Cache for TaskList. It stays null while task is null.
        /// </summary>
        private List<int> taskList;
        /// <summary>
        /// 进阶前置好感度需求:needFavor
        /// </summary>
        public int needFavor;
        /// <summary>
        /// 改造1标题:transformName1
        /// </summary>
        public string transformName1;
        /// <summary>
        /// 改造1等级:maxLev1
        /// </summary>
        public string maxLev1;
        private List<int> maxlevel1List;
        /// <summary>
        /// 改造1属性加成:transformAttr1
        /// </summary>
        public string transformAttr1;
        private List<AttriInfo> transform1List;
        /// <summary>
        /// 改造1材料:consume1
        /// </summary>
        public string consume1;
        private List<ItemInfo> consume1List;
        /// <summary>
        /// 改造1额外属性加成:extraAttr1
        /// </summary>
        public string extraAttr1;
        private List<AttriInfoChange> extraAttr1List;

        /// <summary>
        /// 改造2标题:transformName2
        /// </summary>
        public string transformName2;
        /// <summary>
        /// 改造2等级:maxLev2
        /// </summary>
        public string maxLev2;
        private List<int> maxlevel2List;
        /// <summary>
        /// 改造2属性加成:transformAttr2
        /// </summary>
        public string transformAttr2;
        private List<AttriInfo> transform2List;
        /// <summary>
        /// 改造2材料:consume2
        /// </summary>
        public string consume2;
        private List<ItemInfo> consume2List;
        /// <summary>
        /// 改造2额外属性加成:extraAttr2
        /// </summary>
        public string extraAttr2;
        private List<AttriInfoChange> extraAttr2List;
        /// <summary>
        /// 改造3标题:transformName3
        /// </summary>
        public string transformName3;
        /// <summary>
        /// 改造3等级:maxLev3
        /// </summary>
        public string maxLev3;
        private List<int> maxlevel3List;
        /// <summary>
        /// 改造3属性加成:transformAttr3
        /// </summary>
        public string transformAttr3;
        private List<AttriInfo> transform3List;
        /// <summary>
        /// 改造3材料:consume3
        /// </summary>
        public string consume3;
        private List<ItemInfo> consume3List;
        /// <summary>
        /// 改造3额外属性加成:extraAttr3
        /// </summary>
        public string extraAttr3;
        private List<AttriInfoChange> extraAttr3List;

        /// <summary>
        /// 改造增加技能:extraSkill
        /// </summary>
        public int extraSkill;
        /// <summary>
        /// 新舰船ID:newShip
        /// </summary>
        public int newShip;
        /// <summary>
        /// 炮塔：showWeaponBase
        /// </summary>
        public string showWeaponBase;
        private List<int> showWeaponBaseList;
        /// <summary>
        /// 前置船id
        /// </summary>
        public string preShip;
        private List<int> preShipList;

        public List<int> TaskList
        {
            get
            {
                if (taskList == null && task != null)
                {
                    // Removing every double quote turns a quoted cell such as "[101,102]" into
                    // [101,102] for LitJson. Only null is guarded here, so an empty string still
                    // reaches the parser.
                    taskList = JsonMapper.ToObject<List<int>>(task.Replace("\"", string.Empty));
                }
                return taskList;
            }
        }

        public List<int> ShowWeaponBaseList
        {
            get
            {
                if (showWeaponBaseList == null && showWeaponBase != null)
                {
                    // Uses the same quote stripping as TaskList, applied to showWeaponBase.
                    showWeaponBaseList = JsonMapper.ToObject<List<int>>(showWeaponBase.Replace("\"", string.Empty));
                }
                return showWeaponBaseList;
            }
        }

        public List<int> PreShipList
        {
            get
            {
                if (preShipList == null && preShip != null)
                {
                    // Uses the same quote stripping as TaskList, applied to preShip.
                    preShipList = JsonMapper.ToObject<List<int>>(preShip.Replace("\"", string.Empty));
                }
                return preShipList;
            }
        }

        #region 改造1
        public List<int> MaxLev1
        {
            get
            {
                if (maxlevel1List == null && maxLev1 != null)
                {
                    // Quotes are stripped before parsing, as in TaskList. A null maxLev1 leaves
                    // the result null.
                    maxlevel1List = JsonMapper.ToObject<List<int>>(maxLev1.Replace("\"", string.Empty));
                }
                return maxlevel1List;
            }
        }

        public List<AttriInfo> Transform1List
        {
            get
            {
                // Only a non-empty field is parsed. Otherwise the property returns null rather
                // than an empty list.
                if (transform1List == null && !string.IsNullOrEmpty(transformAttr1))
                {
                    // The list is stored before it is filled. If a group fails to parse, the
                    // entries added so far stay as the cached result, and later reads return them
                    // without parsing again.
                    transform1List = new List<AttriInfo>();
                    // Two characters are dropped from each end: the cell's wrapping quote and the
                    // outer bracket. A quoted "[[1,2,3,4],[5,6,7,8]]" becomes [1,2,3,4],[5,6,7,8],
                    // and a quoted flat "[1,2,3,4]" becomes 1,2,3,4. The text must be at least
                    // four characters long or Substring throws.
                    string stringt = transformAttr1.Substring(2, transformAttr1.Length - 4);
                    // The leftover outer brackets are stripped and each group boundary becomes
                    // ';', giving 1,2,3,4;5,6,7,8. A single group [1,2,3,4] becomes 1,2,3,4.
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    // A flat value that skipped the bracket step is already one group, so this
                    // split yields a single entry.
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        // Each group needs at least four numbers. Extra numbers are ignored, fewer
                        // cause an index exception, and non-numeric text makes int.Parse throw.
                        string[] group = t.Split(',');
                        // Group values map in order to AttriId, AddType, AttriValue and
                        // ChangeLevel. For example, 1,2,3,4 gives AttriId 1 and ChangeLevel 4.
                        transform1List.Add(new AttriInfo(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2]), int.Parse(group[3])));
                    }
                }
                return transform1List;
            }
        }

        public List<ItemInfo> Consume1List
        {
            get
            {
                // Uses the same unwrapping and null-on-empty rule as Transform1List, but each
                // group needs only three numbers.
                if (consume1List == null && !string.IsNullOrEmpty(consume1))
                {
                    consume1List = new List<ItemInfo>();
                    string stringt = consume1.Substring(2, consume1.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        // Collapses group boundaries as in Transform1List, so 1,2,3],[4,5,6
                        // becomes 1,2,3;4,5,6.
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        // Group values fill ItemId, ItemValue and ChangeLevel in that order.
                        consume1List.Add(new ItemInfo(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2])));
                    }
                }
                return consume1List;
            }
        }

        public List<AttriInfoChange> ExtraAttr1List
        {
            get
            {
                // Uses the same unwrapping as Transform1List. Groups of three numbers become
                // AttriInfoChange objects, which have no level field.
                if (extraAttr1List == null && !string.IsNullOrEmpty(extraAttr1))
                {
                    extraAttr1List = new List<AttriInfoChange>();
                    string stringt = extraAttr1.Substring(2, extraAttr1.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        extraAttr1List.Add(new AttriInfoChange(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2])));
                    }
                }
                return extraAttr1List;
            }
        }
        #endregion
        #region 改造2
        /// <summary>
        /// Stage 2 mirrors stage 1, reading the fields ending in 2 into their own caches.
        /// </summary>
        public List<int> MaxLev2
        {
            get
            {
                if (maxlevel2List == null && maxLev2 != null)
                {
                    maxlevel2List = JsonMapper.ToObject<List<int>>(maxLev2.Replace("\"", string.Empty));
                }
                return maxlevel2List;
            }
        }

        /// <summary>
        /// Uses the same parsing as Transform1List, applied to transformAttr2, with four numbers
        /// per group.
        /// </summary>
        public List<AttriInfo> Transform2List
        {
            get
            {
                if (transform2List == null && !string.IsNullOrEmpty(transformAttr2))
                {
                    transform2List = new List<AttriInfo>();
                    string stringt = transformAttr2.Substring(2, transformAttr2.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        transform2List.Add(new AttriInfo(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2]), int.Parse(group[3])));
                    }
                }
                return transform2List;
            }
        }

        /// <summary>
        /// Uses the same parsing as Consume1List, applied to consume2, with three numbers per
        /// group.
        /// </summary>
        public List<ItemInfo> Consume2List
        {
            get
            {
                if (consume2List == null && !string.IsNullOrEmpty(consume2))
                {
                    consume2List = new List<ItemInfo>();
                    string stringt = consume2.Substring(2, consume2.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        consume2List.Add(new ItemInfo(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2])));
                    }
                }
                return consume2List;
            }
        }

        /// <summary>
        /// Uses the same parsing as ExtraAttr1List, applied to extraAttr2.
        /// </summary>
        public List<AttriInfoChange> ExtraAttr2List
        {
            get
            {
                if (extraAttr2List == null && !string.IsNullOrEmpty(extraAttr2))
                {
                    extraAttr2List = new List<AttriInfoChange>();
                    string stringt = extraAttr2.Substring(2, extraAttr2.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        extraAttr2List.Add(new AttriInfoChange(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2])));
                    }
                }
                return extraAttr2List;
            }
        }

        #endregion
        #region 改造3
        /// <summary>
        /// Stage 3 mirrors stage 1, reading the fields ending in 3 into their own caches.
        /// </summary>
        public List<int> MaxLev3
        {
            get
            {
                if (maxlevel3List == null && maxLev3 != null)
                {
                    maxlevel3List = JsonMapper.ToObject<List<int>>(maxLev3.Replace("\"", string.Empty));
                }
                return maxlevel3List;
            }
        }

        /// <summary>
        /// Uses the same parsing as Transform1List, applied to transformAttr3.
        /// </summary>
        public List<AttriInfo> Transform3List
        {
            get
            {
                if (transform3List == null && !string.IsNullOrEmpty(transformAttr3))
                {
                    transform3List = new List<AttriInfo>();
                    string stringt = transformAttr3.Substring(2, transformAttr3.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        transform3List.Add(new AttriInfo(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2]), int.Parse(group[3])));
                    }
                }
                return transform3List;
            }
        }

        /// <summary>
        /// Uses the same parsing as Consume1List, applied to consume3.
        /// </summary>
        public List<ItemInfo> Consume3List
        {
            get
            {
                if (consume3List == null && !string.IsNullOrEmpty(consume3))
                {
                    consume3List = new List<ItemInfo>();
                    string stringt = consume3.Substring(2, consume3.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        consume3List.Add(new ItemInfo(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2])));
                    }
                }
                return consume3List;
            }
        }

        /// <summary>
        /// Uses the same parsing as ExtraAttr1List, applied to extraAttr3.
        /// </summary>
        public List<AttriInfoChange> ExtraAttr3List
        {
            get
            {
                if (extraAttr3List == null && !string.IsNullOrEmpty(extraAttr3))
                {
                    extraAttr3List = new List<AttriInfoChange>();
                    string stringt = extraAttr3.Substring(2, extraAttr3.Length - 4);
                    if (stringt.Contains("],[") || stringt.StartsWith("["))
                    {
                        stringt = stringt.Substring(1, stringt.Length - 2).Replace("],[", ";");
                    }
                    string[] infoes = stringt.Split(';');

                    foreach (var t in infoes)
                    {
                        string[] group = t.Split(',');
                        extraAttr3List.Add(new AttriInfoChange(int.Parse(group[0]), int.Parse(group[1]), int.Parse(group[2])));
                    }
                }
                return extraAttr3List;
            }
        }
        #endregion
        public int Key
        {
            get { return id; }
        }
    }


    /// <summary>
    /// Built from one four-number group of a stage's attribute cell. The fields hold the numbers in
    /// their order within the cell.
    /// </summary>
    public class AttriInfo
    {
        public int AttriId;
        public int AddType;
        public int AttriValue;
        public int ChangeLevel;
        public AttriInfo(int _AttriId, int _AddType, int _AttriValue, int _ChangeLevel)
        {
            AttriId = _AttriId;
            AddType = _AddType;
            AttriValue = _AttriValue;
            ChangeLevel = _ChangeLevel;
        }
    }

    /// <summary>
    /// Built from one three-number group of a stage's material cell.
    /// </summary>
    public class ItemInfo
    {
        public int ItemId;
        public int ItemValue;
        public int ChangeLevel;
        public ItemInfo(int _ItemId, int _ItemValue, int _ChangeLevel)
        {
            ItemId = _ItemId;
            ItemValue = _ItemValue;
            ChangeLevel = _ChangeLevel;
        }
    }

    /// <summary>
    /// Like AttriInfo, but built from a three-number group, so it carries no level value.
    /// </summary>
    public class AttriInfoChange
    {
        public int AttriId;
        public int AddType;
        public int AttriValue;
        public AttriInfoChange(int _AttriId, int _AddType, int _AttriValue)
        {
            AttriId = _AttriId;
            AddType = _AddType;
            AttriValue = _AttriValue;
        }
    }
}
