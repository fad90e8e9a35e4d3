/*
 * Condition tied to one monster id. It is met when that monster's health fraction falls to or
 * below a parsed threshold.
 */
using UnityEngine;

/// <summary>
/// 怪物血量百分比
/// </summary>
public class MonsterFormationConditionMonsterBloodPercent : MonsterFormationCondition
{
    private int monster_id;

    private float blood_percent;

    public MonsterFormationConditionMonsterBloodPercent() : base(ConditionType.ConditionType_MonsterBloodPercent) { }

    public override void Analysis(string param)
    {
        string str_time_condition = GetConditionValue(param);
        string[] conditions = str_time_condition.Split(',');
        // The bracketed value must be exactly "id,threshold". Otherwise both fields keep their
        // defaults and only an error is logged.
        if (conditions.Length == 2)
        {
            int.TryParse(conditions[0], out monster_id);
            float.TryParse(conditions[1], out blood_percent);
        }
        else
        {
            Debug.LogError("MonsterFormationCondition::Blood percent: " + str_time_condition + " is error!");
        }
    }

    public int MonsterID
    {
        get { return monster_id; }
    }

    public bool Check(float percent)
    {
        bool isValid = false;

        // Passes when the caller's fraction is at or under the threshold. With threshold 0.5, a
        // monster at 0.3 passes and one at 0.6 does not.
        if (blood_percent >= percent)
        {
            isValid = true;
        }

        return isValid;
    }
}
