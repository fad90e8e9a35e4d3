/*
 * Defines battle table rows for dialogue, formations, spoken lines and boss skill conditions.
 * Array columns arrive as text and are parsed on first read into cached lists. The formation row
 * also forces its parse in AfterInit, so positions are ready once loading finishes.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    #region 战斗

    /// <summary>
    /// 战斗对话表现
    /// </summary>
    public class BattleDialogueConfig : IConfig
    {
        public int id;
        public int camp;
        //在AI条件符合前台展示的台词
        public string lines1;
        List<int> lines1IdList;
        public int restrainId;
        //对话id3
        public string lines2;
        List<int> lines2IdList;

        //AI切换条件  或  条件符合触发的台词
        public string lines3;
        List<int> lines3IdList;

        public BattleDialogueConfig()
        {

        }

        public int Key
        {
            get { return id; }
        }

        public List<int> Lines1IdList {
            get {
                // Lines1 has its quotes stripped before parsing, while Lines2 and Lines3 parse
                // their text as is, so those columns must already be plain JSON arrays. A null
                // column gives a null list.
                if (lines1IdList == null && lines1 != null)
                {
                    lines1IdList = JsonMapper.ToObject<List<int>>(lines1.Replace("\"", string.Empty));
                }
                return lines1IdList;
            }
        }
        public List<int> Lines2IdList
        {
            get {
                if (lines2IdList == null && lines2 != null)
                {
                    lines2IdList = JsonMapper.ToObject<List<int>>(lines2);
                }
                return lines2IdList;
            }
        }

        public List<int> Lines3IdList {
            get
            {
                if (lines3IdList == null && lines3 != null)
                {
                    lines3IdList = JsonMapper.ToObject<List<int>>(lines3);
                }
                return lines3IdList;
            }
        }
    }
    /// <summary>
    /// 战斗阵型配置  
    /// </summary>
    public class BattleFormationConfig : IConfig, IConfigAfterInit
    {
        public int id;
        public string formation;
        /// <summary>
        /// Public cache behind FormationList; a list assigned here directly is returned as is and
        /// never parsed.
        /// </summary>
        public List<Vector3> formations;



        public int Key
        {
            get { return id; }
        }

        public List<Vector3> FormationList {
            get
            {
                if (formations == null)
                {
                    List<V2> list = null;
                    if (!string.IsNullOrEmpty(formation))
                    {
                        // The formation field itself is overwritten with its unwrapped text, so
                        // the quoted form is gone after the first read.
                        formation = formation.Substring(1, formation.Length - 2);
                        formation = formation.Replace("\"\"", "\"");
                        list = LitJson.JsonMapper.ToObject<List<V2>>(formation);
                    }
                    // An empty formation leaves formations null, so callers get null rather than
                    // an empty list, and the check repeats on each read.
                    if (list != null)
                    {
                        formations = new List<Vector3>();
                        foreach (var item in list)
                        {
                            formations.Add(item.ToVector3());
                        } 
                    }
                }
                return formations;
            }
        }
        public void AfterInit()
        {
            var tmp = FormationList;
        }


        /// <summary>
        /// One formation point as read from JSON, with x and y as doubles.
        /// </summary>
        private class V2
        {
            public double x;
            public double y;
            public Vector3 ToVector3()
            {
                // The table's y becomes the world z and height is fixed at 0, which puts every
                // point on the y = 0 plane: (3, -2) maps to (3, 0, -2).
                return new Vector3((float)x, 0, (float)y);
            }
        }
    }
    /// <summary>
    /// 战斗台词表现
    /// </summary>
    public class BattleLinesConfig : IConfig
    {
        public int id;
        public string lines;
        public string cuename;

        public string cuesheet;

        public int type;

        public int time;

        public string mood;

        public BattleLinesConfig()
        {
        }


        public int Key
        {
            get { return id; }
        }

    }

    public class BossSkillConfig : IConfig
    {
        public int id;
        public byte conditionType;
        public string skillCondition;
        List<double> conditionList = null;
        public BossSkillConfig()
        {
        }
        public List<double> ConditionList {
            get {
                if (conditionList == null)
                {
                    // Quotes are stripped and the array is parsed as doubles, so fractional values
                    // survive; skillCondition must not be null on first read.
                    conditionList = LitJson.JsonMapper.ToObject< List<double>>(skillCondition.Replace("\"",string.Empty));
                }
                return conditionList;
            }
        }

        public int Key
        {
            get { return id; }
        }
    }
    #endregion
}
