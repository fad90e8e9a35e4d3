/*
 * Holds a monster formation row and parses its text cells: MonsterList lazily, while Points and
 * Conditions are filled only by explicit calls. Points and Conditions return null until
 * AnalysisCoordinate and AnalysisConsition have run, so callers must invoke those first, and both
 * methods return early on later calls. Each condition entry becomes a MonsterFormationCondition
 * subclass chosen by its numeric type.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

namespace Game.Config
{
    public class MonsterFormationConfig : IConfig
    {
        public uint id;

        public string name;

        public string monster;

        public uint cdTime;
        public byte isBoss;

        public byte form;

        public string condition;

        public string coordinate;

		List<int> monsterList = null;
        List<MonsterFormationCondition> conditions;
        List<Vector2> points;

		public List<int> MonsterList
        {
			get 
			{
				if (null == monsterList) 
				{
					monsterList = JsonMapper.ToObject<List<int>>(monster.Replace("\"", string.Empty));
				}
				return monsterList;
			}
		}
		
        public List<MonsterFormationCondition> Conditions
        {
            get
            {
                return conditions;
            }
        }

        public List<Vector2> Points
        {
            get
            {
                return points;
            }
        }

		public int Key { get { return (int)id; } }

        public void AnalysisCoordinate()
        {
            if (null != points)
                return;

            points = new List<Vector2>();

            // A cell of exactly "0" leaves an empty list; any other cell loses its end characters
            // and has doubled quotes collapsed before LitJson reads the Vector2 values.
            if (coordinate.CompareTo("0") == 0)
                return;

            points = JsonMapper.ToObject<List<Vector2>>(coordinate.Substring(1, coordinate.Length - 2).Replace("\"\"", "\""));
        }

        public void AnalysisConsition()
        {
			if (null != conditions) 
			{
				return;
			}
            conditions = new List<MonsterFormationCondition>();
			
			if (condition.CompareTo ("0") == 0) {
				return;
			}
            // Overwrites the condition field itself with its quote-free form.
            condition = condition.Replace("\"", string.Empty);
            string[] splitConditions = condition.Split(';');
            foreach (string c in splitConditions)
            {
                // The text before the first comma is the type number, so "1,5;2,30" gives entries
                // "1,5" and "2,30" with types 1 and 2.
                int split = c.IndexOf(',');
                string strType = c.Substring(0, split);
                int iType = 0;
                if (int.TryParse(strType, out iType))
                {
                    MonsterFormationCondition formationCondition = null;
                    switch ((ConditionType)iType)
                    {
                        case ConditionType.ConditionType_MonsterDead:
                            formationCondition = new MonsterFormationConditionMonsterDead();
                            break;
                        case ConditionType.ConditionType_GameTime:
                            formationCondition = new MonsterFormationConditionGameTime();
                            break;
                        case ConditionType.ConditionType_MonsterBloodPercent:
                            formationCondition = new MonsterFormationConditionMonsterBloodPercent();
                            break;
						case ConditionType.ConditionType_SkillActive:
							formationCondition = new MonsterFormationConditionSkillActive();
							break;
                    }

                    // Non-numeric types and numbers with no case above are skipped; a matched
                    // condition receives the whole entry text to parse its own parameters.
                    if (null != formationCondition)
                    {
                        formationCondition.Analysis(c);
                        conditions.Add(formationCondition);
                    }
                }
            }
        }
    }
}
