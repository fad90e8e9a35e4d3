/*
 * Sends use_item requests and handles the use_box success reply. A zero errorcode applies the item
 * changes to UserManager and strips negative quantities from the list, while any other code shows
 * its translation tip. The callback set by SetWaitBoxCallBack then receives the box info in either
 * case.
 */
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

using NetProto;
using Game.Config;
using NetProto.Proto;
using NetProto.Api;
using NetProto.Dispatcher;

public class WaitingController : Controller
{
    private Action<open_box_info> action;

    //-------------------------------------------------------------------------------
    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.use_box_succuess_ack, OnOpenBoxRequestSuccess);
    }

    public void SendServerAndWaitBox(use_item item)
    {
        NetCore.Instance.Send(ENetMsgId.use_item_req, item); 
    }

    public void SetWaitBoxCallBack(Action<open_box_info> callback)
    {
        action = callback;
    }

    object OnOpenBoxRequestSuccess(byte[] data)
    {
        //解包数据
        ByteArray byteArray = new ByteArray(data);
        open_box_info boxInfo = Proto.open_box_info.UnPack(byteArray);
		if (boxInfo.errorcode == 0)
		{
			UserManager.Instance.ChangeItemInfo(boxInfo.itemChange);
            List<item_info> items = new List<item_info>();
            for (int i = 0; i < boxInfo.itemChange.item.Length; i++)
            {
                // Filtering happens after ChangeItemInfo has applied every change, so only the
                // callback sees the reduced list; quantities [3, -1, 0] become [3, 0].
                if (boxInfo.itemChange.item[i].quanity < 0)
                    continue;
                items.Add(boxInfo.itemChange.item[i]);
            }
            boxInfo.itemChange.item = items.ToArray();
		}
		else
		{
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(boxInfo.errorcode);
            ShowTipsUI.Instance.ShowTips(config.text, 1);
		}
        // The callback is kept after use, so it runs again for later replies until it is replaced.
        if (action != null)
            action(boxInfo);

        return null;
    }

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        WaitingUI.Instance.SetController(this);

    }

    public override void Exit()
    {

    }



}
