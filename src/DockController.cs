/*
 * Sends requests to clear a ship's cooldown and routes the reply by the speed-up kind stored on
 * the dock screen. The send records the repair flags on this controller and the type on DockUI.
 * The success handler first applies the item and ship changes. For Repair it then fills energy,
 * plays the prompt and sound, and notifies the battle formation screen or the repair screen, or
 * counts multi-repair replies. For Build it tells the build screen, and Enhance adds nothing more.
 * Failures show a translated tip.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto.Proto;
using NetProto.Api;
using Game.Config;
using NetProto;
public class DockController : Controller
{
    private CampMediator iMediator;

    /// <summary>
    /// One request object is reused for every send, and its id and type are overwritten each time.
    /// </summary>
    warship_clearcd_info warship_clearcd_info = new warship_clearcd_info();
    /// <summary>
    /// Set on each send and read by the success reply. With several requests in flight, the reply
    /// only sees the flags from the latest send.
    /// </summary>
    private bool isMoreRepair; //是否是快速修理状态下的急速修理
    /// <summary>
    /// Read only when isMoreRepair is false. It picks between the battle formation screen and the
    /// repair screen.
    /// </summary>
    private bool IsFromBattle;

    public DockController()
         : base()
    { }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        iMediator = m as CampMediator;
        Game.UI.UIBase<DockUI>.Instance.SetController(this);
    }
    public override void Exit()
    {
        base.Exit();
    }
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.warship_clearcd_succeed_ack, GetWarShipClearcdSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.warship_clearcd_faild_ack, GetWarShipClearcdFailed);
    }

    /// <summary>
    /// With mMoreRepair true, a Repair reply goes to the counter path and isFromBattle has no
    /// effect on it.
    /// </summary>
    public void SendWarShipClearcdReq(ulong insId, byte type, bool mMoreRepair = false,bool isFromBattle = false)
    {
        isMoreRepair = mMoreRepair;
        IsFromBattle = isFromBattle;
        warship_clearcd_info.id = insId;
        warship_clearcd_info.type = type;
        // The success handler branches on SpeedUpType, so it is set here before the request goes
        // out.
        Game.UI.UIBase<DockUI>.Instance.SpeedUpType = (EnumDockSpeedUp)type;
        NetCore.Instance.Send(ENetMsgId.warship_clearcd_req, warship_clearcd_info);
    }

    public object GetWarShipClearcdSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        warship_change_succeed recvInfo = warship_change_succeed.UnPack(byteArray);
        // These two updates run for every speed-up type, including Enhance, before the branch on
        // SpeedUpType.
        UserManager.Instance.ChangeItemInfo(recvInfo.itemchange);
        UserManager.Instance.AddWarShip(recvInfo.warship);
        // SpeedUpType is read from DockUI when the reply arrives, so the branch follows the type
        // of the latest send.
        if (Game.UI.UIBase<DockUI>.Instance.SpeedUpType == EnumDockSpeedUp.Repair)
        {
            WarShipProfile profile = UserManager.Instance.GetShipData(recvInfo.warship.warshipId);
            // Energy is filled to the maximum locally after the reply. The ship data stored just
            // above is not relied on for this.
            profile.CurrentEnergy = profile.MaxEnergy;
            string textinfo = DataCenter.Instance.GetConfigData<TextConfig>(1140).text;
            Game.UI.UIBase<FinishPromptEffectUI>.Instance.ShowUI(textinfo,null);
            #region 播放维修完成音效
            NewVersionVoiceInfo soundInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.RepairFinishVoice);
            Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.NewVersionVoice, soundInfo);
            #endregion
            if (!isMoreRepair)
            {
                if (IsFromBattle)
                {
                    Game.UI.UIBase<BattleFormationUI>.Instance.QuickRepairSuccess();
                }
                else
                {
                    Game.UI.UIBase<DockRepairUI>.Instance.SpeedUpSuccess();
                }
            }
            else
            {
                // In multi-repair mode each success adds to the counter. Completion is shown only
                // when the counter equals QuickRepairNum exactly.
                Game.UI.UIBase<DockRepairUI>.Instance.CurQuickRepairNum = Game.UI.UIBase<DockRepairUI>.Instance.CurQuickRepairNum + 1;
                // For example, with QuickRepairNum 3 and the counter starting at 0, the third
                // reply raises it to 3 and shows completion. A fourth reply would make it 4 and
                // show nothing.
                if (Game.UI.UIBase<DockRepairUI>.Instance.CurQuickRepairNum == Game.UI.UIBase<DockRepairUI>.Instance.QuickRepairNum)
                {
                    Game.UI.UIBase<DockRepairUI>.Instance.GetRepairSuccess();
                }
            }

        }
        else if (Game.UI.UIBase<DockUI>.Instance.SpeedUpType == EnumDockSpeedUp.Build)
        {
            Game.UI.UIBase<DockBuildUI>.Instance.SpeedUpSuccess(); ;
        }
        else if (Game.UI.UIBase<DockUI>.Instance.SpeedUpType == EnumDockSpeedUp.Enhance)
        {
        }
        return null;
    }

    /// <summary>
    /// Only a tip is shown. The flags and SpeedUpType set by the send keep their values.
    /// </summary>
    public object GetWarShipClearcdFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info recvInfo = error_info.UnPack(byteArray);
        var text = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(recvInfo.code);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text.text, 1);
        return null;
    }

    public bool ShowLockTipInfo(List<FunctionOpenConfig> openConfigList, int id, bool showTips = true, bool text_tran = false)
    {
        // Forwards to the mediator, which decides from the open-config list whether the function
        // is locked and whether to show a tip.
        return iMediator.ShowLockTipInfo(openConfigList, id, showTips, text_tran);
    }

    public void GetFunctionOpenBtnState(Transform btnParent, FunctionOpenConfig openConfig)
    {
        iMediator.GetFunctionOpenBtnState(btnParent, openConfig);
    }

    /// <summary>
    /// Takes a GameEvent so it fits the event listener signature, and it only refreshes the
    /// function buttons on DockUI.
    /// </summary>
    public void LevelProgressUpdate(Game.Event.GameEvent mEvent)
    {
        Game.UI.UIBase<DockUI>.Instance.UpdateFunctionBtn();
    }
}
