/*
 * Turns a skill range row into 2D shapes for a given level. The parameter cell holds one integer
 * array per level, separated by semicolons, which is parsed once and cached. GetRange picks the
 * array for a 1-based level and builds a shape according to skillRangeType. Types 5 and 6 also
 * store a target limit in instance state, which GetRangeLimit reads after running GetRange.
 */
using System.Collections.Generic;
using Game.Config;
using LitJson;
using System;
using UnityEngine;
using Game.Shape;

namespace Game.Config
{
    public class SkillRangeConfig : IConfig {
        public int skillRangeId;
        public byte skillRangeType;
        public string parameter;

        private List<int[]> parameterList;

        public int Key
        {
            get
            {
                return this.skillRangeId;
            }
        }
        
        public EnumSkillRangeType RangeType
        {
            get
            {
                return (EnumSkillRangeType)this.skillRangeType;
            }
        }

        
        /// <summary>
        /// The last limit written by GetRange for type 5 or 6. It is 0 until then and keeps its old
        /// value after calls for other types.
        /// </summary>
        private int rangeLimit;
        public int GetRangeLimit(int level)
        {
            GetRange(level);
            return rangeLimit;
        }

        public List<IShape2D> GetRange(int level)
        {
            if (null == parameterList)
            {
                parameterList = new List<int[]>();

                // Quotes are removed, then the text is split on ';'. For a circle, [3];[5] gives
                // radius 3 at level 1 and radius 5 at level 2.
                string[] parameterString = this.parameter.Replace("\"", string.Empty).Split(';');
                foreach(string st in parameterString) {
                    var di = JsonMapper.ToObject<int[]>(st);
                    parameterList.Add(di);
                }
            }

            int[] parameter = parameterList[level - 1];
            
            List<IShape2D> list = new List<IShape2D>();
            // Parameter order differs by type; for type 5 the first number is the limit and the
            // second the radius. Types other than 0, 1, 2, 5 and 6 return an empty list.
            if (skillRangeType == 0)    //圆形
            {
                Circle shape = new Circle();
                shape.center = Vector2.zero;
                shape.radius = parameter[0];
                list.Add(shape);
            }
            else if (skillRangeType == 1) //矩形
            {
                Rect2D shape = new Rect2D(parameter[1], parameter[0]);
                shape.offSet = parameter[2];
                list.Add(shape);
            }
            else if (skillRangeType == 2)    //扇形
            {
                Sector shape = new Sector();
                shape.angle = parameter[1];
                shape.radius = parameter[0];
                shape.center = Vector2.zero;
                list.Add(shape);
            }
            else if (skillRangeType == 5)   //最大目标数量圆形
            {
                Circle shape = new Circle();
                shape.center = Vector2.zero;
                shape.radius = parameter[1];
                rangeLimit = parameter[0];
                list.Add(shape);
            }
            else if (skillRangeType == 6)   //最大目标数量矩形
            {
                Rect2D shape = new Rect2D(parameter[2], parameter[1]);
                list.Add(shape);
                rangeLimit = parameter[0];
            }
            return list;
        }
    }
}
