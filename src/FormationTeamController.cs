/*
 * Drives the fleet-formation screen by sending team-setup, ship-lock and diamond slot-unlock
 * requests to the server, then routing each reply to the user data store, UI panels and event
 * center. Enter binds the camp mediator and caches energy-plan config rows into three parallel
 * lists. The handlers registered in OnRegisterNetHandler consume the replies. Card widgets built
 * by OnInitItemFormation are stored in formationItemDataDic and dropped on Exit. Helper methods
 * compute the ships not yet in a team, detect duplicate pits and map energy colors to tints and
 * icon names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.UI;
using Game.Event;
using Game.UI;
using Game.Config;
using DG.Tweening;
using NetProto;
using EnergyPlanConfig = Game.Config.EnergyPlanConfig;

public class FormationTeamController : Controller
{
    /// <summary>
    /// Set in Enter with an `as` cast, so it is null when the mediator passed in is not a
    /// CampMediator; every mediator-forwarding helper below then throws NullReferenceException.
    /// </summary>
    CampMediator mediator;
    /// <summary>
    /// Reused by every SendWarShipTeamReq call, which overwrites all three of its fields before
    /// sending.
    /// </summary>
    team_info teamInfo = new team_info();
    /// <summary>
    /// Scratch buffer cleared at the start of each send; ToArray copies it into the request, so a
    /// later Clear does not change an array already handed to Send.
    /// </summary>
    List<warship_config> shipList = new List<warship_config>();
    entity_id shipId = new entity_id();
    /// <summary>
    /// GetNoFormationList returns this same instance on every call, so a list held by a caller is
    /// rewritten by the next call.
    /// </summary>
    List<WarShipProfile> unSelectedFormationList = new List<WarShipProfile>();


    /// <summary>
    /// Extends ItemObjBase with formation-screen parts; OnInitItemFormation also fills fields
    /// inherited from the base, such as nameText and starsList.
    /// </summary>
    public class FormationItemData : ItemObjBase
    {
        public GameObject hlObj;
        public Animation anim;
        public CanvasGroup canvasGroup;
        public Text formationNumText;
        /// <summary>
        /// Holds the team-number text's local position as it was when the card was built.
        /// </summary>
        public Vector3 formationNumPos;
        public Image formationDui;
        public GameObject removeObj;
        public GameObject formationNumParent;
    }

    /// <summary>
    /// Keyed by the item's realIndex, as set in OnInitItemFormation.
    /// </summary>
    public Dictionary<int, FormationItemData> formationItemDataDic = new Dictionary<int, FormationItemData>();

   
    /// <summary>
    /// enStage, colour and rewardBuff are parallel lists: index i in each comes from the same
    /// EnergyPlanConfig row, in the order GetConfigList returns them.
    /// </summary>
    public List<Vector2> enStage = new List<Vector2>();
    public List<Game.Config.EnergyPlanConfig.EnumEnergyColor> colour = new List<Game.Config.EnergyPlanConfig.EnumEnergyColor>();
    public List<List<EnergyPlanConfig.RewardBuff>> rewardBuff = new List<List<EnergyPlanConfig.RewardBuff>>();
	
	public override void Enter(IMediator m)
	{
		base.Enter(m);
		mediator = m as CampMediator;
		UIBase<FormationTeamUI>.Instance.SetController(this);

        List<IConfig> ll = Singleton<DataCenter>.Instance.GetConfigList<EnergyPlanConfig>();
        for (int i = 0; i < ll.Count; i++)
        {
            // The cast assumes every entry in the list is an EnergyPlanConfig; any other type
            // throws InvalidCastException.
            Game.Config.EnergyPlanConfig temp = (EnergyPlanConfig)ll[i];
            this.enStage.Add(temp.EnStage);
            this.colour.Add(temp.Color);
            this.rewardBuff.Add(temp.RewardBuffd);
        }
	}
    
	public override void Exit()
	{
		base.Exit();
        // Releases references to card widgets built for this visit.
        formationItemDataDic.Clear();
	}

	protected override void OnRegisterNetHandler ()
	{
		base.OnRegisterNetHandler();
        // Maps each server acknowledgement id to its handler; each handler receives the raw
        // message bytes.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.team_set_succeed_ack, GetWarShipTeamSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.team_set_faild_ack, GetWarShipTeamFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.warchip_lock_success_ack, GetLockSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.warchip_lock_faild_ack, GetLockFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.open_team_success_ack, GetDiamondUnlockSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.open_team_by_failed_ack, GetDiamondUnlockFailed);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.PlayerLogin, OnPlayerLogin);
    }

    void OnPlayerLogin(GameEvent mEvent)
    {
        // Only sets a flag on the UI; the reaction to a new login is left to FormationTeamUI.
        UIBase<FormationTeamUI>.Instance.RestartLogin = true;
    }

    public GameObject CreatePrefab(Transform parent,string path)
	{
		return mediator.CreatPrefab(parent,path,EnumAssetType.Default);
	}

    public void ButtonClickAndLongPress(GameObject ga, CampMediator.OnButtonListener onLongPress)
    {
        mediator.ButtonClickAndLongPress(ga, onLongPress);
    }

    public void SendLockReq(WarShipProfile shipProfile)
    {
        // The shared shipId is overwritten on each call, so only the instance id of the latest
        // ship goes into the request.
        shipId.id = shipProfile.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.warchip_lock_req, shipId);
    }

    private object GetLockSuccess(byte[] data)
    {
        // Notifies four panels on every lock success, whichever panel made the request; the
        // payload is not read.
        UIBase<FormationTeamUI>.Instance.GetLockSuccess();
        UIBase<WarehouseUI>.Instance.GetLockSuccess();
        UIBase<ReformUI>.Instance.OnLockWarShipResult();
        UIBase<RecruitShipUI>.Instance.GetShipLockSuccess();
        return null;
    }

    private object GetLockFailed(byte[] data)
    {
        // The failure message is not read; a fixed configured text is shown instead.
        string str = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1848).text;
        UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
        return null;
    }

    public void SendDiamondUnlockReq()
    {
        // The request has no parameters, so an empty struct is sent as its body.
        null_struct req = new null_struct();
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.open_team_by_diamon_req, req);
    }

    private object GetDiamondUnlockSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        // The reply holds the newly opened team and the diamond resource after the purchase; both
        // are written to UserManager before the UI is told.
        Active_team_return res = Active_team_return.UnPack(ba);
        team_info teamInfo = res.teamINfo;

        Singleton<UserManager>.Instance.AddFormation(teamInfo);
        Singleton<UserManager>.Instance.AddResDic(res.Diamond.tid, res.Diamond.quanity);
        UIBase<FormationTeamUI>.Instance.GetBuyLevelUnLockSuccess();
        // The shop is refreshed only when it is visible; BuySuccess receives zeros rather than
        // purchase data.
        if (UIBase<ShopUI>.Instance.IsVisible)
        {
            UIBase<ShopUI>.Instance.BuySuccess(0,0,0);
        }

        return null;
    }

    private object GetDiamondUnlockFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_info errorInfo = error_info.UnPack(ba);
        // The server error code is used directly as the TranslationConfig id for the tip text.
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text,1);
        return null;
    }
    
    /// <summary>
    /// Builds one warship_config per ship from its InstanceId and PitNum, so the ship order in the
    /// request follows the list passed in.
    /// </summary>
    public void SendWarShipTeamReq(byte teamNo, byte formationNo, List<WarShipProfile> tempwarshipConfig)
    {
        shipList.Clear();
        for (int i = 0; i < tempwarshipConfig.Count; i++)
        {
            warship_config ss = new warship_config();
            ss.warshipId = tempwarshipConfig[i].InstanceId;
            ss.position = tempwarshipConfig[i].PitNum;
            shipList.Add(ss);
        }
        teamInfo.teamNo = teamNo;
        teamInfo.warshipConfig = shipList.ToArray();
        teamInfo.formationNo = formationNo;
        // The message type depends on the team number: if defenceFormationPortID is 5, teamNo 5
        // sends defend_team_set_req and teamNo 2 sends team_set_req.
        if (teamNo == Singleton<UserManager>.Instance.defenceFormationPortID)
        {
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.defend_team_set_req, teamInfo);
        }
        else
        {
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.team_set_req, teamInfo);
        }
    }

    public object GetWarShipTeamSucceed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        // This local shadows the teamInfo field, so the reply does not touch the cached request.
        team_info teamInfo = team_info.UnPack(ba);

        Singleton<UserManager>.Instance.AddFormation(teamInfo);
	    // Team numbers above 100 take the guide path: 101 notifies GuideTeamUI and also raises
	    // DefendShips, while 100 falls through to FormationTeamUI. Both paths raise GuideMoveNext
	    // and ChangeFormation.
	    if (teamInfo.teamNo > 100)
	    {
	        UIBase<GuideTeamUI>.Instance.FormationSuccess();
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
	        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeFormation);
	        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.DefendShips);
            return null;
	    }
		UIBase<FormationTeamUI>.Instance.FormationSuccess();
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeFormation);
        return null;
    }

    public object GetWarShipTeamFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);

        error_info errorInfo = error_info.UnPack(ba);

         TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text,1);

        // The error tip is shown first, then the formation UI is told the save failed.
        UIBase<FormationTeamUI>.Instance.FormationFailed();
        
        return null;
    }

    public int FormationItemNum
    {
        // Counts built card widgets, not ships.
        get { return formationItemDataDic.Count; }
    }

    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.FormationTeamUI, mText);
    }

    public TranslationConfig GetOrderTypeText(CardOrderType type)
    {
        return mediator.GetOrderTypeText(type);
    }

    public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
    }

    public int GetFightingCapacity(ulong id)
    {
        return Singleton<UserManager>.Instance.GetFightingCapacity(id);
    }
    
    /// <summary>
    /// Returns every owned ship whose InstanceId is not in the selected list, skipping ships with
    /// ConfigId 0. Example: owned A(id 1), B(id 2), C(id 3, ConfigId 0) with A selected gives [B].
    /// </summary>
    public List<WarShipProfile> GetNoFormationList(List<WarShipProfile> selectedFormationList)
    {
        List<WarShipProfile> allWarList = Singleton<UserManager>.Instance.GetAllWarShipList();
       
        unSelectedFormationList.Clear();
        bool same = false;
        for (int i = 0; i < allWarList.Count; i++)
        {
            same = false;
            // Linear scan of the selected list for each owned ship, so the cost grows with owned ×
            // selected.
            for (int j = 0; j < selectedFormationList.Count; j++)
            {
                if (allWarList[i].InstanceId == selectedFormationList[j].InstanceId)
                {
                    same = true;
                    break;
                }
            }
            if (!same && allWarList[i].ConfigId != 0)
            {
                unSelectedFormationList.Add(allWarList[i]);
            }
        }
        return unSelectedFormationList;
    }

    public FormationItemData GetFormationItemData(int key)
    {
        FormationItemData idata;
        // On a miss this logs a warning and returns null, so callers must handle a null result.
        if (!formationItemDataDic.TryGetValue(key, out idata))
        {
            UDebug.LogWarning("GetFormationItemData failed ,key: " + key);
        }
        return idata;
    }

    public void OnInitItemFormation(GameObject go, int dataIndex, int realIndex)
    {
        FormationItemData itemData = new FormationItemData();
        // Each path below is looked up with GetUIObject; a missing child gives null, and chaining
        // GetComponent onto that null throws.
        itemData.itemObj = GetUIObject(go, "kapai_button_item");

        GameObject starsGroup = GetUIObject(go, "kapai_button_item/StarGroup");
        itemData.shipIconImg = GetUIObject(go, "kapai_button_item/shipImg").GetComponent<Image>();
        itemData.iconTypeImg = GetUIObject(go, "kapai_button_item/TypeImg").GetComponent<Image>();
        itemData.nameText = GetUIObject(go, "kapai_button_item/Name_bg/NameText").GetComponent<Text>();
        itemData.levelText = GetUIObject(go, "kapai_button_item/LevelText/LevelText").GetComponent<Text>();
        itemData.lockObj = GetUIObject(go, "kapai_button_item/LockImg");
        itemData.maskObj = GetUIObject(go, "kapai_button_item/MaskImg");
        itemData.hlObj = GetUIObject(go, "kapai_button_item/HLImg");
        itemData.shadowImg = GetUIObject(go, "kapai_button_item/ShadowImg").GetComponent<Image>();
        itemData.shipBGImg = GetUIObject(go, "kapai_button_item/BG").GetComponent<Image>();
        itemData.laderObj = GetUIObject(go, "kapai_button_item/LeaderImg");
        itemData.graientScript = GetUIObject(go, "kapai_button_item/BG").GetComponent<Image>();
        itemData.anim = itemData.itemObj.GetComponent<Animation>();
        itemData.canvasGroup = itemData.itemObj.GetComponent<CanvasGroup>();
        itemData.formationNumParent = GetUIObject(go, "kapai_button_item/Team");
        itemData.formationNumText = GetUIObject(go, "kapai_button_item/Team/Num").GetComponent<Text>();
        itemData.formationNumPos = new Vector3(itemData.formationNumText.transform.localPosition.x, itemData.formationNumText.transform.localPosition.y, itemData.formationNumText.transform.localPosition.z);
		itemData.formationDui = GetUIObject(go, "kapai_button_item/Team/dui").GetComponent<Image>();
		itemData.removeObj = GetUIObject(go, "remove");
		itemData.Weituo = GetUIObject(go, "kapai_button_item/task");
		itemData.realIndex = realIndex;
        itemData.dataIndex = dataIndex;
        // Collects children named star1 through star6 in order, so starsList index 0 is star1.
        for (int i = 1; i <= 6; i++)
        {
            itemData.starsList.Add(GetUIObject(starsGroup, "star" + i));
        }

        // The indexer replaces any card already stored under this realIndex instead of throwing on
        // a duplicate key.
        formationItemDataDic[realIndex] = itemData;
		formationItemDataDic [realIndex].dataIndex = dataIndex;


    }

    public GameObject GetUIObject(GameObject parent, string path)
    {
        // Find treats the string as a slash-separated path below parent and returns null when any
        // segment is missing.
        Transform child = parent.transform.Find(path);
        GameObject found = child != null ? child.gameObject : null;
        if (found == null)
        {
            UDebug.LogWarning("find child obj is null ,path: " + path);
        }
        return found;
    }

    public Camera GetShipFormationCamer()
    {
        return mediator.GetShipFormationCamera();
    }

    public GameObject GetShipModelParent()
    {
        return mediator.GetShipModelParent();
    }

    /// <summary>
    /// Returns true at the first repeated PitNum. Example: pits [1, 3, 1] return true on the third
    /// ship; an empty list returns false.
    /// </summary>
    public bool CheckSamePit(List<WarShipProfile> selecedWarShipList)
    {
        List<byte> pitNumList = new List<byte>();

        for (int i = 0; i < selecedWarShipList.Count; i++)
        {
            var pitNum = selecedWarShipList[i].PitNum;
            if (!pitNumList.Contains(pitNum))
            {
                pitNumList.Add(pitNum);
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    internal List<Color32> GetEnergyColor(EnergyPlanConfig.EnumEnergyColor colorful)
    {
        List<Color32> color = new List<Color32>();
        switch (colorful)
        {
            case Game.Config.EnergyPlanConfig.EnumEnergyColor.Green:
                color.Add(new Color32(90,226,68,255));
                color.Add(new Color32(6,255,0,89));
                break;
            case Game.Config.EnergyPlanConfig.EnumEnergyColor.Yellow:
                color.Add(new Color32(253,209,35,255));
                color.Add(new Color32(255,198,0,89));
                break;
            case Game.Config.EnergyPlanConfig.EnumEnergyColor.Red:
                color.Add(new Color32(241,50,50,255));
                color.Add(new Color32(255,0,0,89));
                break;
            default:
                color.Add(new Color32(255,255,255,255));
                color.Add(new Color32(255,255,255,89));
                break;
        }
        return color;
    }

    internal string GetIconName(EnergyPlanConfig.EnumEnergyColor colorful)
    {
        string name = string.Empty;
        switch (colorful)
        {
            case EnergyPlanConfig.EnumEnergyColor.Green:
                name = "energy_up";
                break;
            case EnergyPlanConfig.EnumEnergyColor.Yellow:
                name = "";
                break;
            case EnergyPlanConfig.EnumEnergyColor.Red:
                name = "energy_down";
                break;
        }
        return name;
    }
}
