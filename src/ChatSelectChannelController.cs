/*
 * Checks a channel number typed into ChatSelectChannelUI. If the text parses as an unsigned
 * integer from 1 to 99, it hides the picker and asks CampMediator to switch the chat channel; any
 * other input is ignored without feedback.
 */
using UnityEngine;
using NetProto;
using NetMsg = NetProto.Proto;
using NetProto.Api;
using NetProto.Dispatcher;
using LitJson;
using Game.UI;

public class ChatSelectChannelController : Controller
{
    CampMediator mediator;

    const uint kChannelMin = 1;
    const uint kChannelMax = 99;

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;

        UIBase<ChatSelectChannelUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    #region Module
    public void ChangeChannel(string text)
    {
        uint channel = 0;
        // Decimals and empty text fail to parse, while '07' parses to 7.
        if (uint.TryParse(text, out channel))
        {
            int checkResult = CanChange(channel);
            if (checkResult == 0)
            {
                UIBase<ChatSelectChannelUI>.Instance.SetVisible(false, 0);
                mediator.ChangeChatChannel(channel);
            }
        }
    }

    /// <summary>
    /// Returns 0 for 1 to 99 and 1 otherwise, so 0 and anything from 100 up are refused. This keeps
    /// choices below ChatController's friend and notice ids 100, 200 and 250.
    /// </summary>
    int CanChange(uint channel)
    {
        int checkResult = 0;

        if (channel < kChannelMin || channel > kChannelMax)
        {
            //提示不是有效的频道
            checkResult = 1;
        }
        return checkResult;
    }
    #endregion
}
