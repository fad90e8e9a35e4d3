/*
 * Fetches the player's PvP attack and defense records and, on request, one battle's playback, then
 * opens the replay scene with it. Enter sends both record requests, and each ack refills its list
 * and bumps ReceiveCount. The counter's setter raises BattleLogReceived once both lists have
 * arrived. A playback ack rebuilds the shared ReplayInfo, marks it ready with isSend and loads the
 * replay scene, after which GetReplayData answers ReplayRequest events with that ReplayInfo. Exit
 * resets the counter so the next visit can signal again.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.UI;
using Game.Event;
using Game.Config;

public class BattleLogController : Controller
{
    CampMediator iMediator;
    ReplayInfo replayInfo;
    /// <summary>
    /// True once a playback has been unpacked during the current visit; GetReplayData answers
    /// nothing while it is false.
    /// </summary>
    bool isSend=false;
    /// <summary>
    /// Counts record-list acks since the last Exit; the setter acts on each change, so write
    /// through ReceiveCount rather than this field.
    /// </summary>
    byte receiveCount=0;

    null_struct nullStruct = new null_struct();
    /// <summary>
    /// One instance is reused for every playback request; only its time field is set.
    /// </summary>
    npvp_playback_id playBackId = new npvp_playback_id();
    List<npvp_record> attackLogInfoList = new List<npvp_record>();
    List<npvp_record> defenceLogInfoList = new List<npvp_record>();
    public List<npvp_record> AttackLogInfoList
    {
        get
        {
            return attackLogInfoList;
        }
    }
    public List<npvp_record> DefenceLogInfoList
    {
        get
        {
            return defenceLogInfoList;
        }
    }

    GameEvent mEvent = new GameEvent();
    byte ReceiveCount
    {
        get
        {
            return receiveCount;
        }
        set
        {
            receiveCount = value;
            // Only the step to exactly 2 raises the event: attack and defense acks in either order
            // give 1 then 2. A third ack before Exit gives 3 and raises nothing.
            if (receiveCount == 2)
            {
                EventCenter.Instance.SendEvent(EnumEventType.BattleLogReceived, mEvent);
            }
        }
    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        iMediator = m as CampMediator;
        UIBase<BattleLogUI>.Instance.SetController(this);
        UIBase<PortUI>.Instance.SetController(this);
        SendAttackRecordReq();
        SendDefenseRecordReq();
        // Cleared on every Enter so a ReplayRequest is not answered with a replay unpacked on an
        // earlier visit.
        isSend = false;
        // ReplayInfo and its lists are built once and reused; GetPlayBackSuccess clears and
        // refills them and needs them to exist, so Enter must run before a playback ack.
        if (replayInfo == null)
        {
            replayInfo = new ReplayInfo();
            replayInfo.shipList = new List<WarShipProfile>();
            replayInfo.shipEnemyList = new List<WarShipProfile>();
            replayInfo.buildingList = new List<BuildingProfile>();
        }
    }
    public override void Exit()
    {
        base.Exit();
        // Goes through the setter; 0 raises nothing and lets the next pair of acks reach 2 again.
        ReceiveCount = 0;
    }
    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.npvp_attck_record_success_ack, GetAttackRecordSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.npvp_defense_record_success_ack, GetDefenseRecordSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.npvp_playback_success_ack, GetPlayBackSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.npvp_playback_failed_ack, GetPlayBackFailed);
        EventCenter.Instance.RegisterListener(EnumEventType.ReplayRequest, GetReplayData);
    }
    private void SendAttackRecordReq()
    {
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.npvp_attck_record_req, nullStruct);
    }
    private void SendDefenseRecordReq()
    {
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.npvp_defense_record_req, nullStruct);
    }
    public void SendPlayBackRecordReq(long id)
    {
        // The record's id is sent as the playback's time field.
        playBackId.time = id;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.npvp_playback_req, playBackId);
    }
    object GetAttackRecordSuccess(byte[] data)
    {
        Proto.ByteArray array = new Proto.ByteArray(data);
        Proto.npvp_record_list info = Proto.npvp_record_list.UnPack(array);
        // Cleared first so the list holds only the latest ack; an empty item array leaves it empty
        // but still counts toward ReceiveCount.
        attackLogInfoList.Clear();
        for (int i = 0; i < info.item.Length; i++)
        {
            attackLogInfoList.Add(info.item[i]);
        }
        ReceiveCount++;
        return null;
    }
    object GetDefenseRecordSuccess(byte[] data)
    {
        Proto.ByteArray array = new Proto.ByteArray(data);
        Proto.npvp_record_list info = Proto.npvp_record_list.UnPack(array);
        defenceLogInfoList.Clear();
        for (int i = 0; i < info.item.Length; i++)
        {
            defenceLogInfoList.Add(info.item[i]);
        }
        ReceiveCount++;
        return null;
    }
    object GetPlayBackSuccess(byte[] data)
    {
        Proto.ByteArray array = new Proto.ByteArray(data);
        Proto.npvp_playback info = Proto.npvp_playback.UnPack(array);
        // The lists are cleared before the refill so a second replay does not carry ships or
        // buildings from the first; the first's ships take their weapons (the record's) off first.
        replayInfo.shipList.ForEach(ship => ship.RemoveAllWeapon());
        replayInfo.shipEnemyList.ForEach(ship => ship.RemoveAllWeapon());
        replayInfo.shipList.Clear();
        replayInfo.shipEnemyList.Clear();
        replayInfo.buildingList.Clear();
        replayInfo.recordStr = info.record;
        replayInfo.formType = info.formation;
        // Each ack entry becomes a ReplayShipProfile or TempBuildingProfile, added in the ack's
        // order.
        for (int i = 0; i < info.ships.Length; i++)
        {
            ReplayShipProfile wsInfo = new ReplayShipProfile(info.ships[i]);
            replayInfo.shipList.Add(wsInfo);
        }
        for (int i = 0; i < info.shipsEnemy.Length; i++)
        {
            ReplayShipProfile wsInfo = new ReplayShipProfile(info.shipsEnemy[i]);
            replayInfo.shipEnemyList.Add(wsInfo);
        }
        for (int i = 0; i < info.constructions.Length; i++)
        {
            TempBuildingProfile buildingInfo = new TempBuildingProfile(info.constructions[i]);
            replayInfo.buildingList.Add(buildingInfo);
           
        }
        // Set before the scene load starts, so any ReplayRequest from then on is answered with
        // this data.
        isSend = true;
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.ReplayScene, false, null, "LoadingScene");
        UIBase<BattleLogUI>.Instance.SetVisible(false);
        return null;
    }
    object GetPlayBackFailed(byte[] data)
    {
        Proto.ByteArray array = new Proto.ByteArray(data);
        Proto.error_index info = Proto.error_index.UnPack(array);
        return null;
    }
    public void GetShipBGSpriteNameByStarts(UnityEngine.UI.Image image, int starNum)
    {
        iMediator.GetShipBGSpriteNameByStarts(image, starNum);
    }
    private void GetReplayData(GameEvent mEvent)
    {
        if (!isSend)
            return;
        // The incoming event is reused: its Param is overwritten with the shared ReplayInfo and
        // the same object is re-sent as ReplayStart.
        mEvent.Param = replayInfo;
        EventCenter.Instance.SendEvent(EnumEventType.ReplayStart, mEvent);
    }
}
