/*
 * Drives the illustrated handbook: it filters ship configs by type and star, reports ownership and
 * level, and handles the reward claim round trip with the server. Enter caches two text formats,
 * listens for BookGiftUpdate and asks the UI to check gifts. ShowRedFlag raises that event,
 * SetGiftRedFlag pushes the flag to both handbook UIs, and Exit removes the listener and clears
 * the filter list. SendBookAwardReq stores the reward id and button index in fields that
 * GetBookAwardSuccess reads later, so a second request sent before the first reply overwrites
 * them.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Config;
using Game.Event;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using Object = UnityEngine.Object;


public class IllustratedHandbookController : Controller
{
    CampMediator iMediator;
    /// <summary>
    /// GetShipProfileByDisplayType reuses this list, so each call clears and refills the same list
    /// that earlier callers received.
    /// </summary>
    private List<WarshipConfig> tempList = new List<WarshipConfig>();
    private int rewardBtnIndex;//按钮索引
    private int rewardId;
    string starFormate;
    string displayAllFormate;
    /// <summary>
    /// The same request body is used for every reward claim; each send overwrites its id and num.
    /// </summary>
    plot_info info = new plot_info();
    /// <summary>
    /// Shared event object; each ShowRedFlag call overwrites its Param.
    /// </summary>
    GameEvent giflEvent = new GameEvent();
    public IllustratedHandbookController()
    {
    }

    public CampMediator Mediator
    {
        get
        {
            return iMediator;
        }
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        iMediator = m as CampMediator;
        UIBase<IllustratedHandbookUI>.Instance.SetController(this);
        starFormate = DataCenter.Instance.GetConfigData<TextConfig>(1117).text;
        displayAllFormate = DataCenter.Instance.GetConfigData<TextConfig>(1107).text;
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.BookGiftUpdate, SetGiftRedFlag);
        UIBase<IllustratedHandbookUI>.Instance.CheckGift();
    }

    public void ShowRedFlag(bool isShow)
    {
        // Param carries a boxed bool that SetGiftRedFlag unboxes, so any other type stored there
        // would throw.
        giflEvent.Param = isShow;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BookGiftUpdate, giflEvent);
    }

    public override void Exit()
    {
        base.Exit();
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.BookGiftUpdate, SetGiftRedFlag);
        tempList.Clear();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.ship_book_award_success_ack, GetBookAwardSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.ship_book_award_failed_ack, GetBookAwardFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_handbook_success_ack, GetBoolInfoSuccess);
    }

    /// <summary>
    /// Handles the handbook list reply: it adds the unpacked ship ids to the user's handbook set,
    /// then opens the handbook on the camp UI.
    /// </summary>
    private object GetBoolInfoSuccess(byte[] data)
    {
        ByteArray packet = new ByteArray(data);
        allbooks allbooks = allbooks.UnPack(packet);
        Singleton<UserManager>.Instance.AddHandbookShipID(allbooks.shipbook);
        UIBase<CampUI>.Instance.OpenHandBook();
        return null;
    }

    private void SetGiftRedFlag(GameEvent mevent)
    {
        UIBase<IllustratedHandbookUI>.Instance.ShowGiftFlag((bool)mevent.Param);
        UIBase<IllustratedHandbookFrameUI>.Instance.SetMarkObj((bool)mevent.Param);
    }

    /// <summary>
    /// 发送领取奖励请求
    /// </summary>
    /// <param name="id"></param>
    /// <param name="pos">按钮索引</param>
    public void SendBookAwardReq(int id, int pos)
    {
        // Both values are cast to ushort, so negative values or values above 65535 wrap around.
        info.id = (ushort)id;
        info.num = (ushort)pos;
        rewardId = id;
        rewardBtnIndex = pos;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.ship_book_arward_req, info);
    }

    public bool CheckIsResLimit(int id)
    {
        return CommonFunction.CheckResIsLimit(id);
    }

    /// <summary>
    /// 领取奖励成功
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBookAwardSuccess(byte[] data)
    {
        ByteArray packet = new ByteArray(data);
        item_change_info itemInfo = item_change_info.UnPack(packet);
        Singleton<UserManager>.Instance.ChangeItemInfo(itemInfo);
        // The reply is read only as item changes, so the reward id and button index come from the
        // fields SendBookAwardReq saved.
        Singleton<UserManager>.Instance.ChangeRewardStateInfo(rewardId, rewardBtnIndex);
        UIBase<IllustratedHandbookUI>.Instance.UpdateRewardBtnState(rewardBtnIndex);
        List<PropData> dataList = PropIconHandle.Instance.GetItemDataList(itemInfo, true);
        List<int> newItemList = PropIconHandle.Instance.NewItemList;
        UIBase<ShowRewardDialogUI>.Instance.ShowUI(dataList, newItemList, null, EnumShowRewardTitle.GXHD);
        return null;
    }
    /// <summary>
    /// 领取奖励失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBookAwardFailed(byte[] data)
    {
        ByteArray packet = new ByteArray(data);
        null_struct errorInfo = null_struct.UnPack(packet);
        return null;
    }

    public void GetItemBGSpriteNameByStarts(Image image, int starNum)
    {
        // The star count is appended to the sprite name, so 3 loads "com_6sebg03".
        image.sprite = Summoner.AssetManager.LoadSpriteSync("com_6sebg0" + starNum);
    }

    /// <summary>
    /// Type 0, and any value outside 1 to 6, gives the show-all text. Otherwise the digit is put in
    /// front of the star format, so 3 gives "3" followed by that text.
    /// </summary>
    public string GetStarTypeText(int type)
    {
        switch (type)
        {
            case 0:
                return displayAllFormate;
            case 1:
                return "1" + starFormate;
            case 2:
                return "2" + starFormate;
            case 3:
                return "3" + starFormate;
            case 4:
                return "4" + starFormate;
            case 5:
                return "5" + starFormate;
            case 6:
                return "6" + starFormate;
            default:
                return displayAllFormate;
        }
    }

    /// <summary>
    /// ShipType.Default and star 0 each mean "no filter" for their own field. Both unset copies
    /// everything, one unset filters on the other field, and neither unset requires both fields to
    /// match. Example: Default with star 4 keeps only 4-star configs.
    /// </summary>
    public List<WarshipConfig> GetShipProfileByDisplayType(List<WarshipConfig> allList, ShipType type, int star)
    {
        tempList.Clear();
        if (type == ShipType.Default || star == 0)
        {
            if (type == ShipType.Default && star == 0)//都为0
            {
                for (int i = 0; i < allList.Count; i++)
                {
                    tempList.Add(allList[i]);
                }
            }
            else if (type == ShipType.Default)
            {
                for (int i = 0; i < allList.Count; i++)
                {
                    if (allList[i].star == star)
                    {
                        tempList.Add(allList[i]);
                    }
                }
            }
            else if (star == 0)
            {
                for (int i = 0; i < allList.Count; i++)
                {
                    if (allList[i].type == (int)type)
                    {
                        tempList.Add(allList[i]);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < allList.Count; i++)
            {
                if (allList[i].type == (int)type && allList[i].star == star)
                {
                    tempList.Add(allList[i]);
                }
            }
        }

        return tempList;
    }

    public bool IsOwnShip(int shipId)
    {
        bool isOwn = false;
        if (Singleton<UserManager>.Instance.OwnShipIdDic.ContainsKey((uint)shipId))
            isOwn = true;
        return isOwn;
    }

    /// <summary>
    /// A ship the user does not own reports level 0.
    /// </summary>
    public int GetOwnShipLevel(int shipId)
    {
        int level = 0;
        if (Singleton<UserManager>.Instance.OwnShipIdDic.ContainsKey((uint)shipId))
        {
            OwnShipInfo ship = Singleton<UserManager>.Instance.OwnShipIdDic[(uint)shipId];
            level = ship.level;
        }
        return level;
    }

    /// <summary>
    /// 按钮状态
    /// true:已领取
    /// false:可领取
    /// </summary>
    /// <param name="id"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsGet(int id, int index)
    {
        // index counts from 1 and selects rewardBtnList[index - 1]. An id with no state entry
        // counts as not yet claimed.
        Dictionary<int, RewardBtnState> btnDic = Singleton<UserManager>.Instance.RewardBtnStateDic;
        if (btnDic.ContainsKey(id))
        {
            RewardBtnState rewardInfo = btnDic[id];
            RewardItemInfo itemInfo = rewardInfo.rewardBtnList[index - 1];
            return itemInfo.isGet;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns an eight-digit hex color string. Qualities 5 and 6 share one color, and any value
    /// outside 1 to 6 falls back to white.
    /// </summary>
    public string GetQualityColor(int quality)
    {
        switch (quality)
        {
            case 1:
                return "FFFFFFFF";
            case 2:
                return "86EADBFF";
            case 3:
                return "82B3ECFF";
            case 4:
                return "AA99F2FF";
            case 5:
                return "FFD200FF";
            case 6:
                return "FFD200FF";
            default:
                return "FFFFFFFF";
        }
    }
}
