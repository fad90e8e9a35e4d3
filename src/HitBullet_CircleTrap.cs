/*
 * Circular trap area that applies a skill repeatedly to each object inside it. For each object it
 * keeps a hit count and the battle time of that object's last hit. A contact counts only once
 * ShootingSpeed seconds have passed since that object's last hit, and the skill is applied until
 * the count exceeds the profile's HitCount. Instances are pooled and re-armed through SetParam and
 * Reset.
 */
using Game.Shape;
using Game.Battle;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 中心点生成炸弹
/// </summary>
public class HitBullet_CircleTrap : IShape2DObj, Game.Pool.IManagedObj
{
    private ISkill skill;
    protected Circle circle;
    protected Transform trans;
    private Rect2D rect = new Rect2D(0.1f, 0.5f);
    private int hitMax = 0;
    private float lastHitTime;

    /// <summary>
    /// Keys are the colliding shape objects, so counts and timers are tracked per object, not for
    /// the trap as a whole.
    /// </summary>
    private Dictionary<IShape2DObj, int> intersects = new Dictionary<IShape2DObj, int>();
    private Dictionary<IShape2DObj, float> lastHitTimes = new Dictionary<IShape2DObj, float>();

    public HitBullet_CircleTrap()
    {

    }

    public void SetParam(ISkill skill, Vector2 center, float radius)
    {
        this.skill = skill;
        if (circle == null)
        {
            circle = new Circle();
        }
        circle.radius = radius;
        // Pooled reuse resets the per-object counts and the per-object hit timers. A timer of 0 lets the first
        // contact apply at once, provided BattleTime is at least ShootingSpeed.
        circle.SetParam(center, Vector3.forward);
        hitMax = skill.GetProfile().HitCount;
        intersects.Clear();
        lastHitTimes.Clear();
        lastHitTime = 0;
    }

    public virtual IShape2D GetShape()
    {
        return circle;
    }

    public virtual void OnIntersect(IShape2DObj obj)
    {
        //上一次的伤害过去的时间(持续伤害技能的伤害间隔)
        float objLastHitTime;
        lastHitTimes.TryGetValue(obj, out objLastHitTime);
        // With ShootingSpeed 1 and HitCount 3, contacts at times 2, 2.5, 3, 4 and 5 hit at 2, 3
        // and 4. The contact at 2.5 is too soon, and at 5 the count reaches 4 so the skill is
        // skipped, though the timer and count still advance.
        if (TimeManager.Instance.BattleTime - objLastHitTime >= skill.GetProfile().ShootingSpeed)
        {
            lastHitTime = TimeManager.Instance.BattleTime;
            lastHitTimes[obj] = lastHitTime;
            if (intersects.ContainsKey(obj))
            {
                intersects[obj]++;
            }
            else
            {
                intersects.Add(obj, 1);
            }
            int times = intersects[obj];
            if (times <= hitMax)
            {
                BattleTool.Controller.UnitDoSkill(skill.Controller, (IUnitController)obj, skill);
            }
        }
    }

    #region IShape2D
    public byte Layer
    {
        get { return 1; }
    }

    public virtual int Group
    {
        get { return skill.Controller.TeamID; }
    }

    #endregion

    #region IManagedObj
    /// <summary>
    /// Empties both records; hitMax stays until the next SetParam reloads it.
    /// </summary>
    public void Reset()
    {
        trans = null;
        skill = null;
        if (intersects != null)
        {
            intersects.Clear();
        }
        if (lastHitTimes != null)
        {
            lastHitTimes.Clear();
        }
    }

    public void Recycle()
    {
        Game.Pool.ObjectPool.Instance.Store(this);
    }
    #endregion
}
