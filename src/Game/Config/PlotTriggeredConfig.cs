/*
 * Holds a trigger row whose four text cells are parsed into cached lists on first read: the type
 * and closing-type cells as int lists, and the two condition cells as lists of small parameter
 * objects. AfterInit reads all four, so parsing happens when it runs.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Game.Config
{
    public class PlotTriggeredConfig : IConfig, IConfigAfterInit
    {
		public int id;
		public string type;
		List<int> typeList = null;
		public string triggerCondition;
		List<TriggerParameter> triggerConditionList = null;
		public string closingType;
		List<int> closingTypeList = null;
		public string closingCondition;
		List<ClosingParameter> closingConditionList = null;

		public List<int> TypeList
		{
			get
			{
				if (null == typeList)
				{
					typeList = JsonMapper.ToObject<List<int>>(type.Replace("\"",string.Empty));
				}
				return typeList;
			}
		}

		public List<TriggerParameter> TriggerConditionList
		{
			get
			{
				if (null == triggerConditionList)
				{
					// Drops the first and last characters and collapses doubled quotes, so LitJson
					// sees objects whose place field maps onto TriggerParameter.
					string json = triggerCondition.Substring(1, triggerCondition.Length - 2).Replace("\"\"", "\"");
					triggerConditionList = JsonMapper.ToObject<List<TriggerParameter>>(json);
				}
				return triggerConditionList;
			}
		}

		public List<int> ClosingTypeList
		{
			get
			{
				if (null == closingTypeList)
				{
					closingTypeList = JsonMapper.ToObject<List<int>>(closingType.Replace("\"", string.Empty));
				}
				return closingTypeList;
			}
		}

		public List<ClosingParameter> ClosingConditionList
		{
			get
			{
				if (null == closingConditionList)
				{
					// Same unwrapping, with each object's count field read into ClosingParameter.
					string json = closingCondition.Substring(1, closingCondition.Length - 2).Replace("\"\"", "\"");
					closingConditionList = JsonMapper.ToObject<List<ClosingParameter>>(json);
				}
				return closingConditionList;
			}
		}

        public int Key { get { return id; } }

        //检查表连通性
        public void AfterInit()
        {
            object t = TypeList;
			t = TriggerConditionList;
			t = ClosingTypeList;
			t = ClosingConditionList;
        }
    }

	/// <summary>
	/// One trigger parameter; LitJson fills place from the JSON key of the same name.
	/// </summary>
	public class TriggerParameter
	{
		public string place;
	}

	public class ClosingParameter
	{
		public int count;
	}
}
