/*
 * Keeps a one-second repeating energy timer for each ship below its maximum energy.
 * OnRegisterNetHandler hooks the add and remove events, guarded by the register flag, then raises
 * an add event for every ship short of energy. AddAutoRepairShip creates the EnergyRepairEvent and
 * PauseAutoRepair cancels it. mAutoDic maps ship instance ids to their live timer so that a timer
 * can be found and removed later.
 */
using System.Collections.Generic;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;


public class EnergyRepairController : Controller
{
    /// <summary>
    /// Stops repeated calls from adding the listeners twice, while the ship scan below still runs
    /// on every call.
    /// </summary>
    bool register = false;
    Dictionary<ulong, EnergyRepairEvent> mAutoDic = new Dictionary<ulong, EnergyRepairEvent>();

    public EnergyRepairController()
    {

    }

    #region IController

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
    }
    #endregion

    protected override void OnRegisterNetHandler()
    {
        if (!register)
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.AddAutoRepair, AddAutoRepairShip);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.RemoveAutoRepair, PauseAutoRepair);
            register = true;
        }

        List<WarShipProfile> shipList = Singleton<UserManager>.Instance.GetAllWarShipList();
        if (shipList == null || shipList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i].CurrentEnergy < shipList[i].MaxEnergy)
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.AddAutoRepair, new GameEvent(shipList[i], 0));
        }
    }

    private void AddAutoRepairShip(GameEvent obj)
    {
        WarShipProfile ship = (WarShipProfile)obj.Param;
        if (ship == null)
            return;
        // Full ships get no timer, and neither do ships whose restore time is -1, the value that
        // PauseAutoRepair and EnergyRepairEvent.Complete set.
        if (ship.CurrentEnergy >= ship.MaxEnergy)
            return;
        if (ship.EnergyRestoreTime == -1)
            return;
        // Keyed by instance id so one ship never gets two timers; an earlier timer is replaced.
        if (mAutoDic.ContainsKey(ship.InstanceId))
        {
            TimeManager.Instance.RemoveTimeEvent(mAutoDic[ship.InstanceId]);
            mAutoDic.Remove(ship.InstanceId);
        }
        EnergyRepairEvent energyRepairEvent = new EnergyRepairEvent();
        energyRepairEvent.ship = ship;
        // Delay and interval are both 1, so EnergyRepairEvent.Do runs once per second and counts
        // EnergyRestoreTime down by one each time.
        energyRepairEvent.DelayTime = 1;
        energyRepairEvent.RepeatInterval = 1;
        mAutoDic.Add(ship.InstanceId, energyRepairEvent);
        TimeManager.Instance.AddTimeEvent(energyRepairEvent);
    }

    private void PauseAutoRepair(GameEvent obj)
    {
        WarShipProfile ship = (WarShipProfile)obj.Param;
        if (ship != null)
        {
            if (mAutoDic.ContainsKey(ship.InstanceId))
            {
                TimeManager.Instance.RemoveTimeEvent(mAutoDic[ship.InstanceId]);
                mAutoDic.Remove(ship.InstanceId);
            }
            // Setting -1 also makes AddAutoRepairShip ignore this ship until its restore time is
            // set to something else.
            ship.EnergyRestoreTime = -1;
        }
    }



    public override void Exit()
    {
        base.Exit();
    }

}
