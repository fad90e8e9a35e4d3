/*
 * Lists the ships that may be dismantled and sends dismantle requests for the chosen ids. The list
 * starts from the mediator's ships in the None owned state and drops any ship that is locked or in
 * a formation. It is collected into one reused list that is cleared on each call and on Exit. A
 * success reply goes to the dismantle screen and then to UserManager, and a failure shows a
 * translated tip.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto.Proto;
using NetProto.Api;
using Game.Config;
using UnityEngine.UI;
using NetProto;

public class DockDismantleController : Controller
{
    private CampMediator iMediator;
    /// <summary>
    /// One buffer reused by GetNeedDismantleList, so all callers share the same list instance.
    /// </summary>
    private List<WarShipProfile> tempWarshipList = new List<WarShipProfile>();

    public DockDismantleController()
        : base()
    { }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        iMediator = m as CampMediator;
        Game.UI.UIBase<DockDismantleUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
        // Clearing here means the list holds no profiles after the screen is left.
        tempWarshipList.Clear();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.warship_disintegration_success_ack, GetWarShipDismantleSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.warship_disintegration_fail_ack, GetWarShipDismantleFailed);
    }

    /// <summary>
    /// Returns the shared list, which is cleared on the next call and on Exit. Callers should not
    /// keep it.
    /// </summary>
    public List<WarShipProfile> GetNeedDismantleList()
    {
        tempWarshipList.Clear();
        List<WarShipProfile> allShipList = iMediator.GetWarShipCurStateList(EnumOwnedShipState.None);
        for (int i = 0; i < allShipList.Count; i++)
        {
            // 锁定的战船不可以拆解
            // 伴随舰队时也不可以拆解
            bool isInFormation = UserManager.Instance.IsInFormation(allShipList[i].InstanceId);
            // A ship is kept only if both checks pass. For example, an unlocked ship that is in a
            // formation is still left out.
            if (!isInFormation && !allShipList[i].LockState)
            {
                tempWarshipList.Add(allShipList[i]);
            }
        }
        return tempWarshipList;
    }

    public void GetShipBGSpriteNameByStarts(Image gradient, int starNum)
    {
        iMediator.GetShipBGSpriteNameByStarts(gradient, starNum);
    }

    public void SendWarShipDismantleReq(List<ulong> warshipIDs, bool isRemove)
    {
        // A new request is built on each call, and ToArray copies the ids, so later changes to the
        // caller's list don't alter it.
        remove_warship info = new remove_warship();
        info.ids = warshipIDs.ToArray();
        info.isremoveweapon = isRemove;
        NetCore.Instance.Send(ENetMsgId.warship_disintegration_req, info);
    }

    public object GetWarShipDismantleSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        item_change_info recvInfo = item_change_info.UnPack(byteArray);
        // The dismantle screen gets the reply before the items are applied to UserManager.
        Game.UI.UIBase<DockDismantleUI>.Instance.DismantleSuccess(recvInfo);
        UserManager.Instance.ChangeItemInfo(recvInfo);
        return null;
    }

    public object GetWarShipDismantleFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info recvInfo = error_info.UnPack(byteArray);
        var text = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(recvInfo.code);
        // A failure changes no items and only shows the tip for the returned error code.
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text.text, 1);
        return null;
    }
}
