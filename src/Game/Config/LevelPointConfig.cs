/*
 * Holds one map point row whose list and coordinate cells arrive as text and are parsed on demand
 * into cached lists and vectors. Each public property checks its private cache, parses the
 * matching string with LitJson or by hand on first read, and returns the stored result on later
 * reads. AfterInit reads most of these properties once, so their parsing, and any parse error,
 * happens when it runs instead of at first use. PointType and BattleType only cast stored integers
 * to enums.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Config
{
    /// <summary>
    /// 地图关卡配置的格式
    /// </summary>
    public class LevelPointConfig : IConfig,IConfigAfterInit
    {

        public int id;//点位ID
        public string levelPoint;//进入该点位会出现下一级点位ID
		/// <summary>
		/// Parsed cache of levelPoint; it stays null when the cell contains the text "null", so
		/// that check repeats on each read.
		/// </summary>
		private List<int> levelPointList = null;
        public string coordinatePoint;//直线商基础坐标点
		/// <summary>
		/// Parsed cache of coordinatePoint; Vector3.zero marks it as not yet parsed, so a point
		/// stored as (0,0) is parsed again on every read.
		/// </summary>
		private Vector3 pointPos = Vector3.zero;
        public int pointType;//点位类型
        public string entryCondition;//进入该点位需要的通关ID需求（经典关\夺岛关\其他关（）
		private List<int> entryConditionList = null;
        public int battleType;//战斗模式（PVE\PVP\NULL）
        public string dropOut;//触发掉落概率（0不掉落、1掉落
		private List<int> dropOutList = null;
        public string fristTime;//出现 概率
		private List<int> fristTimeList = null;
        public uint timeLimit;//活动点位持续时间 单位：秒
        public string name;//点位名称（用翻译表ID查询点位名称）
        public string monster;//出现怪物
		private List<int> monsterList = null;
        public string icon;
        public string coordinateMiddle;//点位进入直线商拐点
		private List<Vector2> coordinateMiddleList = null;
        public string borthDot;//支持点出生点
		private List<Vector2> spawnPoint = null;
        public string mapSize;//支持点地图大小
		/// <summary>
		/// Vector2.zero marks this as unparsed, the same way pointPos does.
		/// </summary>
		private Vector2 mapWH = Vector2.zero;
        public string mapMass;//支持点集结点
		private List<Vector2> assemblyPoint = null;
        public string plotTriggeredId;//任务ID
		private List<int> plotTriggeredIdList = null;
        public string activityId;//活动ID
		private List<int>  activityIdList= null;
        public string activityItemId;//活动点位获得的物品ID
        /// <summary>
        /// Public, unlike the other caches; ActivityItemIDList only parses activityItemId while
        /// this field is null.
        /// </summary>
        public List<int> activityItemIDList = null;
        public string activityExp;//活动点位获得的经验值
        public int buildingId;//点位建筑物ID
        public byte consumenergy;//额外战意消耗（关卡开始时）
        public int levelWeather;//关卡天气

        //检查表连通性
        public void AfterInit()
        {
            // Each assignment only forces a property getter to run and fill its cache, and the
            // value in t is discarded. CoordinateMiddleList and ActivityItemIDList are not read
            // here, so they still parse on first read.
            object t = SpawnPoint;
            t = ActivityIdList;
            t = LevelPointList;
            t = PointPos;
            t = EntryConditionList;
            t = DropOutList;
            t = FristTimeList;
            t = MonsterList;
            t = MapSize;
            t = AssemblyPoint;
            t = PlotTriggeredIdList;
        }

        public List<int> LevelPointList
        {
            get
            {
                if (null == levelPointList)
                {
					// Any cell containing "null" leaves the cache null and returns null; otherwise
					// quote characters are stripped and the rest is read as a JSON int array, so a
					// quoted [201,202] gives 201 and 202.
					if (!levelPoint.Contains("null"))
						levelPointList = JsonMapper.ToObject<List<int>> (levelPoint.Replace("\"",string.Empty));
                }
                return levelPointList;
            }
        }

        public Vector3 PointPos
        {
            get
            {
				// Parses only while the cached point equals Vector3.zero; a cell of [12,30]
				// becomes (12, 30, 0), with z set to 0 in every case.
				if (pointPos == Vector3.zero)
                {
					pointPos = default (Vector3);
                    var arr = new List<int>();
                    if (!string.IsNullOrEmpty(coordinatePoint))
                        arr = JsonMapper.ToObject<List<int>>(coordinatePoint.Replace("\"",string.Empty));
                    pointPos.x = arr[0];
                    pointPos.y = arr[1];
                    pointPos.z = 0;
                }
                return pointPos;
            }
        }

        public List<int> EntryConditionList
        {
            get
            {
                if (null == entryConditionList)
                {
					// Both an empty cell and the exact text "null" leave the list null; unlike
					// LevelPointList, a cell that holds "null" alongside other text is still
					// parsed.
					if(!string.IsNullOrEmpty(entryCondition) && entryCondition!="null")
						entryConditionList = JsonMapper.ToObject<List<int>> (entryCondition.Replace("\"",string.Empty));
                }
                return entryConditionList;
            }
        }

        public List<int> DropOutList
        {
            get
            {
                if (null == dropOutList)
                {
                    // An empty cell leaves the list null and is checked again on each read; the
                    // text "null" gets no special handling here and goes to the parser.
                    if (!string.IsNullOrEmpty(dropOut))
                        dropOutList = JsonMapper.ToObject<List<int>>(dropOut.Replace("\"",string.Empty));
                }
                return dropOutList;
            }
        }

        public List<int> FristTimeList
        {
            get
            {
                if (null == fristTimeList)
                {
                    if (!string.IsNullOrEmpty(fristTime))
                        fristTimeList = JsonMapper.ToObject<List<int>>(fristTime.Replace("\"",string.Empty));
                }
                return fristTimeList;
            }
        }

        public List<int> ActivityItemIDList
        {
            get
            {
                if (null == activityItemIDList)
                {
                    if (!string.IsNullOrEmpty(activityItemId))
                        activityItemIDList = JsonMapper.ToObject<List<int>>(activityItemId.Replace("\"",string.Empty));
                }
                return activityItemIDList;
            }
        }

        public List<int> MonsterList
        {
            get
            {
                if (null == monsterList)
                {
                    if (!string.IsNullOrEmpty (monster))
						monsterList = JsonMapper.ToObject<List<int>> (monster.Replace("\"",string.Empty));
                }
                return monsterList;
            }
        }

        public List<Vector2> CoordinateMiddleList
        {
            get
            {
                if (null == coordinateMiddleList)
                {
                    if (!string.IsNullOrEmpty(coordinateMiddle))
                    {
                        coordinateMiddleList = new List<Vector2>();
                        // Drops the outer brackets, then one more character at each end. "[[1,2]]"
                        // becomes "1,2", and "[[1,2],[3,4]]" becomes "[1,2],[3,4]", which is then
                        // trimmed again and split on ';'.
                        string str = coordinateMiddle.Substring(1, coordinateMiddle.Length - 2);
                        if (str.Contains("],["))
                        {
                            str = str.Substring(1, str.Length - 2);
                            // Turns the separators between points into ';', so "1,2],[3,4" becomes
                            // "1,2;3,4".
                            str = str.Replace("],[", ";");
                        }
                        else
                            str = str.Substring(1, str.Length - 2);
                        string[] strValues = str.Split(';');
                        for (int i = 0; i < strValues.Length; i++)
                        {
                            // Only the first two numbers of each entry are read, as x and y, with
                            // float.Parse; an entry of "7,8,9" yields (7, 8).
                            string[] strItem = strValues[i].Split(',');
                            coordinateMiddleList.Add(new Vector2(float.Parse(strItem[0]), float.Parse(strItem[1])));
                        }
                    }
                }
                return coordinateMiddleList;
            }
        }

        public List<Vector2> SpawnPoint
        {
            get
            {
                if (null == spawnPoint)
                {
                    if (!string.IsNullOrEmpty(borthDot))
                    {
                        // Removes the first and last characters and collapses each doubled quote
                        // to a single one before LitJson builds the Vector2 list.
                        spawnPoint = JsonMapper.ToObject<List<Vector2>>(
                            borthDot.Substring(1, borthDot.Length - 2).Replace("\"\"", "\""));
                    }
                }
                return spawnPoint;
            }
        }

        public Vector2 MapSize
        {
            get
            {
                // Recomputed while mapWH is still Vector2.zero; a cell of [40,30] gives x = 40 and
                // y = 30.
                if (mapWH == Vector2.zero)
                {
                    int[] arr = null;
                    if (!string.IsNullOrEmpty(mapSize))
                        arr = JsonMapper.ToObject<int[]>(mapSize.Replace("\"",string.Empty));
                    mapWH.x = arr[0];
                    mapWH.y = arr[1];
                }
                return mapWH;
            }
        }

        public List<Vector2> AssemblyPoint
        {
            get
            {
                if (null == assemblyPoint)
                {
                    if (!string.IsNullOrEmpty(mapMass))
                    {
                        // Same unwrapping as SpawnPoint: outer characters dropped and doubled
                        // quotes collapsed before LitJson reads the Vector2 list.
                        assemblyPoint = JsonMapper.ToObject<List<Vector2>>(
                            mapMass.Substring(1, mapMass.Length - 2).Replace("\"\"", "\""));
                    }
                }
                return assemblyPoint;
            }
        }

        public List<int> PlotTriggeredIdList
        {
            get
            {
                if (null == plotTriggeredIdList)
                {
                    // Unlike the other list getters this one has no empty or "null" check, so the
                    // cell goes straight to the parser whenever the cache is null.
                    plotTriggeredIdList = JsonMapper.ToObject<List<int>>(plotTriggeredId.Replace("\"",string.Empty));
                }
                return plotTriggeredIdList;
            }
        }

        public List<int> ActivityIdList
        {
            get
            {
                if (null == activityIdList)
                {
                    if (!string.IsNullOrEmpty(activityId))
                        activityIdList = JsonMapper.ToObject<List<int>>(activityId.Replace("\"",string.Empty));
                }
                return activityIdList;
            }
        }

        public EnumLevelPointType PointType
        {
            get
            {
                // Plain cast with no range check; a number with no matching enum member is
                // returned as that raw value.
                return (EnumLevelPointType) pointType;
            }
        }

        public EnumPointBattleType BattleType
        {
            get
            {
                return (EnumPointBattleType) battleType;
            }
        }

        public int Key
        {
            get { return id; }
        }
    }
}
