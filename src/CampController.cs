/*
 * Drives the camp screen. On Enter it binds itself to CampUI and subscribes UI refresh handlers to
 * game events, and Exit removes the same subscriptions, so each Enter needs a matching Exit. Event
 * handlers unpack the event Param and pass it to CampUI or ResourceItemUI, while several public
 * methods delegate to the CampMediator captured on Enter. Other methods build request messages and
 * send them through NetCore, and the avatar acknowledgement handler builds home doll profiles from
 * the reply and from dormitory favor config. The rest read player data from UserManager and
 * DataCenter to pick tip text or a random favor line.
 */
using NetProto;
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;
using ElreVik;
using Game.UI;
using Game.Event;
using Game.Config;
using UnityEngine;
using UnityEngine.UI;

public class CampController : Controller
{
	/// <summary>
	/// Set by Enter from the mediator passed in; it is null if that mediator is not a CampMediator,
	/// and every delegating method below dereferences it.
	/// </summary>
	public CampMediator iMediator;

	/// <summary>
	/// Holds the last resource-change array given to UpdateResourceAnim and is overwritten on each
	/// call.
	/// </summary>
	private res_change[] resItem;

	/// <summary>
	/// Request body with no data, created on first use and then shared by SendTaskInfoListReq and
	/// SwitchToHandBookUI.
	/// </summary>
	private null_struct ns;

	private bool isCompleteGuide;

	public override void Enter(IMediator m)
	{
		base.Enter(m);
		// Enter must run before any method that calls iMediator, since this is where it gets
		// assigned.
		this.iMediator = (m as CampMediator);
		UIBase<CampUI>.Instance.SetController(this);
		// ResourceChange and BuildingInited both route to UpdateResource, so either event
		// refreshes the resource bar and the diamond display.
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.ResourceChange, new System.Action<Game.Event.GameEvent>(this.UpdateResource));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.BuildingInited, new System.Action<Game.Event.GameEvent>(this.UpdateResource));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.NewMailUpdate, new System.Action<Game.Event.GameEvent>(this.SetMailRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.Task, new System.Action<Game.Event.GameEvent>(this.SetTaskRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.Friend, new System.Action<Game.Event.GameEvent>(this.SetFriendRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.BuildConstSuccess, new System.Action<Game.Event.GameEvent>(this.SetBuildRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.BookGiftUpdate, new System.Action<Game.Event.GameEvent>(this.SetBookRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.ActiveFlag, new System.Action<Game.Event.GameEvent>(this.SetActiveRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.DockFlag, new System.Action<Game.Event.GameEvent>(this.SetDockRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.RegisterListener(EnumEventType.DormitoryFlag, new System.Action<Game.Event.GameEvent>(this.SetDormitoryRedFlag));
	}

	public override void Exit()
	{
		base.Exit();
		// Removal builds new delegates, which still match the registered ones because delegates
		// compare equal by target and method.
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.ResourceChange, new System.Action<Game.Event.GameEvent>(this.UpdateResource));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.BuildingInited, new System.Action<Game.Event.GameEvent>(this.UpdateResource));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.NewMailUpdate, new System.Action<Game.Event.GameEvent>(this.SetMailRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.Task, new System.Action<Game.Event.GameEvent>(this.SetTaskRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.Friend, new System.Action<Game.Event.GameEvent>(this.SetFriendRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.BuildConstSuccess, new System.Action<Game.Event.GameEvent>(this.SetBuildRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.BookGiftUpdate, new System.Action<Game.Event.GameEvent>(this.SetBookRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.ActiveFlag, new System.Action<Game.Event.GameEvent>(this.SetActiveRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.DockFlag, new System.Action<Game.Event.GameEvent>(this.SetDockRedFlag));
		Singleton<Game.Event.EventCenter>.Instance.UnRegisterListener(EnumEventType.DormitoryFlag, new System.Action<Game.Event.GameEvent>(this.SetDormitoryRedFlag));
	}

	protected override void OnRegisterNetHandler()
	{
		// Replies with this message id are decoded by GetAvatorData.
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.homeworld_avatar_ack, new NetProto.Dispatcher.MsgHandler(this.GetAvatorData));
	}

	public void UpdateResourceAnim(Game.Event.GameEvent mEvent)
	{
		// Param must be a res_change[]; anything else makes the as-cast yield null, and Length
		// then throws.
		this.resItem = (mEvent.Param as res_change[]);
		for (int i = 0; i < this.resItem.Length; i++)
		{
			// Only ids up to 3 with a non-zero change are kept. Deltas for the same id accumulate:
			// +5 then -3 for id 2 leaves 2 in ResChangeDic.
			if (this.resItem[i].tid <= 3u && this.resItem[i].quanity != 0)
			{
				if (!UIBase<ResourceItemUI>.Instance.ResChangeDic.ContainsKey(this.resItem[i].tid))
				{
					UIBase<ResourceItemUI>.Instance.ResChangeDic.Add(this.resItem[i].tid, this.resItem[i].quanity);
				}
				else
				{
					Dictionary<uint, int> resChangeDic;
					uint tid;
					(resChangeDic = UIBase<ResourceItemUI>.Instance.ResChangeDic)[tid = this.resItem[i].tid] = resChangeDic[tid] + this.resItem[i].quanity;
				}
			}
		}
	}

	public void UpdateResource(Game.Event.GameEvent mEvent)
	{
		UIBase<ResourceItemUI>.Instance.UpdateResource();
		UIBase<CampUI>.Instance.InitDiamondData();
	}

	private void SetMailRedFlag(Game.Event.GameEvent mEvent)
	{
		// Param must box an int here, or the unboxing cast throws. The mail, task and friend
		// handlers take an int, the others take a bool.
		UIBase<CampUI>.Instance.SetMailRedFlag((int)mEvent.Param);
	}

	private void SetTaskRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetTaskRedFlag((int)mEvent.Param);
	}

	private void SetFriendRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetFriendRedFlag((int)mEvent.Param);
	}

	private void SetBuildRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetBuildRedFlag((bool)mEvent.Param);
	}

	private void SetBookRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetBookRedFlag((bool)mEvent.Param);
	}

	private void SetActiveRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetActiveRedFlag((bool)mEvent.Param);
	}

	public void LevelProgressUpdate(Game.Event.GameEvent mEvent)
	{
	}

	private void SetDockRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetDockRedFlag((bool)mEvent.Param);
	}

	private void SetResearchRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetResearchRedFlag((bool)mEvent.Param);
	}

	private void SetDormitoryRedFlag(Game.Event.GameEvent mEvent)
	{
		UIBase<CampUI>.Instance.SetDormitoryRedFlag((bool)mEvent.Param);
	}

	public void SendTaskInfoListReq()
	{
		if (this.ns == null)
		{
			this.ns = new null_struct();
		}
		NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.task_info_list_req, this.ns);
	}

	public float GetPlayerExpRate(uint level, ulong exp)
	{
		return this.iMediator.GetPlayerExpRate(level, exp);
	}

	public void EnterDormitoryScene()
	{
		// The event is sent with a default GameEvent, so it carries no Param.
		Singleton<Game.Event.EventCenter>.Instance.SendEvent(EnumEventType.ShowCampScene, default(Game.Event.GameEvent));
	}

	public void SendGetLeaveMessage(ulong userId)
	{
		entity_id entity_id = new entity_id();
		entity_id.id = userId;
		// The user id travels as the id field of an entity_id message.
		NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_friend_leaveMessage_req, entity_id);
	}

	public void SwitchToHandBookUI()
	{
		if (this.ns == null)
		{
			this.ns = new null_struct();
		}
		NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_handbook_req, this.ns);
	}

	private object GetAvatorData(byte[] data)
	{
		// Unpacks the acknowledgement and creates a HomeDollProfile marked as owned for each
		// avatar in the reply.
		homeworld_avatar_list homeworld_avatar_list = homeworld_avatar_list.UnPack(new ByteArray(data));
		for (int i = 0; i < homeworld_avatar_list.avatar_list.Length; i++)
		{
			UDebug.Log("avator warship_id:::" + homeworld_avatar_list.avatar_list[i].warship_id + " sceneId::" + homeworld_avatar_list.avatar_list[i].id + " status::" + homeworld_avatar_list.avatar_list[i].status);
			HomeDollProfile homeDollProfile = new HomeDollProfile(homeworld_avatar_list.avatar_list[i]);
			homeDollProfile.Own = true;
		}
		// Every DormFavorConfig entry then yields a profile with Own false, built from an avatar
		// whose warship_id is the config key, with id 0 and status true.
		List<IConfig> configList = Singleton<DataCenter>.Instance.GetConfigList<DormFavorConfig>();
		for (int j = 0; j < configList.Count; j++)
		{
			int key = configList[j].Key;
			HomeDollProfile homeDollProfile2 = null;
			if (homeDollProfile2 == null)
			{
				homeworld_avatar homeworld_avatar = new homeworld_avatar();
				homeworld_avatar.warship_id = (uint)key;
				homeworld_avatar.id = 0;
				homeworld_avatar.status = true;
				homeDollProfile2 = new HomeDollProfile(homeworld_avatar);
				homeDollProfile2.Own = false;
			}
		}
		// Finishes by requesting furniture for the current home, which CurHomeId defaults to 1.
		// The handler itself returns null.
		this.SendHomeFurniture(this.CurHomeId());
		return null;
	}

	public void SendHomeFurniture(byte homeId)
	{
	}

	public byte CurHomeId()
	{
		// A home id of 0 is replaced by 1 and written back, so later reads from UserManager also
		// see 1.
		if (Singleton<UserManager>.Instance.CurrentHomeId == 0)
		{
			Singleton<UserManager>.Instance.CurrentHomeId = 1;
		}
		return Singleton<UserManager>.Instance.CurrentHomeId;
	}

	public void GetFunctionOpenBtnState(Transform btnParent, FunctionOpenConfig openConfig)
	{
		// Forwards to the mediator with a fixed true as the third argument.
		this.iMediator.GetFunctionOpenBtnState(btnParent, openConfig, true);
	}

	public bool ShowLockTipInfo(List<FunctionOpenConfig> openConfigList, int id, bool isShowTip = true)
	{
		// Passes false as the last argument. OpenEuqickTips does the same call but requires the
		// showTip value.
		return this.iMediator.ShowLockTipInfo(openConfigList, id, isShowTip, false);
	}

	public void CheckFormationLader()
	{
		// Prompts the player when the current formation has no captain, or when shipTotal comes back 0.
		int formationNum = Singleton<UserManager>.Instance.GetFormationNum();
		Dictionary<int, FormationTeamData> formationData = UIBase<FormationTeamUI>.Instance.GetFormationData(formationNum);
		// badFormation starts at 1 and shipTotal at 0. IsHaveCaptain may overwrite both through
		// ref before they choose the tip text.
		int badFormation = 1;
		int shipTotal = 0;
		bool hasCaptain = UIBase<FormationTeamUI>.Instance.IsHaveCaptain(ref badFormation, ref shipTotal, formationData);
		// The box shows text 1803 formatted with badFormation when shipTotal is non-zero, and translation
		// 13040101 otherwise.
		if (!hasCaptain || shipTotal == 0)
		{
			string expression = string.Empty;
			string text = string.Empty;
			string desc = string.Empty;
			if (shipTotal != 0)
			{
				expression = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1803).text;
				text = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1177).text;
				desc = string.Format(expression, badFormation);
			}
			else
			{
				text = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1177).text;
				desc = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13040101).text;
			}
			// The box's single button calls CampUI's SureClick.
			UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.OneBtn, desc, string.Empty, text, string.Empty, null, new System.Action(UIBase<CampUI>.Instance.SureClick), false, false, string.Empty, 1);
		}
	}

	public void ChangeBtnLockState(Image img)
	{
		this.iMediator.SwitchNormalSprite(img);
	}

	public void SetFunctionClipPlay(int configId)
	{
		// The flag is recorded locally before the server is told. The cast goes through long, so a
		// negative id becomes a large ulong, for example -1 becomes 18446744073709551615.
		Singleton<UserManager>.Instance.SetFunctionClipPlay(configId);
		entity_id entity_id = new entity_id();
		entity_id.id = (ulong)((long)configId);
		NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.record_functionopen_req, entity_id);
	}

	public WarShipProfile GetMaxFravorableWarShipByConfigId(int configId)
	{
		List<WarShipProfile> warShipListByConfigId = Singleton<UserManager>.Instance.GetWarShipListByConfigId(configId);
		// An empty list leaves the result null and the loop does not run. Ties keep the earliest
		// ship, because only a strictly greater Favorable replaces it.
		WarShipProfile warShipProfile = (warShipListByConfigId.Count <= 0) ? null : warShipListByConfigId[0];
		for (int i = 0; i < warShipListByConfigId.Count; i++)
		{
			if (warShipListByConfigId[i].Favorable > warShipProfile.Favorable)
			{
				warShipProfile = warShipListByConfigId[i];
			}
		}
		return warShipProfile;
	}

	public string GetRandomFavorableAction(WarShipProfile ship)
	{
		if (ship == null)
		{
			return string.Empty;
		}
		int tier = 0;
		List<int> list = new List<int>();
		DormFavorConfig configData = Singleton<DataCenter>.Instance.GetConfigData<DormFavorConfig>(ship.ConfigId);
		if (configData == null)
		{
			return string.Empty;
		}
		// Zero favor gives tier 0, which shares LineList1 with tier 1.
		if (ship.Favorable == 0f)
		{
			tier = 0;
		}
		else
		{
			bool found = false;
			// Otherwise the tier is one more than the index of the first limit that is not below
			// Favorable. With limits 100 and 200, a Favorable of 150 gives tier 2.
			for (int i = 0; i < configData.HappinessLimitList.Count; i++)
			{
				if (ship.Favorable <= configData.HappinessLimitList[i])
				{
					tier = i + 1;
					found = true;
					break;
				}
			}
			if (!found)
			{
				int metCount = 0;
				// When favor is above every limit, extraTier counts the first break limit plus
				// each met condition whose break limit exceeds the last happiness limit.
				int extraTier = (configData.BreakLimitList[0] <= configData.HappinessLimitList[configData.HappinessLimitList.Count - 1]) ? 0 : 1;
				for (int j = 0; j < ship.ConditionStatus.Length; j++)
				{
					if (ship.ConditionStatus[j])
					{
						metCount++;
						// metCount is raised before it is used, so BreakLimitList must hold at least
						// one more entry than the number of true ConditionStatus flags.
						if (configData.BreakLimitList[metCount] > configData.HappinessLimitList[configData.HappinessLimitList.Count - 1])
						{
							extraTier++;
						}
					}
				}
				// Count - 1 + extraTier + 1 equals Count + extraTier. For example, 2 limits and extraTier of 1
				// give tier 3.
				tier = configData.HappinessLimitList.Count - 1 + extraTier + 1;
			}
		}
		switch (tier)
		{
		case 0:
			list = configData.LineList1;
			break;
		case 1:
			list = configData.LineList1;
			break;
		case 2:
			list = configData.LineList2;
			break;
		case 3:
			list = configData.LineList3;
			break;
		case 4:
			list = configData.LineList4;
			break;
		case 5:
			list = configData.LineList5;
			break;
		// Tiers above 5 get an empty list, which returns an empty string below.
		default:
			list = new List<int>();
			break;
		}
		if (list.Count == 0)
		{
			return string.Empty;
		}
		// Unity's integer Random.Range excludes the upper bound, so any index from 0 to Count - 1
		// can be picked.
		int key = list[Random.Range(0, list.Count)];
		BattleLinesConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<BattleLinesConfig>(key);
		// Returns the mood text of the chosen BattleLinesConfig line.
		return configData2.mood;
	}

	public bool OpenEuqickTips(List<FunctionOpenConfig> openConfigList, int id, bool showTip)
	{
		return this.iMediator.ShowLockTipInfo(openConfigList, id, showTip, false);
	}
}
