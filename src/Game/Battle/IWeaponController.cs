using System;
using UnityEngine;
using Game.Config;

namespace Game.Battle
{
    /// <summary>
    /// Disposable like IUnitController. Controller refers back to the unit that carries the weapon.
    /// </summary>
    public  interface IWeaponController :IDisposable
    {
        void SetAxis(Transform axis);

        /// <summary>
        /// 主要攻击目标,战斗中不应该切换
        /// </summary>
        /// <param name="target"></param>
        void SetPrimeTarget(IUnitController target);

        /// <summary>
        /// Unlike the taunt target, the converge target has no cancel counterpart.
        /// </summary>
        void SetConvergeTarget(IUnitController target);

        /// <summary>
        /// 嘲讽目标
        /// </summary>
        /// <param name="target"></param>
        void SetTauntTarget(IUnitController target);

        /// <summary>
        /// 取消嘲讽目标
        /// </summary>
        /// <param name="target"></param>
        void CancelTauntTarget(IUnitController target);

        int Damage { get; }

        EnumWeaponType WeaponType { get; }

        /// <summary>
        /// 命中率
        /// </summary>
        int Hit { get; }

        /// <summary>
        /// 射界
        /// </summary>
        float Horizon { get; }

        /// <summary>
        /// 获取子弹属性
        /// get bullet config
        /// </summary>
        /// <returns></returns>
        BulletConfig GetBulletConfig();

        IUnitController Controller { get; set; }


        void Start();
        void Update();
        void End();
    }   
}
