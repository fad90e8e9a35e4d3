/*
 * Runs the repair dock: buying repair slots with diamonds, sending repair requests, and keeping a
 * countdown timer for each repairing ship. Enter registers the login listener once, binds the two
 * repair UIs, and starts a timer for each ship already in the Repairing state. The flags stored by
 * SendWarShipRepairReq are read by the next repair ack. That ack either starts timers or chains
 * quick-repair requests through DockUI's controller. Each DockRepairEvent decrements its ship's
 * RepairTime on every tick, and when it completes it resets the ship and removes itself from the
 * controller's map.
 */
using System.Collections.Generic;
using Game.Config; 
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using NetProto;

public class DockRepairController : Controller
{
	/// <summary>
	/// Set in Enter. GetWarShipCurStateList and the background sprite helper need it, so they must
	/// not run before Enter.
	/// </summary>
	private CampMediator iMediator;

	/// <summary>
	/// Request payloads reused for every send. entity_idArray.ids is overwritten on each repair
	/// request.
	/// </summary>
	private NetProto.Proto.null_struct nullStruct = new NetProto.Proto.null_struct();
	private NetProto.Proto.entity_id_array entity_idArray = new NetProto.Proto.entity_id_array();
	private List<WarShipProfile> typeList = new List<WarShipProfile>();
	private NetProto.Proto.res_change resItem;
	/// <summary>
	/// One timer per ship, keyed by profile reference. StartRepair checks this map so a ship is
	/// never counted down twice.
	/// </summary>
	private Dictionary<WarShipProfile, ITimeEvent> eventDic = new Dictionary<WarShipProfile, ITimeEvent>();
	/// <summary>
	/// Captured when the request is sent and read when the ack arrives. A second request sent
	/// before the first ack changes how that first ack is handled.
	/// </summary>
	private bool isQuickRepair = false;
    private bool isFromBattle = false;

    /// <summary>
    /// Keeps the PlayerLogin listener from being added again on every Enter.
    /// </summary>
    private bool isRegistered = false;
	public DockRepairController()
	{
		
	}
	public override void Enter(IMediator m)
	{
		base.Enter(m);
		if (!isRegistered)
		{
			Singleton<Game.Event.EventCenter>.Instance.RegisterListener(Game.Event.EnumEventType.PlayerLogin, OnPlayerLogin);
			isRegistered = true;
		}
		iMediator = m as CampMediator;
        Game.UI.UIBase<DockRepairUI>.Instance.SetController(this);
		Game.UI.UIBase<DockRepairPopupUI>.Instance.SetController(this);
		StartAllRepairEvent();
	}

	/// <summary>
	/// On login, all running repair timers are dropped. Enter then rebuilds them from the ships'
	/// current states.
	/// </summary>
	private void OnPlayerLogin(Game.Event.GameEvent mEvent)
    {
		StopAllBuildingEvent();
	}

	public override void Exit()
	{
		base.Exit();
	}
	 
	protected override void OnRegisterNetHandler()
	{
        base.OnRegisterNetHandler();
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.open_repair_success_ack, GetBuyPitSuccess);
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.open_repair_by_failed_ack, GetBuyPitFailed);
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warship_repair_succeed_ack, GetWarShipRepairSucceed);
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warship_repair_faild_ack, GetWarShipRepairFailed);

	}
	/// <summary>
	/// Reads the price from itemList[index] of MiscellaneousConfig 15 and checks it against the
	/// player's diamonds locally. The request itself carries an empty payload. If the diamonds fall
	/// short, tip 7062 is shown, and if the config is missing nothing happens.
	/// </summary>
	public void SendBuyPitReq(int index)
	{
		MiscellaneousConfig mis = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(15);
		if (mis != null)
		{
			int price = mis.itemList[index].itemcnt;
			int diamondCount = Singleton<UserManager>.Instance.GetAllDiamond();
			if (diamondCount >= price)
			{ 
				NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.open_repair_by_diamon_req, nullStruct);
			}
			else
			{
				TranslationConfig trans = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(7062);
				Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(trans.text);
			}
		}
	}

	/// <summary>
	/// The ack carries the new slot count and the diamond resource change, and both are written to
	/// UserManager before the UI refreshes.
	/// </summary>
	public object GetBuyPitSuccess(byte[] data)//获取购买船位成功
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.slot_item_info slotinfo = NetProto.Proto.slot_item_info.UnPack(byteArray);
		Singleton<UserManager>.Instance.SlotInfo = slotinfo.num;
		Singleton<UserManager>.Instance.AddResDic(slotinfo.diamond.tid, slotinfo.diamond.quanity);
		Game.UI.UIBase<DockRepairUI>.Instance.BuyPitSuccess();
		return null;
	}
	public object GetBuyPitFailed(byte[] data)//获取购买船位失败
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.error_info errorinfo = NetProto.Proto.error_info.UnPack(byteArray);
		Game.Config.TranslationConfig translation = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TranslationConfig>(errorinfo.code);
		Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(translation.text);
		return null;
	}
	public void GetShipBGSpriteNameByStarts(UnityEngine.UI.Image gradientScript, int starNum)
	{
		iMediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
	}
	
	/// <summary>
	/// Runs on every Enter. Ships that already have a timer are skipped inside StartRepair.
	/// </summary>
	private void StartAllRepairEvent()
	{
		List<WarShipProfile> despatchList = GetWarShipCurStateList(EnumOwnedShipState.Repairing);
		for (int i = 0; i < despatchList.Count; i++)
		{
			StartRepair(despatchList[i]);
		}
	}
	/// <summary>
	/// Each Do call subtracts one from RepairTime, so with RepeatInterval 1 the RepairTime value is
	/// used up one per interval.
	/// </summary>
	public void StartRepair(WarShipProfile shipProfile)
	{
		if (eventDic.ContainsKey(shipProfile))
		{
			return;
		}
		DockRepairEvent repairEvent = new DockRepairEvent();
		repairEvent.SetParam(shipProfile, this);
		repairEvent.DelayTime = 1.0f;
		repairEvent.RepeatInterval = 1.0f;
		TimeManager.Instance.AddTimeEvent(repairEvent);
		eventDic.Add(shipProfile, repairEvent);
	}
	/// <summary>
	/// Only forgets the map entry. Complete calls this, so a later StartRepair for the same ship
	/// can create a fresh timer.
	/// </summary>
	public void RemoveRepairEvent(WarShipProfile building)
	{
		if (eventDic.ContainsKey(building))
		{
			DockRepairEvent buildEvent = (DockRepairEvent)eventDic[building];
			eventDic.Remove(building);
		}
	}

	/// <summary>
	/// Removes each timer from TimeManager before clearing the map, so no orphaned event keeps
	/// ticking.
	/// </summary>
	private void StopAllBuildingEvent()
	{
		if (eventDic.Count == 0)
		{
			return;
		}
		var enumrator = eventDic.GetEnumerator();
		while (enumrator.MoveNext())
		{
			TimeManager.Instance.RemoveTimeEvent(enumrator.Current.Value);
		}
		enumrator.Dispose();
		eventDic.Clear();
	}
	public List<WarShipProfile> GetWarShipCurStateList(EnumOwnedShipState shipState)
	{
		return iMediator.GetWarShipCurStateList(shipState);
	}



	#region skip & maintain
	/// <summary>
	/// In quick mode, a repair started from battle sends one quick-repair request for the first
	/// ship only. Otherwise it sets QuickRepairNum to the ship count and sends one request per
	/// ship. In normal mode, each ship takes the server's RepairTime, is marked Repairing and gets
	/// a timer, and then the UI and the guide are updated.
	/// </summary>
	public object GetWarShipRepairSucceed(byte[] data)//舰船维修成功
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.warships_change_succeed message = NetProto.Proto.warships_change_succeed.UnPack(byteArray);
		Singleton<UserManager>.Instance.ChangeItemInfo(message.itemchange);
		if(isQuickRepair)
		{
            if (isFromBattle)
            {
                SendQuickRepairReq(message.warships[0].warshipId, false, true);
            }
            else
            {
				Game.UI.UIBase<DockRepairUI>.Instance.QuickRepairNum = message.warships.Length;
                for (int i = 0; i < message.warships.Length; i++)
                {
                    SendQuickRepairReq(message.warships[i].warshipId, true);
                }
            }
		}
		else
		{
			if (message.warships != null)
			{
				for (int i = 0; i < message.warships.Length; i++)
				{
					WarShipProfile shipProfile = Singleton<UserManager>.Instance.GetShipData(message.warships[i].warshipId);

					shipProfile.RepairTime = message.warships[i].warshipRepairTime;

					shipProfile.CurrentSelfState = EnumOwnedShipState.Repairing;
					StartRepair(shipProfile);
				}
			}

			Game.UI.UIBase<DockRepairUI>.Instance.GetRepairSuccess();
			Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
		}
		return null;
	}
	public object GetWarShipRepairFailed(byte[] data)//舰船维修失败
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.error_info errorinfo = NetProto.Proto.error_info.UnPack(byteArray);
		Game.Config.TranslationConfig translation = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TranslationConfig>(errorinfo.code);
		Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(translation.text);
		return null;
	}
	public void SendWarShipRepairReq(List<ulong> idList, bool mIsQuickRepair, bool fromBattle)//维修舰船请求
	{
		entity_idArray.ids = idList.ToArray();
		isQuickRepair = mIsQuickRepair;
        isFromBattle = fromBattle;
		NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.warship_repair_req, entity_idArray);
	}
	/// <summary>
	/// Delegates to DockUI's controller, which must already be set, passing type 3 along with the
	/// flags.
	/// </summary>
	public void SendQuickRepairReq(ulong id, bool isRepairMore, bool isFromBattle = false)//立即修理请求
	{
		Game.UI.UIBase<DockUI>.Instance.Controller.SendWarShipClearcdReq(id, 3, isRepairMore, isFromBattle);
	}
	#endregion
	/// <summary>
	/// Rounds up to a multiple of 10. For example, 23 becomes 30, 20 stays 20, and −5 becomes 0.
	/// </summary>
	public int CeilNum(float num)
	{
		int numInt = Mathf.CeilToInt(num / 10f);
		return numInt * 10;
	}
	/// <summary>
	/// Returns two colours per energy level, and both are white for any level not listed.
	/// </summary>
	public List<Color32> GetEnergyColor(Game.Config.EnergyPlanConfig.EnumEnergyColor colorful)
	{
		List<Color32> colorList = new List<Color32>();
		switch (colorful)
		{
			case Game.Config.EnergyPlanConfig.EnumEnergyColor.Green:
				colorList.Add(new Color32(90, 226, 68, 255));
				colorList.Add(new Color32(15, 91, 13, 255));
				break;
			case Game.Config.EnergyPlanConfig.EnumEnergyColor.Yellow:
				colorList.Add(new Color32(253, 209, 35, 255));
				colorList.Add(new Color32(119, 98, 16, 255));
				break;
			case Game.Config.EnergyPlanConfig.EnumEnergyColor.Red:
				colorList.Add(new Color32(240, 49, 49, 255));
				colorList.Add(new Color32(136, 60, 60, 255));
				break;
			default:
				colorList.Add(new Color32(255, 255, 255, 255));
				colorList.Add(new Color32(255, 255, 255, 255));
				break;
		}
		return colorList;
	}

	/// <summary>
	/// Sends one RemoveAutoRepair event per id, carrying the profile that UserManager returns for
	/// that id.
	/// </summary>
	internal void SendRemoveAutoEvent(List<ulong> selectShipIdList)
	{
		for (int i = 0; i < selectShipIdList.Count; i++)
		{
			Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.RemoveAutoRepair, Singleton<UserManager>.Instance.GetShipData(selectShipIdList[i]));
		}
	}
}

/// <summary>
/// IsEnd turns true once RepairTime reaches zero or below. Complete zeroes RepairTime, removes the
/// ship from the controller's map, clears its state and refills its energy to MaxEnergy.
/// </summary>
public class DockRepairEvent : ITimeEvent
{
	private WarShipProfile shipProfile;
	private DockRepairController controller;
	public DockRepairEvent()
	{

	}
	public WarShipProfile ShipProfile
	{
		get { return shipProfile; }
	}
	public bool IsEnd()
	{
		return shipProfile.RepairTime <= 0;
	}
	public void SetParam(WarShipProfile mshipProfile, DockRepairController mController)
	{
		shipProfile = mshipProfile;
		controller = mController;
	}
	public void Do()
	{ 
		shipProfile.RepairTime--;
	}
	/// <summary>
	/// Removal from the controller comes before the state reset, so a new StartRepair for this ship
	/// is no longer blocked by the old entry.
	/// </summary>
	public void Complete()
	{
		shipProfile.RepairTime = 0;
		controller.RemoveRepairEvent(shipProfile);
		shipProfile.CurrentSelfState = EnumOwnedShipState.None;
		shipProfile.CurrentEnergy = shipProfile.MaxEnergy;
	}
	public float DelayTime
	{ get; set; }

	public float RepeatInterval
	{ get; set; }

	public float RepeatTime
	{ get; set; }

	public bool IsDoOnce
	{ get; set; }
}
