/*
 * Condition holding a set of monster ids; it is met once every listed id has been reported dead
 * through Check.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 当怪物死亡时
/// </summary>
public class MonsterFormationConditionMonsterDead : MonsterFormationCondition
{
    /// <summary>
    /// 死亡监听的怪物
    /// </summary>
    private List<int> monster_ids = new List<int>();

    public MonsterFormationConditionMonsterDead() : base(ConditionType.ConditionType_MonsterDead) { }

    public override void Analysis(string param)
    {
        string str_monster_condition = GetConditionValue(param);
        //怪物id可能有多个
        string[] str_monster_ids = str_monster_condition.Split(',');
        // Ids that fail to parse are logged and skipped. The rest are appended, so a second
        // Analysis call adds to the existing list.
        foreach (var monster_id in str_monster_ids)
        {
            int idValue = 0;
            if (int.TryParse(monster_id, out idValue))
            {
                monster_ids.Add(idValue);
            }
            else
            {
                Debug.LogError("MonsterFormationCondition::Monster id: " + monster_id + " is error!");
            }
        }
    }

    public bool Check(int id)
    {
        bool isValid = false;

        // Check consumes each id it matches, so this condition keeps state. With ids 5 and 7,
        // Check(5) returns false and a later Check(7) returns true. Once the list is empty, every
        // call returns true.
        if (monster_ids.Contains(id))
        {
            monster_ids.Remove(id);
        }

        if (monster_ids.Count == 0)
        {
            isValid = true;
        }

        return isValid;
    }
}
