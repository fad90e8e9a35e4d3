/*
 * Lets the player type a message of up to 20 characters and sends it through
 * controller.Send_DoLeaveMessage for controller.CurrentUserId. Show turns on the background blur
 * before becoming visible. OnVisible replays the tween on the "down" panel, and OnDisVisible turns
 * the blur off, so both the close and send buttons, which hide the panel, also end the blur.
 */
using DG.Tweening;
using Game.Config;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

public class DormitoryDoMessageUI : UIBase<DormitoryDoMessageUI>
{
    public override string ComponentName { get { return "DormitoryDoMessageUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }
    protected override string ComponentPath { get { return "DormitoryDoMessageUI"; } }

    private DormitoryDoMessageUIController controller;

    private InputField messageInputField;
    private DOTweenAnimation animation;

    public override void SetController(Controller c)
    {
        controller = c as DormitoryDoMessageUIController;
    }

    protected override void OnLoad()
    {
        animation = GetUIObject("down").GetComponent<DOTweenAnimation>();

        messageInputField = GetUIObject("down/MessageInputField/InputField").GetComponent<InputField>();

        EventTriggerListener.Get((GetUIObject("down/CloseButton"))).onClick = (go) =>
        {
            SetVisible(false);
            messageInputField.text = string.Empty;
        };

        EventTriggerListener.Get((GetUIObject("down/SendButton"))).onClick = (go) =>
        {
            controller.Send_DoLeaveMessage(controller.CurrentUserId, messageInputField.text);
            SetVisible(false);
            // Clearing the field after sending means the panel opens empty the next time.
            messageInputField.text = string.Empty;
        };

        messageInputField.onValueChanged.AddListener((go) =>
        {
            string str = messageInputField.text;
            // Truncating reassigns text and raises this listener again; that second call finds 20
            // characters and stops.
            if (str.Length > 20)
            {
                messageInputField.text = str.Substring(0, 20);
            }
        });
    }

    public void Show()
    {
        UIManager.Instance.SetBlurActive(true);
        SetVisible(true,1);
    }

    protected override void OnVisible()
    {
        animation.DORestart();
    }

    protected override void OnDisVisible()
    {
        UIManager.Instance.SetBlurActive(false);
    }

    protected override void OnUnLoad()
    {

    }
}
