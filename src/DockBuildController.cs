/*
 * Drives the dock's warship construction. It sends build, batch-complete, slot-purchase, accept
 * and time-end requests to the server. Each reply updates UserManager's waiting queue, ship list
 * and items, and then DockBuildUI is notified. Each ship in the Building state gets one
 * DockBuildEvent, which is registered with TimeManager and recorded in eventDic under its
 * WarShipProfile; StartBuild, RemoveEventWithProfile, RemoveBuildingEvent and StopAllBuildingEvent
 * keep that map in step. When an event's countdown ends, it marks the ship Confirm, drops its
 * entry and asks the server to finish the build through TimeEndSendReq, whose reply starts timers
 * for the ships it returns.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto.Proto;
using NetProto.Api;
using NetProto;
public class DockBuildController : Controller
{
    /// <summary>
    /// Set from the mediator passed to Enter; it is null if that mediator is not a CampMediator.
    /// </summary>
    private CampMediator iMediator;

    /// <summary>
    /// Guards the PlayerLogin subscription so that repeated calls to Enter register OnPlayerLogin
    /// only once.
    /// </summary>
    private bool isRegistered = false;

    /// <summary>
    /// Reused for every build request; SendWarShipBuildReq overwrites all four fields in place
    /// before each send.
    /// </summary>
    private build_info buildInfo = new build_info();

    /// <summary>
    /// Reused by SendWarShipAcceptReq, which sets its id before every send.
    /// </summary>
    private entity_id entity_id = new entity_id();
    /// <summary>
    /// Empty payload for requests that carry no data, such as the slot purchase.
    /// </summary>
    private null_struct nullStruct = new null_struct();

    Game.Event.GameEvent mEvent = new Game.Event.GameEvent();

    /// <summary>
    /// 船建造事件
    /// </summary>
    private Dictionary<WarShipProfile, ITimeEvent> eventDic = new Dictionary<WarShipProfile, ITimeEvent>();

    public DockBuildController()
        : base()
    {

    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        if (!isRegistered)
        {
            Game.Event.EventCenter.Instance.RegisterListener(Game.Event.EnumEventType.PlayerLogin, OnPlayerLogin);
            isRegistered = true;
        }
        // Restarts countdowns for ships still building; StartBuild skips profiles already in
        // eventDic, so entering again does not create duplicate timers.
        LoadBuildingAsset();
        iMediator = m as CampMediator;
        Game.UI.UIBase<DockBuildUI>.Instance.SetController(this);
        // The dock flag is shown when any ship awaits confirmation or ResearchController reports
        // something that can be harvested.
        bool isshow = IsShipConfirm() || ResearchController.CheckCanHarvestAccesst();
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.DockFlag, isshow);
    }

    private void OnPlayerLogin(Game.Event.GameEvent mEvent)
    {
        // Removes every countdown timer and empties eventDic; LoadBuildingAsset recreates timers
        // for ships still in the Building state.
        StopAllBuildingEvent();
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        // Each request has a success handler and a failure handler, except the time-end request,
        // which registers only a success handler here.
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_build_succeed_ack, GetWarShipBuildSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_build_faild_ack, GetWarShipBuildFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_build_list_success_ack, GetWarShipBuildListSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_accept_succeed_ack, GetWarShipAcceptSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_accept_faild_ack, GetWarShipAcceptFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.open_ship_success_ack, GetBuyPitSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.open_ship_by_failed_ack, GetBuyPitFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.batch_complete_success_ack, GetPiliangCompleteSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.batch_complete_failed_ack, GetPiliangCompleteFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_build_time_end_success_ack, GetTimeEndSucceed);
    }
    /// <summary>
    /// 造船消耗
    /// </summary>
    public void SendWarShipBuildReq(int glodNum, int fuelNum, int materialNum, ushort itemID)
    {
        buildInfo.gold = glodNum;
        buildInfo.fuel = fuelNum;
        buildInfo.material = materialNum;
        buildInfo.luckyItem = itemID;
        NetCore.Instance.Send(ENetMsgId.ship_build_req, buildInfo);
    }

    public void PiliangComplete(batch_complete_sendinfo info)
    {
        NetCore.Instance.Send(ENetMsgId.batch_complete_req, info);
    }

    public void SendWarShipBuildListReq(ship_build_req_info info)
    {
        NetCore.Instance.Send(ENetMsgId.ship_build_list_req, info);
    }

    public void TimeEndSendReq(entity_id_array info)
    {
        NetCore.Instance.Send(ENetMsgId.ship_build_time_end_req, info);
    }

    /// <summary>
    /// Handles a single build: it applies the item cost, stores the new ship, starts the countdown
    /// for the stored profile, updates the UI and advances the guide.
    /// </summary>
    public object GetWarShipBuildSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        warship_change_succeed recvInfo = warship_change_succeed.UnPack(byteArray);
        UserManager.Instance.ChangeItemInfo(recvInfo.itemchange);
        UserManager.Instance.AddWarShip(recvInfo.warship);
        // StartBuild is given the profile that UserManager holds rather than the raw warship_info,
        // because eventDic is keyed by profile object.
        WarShipProfile tempProfile = UserManager.Instance.GetShipData(recvInfo.warship.warshipId);
        StartBuild(tempProfile);
        Game.UI.UIBase<DockBuildUI>.Instance.BuildSuccess();
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
        return null;
    }

    /// <summary>
    /// Reply to TimeEndSendReq: the waiting queue is replaced as a whole, not merged, and each
    /// returned ship is stored and given a timer if it has none.
    /// </summary>
    public object GetTimeEndSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        ship_array_info recvInfo = ship_array_info.UnPack(byteArray);
        UserManager.Instance.waitingQueue.Clear();
        for (int i = 0, max = recvInfo.waitingQueue.Length; i < max; i++)
        {
            UserManager.Instance.waitingQueue.Add(recvInfo.waitingQueue[i]);
        }
        for (int i = 0, max = recvInfo.ships.Length; i < max; i++)
        {
            UserManager.Instance.AddWarShip(recvInfo.ships[i]);
            WarShipProfile tempProfile = UserManager.Instance.GetShipData(recvInfo.ships[i].warshipId);
            StartBuild(tempProfile);
        }
        // The UI callback runs only when the dock UI is both loaded and visible.
        if (Game.UI.UIBase<DockBuildUI>.Instance.IsLoad && Game.UI.UIBase<DockBuildUI>.Instance.IsVisible)
        {
            Game.UI.UIBase<DockBuildUI>.Instance.TimeEndHuidiao();
        }
        return null;
    }

    /// <summary>
    /// Failure replies carry an error code, which is looked up in TranslationConfig and shown as a
    /// tip.
    /// </summary>
    public object GetPiliangCompleteFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info recvInfo = error_info.UnPack(byteArray);
        var tip = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(recvInfo.code);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(tip.text, 1);
        return null;
    }

    /// <summary>
    /// Batch completion refreshes the queue and items, gives timers to ships that moved into
    /// building, and removes the timers of completed ships before setting them to Own.
    /// </summary>
    public object GetPiliangCompleteSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        batch_complete_recvinfo recvInfo = batch_complete_recvinfo.UnPack(byteArray);
        UserManager.Instance.waitingQueue.Clear();
        for (int i = 0, max = recvInfo.waitingQueue.Length; i < max; i++)
        {
            UserManager.Instance.waitingQueue.Add(recvInfo.waitingQueue[i]);
        }
        UserManager.Instance.ChangeItemInfo(recvInfo.itemchange);
        for (int i = 0, max = recvInfo.buildwarships.Length; i < max; i++)
        {
            UserManager.Instance.AddWarShip(recvInfo.buildwarships[i]);
            WarShipProfile tempProfile = UserManager.Instance.GetShipData(recvInfo.buildwarships[i].warshipId);
            StartBuild(tempProfile);
        }
        for (int i = 0, max = recvInfo.completewarships.Length; i < max; i++)
        {
            // The timer is removed before the ship is stored again, so no countdown keeps running
            // for a ship that is already finished.
            RemoveEventWithProfile(recvInfo.completewarships[i].warshipId);
            UserManager.Instance.AddWarShip(recvInfo.completewarships[i]);
            // This lookup differs from the other handlers and is null-checked; a ship that is not
            // found is still stored but is not set to Own.
            WarShipProfile tempProfile = UserManager.Instance.GetWarshipForId(recvInfo.completewarships[i].warshipId);
            if (tempProfile != null)
            {
                tempProfile.CurrentState = EnumWarshipState.Own;
            }
        }
        Game.UI.UIBase<DockBuildUI>.Instance.PiliangCompleteHuidiao(recvInfo.completewarships);
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
        return null;
    }

    /// <summary>
    /// Searches eventDic by warship id, because the dictionary is keyed by profile object; on a
    /// match it stops the timer and removes the entry.
    /// </summary>
    private void RemoveEventWithProfile(ulong shipid)
    {
        foreach (var item in eventDic)
        {
            if (item.Key.warshipInfo.warshipId == shipid)
            {
                TimeManager.Instance.RemoveTimeEvent(item.Value);
                // The removal happens just before break, so the enumerator is never advanced after
                // the dictionary changes.
                eventDic.Remove(item.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Batch build reply: it follows the single-build pattern but takes a list of ships, replaces
    /// the waiting queue and applies the item change.
    /// </summary>
    public object GetWarShipBuildListSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        ship_build_ack_info recvInfo = ship_build_ack_info.UnPack(byteArray);
        UserManager.Instance.waitingQueue.Clear();
        for (int i = 0, max = recvInfo.waitingQueue.Length; i < max; i++)
        {
            UserManager.Instance.waitingQueue.Add(recvInfo.waitingQueue[i]);
        }
        UserManager.Instance.ChangeItemInfo(recvInfo.itemchange);
        for (int i = 0, max = recvInfo.warships.Length; i < max; i++)
        {
            UserManager.Instance.AddWarShip(recvInfo.warships[i]);
            WarShipProfile tempProfile = UserManager.Instance.GetShipData(recvInfo.warships[i].warshipId);
            StartBuild(tempProfile);
        }
        Game.UI.UIBase<DockBuildUI>.Instance.BuildSuccess();
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
        return null;
    }

    public object GetWarShipBuildFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info recvInfo = error_info.UnPack(byteArray);
        var tip = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(recvInfo.code);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(tip.text, 1);
        // Besides showing the tip, this tells both ResearchBuild and DockBuildNumUI that the build
        // failed.
        Game.UI.UIBase<ResearchBuild>.Instance.OnBuildConsumeAckFailed();
        Game.UI.UIBase<DockBuildNumUI>.Instance.BuildFailed();
        return null;
    }

    public void SendBuyPitReq()
    {
        // Sent with the empty payload; the slot_item_info reply carries the new slot count, the
        // diamond balance and the ships now building.
        NetCore.Instance.Send(ENetMsgId.open_ship_by_diamon_req, nullStruct);
    }

    public object GetBuyPitSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        slot_item_info recvInfo = slot_item_info.UnPack(byteArray);
        UserManager.Instance.waitingQueue.Clear();
        for (int i = 0, max = recvInfo.waitingQueue.Length; i < max; i++)
        {
            UserManager.Instance.waitingQueue.Add(recvInfo.waitingQueue[i]);
        }
        UserManager.Instance.SlotInfo = recvInfo.num;
        UserManager.Instance.AddResDic(recvInfo.diamond.tid, recvInfo.diamond.quanity);
        for (int i = 0, max = recvInfo.warship.Length; i < max; i++)
        {
            UserManager.Instance.AddWarShip(recvInfo.warship[i]);
            WarShipProfile tempProfile = UserManager.Instance.GetShipData(recvInfo.warship[i].warshipId);
            StartBuild(tempProfile);
        }
        Game.UI.UIBase<DockBuildUI>.Instance.BuyPitSuccess();
        return null;
    }

    public object GetBuyPitFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info recvInfo = error_info.UnPack(byteArray);
        var tip = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(recvInfo.code);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(tip.text, 1);
        // Resets DockBuildUI.sendState to 0 after the failure; the accept failure handler does the
        // same.
        Game.UI.UIBase<DockBuildUI>.Instance.sendState = 0;
        return null;
    }
    /// <summary>
    /// 造船确认
    /// </summary>
    public void SendWarShipAcceptReq(ulong id)
    {
        entity_id.id = id;
        NetCore.Instance.Send(ENetMsgId.ship_accept_req, entity_id);
    }

    /// <summary>
    /// Accepting a confirmed ship stores the updated ship, passes its type id to the dock UI and
    /// refreshes DockUI's red flag.
    /// </summary>
    public object GetWarShipAcceptSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        warship_info recvInfo = warship_info.UnPack(byteArray);
        UserManager.Instance.AddWarShip(recvInfo);
        Game.UI.UIBase<DockBuildUI>.Instance.ShipAcceSuccess(recvInfo.warshipTid);
        Game.UI.UIBase<DockUI>.Instance.SetRedFlagState();
        return null;
    }

    public object GetWarShipAcceptFailed(byte[] data)
    {
        Game.UI.UIBase<DockBuildUI>.Instance.sendState = 0;
        ByteArray byteArray = new ByteArray(data);
        error_info recvInfo = error_info.UnPack(byteArray);
        var tip = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(recvInfo.code);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(tip.text, 1);
        return null;
    }

    /// <summary>
    /// 加载建造中的船资源
    /// </summary>
    public void LoadBuildingAsset()
    {
        List<WarShipProfile> ships = UserManager.Instance.GetAllWarShipList();
        for (int i = 0; i < ships.Count; i++)
        {
            // Only ships in the Building state with time left get a timer; a ship whose BuildTime
            // is 0 or below gets none here.
            if (ships[i].BuildTime > 0 && ships[i].CurrentState == EnumWarshipState.Building)
            {
                StartBuild(ships[i]);
            }
        }
    }

    /// <summary>
    /// Creates at most one timer per profile: a profile already in eventDic returns early, so the
    /// reply handlers can call this for ships that may already be counting down.
    /// </summary>
    private void StartBuild(WarShipProfile shipProfile)
    {
        if (eventDic.ContainsKey(shipProfile))
        {
            return;
        }
        Debug.Log("buildtime:::" + shipProfile.BuildTime);
        DockBuildEvent mEvent = new DockBuildEvent();
        mEvent.SetParam(shipProfile, this);
        // The delay and the repeat interval are both 1, and Do subtracts 1 per run, so BuildTime
        // counts down in the unit of the interval; for example, BuildTime 3 reaches 0 after three
        // runs.
        mEvent.DelayTime = 1;
        mEvent.RepeatInterval = 1;
        TimeManager.Instance.AddTimeEvent(mEvent);
        eventDic.Add(shipProfile, mEvent);
    }
    /// <summary>
    /// Called by DockBuildEvent.Complete; it removes only the eventDic entry and does not call
    /// TimeManager.RemoveTimeEvent.
    /// </summary>
    public void RemoveBuildingEvent(WarShipProfile building)
    {
        eventDic.Remove(building);
    }

    /// <summary>
    /// 断线重连后，需将旧的计时器清除
    /// </summary>
    private void StopAllBuildingEvent()
    {
        // The enumerator runs to the end before Clear is called, so the dictionary is not changed
        // while it is being iterated.
        if (eventDic.Count != 0)
        {
            var iter = eventDic.GetEnumerator();
            while (iter.MoveNext())
            {
                TimeManager.Instance.RemoveTimeEvent(iter.Current.Value);
            }
            eventDic.Clear();
            iter.Dispose();
        }
    }
    /// <summary>
    /// Static so that DockBuildEvent.Complete can reuse it; it returns true as soon as any ship is
    /// in the Confirm state, and false for an empty list.
    /// </summary>
    public static bool IsShipConfirm()
    {
        bool isconfirm = false;
        var ships = UserManager.Instance.GetAllWarShipList();
        for (int i = 0; i < ships.Count; i++)
        {
            if (ships[i].CurrentState == EnumWarshipState.Confirm)
            {
                isconfirm = true;
                break;
            }
        }
        return isconfirm;
    }
}
/// <summary>
/// One countdown for one ship, driven through ITimeEvent; SetParam must be called before use,
/// because Do, IsEnd and Complete all rely on the stored profile and controller.
/// </summary>
public class DockBuildEvent : ITimeEvent
{
    WarShipProfile shipProfile;
    public WarShipProfile ShipProfile
    {
        get { return shipProfile; }
    }
    DockBuildController controller;
    /// <summary>
    /// The countdown ends once BuildTime is 0 or below.
    /// </summary>
    public bool IsEnd()
    {
        return shipProfile.BuildTime <= 0;
    }
    public void SetParam(WarShipProfile mshipProfile, DockBuildController mController)
    {
        this.shipProfile = mshipProfile;
        this.controller = mController;
    }
    public void Do()
    {
        shipProfile.BuildTime -= 1;
    }
    /// <summary>
    /// Sets BuildTime to -1 so that IsEnd stays true, removes the eventDic entry, marks the ship
    /// Confirm and refreshes the dock flag, then asks the server to finish the build.
    /// </summary>
    public void Complete()
    {
        shipProfile.BuildTime = -1;
        controller.RemoveBuildingEvent(shipProfile);
        // Must come before the IsShipConfirm call below; otherwise that call would not see this
        // ship as awaiting confirmation.
        shipProfile.CurrentState = EnumWarshipState.Confirm;
        bool isshow = ResearchController.CheckCanHarvestAccesst() || 
            DockBuildController.IsShipConfirm();
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.DockFlag, isshow);
        // Reports only this one ship id; the server's reply is handled by GetTimeEndSucceed.
        entity_id_array finished = new entity_id_array();
        finished.ids = new ulong[1];
        finished.ids[0] = shipProfile.warshipInfo.warshipId;
        controller.TimeEndSendReq(finished);
    }

    public float DelayTime
    {
        get;
        set;
    }

    public float RepeatInterval
    {
        get;
        set;
    }

    public float RepeatTime
    {
        get;
        set;
    }

    public bool IsDoOnce
    {
        get;
        set;
    }
}
