/*
 * Condition met when a used skill's id equals the single skill id parsed from the bracketed value;
 * a parse failure leaves that id at 0.
 */
using UnityEngine;

public class MonsterFormationConditionSkillActive : MonsterFormationCondition
{
    private int skill_id;

    public MonsterFormationConditionSkillActive() : base(ConditionType.ConditionType_SkillActive) { }

    public override void Analysis(string param)
    {
        string str_skill_value = GetConditionValue(param);
        if (!int.TryParse(str_skill_value, out skill_id))
        {
            Debug.LogError("MonsterFormationCondition::Skill active: " + str_skill_value + " is error!");
        }
    }

    public bool Check(int id)
    {
        bool isValid = false;

        if (skill_id == id)
        {
            isValid = true;
        }

        return isValid;
    }
}
