/*
 * Lets the player type an exchange code and send it to the server. OnLoad caches the input field
 * and its placeholder, applies a translation to the input's text component, and wires the change
 * button to ExchangeBtnDown, which passes the typed text to the controller. OpenUI, or the
 * delegate from OpenAction, reparents the panel and clears earlier input. OnUpdate keeps the
 * placeholder hidden while the field has focus.
 */
using System;
using Game.Config;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//兑换码
public class ExchangePagesUI : UIBase<ExchangePagesUI>
{
    InputField inputField = null;
    Text placeholderText = null;
    ExchangePagesController controller;
    public override string ComponentName
    {
        get
        {
            return "ExchangePagesUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ExchangePagesUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    public override void SetController(Controller c)
    {
        controller = (c as ExchangePagesController);
    }

    protected override void OnLoad()
    {
        inputField = GetUIObject("The_input").GetComponent<InputField>();
        placeholderText = inputField.placeholder.GetComponent<Text>();

        GameObject btn_change = GetUIObject("Change_button");
        // Applied only when the config exists, with an empty argument, to the input's text
        // component.
        TranslationConfig traslationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78027);
        if (traslationConfig != null)
        {
            traslationConfig.SetText(inputField.textComponent, string.Empty);
        }

        //订阅兑换图标按钮回调函数
        EventTriggerListener.Get(btn_change).onClick = ExchangeBtnDown;
    }
    /// <summary>
    /// Hides the placeholder while focused and shows it again only once focus is lost with empty
    /// text; leftover text keeps it hidden.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (inputField.isFocused)
        {
            placeholderText.enabled = false;
            return;
        }
        if (inputField.text == string.Empty)
        {
            placeholderText.enabled = true;
        }
    }
    //清除InputField中输入内容
    public void ResetInputField()
    {
        if (inputField)
        {
            inputField.text = string.Empty;
        }
    }

    //显示在父物体下
    public void OpenUI(Transform parent)
    {
        SetVisible(true);
        thisTransform.SetParent(parent);
        ResetInputField();
    }
    /// <summary>
    /// The int argument is ignored; the delegate has the same shape as the one from
    /// CumulateResourceUI.OpenAction. It zeroes the offsets so the panel fills its parent.
    /// </summary>
    public Action<int> OpenAction(Transform form)
    {
        return delegate
        {
            OpenUI(form);
            RectTransform rectTransform = thisTransform.GetComponent<RectTransform>();
            rectTransform.offsetMax = Vector3.zero;
            rectTransform.offsetMin = Vector3.zero;
            thisTransform.localScale = new Vector3(1f, 1f, 1f);
        };
    }

    public Action CloseAction(Transform form)
    {
        return delegate
        {
            SetVisible(false);
            thisTransform.SetParent(form);
        };
    }

    //兑换标签回调
    private void ExchangeBtnDown(PointerEventData data)
    {
        // Sends the text as typed; an empty field sends an empty string.
        controller.SendExchangeReq(inputField.text);
    }
}
