/*
 * Handles the server's replies to one-click resource harvesting for the quick-enter panel. Enter
 * hands the controller to QuickEnterUI and keeps the mediator. OnRegisterNetHandler binds the
 * success and failure acknowledgements to the two handlers below. Both handlers do work only while
 * QuickEnterUI is visible. The success handler updates the building and the items and then
 * refreshes the UI. The failure handler shows a translated error.
 */
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class QuickEnterController : Controller
{
    private CampMediator mediator;
    public QuickEnterController()
    {
    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        Game.UI.UIBase<QuickEnterUI>.Instance.SetController(this);

        // The as cast yields null, rather than throwing, for a mediator that is not a
        // CampMediator.
        mediator = m as CampMediator;
    }
    public override void Exit()
    {
        base.Exit();
    }
    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(ENetMsgId.construction_harvest_succeed_ack, QuickHarvestResSucceedResponse);
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(ENetMsgId.construction_harvest_faild_ack, QuickHarvestResFailedResponse);
    }

    /// <summary>
    /// 一键收获资源成功
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private object QuickHarvestResSucceedResponse(byte[] data)
    {
        // A reply that arrives while the panel is hidden is dropped, so the local building and
        // item state are not updated from it.
        if (Game.UI.UIBase<QuickEnterUI>.Instance.IsVisible)
        {
            ByteArray byteArray = new ByteArray(data);
            construction_succeed_info res = construction_succeed_info.UnPack(byteArray);
            // The local building profile is found by the ID the server sent back and then
            // overwritten with the server's construction data.
            BuildingProfile buildingProfile = Singleton<UserManager>.Instance.GetConstruction(res.construction.constructionId);
            buildingProfile.SetInfo(res.construction);
            Singleton<UserManager>.Instance.ChangeItemInfo(res.itemchange);

            // Only the first changed resource drives the harvest effect. With an empty list no
            // effect plays, but the tips and the resource bar still refresh.
            int length = res.itemchange.res.Length;
            if (length > 0)
            {
                Game.UI.UIBase<QuickEnterUI>.Instance.PlayerGetSecEff(buildingProfile, res.itemchange.res[0]);
            }
            Game.UI.UIBase<QuickEnterUI>.Instance.IsShowTips();
            Game.UI.UIBase<ResourceItemUI>.Instance.UpdateResource();
        }
        return null;
    }
    /// <summary>
    /// 资源收集失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private object QuickHarvestResFailedResponse(byte[] data)
    {
        if (Game.UI.UIBase<QuickEnterUI>.Instance.IsVisible)
        {
            ByteArray byteArray = new ByteArray(data);
            error_info res = error_info.UnPack(byteArray);
            // The server's error code is used directly as the key of the translation entry that is
            // shown.
            Game.Config.TranslationConfig config = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.TranslationConfig>(res.code);
            Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);

            OldVersionVoiceInfo cueResult = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship", null, null, null, false, false, 1);

            Game.UI.UIBase<BuildingUI>.Instance.GetResFailed();
        }
        return null;
    }
   

}
