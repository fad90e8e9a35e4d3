/*
 * Drives the guided fleet-formation screen: it sends ship-lock, diamond team-unlock and team-setup
 * requests, and decodes their byte replies into UserManager updates, UI refreshes and error tips.
 * Enter loads every EnergyPlanConfig row into three parallel public lists. A slot's UI references
 * are cached in formationItemDataDic keyed by visible index, and Exit clears that cache. The
 * remaining helpers pass through to the mediator or UserManager, filter the ship roster, or check
 * a selection for duplicate positions.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 指引舰队Controller
/// </summary>
public class GuideTeamController : Controller
{
    #region 服务器协议数据
    CampMediator mediator;
    /// <summary>
    /// These request objects are reused: each send overwrites their fields, and shipList is cleared
    /// and rebuilt for each team request.
    /// </summary>
    NetProto.Proto.team_info teamInfo = new NetProto.Proto.team_info();
    List<NetProto.Proto.warship_config> shipList = new List<NetProto.Proto.warship_config>();
    entity_id shipId = new entity_id();
    /// <summary>
    /// GetNoFormationList clears and returns this same list instance, so a caller holding an
    /// earlier result sees it change on the next call.
    /// </summary>
    List<WarShipProfile> unSelectedFormationList = new List<WarShipProfile>();


    /// <summary>
    /// enStage, colour and rewardBuff are parallel lists: index i in each comes from the same
    /// EnergyPlanConfig row, in the order GetConfigList returns the rows.
    /// </summary>
    public List<Vector2> enStage = new List<Vector2>();
    public List<EnergyPlanConfig.EnumEnergyColor> colour = new List<EnergyPlanConfig.EnumEnergyColor>();
    public List<List<EnergyPlanConfig.RewardBuff>> rewardBuff = new List<List<EnergyPlanConfig.RewardBuff>>();

    /// <summary>
    /// Keyed by the visible slot index (realIndex) and holds the cached child components for that
    /// slot; FormationItemNum reports its count.
    /// </summary>
    public Dictionary<int, FormationTeamController.FormationItemData> formationItemDataDic =
        new Dictionary<int, FormationTeamController.FormationItemData>();
    public readonly byte GuideTeamIndex = 101;
    public readonly int GarrTid = 14000;
    #endregion

    public GuideTeamController()
    {
    }

    #region 界面逻辑
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        this.mediator = m as CampMediator;
        GuideTeamUI.Instance.SetController(this);

        // Each row is appended to the three lists without clearing them first.
        List<IConfig> configList = DataCenter.Instance.GetConfigList<EnergyPlanConfig>();
        for (int i = 0; i < configList.Count; i++)
        {
            EnergyPlanConfig tempConfig = (EnergyPlanConfig)configList[i];
            enStage.Add(tempConfig.EnStage);
            colour.Add(tempConfig.Color);
            rewardBuff.Add(tempConfig.RewardBuffd);
        }
    }

    public override void Exit()
    {
        base.Exit();
        // Dropping the cache makes OnInitItemFormation rebuild each slot's references on the next
        // use, because realIndex will again exceed the count.
        formationItemDataDic.Clear();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        EventCenter.Instance.RegisterListener(EnumEventType.PlayerLogin, OnPlayerLogin);
    }

    private void OnPlayerLogin(GameEvent mEvent)
    {
        // The only reaction to the PlayerLogin event is to set RestartLogin on the formation UI.
        FormationTeamUI.Instance.RestartLogin = true;
    }

    public void ButtonClickAndLongPress(GameObject ga, CampMediator.OnButtonListener onLongPress)
    {
        mediator.ButtonClickAndLongPress(ga, onLongPress);
    }

    #region 请求船只锁定 + 获得锁定成功

    public void SendLockReq(WarShipProfile shipProfile)
    {
        // Only the ship's InstanceId is sent, inside the shared entity_id object.
        shipId.id = shipProfile.InstanceId;
        NetCore.Instance.Send(ENetMsgId.warchip_lock_req, shipId);
    }

    object GetLockSuccess(byte[] data)
    {
        // A lock result notifies the formation, warehouse and reform UIs in that order; the reply
        // payload is not read.
        FormationTeamUI.Instance.GetLockSuccess();
        WarehouseUI.Instance.GetLockSuccess();
        ReformUI.Instance.OnLockWarShipResult();
        return null;
    }

    object GetLockFailed(byte[] data)
    {
        // The reply bytes are ignored; the tip text always comes from TextConfig entry 1848.
        string text = DataCenter.Instance.GetConfigData<TextConfig>(1848).text;
        ShowTipsUI.Instance.ShowTips(text, 1);
        return null;
    }
    #endregion

    #region 请求解锁增加战术板数量 + 获得解锁成功
    public void SendDiamondUnlockReq()
    {
        // The unlock request carries no data and is sent as an empty null_struct.
        null_struct respond = new null_struct();
        NetCore.Instance.Send(ENetMsgId.open_team_by_diamon_req, respond);
    }

    object GetDiamondUnlockSuccess(byte[] data)
    {
        //扣钻石，加队伍
        ByteArray ba = new ByteArray(data);
        // The reply carries both the newly opened team and the updated diamond resource,
        // identified by its tid and quanity.
        Active_team_return t = Active_team_return.UnPack(ba);
        team_info team = t.teamINfo;
        Singleton<UserManager>.Instance.AddFormation(team);
        Singleton<UserManager>.Instance.AddResDic(t.Diamond.tid, t.Diamond.quanity);
        FormationTeamUI.Instance.GetBuyLevelUnLockSuccess();

        ////若购买战术界面打开时，刷新界面
        if (ShopUI.Instance.IsVisible)
        {
            // The shop is refreshed only while it is visible.
            ShopUI.Instance.BuySuccess(0, 0, 0);
        }
        return null;
    }

    object GetDiamondUnlockFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_info t = error_info.UnPack(ba);

        // The server's error code is used directly as the TranslationConfig id for the tip text.
        TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(t.code);
        ShowTipsUI.Instance.ShowTips(translation.text, 1);
        return null;
    }

    #endregion
    #region 请求修改战术板 + 获得修改成功

    public void SendWarShipTeamReq(byte teamNo, byte formationNo, List<WarShipProfile> tempwarshipConfig)
    {
        // Each selected ship is sent as its InstanceId plus its PitNum position, in the order of
        // the given list.
        shipList.Clear();
        for (int i = 0; i < tempwarshipConfig.Count; i++)
        {
            warship_config oneShip = new warship_config();
            oneShip.warshipId = tempwarshipConfig[i].InstanceId;
            oneShip.position = tempwarshipConfig[i].PitNum;
            shipList.Add(oneShip);
        }

        teamInfo.teamNo = teamNo;
        teamInfo.warshipConfig = shipList.ToArray();
        teamInfo.formationNo = formationNo;
        // A team number equal to UserManager's defenceFormationPortID is sent as a defence-team
        // request; any other number uses the regular team request.
        if (teamNo == Singleton<UserManager>.Instance.defenceFormationPortID)
        {
            NetCore.Instance.Send(ENetMsgId.defend_team_set_req, teamInfo);
        }
        else
        {
            NetCore.Instance.Send(ENetMsgId.team_set_req, teamInfo);
        }

    }

    public object GetWarShipTeamSucceed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        team_info team = team_info.UnPack(ba);
        Singleton<UserManager>.Instance.AddFormation(team);
        FormationTeamUI.Instance.FormationSuccess();
        // GuideMoveNext is raised before ChangeFormation, and both are raised only after the team
        // is stored and the UI is told of the success.
        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext, default(GameEvent));
        EventCenter.Instance.SendEvent(EnumEventType.ChangeFormation, default(GameEvent));
        return null;
    }

    public object GetWarShipTeamFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_info t = error_info.UnPack(ba);
        TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(t.code);
        ShowTipsUI.Instance.ShowTips(translation.text, 1);
        // Besides the tip, the formation UI is told that the save failed.
        FormationTeamUI.Instance.FormationFailed();
        return null;
    }

    #endregion

    public int FormationItemNum { get { return formationItemDataDic.Count; } }
    #region 公共方法

    /// <summary>
    /// 获得船只类型字符
    /// </summary>
    /// <param name="type"></param>
    /// <param name="mText"></param>
    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.GuideTeamUI, mText);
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
    /// The result is built by comparing each owned ship's InstanceId against every selected ship.
    /// For example, with owned ships A, B and C, where A is selected and C has ConfigId 0, only B
    /// is returned.
    /// </summary>
    public List<WarShipProfile> GetNoFormationList(List<WarShipProfile> selectedFormationList)
    {
        List<WarShipProfile> allWarShipList = Singleton<UserManager>.Instance.GetAllWarShipList();
        unSelectedFormationList.Clear();

        bool isContain = false;
        for (int i = 0; i < allWarShipList.Count; i++)
        {
            isContain = false;
            for (int j = 0; j < selectedFormationList.Count; j++)
            {
                if (allWarShipList[i].InstanceId == selectedFormationList[j].InstanceId)
                {
                    isContain = true;
                    break;
                }
            }
            if (!isContain && allWarShipList[i].ConfigId != 0)
            {
                unSelectedFormationList.Add(allWarShipList[i]);
            }
        }
        return unSelectedFormationList;
    }

    public FormationTeamController.FormationItemData GetFormationItemData(int key)
    {
        FormationTeamController.FormationItemData shipData;
        // On a missing key a warning is logged and the type's default value is returned, which
        // TryGetValue leaves in shipData.
        if (!formationItemDataDic.TryGetValue(key, out shipData))
        {
            UDebug.LogWarning("GetFormationItemData failed ,key: " + key);
        }
        return shipData;
    }

    /// <summary>
    /// 初始化战术编队船只数据
    /// </summary>
    /// <param name="go">当前的ItemObj</param>
    /// <param name="dataIndex">DataList中的序号</param>
    /// <param name="realIndex">当前可见的神灵序号</param>
    public void OnInitItemFormation(GameObject go, int dataIndex, int realIndex)
    {
        //仅在首次添加时调用此方法，用于保存实例化物体对应的Script
        if (realIndex > formationItemDataDic.Count)
        {
            FormationTeamController.FormationItemData itemData = new FormationTeamController.FormationItemData();
            itemData.itemObj = GetUIObject(go, "kapai_button_item");
            GameObject starGroup = GetUIObject(go, "kapai_button_item/StarGroup");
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
            // The number text's starting local position is stored as a separate Vector3, taken
            // from the transform's current x, y and z.
            itemData.formationNumPos = new Vector3(itemData.formationNumText.transform.localPosition.x, itemData.formationNumText.transform.localPosition.y, itemData.formationNumText.transform.localPosition.z);
            itemData.formationDui = GetUIObject(go, "kapai_button_item/Team/dui").GetComponent<Image>();
            itemData.removeObj = GetUIObject(go, "remove");
            itemData.Weituo = GetUIObject(go, "kapai_button_item/task");
            itemData.realIndex = realIndex;
            itemData.dataIndex = dataIndex;
            // The stars are looked up as star1 through star6 under StarGroup, so starsList holds
            // six entries in that order.
            for (int i = 1; i <= 6; i++)
            {
                itemData.starsList.Add(GetUIObject(starGroup, "star" + i));
            }
            formationItemDataDic.Add(realIndex, itemData);
        }
        // This runs on every call, so a reused slot is pointed at its new data index even when its
        // references are already cached.
        formationItemDataDic[realIndex].dataIndex = dataIndex;
    }

    public GameObject GetUIObject(GameObject parent, string path)
    {
        // Transform.Find takes a slash-separated path relative to the parent; when no child
        // matches, a warning is logged and null is returned.
        Transform childTrans = parent.transform.Find(path);
        GameObject child = childTrans != null ? childTrans.gameObject : null;

        if (child == null)
        {
            UDebug.LogWarning("find child obj is null ,path: " + path);
        }
        return child;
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
    ///  添加战术板保存时，出场相同返回true
    /// </summary>
    /// <param name="selecedWarShipList"></param>
    /// <returns></returns>
    public bool CheckSamePit(List<WarShipProfile> selecedWarShipList)
    {
        // The check returns true at the first repeated PitNum. For example, positions 1, 2, 1
        // return true at the third ship, while an empty list returns false.
        List<byte> pitNumArr = new List<byte>();
        for (int i = 0; i < selecedWarShipList.Count; i++)
        {
            byte tempPitNum = selecedWarShipList[i].PitNum;
            if (!pitNumArr.Contains(tempPitNum))
            {
                pitNumArr.Add(tempPitNum);
            }
            else
            {
                return true;
            }
        }
        return false;
    }
    #endregion


    internal List<Color32> GetEnergyColor(EnergyPlanConfig.EnumEnergyColor colorful)
    {
        // A new list is built on each call and holds two colors: a fully opaque one (alpha 0xFF)
        // and a translucent one (alpha 0x59). Any color value without its own case gets white in
        // both entries.
        List<Color32> _colorList = new List<Color32>();
        switch (colorful)
        {
            case EnergyPlanConfig.EnumEnergyColor.Green:
                _colorList.Add(new Color32(0x5A, 0xE2, 0x44, 0XFF));
                _colorList.Add(new Color32(0x06, 0xFF, 0x00, 0x59));
                break;
            case EnergyPlanConfig.EnumEnergyColor.Yellow:
                _colorList.Add(new Color32(0xFD, 0xD1, 0x23, 0xFF));
                _colorList.Add(new Color32(0xFF, 0xC6, 0x00, 0x59));
                break;
            case EnergyPlanConfig.EnumEnergyColor.Red:
                _colorList.Add(new Color32(0xF1, 0x32, 0x32, 0XFF));
                _colorList.Add(new Color32(0xFF, 0x00, 0x00, 0x59));
                break;
            default:
                _colorList.Add(new Color32(0xFF, 0xFF, 0xFF, 0XFF));
                _colorList.Add(new Color32(0xFF, 0xFF, 0xFF, 0x59));
                break;
        }
        return _colorList;
    }
    #endregion


}
