/*
 * Base for ship states: SetUnit casts the controller to ShipController for subclasses, and two
 * helpers read per-class tuning constants from DataCenter's ConstConfig entries. Each switch maps
 * the four listed ship classes to their own config key and falls back to a fixed value for any
 * other class.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Battle
{
    public abstract class ShipUnitState : BattleStateBase
    {
        protected ShipController mUnit;

        protected ShipUnitState()
        {
        }

        public void SetUnit(IUnitController unit)
        {
            mUnit = (ShipController)unit;
        }

        /// <summary>
        /// Returns the class's slow-down constant, or 1 for any other class.
        /// </summary>
        public float GetSlowDownRate()
        {
            switch (mUnit.Class)
            {
                case ShipType.Zhanlie:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstBB").value;
                case ShipType.Zhongzhu:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstCA").value;
                case ShipType.Qingzhu:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstCL").value;
                case ShipType.Quzhu:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstDD").value;
                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Returns the class's forward-time constant, or 3 for any other class; each call looks the
        /// value up again.
        /// </summary>
        public float GetForwardTime()
        {
            switch (mUnit.Class)
            {
                case ShipType.Zhanlie:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstBBTime").value;
                case ShipType.Zhongzhu:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstCATime").value;
                case ShipType.Qingzhu:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstCLTime").value;
                case ShipType.Quzhu:
                    return DataCenter.Instance.GetConfigData<ConstConfig>("ConstDDTime").value;
                default:
                    return 3f;
            }
        }
    }
}
