/*
 * Sends a redemption code typed by the player and reacts to the success reply by clearing the
 * input field and showing the tip text stored under translation key 11022058. The class also holds
 * helpers that show rewards from stored fields: ship rewards one after another, and item rewards
 * in a dialog.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System.Collections.Generic;
using UnityEngine;

public class ExchangePagesController : Controller
{
    CampMediator iMediator;
    item_change_info item_change;
    List<string> shipIdList;

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        iMediator = mediator as CampMediator;
        UIBase<ExchangePagesUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        //更多界面的协议
        NetCore.Instance.RegisterHandler(ENetMsgId.CDKEY_suceess_ack, ExchangeSuccess);
    }

    public void SendExchangeReq(string str)
    {
        CDKEY_info iee_code = new CDKEY_info();
        iee_code.Conversion_code = str;
        NetCore.Instance.Send(ENetMsgId.CDKEY_req, iee_code);
    }

    /// <summary>
    /// The reply payload is not read; the reply only triggers UI feedback.
    /// </summary>
    public object ExchangeSuccess(byte[] data)
    {
        UIBase<ExchangePagesUI>.Instance.ResetInputField();
        TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022058);
        if (translationConfig != null)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(translationConfig.text, 1);
        }
        return null;
    }
    void ExchangeFailed(object data)
    {

    }

    /// <summary>
    /// Shows the first queued ship and removes it from the queue. If more ships remain, the close
    /// callback is set back to this method, so ["a", "b"] opens "a" flagged as having a next one,
    /// then "b" when it closes. Ids must be numeric strings for Convert.ToInt32.
    /// </summary>
    void ShowShipReward()
    {
        if (shipIdList == null || shipIdList.Count == 0)
        {
            return;
        }
        string shipId = shipIdList[0];
        shipIdList.RemoveAt(0);
        bool isHaveNext = shipIdList.Count > 0;
        UIBase<RecruitShipUI>.Instance.OpenUI(System.Convert.ToInt32(shipId), isHaveNext, 1, true);
        if (isHaveNext)
        {
            UIBase<RecruitShipUI>.Instance.CloseDelegate = ShowShipReward;
        }
    }

    void ShowItemReward()
    {
        if (item_change == null)
        {
            return;
        }
        List<PropData> list = PropIconHandle.Instance.GetItemDataList(item_change, false);
        List<int> newItemList = PropIconHandle.Instance.NewItemList;
         UIBase<ShowRewardDialogUI>.Instance.ShowUI(list, newItemList, null, EnumShowRewardTitle.GXHD);
    }
}
