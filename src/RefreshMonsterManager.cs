/*
 * Decides when each pending monster wave is spawned during a battle. Begin clears state and
 * subscribes to skill, sink and attack events. AddMonsterFormationConfig then registers each wave
 * and indexes its conditions by type. Update must be called each frame to test the time
 * conditions. Every trigger takes the same path: matching waves are collected in can_use_configs,
 * Spawn hands each one to the BattleController, and Remove drops the wave and all its conditions,
 * so a wave spawns at most once even if several of its conditions pass. End clears the same lists
 * and unsubscribes.
 */
using UnityEngine;
using Game.Config;
using System.Collections.Generic;
using Game.Battle;
using Game.Event;

public class RefreshMonsterManager : Singleton<RefreshMonsterManager>
{
    private BattleController controller;

    /// <summary>
    /// Pending waves in insertion order; SpawnNext and GetFirstConfig take from the front.
    /// </summary>
    private List<MonsterFormationConfig> m_enemySpawnList = new List<MonsterFormationConfig>();

    /// <summary>
    /// Conditions grouped by type, each mapped to the wave that owns it. Every key in a bucket is
    /// the subclass for that type, and the typed foreach loops in the event handlers depend on
    /// this. Empty buckets are removed.
    /// </summary>
    private Dictionary<ConditionType, Dictionary<MonsterFormationCondition, MonsterFormationConfig>> m_consitions = new Dictionary<ConditionType, Dictionary<MonsterFormationCondition, MonsterFormationConfig>>();

    /// <summary>
    /// Scratch list refilled by each event handler. Matches are gathered here first because Spawn
    /// calls Remove, which edits the dictionary being looped over and would make the foreach throw.
    /// </summary>
    private List<MonsterFormationConfig> can_use_configs = new List<MonsterFormationConfig>();

    public RefreshMonsterManager() { }

    /// <summary>
    /// Clears state left by earlier battles, so waves must be added after this call, not before it.
    /// </summary>
    public void Begin(BattleController controller)
    {
        this.controller = controller;
        m_enemySpawnList.Clear();
        m_consitions.Clear();
        blood_monster_ids.Clear();
        game_times.Clear();

        EventCenter.Instance.RegisterListener(EnumEventType.SkillUse, ReciveSkillUseEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.ShipSink, ShipSinkEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.AttackInfo, AttackInfoEvent);
    }

    public void End()
    {
        controller = null;
        m_enemySpawnList.Clear();
        m_consitions.Clear();
        blood_monster_ids.Clear();
        game_times.Clear();

        EventCenter.Instance.UnRegisterListener(EnumEventType.SkillUse, ReciveSkillUseEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShipSink, ShipSinkEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.AttackInfo, AttackInfoEvent);
    }

    public void Update()
    {
        GameTimeEvent(TimeManager.Instance.BattleTime);
    }

    public void AddMonsterFormationConfig(MonsterFormationConfig config)
    {
        m_enemySpawnList.Add(config);
        config.AnalysisConsition();
        config.AnalysisCoordinate();
        List<MonsterFormationCondition> condition_list = config.Conditions;
        foreach (var condition in condition_list)
        {
            if (!m_consitions.ContainsKey(condition.conditionType))
            {
                m_consitions.Add(condition.conditionType, new Dictionary<MonsterFormationCondition, MonsterFormationConfig>());
            }
            // Dictionary.Add throws if the same condition object is registered twice.
            m_consitions[condition.conditionType].Add(condition, config);

            // Fills the extra lookups: monster ids watched for health changes and distinct time
            // thresholds.
            if (condition is MonsterFormationConditionMonsterBloodPercent)
            {
                MonsterFormationConditionMonsterBloodPercent c = condition as MonsterFormationConditionMonsterBloodPercent;
                if (!blood_monster_ids.Contains(c.MonsterID))
                {
                    blood_monster_ids.Add(c.MonsterID);
                }
            }
            else if (condition is MonsterFormationConditionGameTime)
            {
                MonsterFormationConditionGameTime c = condition as MonsterFormationConditionGameTime;
                if (!game_times.Contains(c.GameTime))
                {
                    game_times.Add(c.GameTime);
                }
            }
        }

        if (game_times.Count > 0)
        {
            // Keeps thresholds ascending so game_times[0] is the earliest one still waiting; for
            // example, [30, 10] becomes [10, 30].
            game_times.Sort();
        }
    }

    /// <summary>
    /// Drops a wave and each of its conditions from their buckets. A bucket that becomes empty is
    /// deleted, so TryGetValue then fails for that type.
    /// </summary>
    private void Remove(MonsterFormationConfig config)
    {
        List<MonsterFormationCondition> condition_list = config.Conditions;
        foreach (var condition in condition_list)
        {
            Dictionary<MonsterFormationCondition, MonsterFormationConfig> dic;
            if (m_consitions.TryGetValue(condition.conditionType, out dic))
            {
                dic.Remove(condition);
                if (dic.Count == 0)
                {
                    m_consitions.Remove(condition.conditionType);
                }
            }
        }
        m_enemySpawnList.Remove(config);
    }

    private void AddConfigToCanUse(MonsterFormationConfig config)
    {
        // Several conditions of one wave can pass in a single event; this keeps the wave listed
        // only once.
        if(!can_use_configs.Contains(config))
        {
            can_use_configs.Add(config);
        }
    }

    private void SpawnCanUseConditions(Dictionary<MonsterFormationCondition, MonsterFormationConfig> conditions)
    {
        if(can_use_configs.Count > 0)
        {
            foreach (var config in can_use_configs)
            {
                Spawn(config);
            }
        }
    }

    private void ReciveSkillUseEvent(GameEvent mEvent)
    {
        // The event's Param must be an ISkill, or the cast throws.
        int skill_id = ((ISkill)mEvent.Param).ID;
        Dictionary<MonsterFormationCondition, MonsterFormationConfig> conditions;
        if (m_consitions.TryGetValue(ConditionType.ConditionType_SkillActive, out conditions))
        {
            can_use_configs.Clear();

            foreach (MonsterFormationConditionSkillActive condition in conditions.Keys)
            {
                if (condition.Check(skill_id))
                {
                    AddConfigToCanUse(conditions[condition]);
                }
            }

            SpawnCanUseConditions(conditions);
        }
    }

    private void ShipSinkEvent(GameEvent mEvent)
    {
        ShipController ship = mEvent.Param as ShipController;
        // The sunk ship's ConfigID is the monster id checked against every dead-monster condition.
        // Each Check removes that id from its list if the list holds it.
        int monster_id = ship.ConfigID;
        Dictionary<MonsterFormationCondition, MonsterFormationConfig> conditions;
        if (m_consitions.TryGetValue(ConditionType.ConditionType_MonsterDead, out conditions))
        {
            can_use_configs.Clear();

            foreach (MonsterFormationConditionMonsterDead condition in conditions.Keys)
            {
                if (condition.Check(monster_id))
                {
                    AddConfigToCanUse(conditions[condition]);
                }
            }

            SpawnCanUseConditions(conditions);
        }
    }

    /// <summary>
    /// 游戏时间变更
    /// </summary>
    /// <param name="game_time"></param>
    private void GameTimeEvent(float game_time)
    {
        Dictionary<MonsterFormationCondition, MonsterFormationConfig> conditions;
        // Runs only once battle time reaches the earliest threshold. Example: with thresholds [10,
        // 30] at time 12, the waves waiting on 10 spawn, then RemoveTime drops 10, so nothing more
        // happens until time 30.
        if (game_times.Count > 0 && game_time >= game_times[0] && m_consitions.TryGetValue(ConditionType.ConditionType_GameTime, out conditions))
        {
            can_use_configs.Clear();

            foreach (MonsterFormationConditionGameTime condition in conditions.Keys)
            {
                if (condition.Check(game_time))
                {
                    AddConfigToCanUse(conditions[condition]);
                }
            }

            SpawnCanUseConditions(conditions);

            // Drops only the earliest threshold, even if Check also passed conditions with later
            // ones.
            RemoveTime();
        }
    }

    public void RemoveTime()
    {
        if (game_times.Count > 0)
        {
            game_times.RemoveAt(0);
        }
    }

    /// <summary>
    /// Lookups filled by AddMonsterFormationConfig: ids that have health conditions, and distinct
    /// time thresholds sorted ascending.
    /// </summary>
    private List<int> blood_monster_ids = new List<int>();
    private List<float> game_times = new List<float>();

    private void AttackInfoEvent(GameEvent mEvent)
    {
        AttackInfo info = mEvent.Param as AttackInfo;
        if(info.victim is ShipController)
        {
            ShipController ship = info.victim as ShipController;
            int victim_id = ship.ConfigID;
            // Returns early for ships that no health condition watches, before any health maths.
            if(!blood_monster_ids.Contains(victim_id))
            {
                return;
            }
            float current_hp = ship.CurrentHp;
            float max_hp = ship.MaxHp;
            // Health as a fraction of max. For example, 300 of 1000 gives 0.3, which passes a
            // condition with threshold 0.5 for this ship's id.
            float percent = current_hp / max_hp;
            Dictionary<MonsterFormationCondition, MonsterFormationConfig> conditions;
            if (m_consitions.TryGetValue(ConditionType.ConditionType_MonsterBloodPercent, out conditions))
            {
                can_use_configs.Clear();

                foreach (MonsterFormationConditionMonsterBloodPercent condition in conditions.Keys)
                {
                    if(condition.MonsterID == victim_id && condition.Check(percent))
                    {
                        AddConfigToCanUse(conditions[condition]);
                    }
                }

                SpawnCanUseConditions(conditions);
            }
        }
    }

    #region 控制逻辑
    /// <summary>
    /// 执行该波怪物
    /// </summary>
    public void Spawn(MonsterFormationConfig config)
    {
        // Ignores waves already spawned or removed. Does nothing before Begin or after End, when
        // controller is null.
        if (m_enemySpawnList.Contains(config) && controller != null)
        {
            controller.CreateSpwanFleetCommand(config);
            // Removing the wave here is what stops its other conditions from spawning it again.
            Remove(config);
        }
    }

    /// <summary>
    /// 执行下一波预备怪物
    /// </summary>
    public void SpawnNext()
    {
        MonsterFormationConfig config = null;
        if (m_enemySpawnList.Count > 0)
        {
            config = m_enemySpawnList[0];
            // Spawns the oldest pending wave whatever its conditions are.
            Spawn(config);
            // Drops the earliest pending time only when no remaining wave still waits on it.
            if (game_times.Count > 0 && !HasPendingTime(game_times[0]))
            {
                RemoveTime();
            }
        }
    }

    private bool HasPendingTime(float time)
    {
        Dictionary<MonsterFormationCondition, MonsterFormationConfig> conditions;
        if (m_consitions.TryGetValue(ConditionType.ConditionType_GameTime, out conditions))
        {
            foreach (MonsterFormationConditionGameTime condition in conditions.Keys)
            {
                // Exact float equality holds because game_times stores the same GameTime values
                // the conditions return.
                if (condition.GameTime == time)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 得到第一个现存的怪物组配置
    /// </summary>
    /// <returns></returns>
    public MonsterFormationConfig GetFirstConfig()
    {
        MonsterFormationConfig config = null;
        if (m_enemySpawnList.Count > 0)
        {
            config = m_enemySpawnList[0];
            // Takes the wave out without spawning it; game_times is left unchanged.
            Remove(config);
        }
        return config;
    }

    /// <summary>
    /// 得到下一次刷怪的时间
    /// </summary>
    /// <returns></returns>
    public float GetNextRefreshTime()
    {
        if (game_times.Count > 0)
        {
            return game_times[0];
        }
        // A return of 0 means no time threshold is waiting.
        return 0;
    }

    /// <summary>
    /// 得到剩余的配置数量
    /// </summary>
    /// <returns></returns>
    public int GetSurplusConfigCnt()
    {
        return m_enemySpawnList.Count;
    }
    #endregion
}
