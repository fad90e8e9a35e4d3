/*
 * Feeds the warehouse screen with the owned ship list, counts, sprites and type texts, mostly by
 * delegating to UserManager, CampMediator and the asset manager. Enter raises WareHouseSuccess
 * with the red-sign event when the mediator reports a ship skill upgrade. SendLockReq sends
 * warchip_lock_req for one ship.
 */
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetProto;
using Game.Config;
using Game.UI;
using Game.Event;

public class WarehouseController : Controller
{
    /// <summary>
    /// Mediator
    /// </summary>
    private CampMediator mediator = null;

    /// <summary>
    /// data
    /// </summary>
    private WarShipData warshipData = new WarShipData();

    /// <summary>
    /// 红点事件
    /// </summary>
    private GameEvent redSignEvent = new GameEvent();

    /// <summary>
    /// One entity_id is reused for every request, and SendLockReq overwrites its id before each
    /// send.
    /// </summary>
    private entity_id shipId = new entity_id();

    public WarehouseController()
    {

    }

    public override void Enter(global::IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        WarehouseUI.Instance.SetController(this);
        if (mediator.IsShipSkillUpgarde())
        {
            EventCenter.Instance.SendEvent(EnumEventType.WareHouseSuccess, redSignEvent);
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public GameEvent RedSignEvent
    {
        get { return redSignEvent; }
    }

    #region 相应UI接口

    public uint GetWarShipNum()
    {
        // GetOwnedShipNum is called twice: once for the log line and once for the return value.
        UDebug.Log("UserManager.Instance.GetOwnedShipNum():::" + UserManager.Instance.GetOwnedShipNum());
        return UserManager.Instance.GetOwnedShipNum();
    }

    public uint GetStoreShipNumMax()
    {
        return UserManager.Instance.SlotInfo.shipCap;
    }

    public List<WarShipProfile> GetOwnShipList()
    {
        List<WarShipProfile> list = new List<WarShipProfile>();
        List<WarShipProfile> resultList = UserManager.Instance.GetAllWarShipList();
        // Keeps only ships in the Own state whose WarshipConfig exists, in UserManager's order,
        // and drops ships without a config silently.
        foreach (WarShipProfile profile in resultList)
        {
            WarshipConfig config = DataCenter.Instance.GetConfigData<WarshipConfig>(profile.ConfigId);
            if (config == null)
            {
                continue;
            }
            if (profile.CurrentState == EnumWarshipState.Own)
            {
                list.Add(profile);
            }
        }
        return list;
    }

    public Sprite GetCardSprite(WarShipProfile profile)
    {
        return Summoner.AssetManager.LoadSpriteSync(profile.SkinIconMax);
    }

    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.WarehouseUI, mText);
    }

    public TranslationConfig GetOrderTypeText(CardOrderType type)
    {
        return mediator.GetOrderTypeText(type);
    }

    public void GetShipBGSpriteNameByStarts(Image image, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(image, starNum);
    }

    public Sprite ShowFormationIndexSprite(int index)
    {
        // The sprite name is the prefix plus the index, e.g. index 2 loads "bd_icon_biandui2" from
        // "OutCombat_all".
        string str = "bd_icon_biandui" + index.ToString();
        return Summoner.AssetManager.FetchSpriteSync("OutCombat_all", str);
    }

    #endregion

    public void SendLockReq(WarShipProfile shipProfile)
    {
        shipId.id = shipProfile.InstanceId;
        NetCore.Instance.Send(ENetMsgId.warchip_lock_req, shipId);
    }
}
