/*
 * Casts a ship's skills automatically while every configured condition holds. Init pairs each
 * skill with a time stamp of 0. Each Update checks the HP, remaining-time, start-time and
 * ship-count windows and, if all pass, walks the skills: an unstamped skill is only stamped, and a
 * stamped one is cast through AIDoSkill once its configured cooldown has passed, with a new stamp
 * only on success.
 */
using Game.Battle;
using Game.Config;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 船上的技能自动释放
/// </summary>
public class ShipAutoUseSkill
{
    private IUnitProfile profile;
    private AutoUseSkillConfig config;
    private List<ISkill> skillList;
    private List<KeyValuePair<ISkill, float>> skillCD;
    private BattleController battleController;
    private bool isPlay;
    /// <summary>
    /// config.SkillCDs is indexed in parallel with skillList, so it needs at least as many entries.
    /// </summary>
    public void Init(IUnitProfile profile, AutoUseSkillConfig config, List<ISkill> skillList,BattleController battleController)
    {
        this.profile = profile;
        this.config = config;
        this.skillList = skillList;
        this.battleController = battleController;
        skillCD= new List<KeyValuePair<ISkill, float>>();
        for (int i = 0; i < skillList.Count; i++)
        {
            skillCD.Add(new KeyValuePair<ISkill, float>(skillList[i], 0));
        }
    }

    public void Update()
    {
        if (profile == null)
            return;
        isPlay = true;
        // Each condition is a two-value half-open window [min, max) and applies only when its list
        // holds exactly two values; If_hp is in percent of MaxHp, so [20, 50] with MaxHp 1000
        // allows 200 ≤ HP < 500.
        if (config.If_hp != null && config.If_hp.Count == 2)
        {
            if (profile.CurrentHp >= profile.MaxHp * config.If_hp[0] * 0.01f && profile.CurrentHp < profile.MaxHp * config.If_hp[1] * 0.01f)
            {

            }
            else
            {
                isPlay = false;
            }
        }
        if (config.If_RemainingTime != null && config.If_RemainingTime.Count == 2)
        {
            if (battleController.TimeLimit >= config.If_RemainingTime[0]&&
                battleController.TimeLimit<config.If_RemainingTime[1])
            {
                
            }
            else
            {
                isPlay = false;
            }
        }
        if (config.If_StartTime != null && config.If_StartTime.Count == 2)
        {
            if (TimeManager.Instance.BattleTime >=config.If_StartTime[0] &&
                TimeManager.Instance.BattleTime <config.If_StartTime[1])
            {

            }
            else
            {
                isPlay = false;
            }
        }
        if (config.If_ShipNum != null && config.If_ShipNum.Count == 2&& skillList.Count>0)
        {
            // The team is taken from the first skill's owner.
            int allyCount = battleController.GetAllyList(skillList[0].Controller.TeamID,1).Count;
            if (allyCount >= config.If_ShipNum[0] &&
                allyCount< config.If_ShipNum[1])
            {

            }
            else
            {
                isPlay = false;
            }
        }
        if (isPlay)
        {
            DoAllSkill();
        }
    }

    public void Clear()
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            skillList[i].Clear();
        }
    }

    private void DoAllSkill()
    {
        isPlay = false;
        for (int i = 0; i < skillCD.Count; i++)
        {
            var el = skillCD[i];
            // A stamp of 0 means not yet started: the skill is stamped, not cast, so its first
            // cast waits a full cooldown; a stamp taken at BattleTime 0 stays 0 and is taken again
            // on the next pass.
            if (el.Value == 0)//初始cd
            {
                ResetCD(el.Key,i);
            }
            else
            {
                if (CheckCD(i))
                {
                    bool ret = DoSkill(el.Key);
                    if (ret)
                    {
                        // A failed AIDoSkill keeps the old stamp, so the cast is tried again on
                        // every later pass.
                        ResetCD(el.Key, i);
                    }
                }
            }
        }

    }
    //检测CD时间
    private bool CheckCD(int index)
    {
         // A skill stamped at 12 with SkillCDs[i] of 10 is ready from BattleTime 22.
         return TimeManager.Instance.BattleTime - skillCD[index].Value >= config.SkillCDs[index];
    }

    private void ResetCD(ISkill iSkill, int index)
    {
        skillCD[index]= new KeyValuePair<ISkill, float>(iSkill, TimeManager.Instance.BattleTime);
    } 

    private bool DoSkill(ISkill iSkill)
    {
        return iSkill.AIDoSkill();
    }

}
