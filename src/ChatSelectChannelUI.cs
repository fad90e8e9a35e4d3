/*
 * Dialog for switching the chat channel: OnLoad wires the confirm and cancel buttons and caps the
 * input field at two characters, and OnVisible empties the field each time it opens. Confirm hands
 * the typed text to the controller's ChangeChannel, and cancel only hides the dialog.
 */
using Game.UI;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Config;

/// <summary>
/// 修改频道界面
/// </summary>
public class ChatSelectChannelUI : UIBase<ChatSelectChannelUI>
{
    #region 成员变量

    private ChatSelectChannelController controller;

    /// <summary>
    /// Maximum characters the channel input accepts; OnLoad applies it to the field.
    /// </summary>
    private const int kCharacterLimit = 2;
    private InputField inputField;
    private TranslationConfig font_Input;
    #endregion

    #region 属性

    public override string ComponentName
    {
        get
        {
            return "ChatSelectChannel";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ChatSelectChannel";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    #endregion

    #region 方法

    public override void SetController(Controller c)
    {
        controller = c as ChatSelectChannelController;
    }

    protected override void OnLoad()
    {
        font_Input = DataCenter.Instance.GetConfigData<TranslationConfig>(11012297);

        GameObject confirmButton = GetUIObject("confirmButton");
        EventTriggerListener.Get(confirmButton).onClick = OnClickConfirmButton;

        GameObject calcelButton = GetUIObject("cancelButton");
        EventTriggerListener.Get(calcelButton).onClick = OnClickCancelButton;

        inputField = GetUIObject("inputField").GetComponent<InputField>();
        inputField.characterLimit = kCharacterLimit;

    }

    protected override void OnVisible()
    {
        // Both the field text and its displayed text component are reset, so an entry from the
        // last opening does not reappear.
        inputField.text = string.Empty;
        font_Input.SetText(inputField.textComponent, string.Empty);
    }


    void OnClickConfirmButton(PointerEventData eventData)
    {
        // The raw text, possibly empty, goes straight to the controller; the dialog does not hide
        // itself here.
        controller.ChangeChannel(inputField.text);
    }

    void OnClickCancelButton(PointerEventData eventData)
    {
        SetVisible(false);
    }

    #endregion
}
