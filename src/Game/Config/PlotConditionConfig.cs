/*
 * Holds a condition row whose condition cell is read once, with quotes removed, as a JSON int
 * list.
 */
using System.Collections.Generic;
using LitJson;

namespace Game.Config
{
    public class PlotConditionConfig : IConfig
    {
        public int id;
        public int type;
        public string condition;

		List<int> conditionValueList = null;

		public List<int> ConditionValueList
		{
			get
			{
				if (null == conditionValueList)
				{
					// There is no empty check, so the cell goes to LitJson whenever the cache is
					// null.
					conditionValueList = JsonMapper.ToObject<List<int>>(condition.Replace("\"",string.Empty));
				}
				return conditionValueList;
			}
		}

        public int Key { get { return id; } }
    }
}
