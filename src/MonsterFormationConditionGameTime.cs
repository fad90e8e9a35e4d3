/*
 * Condition met once the battle time passed to Check reaches a threshold parsed from the bracketed
 * value.
 */
using UnityEngine;

/// <summary>
/// 当战斗时间
/// </summary>
public class MonsterFormationConditionGameTime : MonsterFormationCondition
{
    private float game_time;

    public MonsterFormationConditionGameTime() : base(ConditionType.ConditionType_GameTime) { }

    public override void Analysis(string param)
    {
        string str_time_condition = GetConditionValue(param);
        // On a parse failure TryParse leaves game_time at 0, so Check then passes for any time of
        // 0 or more.
        if (!float.TryParse(str_time_condition, out game_time))
        {
            Debug.LogError("MonsterFormationCondition::Game time: " + str_time_condition + " is error!");
        }
    }

    public float GameTime
    {
        get { return game_time; }
    }

    public bool Check(float time)
    {
        bool isValid = false;

        if (time >= game_time)
        {
            isValid = true;
        }

        return isValid;
    }
}
