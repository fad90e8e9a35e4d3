/*
 * Handles a ship's stage upgrade for PeoPleActiveUI and supplies that UI with sprites.
 * SendShipUpgradeStageReq names the ship and a list of other ids. The success ack stores the
 * returned warship in UserManager, drops the UI's ExpendList entries and opens the level-up panel.
 * The failure ack shows a translated tip and tells the UI. The remaining helpers load sprites
 * directly or forward to the CampMediator saved in Enter.
 */
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.UI;
public class PeoPleActiveController : Controller
{
    CampMediator mediator;
    public PeoPleActiveController() : base() { }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        Game.UI.UIBase<PeoPleActiveUI>.Instance.SetController(this);
        mediator = m as CampMediator;
    }
    public override void Exit()
    {
        base.Exit();
    }
    #region Net handle

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warship_upgrade_stage_success_ack, new NetProto.Dispatcher.MsgHandler(GetShipUpgradeStageSuccess));
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warship_upgrade_stage_failed_ack, new NetProto.Dispatcher.MsgHandler(GetShipUpgradeStageFailed));

    }
    public void SendShipUpgradeStageReq(ulong shipID, ulong[] peopleID)
    {
        Proto.upgrade_stage info = new upgrade_stage();
        info.shipId = shipID;
        // The array is assigned, not copied, so changing it before Send changes what is sent.
        info.reshipids = peopleID;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.warship_upgrade_stage_req, info);
    }
    public object GetShipUpgradeStageSuccess(byte[] data)
    {
        UDebug.Log("收到成功回到");
        Proto.ByteArray array = new Proto.ByteArray(data);
        Proto.warship_change_succeed info = Proto.warship_change_succeed.UnPack(array);
        Singleton<UserManager>.Instance.AddWarShip(info.warship);
        // ExpendList is read from the UI when the ack arrives, so the UI must still hold the same
        // entries it had when the request was sent.
        Singleton<UserManager>.Instance.RemoveWarshiAdvance(Game.UI.UIBase<PeoPleActiveUI>.Instance.ExpendList);
        Game.UI.UIBase<PeoPleActiveUI>.Instance.ShowLevleUpPanel(info.warship.warshipTid);
        return null;
    }
    public object GetShipUpgradeStageFailed(byte[] data)
    {
        Proto.ByteArray array = new Proto.ByteArray(data);
        Proto.error_info info = Proto.error_info.UnPack(array);
        UDebug.Log(info.code);
        // The error code doubles as the TranslationConfig key; a code with no entry leaves config
        // null and no tip is shown.
        Game.Config.TranslationConfig config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(info.code);
        if (config != null)
            Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        // LevelUpFailed runs whether or not a tip was found.
        Game.UI.UIBase<PeoPleActiveUI>.Instance.LevelUpFailed();
        return null;
    }
    #endregion
    #region UI event
    //get card sprite
    public Sprite GetCardSprite(WarShipProfile profile)
    {
        // Loads the sprite named by the profile's SkinIconMax synchronously.
        return Summoner.AssetManager.LoadSpriteSync(profile.SkinIconMax);
    }
    //get card icom by starsNumber
    public void GetIcomByPeople(int start, Image img)
    {
        // These forwards need Enter to have stored a CampMediator; if m was not one, mediator is
        // null and they throw NullReferenceException.
        mediator.GetWarshipImageByStart(start, img);
    }
    //get card image
    public Sprite GetWarshipImageByPeoPle(int level)
    {
        return mediator.GetWarshipImageByPeoPle(level);
    }
    public void GetShipBGSpriteNameByStarts(Image image, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(image, starNum);
    }
    //get light ficture
    public Sprite GetLvelupByPeopleActive(int peopLelevel)
    {
        Sprite img =null;
        // Levels 1 to 3 pick the matching classUP sprite from the peopleActive group; any other
        // level returns null, so callers must handle a missing sprite.
        switch (peopLelevel)
        {
            case 1:
                img = Summoner.AssetManager.FetchSpriteSync("peopleActive","ship_classUP01");
                break;
            case 2:
                img = Summoner.AssetManager.FetchSpriteSync("peopleActive", "ship_classUP02");
                break;
            case 3:
                img = Summoner.AssetManager.FetchSpriteSync("peopleActive", "ship_classUP03");
                break;
        }
        return img;
    }
    public void SendLockReq(ulong warshipId)
    {
        NetProto.Proto.entity_id info = new NetProto.Proto.entity_id();
        info.id = warshipId;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.warchip_lock_req, info);
    }
    object GetLockSuccess(byte[] data)
    {
        return null;
    }
    object GetLockFailed(byte[] data)
    {
        // Shows the text of TextConfig entry 1848 as a tip.
        string content = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TextConfig>(1848).text;
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(content, 1);
        return null;
    }
    #endregion
}
