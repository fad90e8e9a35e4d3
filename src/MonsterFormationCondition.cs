/*
 * Base for the wave-spawn conditions. It holds the condition type each subclass passes in and
 * extracts the bracketed value that subclasses parse in Analysis.
 */
using UnityEngine;

public class MonsterFormationCondition : MonsterFormationConditionInterface
{
    protected ConditionType condition_type;

    protected MonsterFormationCondition(ConditionType type)
    {
        condition_type = type;
    }

    public ConditionType conditionType
    {
        get { return condition_type; }
    }

    protected string GetConditionValue(string param)
    {
        // Only the first '[' and the first ']' count. For "x[12,50]" this yields "12,50"; a
        // missing or misordered pair yields an empty string.
        int start_index = param.IndexOf('[');
        int end_index = param.IndexOf(']');
        string str_condition_value = string.Empty;
        if (start_index >= 0 && end_index > start_index)
        {
            str_condition_value = param.Substring(start_index + 1, end_index - start_index - 1);
        }
        return str_condition_value;
    }

    public virtual void Analysis(string param)
    {
    }
}
