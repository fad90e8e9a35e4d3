/*
 * Drives the personal-info screen of the camp. Enter binds this controller to PersonalInfoUI, and
 * OnRegisterNetHandler registers success and failure handlers for three server replies: setting
 * the assistant head icon, binding a third-party account, and cancelling the account. Those
 * handlers update UserManager, refresh PersonalInfoUI and CampUI, and fire events. The list of
 * characters the player can pick is built from owned warships, one entry per figure, followed by
 * one entry per owned girl skin, and GetShipListByStar can then sort it. The cached lists are
 * fields reused across calls, so each builder clears and refills the same instance it returned
 * before.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.Config;
using Game.Event;
using Game.UI;
using Summoner;
using NetProto;

/// <summary>
/// 个人信息Controller
/// </summary>
public class PersonalInfoController : Controller
{
    /// <summary>
    /// Callback shape for SliderAddListener: it receives the slider's GameObject and the slider's
    /// current value.
    /// </summary>
    public delegate void OnSliderValueChanged(GameObject btn, float value);

    /// <summary>
    /// Set in Enter through an as-cast, so it stays null if the mediator is not a CampMediator;
    /// GetShipBGSpriteNameByStarts dereferences it.
    /// </summary>
    private CampMediator mediator;
    /// <summary>
    /// Reader shared by the head-icon handlers; each ack replaces it with a new reader over that
    /// message's bytes.
    /// </summary>
    private NetProto.Proto.ByteArray ba;
    private ShipFigureConfig preFigure;

    /// <summary>
    /// Login type recorded by the last Bingding call; BingdingSuccess saves it and BingdingFail
    /// resets it to Normal.
    /// </summary>
    private PlatformLoginType _bingdingType;
    private string _lastAnimName = string.Empty;

    #region Override 重写核心方法

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;

        (PersonalInfoUI.Instance as IUIBase).SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
        preFigure = null;
        // Empties the cached pick lists; the next build refills them from UserManager in any case.
        tempSameList.Clear();
        tempSkinList.Clear();
    }

    #endregion

    #region 网络监听

    protected override void OnRegisterNetHandler()
    {
        // Base registration runs first, then the six handlers below, as success/failed pairs for
        // each reply.
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.user_set_head_icon_success_ack, GetSetHeadIconSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.user_set_head_icon_failed_ack, GetSetHeadIconFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.bind_third_account_success_ack, BingdingSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.bind_third_account_failed_ack, BingdingFail);

        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.cancellation_account_success_ack, LogOutSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.cancellation_account_failed_ack, LogOutFail);
    }

    #endregion

    #region 自定义方法

    /// <summary>
    ///   滑动条添加监听
    /// </summary>
    /// <param name="go"></param>
    /// <param name="listener"></param>
    public void SliderAddListener(GameObject go, OnSliderValueChanged listener)
    {
        var s = go.GetComponent<Slider>();
        // Removes listeners added from code earlier (listeners set in the editor stay), so calling
        // this again for the same slider replaces the callback instead of adding a second one.
        s.onValueChanged.RemoveAllListeners();
        s.onValueChanged.AddListener((float value) =>
        {
            // The value argument equals s.value here; passing go lets one callback serve several
            // sliders and tell them apart.
            listener.Invoke(go, s.value);
        });
    }

    /// <summary>
    /// 设置背景颜色标记
    /// </summary>
    /// <param name="gradientScript"></param>
    /// <param name="starNum"></param>
    public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
    }

    /// <summary>
    /// Returns tempSameList itself with the skin entries appended: first one RoleItem per distinct
    /// figure with skin id 0, then one per owned girl skin. Because that list is a reused field,
    /// the next call clears what an earlier caller still holds.
    /// </summary>
    public List<RoleItem> GetShipList()
    {
        List<RoleItem> allList = GetSameTypeWarshipList();
        List<RoleItem> ownSkinList = GetOwnSkinList();
        foreach (RoleItem item in ownSkinList)
        {
            allList.Add(item);
        }
        return allList;
    }
    /// <summary>
    /// Reused buffer that each GetOwnSkinList call clears and refills.
    /// </summary>
    List<RoleItem> ownSkinList = new List<RoleItem>();
    /// <summary>
    /// Builds one RoleItem per entry of UserManager's girl-skin dictionary. The entry's id finds
    /// the GirlSkinConfig, its shipId finds the WarshipConfig, and the dictionary key becomes the
    /// RoleItem's skin id.
    /// </summary>
    List<RoleItem> GetOwnSkinList()
    {
        ownSkinList.Clear();
        var skinDic = Singleton<UserManager>.Instance.GetGirlSkinDic;
        foreach (var item in skinDic)
        {
            var girlSkinConfig = DataCenter.Instance.GetConfigData<GirlSkinConfig>((int)item.Value.id);
            var warShipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(girlSkinConfig.shipId);
            RoleItem girlSkin = new RoleItem(warShipConfig, (int)item.Key);
            ownSkinList.Add(girlSkin);
        }
        return ownSkinList;
    }

    private List<RoleItem> tempSkinList = new List<RoleItem>();
    /// <summary>
    /// Lists each owned warship with a non-zero config id that wears a girl skin, pairing its
    /// config with that skin id; several ships of one figure each get an entry.
    /// </summary>
    private List<RoleItem> GeSkinList()
    {
        this.tempSkinList.Clear();
        int shipCount = Singleton<UserManager>.Instance.GetAllWarShipList().Count;
        WarShipProfile[] list = Singleton<UserManager>.Instance.GetAllWarShipList().ToArray();
        for (int i = 0; i < shipCount; i++)
        {
            if (list[i].CurrentState == EnumWarshipState.Own && list[i].ConfigId != 0 && list[i].GirlSkinId != 0)
            {
                RoleItem roleItem = new RoleItem(list[i].warshipConfig, list[i].GirlSkinId);
                this.tempSkinList.Add(roleItem);
            }
        }

        return this.tempSkinList;
    }

    private List<RoleItem> tempSameList = new List<RoleItem>();
    /// <summary>
    /// Keeps only the first owned ship with a non-zero config id for each figure;
    /// IsExitSameTypeShip skips later ships with the same FigureID. Example: owned A (figure 7), B
    /// (figure 7) and C (figure 9) give entries for A and C, each with skin id 0.
    /// </summary>
    private List<RoleItem> GetSameTypeWarshipList()
    {
        this.tempSameList.Clear();
        int shipCount = Singleton<UserManager>.Instance.GetAllWarShipList().Count;
        WarShipProfile[] list = Singleton<UserManager>.Instance.GetAllWarShipList().ToArray();
        for (int i = 0; i < shipCount; i++)
        {
            if (list[i].CurrentState == EnumWarshipState.Own && list[i].ConfigId != 0 && !IsExitSameTypeShip(tempSameList, list[i]))
            {
                this.tempSameList.Add(new RoleItem(list[i].warshipConfig,0));
            }
        }

        return this.tempSameList;
    }


    /// <summary>
    /// Linear scan comparing each entry's config.figureId with the profile's FigureID; it returns
    /// true on the first match and false for an empty list.
    /// </summary>
    private bool IsExitSameTypeShip(List<RoleItem> temp, WarShipProfile curProfile)
    {
        for (int i = 0; i < temp.Count; i++)
        {
            if (temp[i].config.figureId == curProfile.FigureID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 发送改变助手请求
    /// </summary>
    /// <param name="id"></param>
    public void SendChangeAssistantReq(int id,int skinId)
    {
        // The same message type carries the request and the success ack, and the success handler
        // reads headicon and headiconskin back from it.
        NetProto.Proto.replace_ship_headicon repShip = new NetProto.Proto.replace_ship_headicon();
        repShip.headicon = id;
        repShip.headiconskin = skinId;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.user_set_head_icon_req, repShip);
    }

    /// <summary>
    /// 设置助手成功
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    #region 检查用
    public object GetSetHeadIconSuccess(byte[] data)
    {
        ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.replace_ship_headicon otherProfileInfo = NetProto.Proto.replace_ship_headicon.UnPack(ba);

        Dictionary<string, object> dicData = new Dictionary<string, object>();
        // The analytics event records only the new head icon id, not the skin.
        dicData.Add("SecretaryId", otherProfileInfo.headicon);
        Game.SDK.Analyse.AnalyseManager.OnEvent("ChangeSecretary", dicData);
        // Updated before the UI calls below, so they run with the new icon already stored.
        Singleton<UserManager>.Instance.SetPlayerIconID((uint)otherProfileInfo.headicon, otherProfileInfo.headiconskin);
        PersonalInfoUI.Instance.ChangeAssistantSuccess();
        CampUI.Instance.ChangeDisplayRole();
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeRoleShip, new GameEvent());
        // The handler signature returns object; nothing is returned.
        return null;
    }
    #endregion


    /// <summary>
    /// 设置助手失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetSetHeadIconFailed(byte[] data)
    {
        ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_info errorInfo = NetProto.Proto.error_info.UnPack(ba);
        // The error code is used as a TranslationConfig id, and that entry's text is shown as a
        // tip.
        TranslationConfig tranConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        ShowTipsUI.Instance.ShowTips(tranConfig.text, 1);
        return null;
    }


    /// <summary>
    /// 对结果进行排序
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public List<RoleItem> GetShipListByStar(List<RoleItem> allList)
    {
        return GetShipByStar(allList);
    }
    private List<RoleItem> GetShipByStar(List<RoleItem> list)
    {
        // The parameters are declared as (b, a), so returning 1 when a has more stars puts higher
        // stars first: stars 5 and 3 sort as 5, 3. Equal stars fall back to config id, also
        // descending, so ids 1002 and 1001 sort as 1002, 1001.
        list.Sort(delegate (RoleItem b, RoleItem a) {
            if (a.config.star > b.config.star)
                return 1;
            else if (a.config.star < b.config.star)
                return -1;

            if (a.config.id > b.config.id)
                return 1;
            else if (a.config.id < b.config.id)
                return -1;
            else
                return 0;
        });

        // Sorts in place and returns the same list instance it was given.
        return list;
    }


    public void Bingding(PlatformLoginType logintype)
    {
        // Only records the type, which BingdingSuccess saves once the success ack arrives.
        _bingdingType = logintype;
    }

    object BingdingSuccess(byte[] data)
    {
        // This local reader shadows the ba field.
        var ba = new NetProto.Proto.ByteArray(data);
        var bind = NetProto.Proto.third_account.UnPack(ba);
        // Stores the account info from the ack before the login type is saved.
        Singleton<UserManager>.Instance.MountThirdUID = bind.ainfo;

        // Saves the type recorded by Bingding, with empty strings for the other two arguments.
        Singleton<Game.SDK.Login.LoginManager>.Instance.SaveLoginType(_bingdingType, string.Empty, string.Empty);

        PersonalInfoUI.Instance.Bingding(true);
        return null;
    }

    object BingdingFail(byte[] data)
    {
        // Resets the pending type to Normal, so a later success cannot save the rejected choice.
        Bingding(PlatformLoginType.Normal);
        PersonalInfoUI.Instance.Bingding(false);
        return null;
    }

    object LogOutSuccess(byte[] data)
    {
        // The cancellation acks are not read; only the outcome is passed to the UI.
        PersonalInfoUI.Instance.LogOffResult(true);
        return null;
    }

    object LogOutFail(byte[] data)
    {
        PersonalInfoUI.Instance.LogOffResult(false);
        return null;
    }
    #endregion
}
