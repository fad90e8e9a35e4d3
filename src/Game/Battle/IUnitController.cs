/*
 * Describes a battle unit: its transform and 2D and 3D positions, current and maximum HP, combat
 * stats, movement and avoidance ranges and angles, current target and active skill. It adds
 * lifecycle hooks (Start, Update, End), event and pause handling, model and destination setting,
 * buff management, and per-EnumBuffType property add-ons. Because it extends IDisposable, holders
 * of a unit can dispose it. ShipStatus names ship states from Spawn through Death and Retreat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Battle;
using Game.Shape;
using Game.Config;

namespace Game.Battle
{
    public interface IUnitController :IDisposable
    {
        Transform UnitTransform { get; }
        Vector3 Position { get; set; }
        /// <summary>
        /// Position2D has only a getter, while the 3D Position can be set.
        /// </summary>
        Vector2 Position2D { get; }
        /// <summary>
        /// CurrentHp has a setter, while death checking is a separate CheckDeath call on the
        /// interface.
        /// </summary>
        int CurrentHp { get; set; }
        void CheckDeath();
        int MaxHp { get; }
        int GunPower { get; }
        int TorpedoPower { get; }
        int AntiAirPower { get; }
        int AircraftPower { get; }
        int Dodge { get; }
        int Armor { get; }
        int TorpedoArmor { get; }
        int Hit { get; }
        int Range { get; }
        float Reload { get; }
        float MaxSpeed { get; }
        float CurrentSpeed { get; set; }
        int TeamID { get; set; }
        byte UnitType { get; }
        float Horizon { get; }
        float CollectionRange { get; set; }
        float Pursuingrange { get; set; }
        float Avoidrange { get; set; }
        float AvoidAngle { get; set; }
        float WeaponattackAngle { get; set; }
        List<byte> TargetList { get; }
        IUnitController Target { get; set; }
        float ArmorPiercing { get; }
        float TorpedoArmorPiercing { get; }
        int FigureID { get; }
        string WarshipName { get; }
        ulong InstanceID { get; set; }
        bool IsBoss { get; set; }
        int ConfigID { get; }
        float GunNum { get; }
        float TorpedoNum { get; }
        float AANum { get; }
        float GunEfficiency { get; }
        float TorpedoEfficiency { get; }
        float AaEfficiency { get; }
        float BomberEfficiency { get; }
        float TorpedoPlaneEfficiency { get; }
        float FighterEfficiency { get; }

        ISkill ActiveSkill { get; set; }
        bool IsDisabled { get; set; }

        void Start();
        void Update();
        void End();
        void TriggerEvent(TriggerEvent ev);
        void PauseUnit(bool isPause);
        void SetModel(GameObject model);
        void SetDestination(UnityEngine.Vector3 pos);

        /// <summary>
        /// AddBuff takes the applying unit along with the buff; RemoveBuff needs only an integer
        /// id.
        /// </summary>
        void AddBuff(IBuff buff, IUnitController user);
        void RemoveBuff(Int32 id);

        void ClearAllBuff();
        /// <summary>
        /// Add-ons come in two sets, SetPropertyAddOn and SetPropertyAddOnLater, each keyed by
        /// EnumBuffType and read back by its matching getter; GetOrigProperty is a third query
        /// keyed the same way.
        /// </summary>
        void SetPropertyAddOn(EnumBuffType type, float value);
        void SetPropertyAddOnLater(EnumBuffType type, float value);
        float GetPropertyAddOn(EnumBuffType type);
        float GetPropertyAddOnLater(EnumBuffType type);
        float GetOrigProperty(EnumBuffType type);
        Int32 GetWeaponNum(EnumWeaponType type);

        Rect2D GetRect();
        int GetSkillHuanNum();
        
    }

    /// <summary>
    /// Values are implicit, so Spawn is 0, Pause is 5, Death is 6 and Retreat is 7.
    /// </summary>
    public enum ShipStatus
    {
        /// <summary>
        /// 产生
        /// </summary>
        Spawn,

        /// <summary>
        ///  节点周围自由移动
        /// </summary>
        AroundCenter,

        /// <summary>
        ///  被系绳绑着
        /// </summary>
        TetherToPoint,

        /// <summary>
        ///  沿一定路线跑回原位
        /// </summary>
        BackToField,

        /// <summary>
        /// 被拖走(被强制移动)
        /// </summary>
        DragToPos,

        /// <summary>
        ///  暂停状态
        /// </summary>
        Pause,

        /// <summary>
        /// 死亡状态
        /// </summary>
        Death,

        /// <summary>
        ///  撤离状态
        /// </summary>
        Retreat,
    }
}
