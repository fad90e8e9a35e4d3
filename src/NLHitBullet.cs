/*
 * Pooled circular hit area that applies its skill once to each unit that touches it; later
 * contacts from the same unit are ignored until Reset clears the record.
 */
using Game.Shape;
using Game.Battle;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 中心点生成炸弹
/// </summary>
public class NLHitBullet : IShape2DObj, Game.Pool.IManagedObj
{
    private ISkill skill;
    protected Circle circle;
    protected Transform trans;
    private Rect2D rect = new Rect2D(0.1f, 0.5f);
    private Dictionary<IUnitController, byte> intersects;

    public NLHitBullet()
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
        circle.SetParam(center, center);
    }

    public virtual IShape2D GetShape()
    {
        return circle;
    }

    public virtual void OnIntersect(IShape2DObj obj)
    {
        // The record is created on the first intersection, kept across pooling, and emptied only
        // by Reset.
        if (intersects == null)
        {
            intersects = new Dictionary<IUnitController, byte>();
        }

        if (intersects.ContainsKey((IUnitController)obj))
        {
            return;
        }
        else
        {
            // Only the key matters: its presence marks the unit as already hit.
            intersects.Add((IUnitController)obj, 0);
        }
        BattleTool.Controller.UnitDoSkill(skill.Controller, (IUnitController)obj, skill);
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
    /// Clearing the hit record lets a reused instance hit the same units again after SetParam.
    /// </summary>
    public void Reset()
    {
        trans = null;
        skill = null;
        if (intersects != null)
        {
            intersects.Clear();
        }
    }

    public void Recycle()
    {
        Game.Pool.ObjectPool.Instance.Store(this);
    }
    #endregion
}
