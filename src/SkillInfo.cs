using Game.Battle;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 技能当事人信息
/// </summary>
public class SkillInfo
{
    /// <summary>
    /// The attacker and victim are read by the battle-ending statistics, which sort them by team ID
    /// and check the victim's HP.
    /// </summary>
    public IUnitController attacker;
    public IUnitController victim;
    /// <summary>
    /// 技能造成的hp/ap的变化,伤害取负
    /// </summary>
    public int value;
    /// <summary>
    /// 伤害吸血
    /// </summary>
    public int absorb;
    public bool isImmune;
    public ISkill skill;
}
