/*
 * Shows a general-purpose modal tips box, built from one of five message layouts under
 * MessageGroup and one of three button layouts under BtnGroup. OnLoad caches those layout children
 * and binds each left button to the cancel handler and each single or right button to the ok
 * handler. Show turns on the UI manager's blur, hides every layout, fills the chosen button row
 * and message area through SetBtnName and SetContentInfo, and then stores the two callbacks.
 * Hiding the box turns the blur off again. Showing the box and cancelling both raise
 * CheckGuideCondition, and SetIconAndNum can refill the count and icon of message layout 1
 * afterwards.
 */
using System;
using UnityEngine;
using Game.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Summoner;
using Game.Config;
using Game.Event;

public class ToolTipBoxUI : UIBase<ToolTipBoxUI>
{

    /// <summary>
    /// Both arrays are indexed by enum value minus one. OnLoad fills them from children in order,
    /// and Show touches every slot, so MessageGroup needs exactly five children and BtnGroup three;
    /// more children would overrun the arrays.
    /// </summary>
    GameObject[] messGroups = new GameObject[5];
    GameObject[] btnGroups = new GameObject[3];
    /// <summary>
    /// Replaced on each Show that passes the load check, so a click runs whichever pair the latest
    /// such Show stored.
    /// </summary>
    Action cancelClick;
    Action sureClick;
    GameObject closeObj;
    Image bgImg;
    /// <summary>
    /// Translation entry that SetIconAndNum uses to write the count.
    /// </summary>
    TranslationConfig font_Num;

    /// <summary>
    /// Background tint for the close object: fully transparent white by default, or black at alpha
    /// 0x3F when Show is asked to set a background colour.
    /// </summary>
    Color normalColor = new Color32(255, 255, 255, 0);
    Color newColor = new Color32(0, 0, 0, 0x3F);

    public override string ComponentName
    {
        get
        {
            return "ToolTipBoxUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ToolTipBoxUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Tips;
        }
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        font_Num = DataCenter.Instance.GetConfigData<TranslationConfig>(78073);
        Transform messGround = GetUIObject("MessageGroup").transform;
        Transform btnGround = GetUIObject("BtnGroup").transform;
        int childCount = messGround.childCount;
        int btnCount = btnGround.childCount;
        for (int i = 0; i < childCount; i++)
        {
            messGroups[i] = messGround.GetChild(i).gameObject;
        }
        for (int i = 0; i < btnCount; i++)
        {
            btnGroups[i] = btnGround.GetChild(i).gameObject;
        }


        closeObj = GetUIObject("CloseBtn");
        bgImg = closeObj.GetComponent<Image>();

        // Layout 0 has a single Button wired to ok. Layouts 1 and 2 each wire LeftBtn to cancel
        // and RightBtn to ok.
        EventTriggerListener.Get(GetUIObject("BtnGroup/0/Button")).onClick = BtnGroupOkClick;

        EventTriggerListener.Get(GetUIObject("BtnGroup/1/LeftBtn")).onClick = BtnGroupCancleClick;
        EventTriggerListener.Get(GetUIObject("BtnGroup/1/RightBtn")).onClick = BtnGroupOkClick;

        EventTriggerListener.Get(GetUIObject("BtnGroup/2/LeftBtn")).onClick = BtnGroupCancleClick;
        EventTriggerListener.Get(GetUIObject("BtnGroup/2/RightBtn")).onClick = BtnGroupOkClick;
    }

    protected override void OnVisible()
    {
        // Raises CheckGuideCondition with this component's name, delayed by 0.01 seconds.
        GameEvent data = new GameEvent();
        data.Param = ComponentName;
        data.DelayTime = 0.01f;
        EventCenter.Instance.SendEvent(EnumEventType.CheckGuideCondition, data);
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        // Pairs with SetBlurActive(true) in Show, so whichever way the box hides, the blur is
        // cleared.
        UIManager.Instance.SetBlurActive(false);
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    void CloseClick(PointerEventData data)
    {
        SetVisible(false);
    }

    void BtnGroupCancleClick(PointerEventData data)
    {
        // While a buttonHint object exists under layout 2's right button, every cancel click is
        // ignored: no callback runs and the box stays open.
        GameObject btn = GetUIObject("BtnGroup/2/RightBtn/buttonHint");
        if (btn != null)
        {
            return;
        }
        if (cancelClick != null)
        {
            cancelClick();
        }
        SetVisible(false);
        // A waiting UI name, if one is set, is announced once through CheckGuideCondition and then
        // cleared, so later cancels do not send it again.
        if (waitUIName != string.Empty)
        {
            GameEvent e = new GameEvent();
            e.Param = waitUIName;
            e.DelayTime = 0.01f;
            EventCenter.Instance.SendEvent(EnumEventType.CheckGuideCondition, e);
            waitUIName = string.Empty;
        }
    }

    void BtnGroupOkClick(PointerEventData data)
    {
        // The callback runs before the box hides, so anything the callback shows in this same box
        // is hidden straight after by SetVisible(false).
        if (sureClick != null)
        {
            sureClick();
        }
        SetVisible(false);
    }

    /// <summary>
    /// Public field, read and cleared only by the cancel handler.
    /// </summary>
    public string waitUIName = string.Empty;


    /// <summary>
    /// 展示通用弹窗
    /// </summary>
    /// <param name="contentType">中间通知区域类型</param>
    /// <param name="btnType">下侧按钮区域类型</param>
    /// <param name="upLineStr">通知区域上行提示文本</param>
    /// <param name="downLineStr">通知区域下行提示文本</param>
    /// <param name="leftBtnName">左侧按钮上的名字，如果只有一个按钮则left按钮生效</param>
    /// <param name="rightBtnName">右侧按钮上的名字</param>
    /// <param name="mCancelClick">取消按钮回调</param>
    /// <param name="mSureClick">确定按钮回调</param>
    public void Show(EnumContentTipsType contentType, EnumBtnTipsType btnType, string upLineStr, string downLineStr, string leftBtnName, string rightBtnName, Action mCancelClick, Action mSureClick, bool isOpenCloseObj = false, bool isSetBgColor = false, string imageName = "", int num = 1)
    {
        // The blur is turned on and visibility is requested before the load check. As a result, an
        // unloaded box returns here with no content set and the previous callbacks still in place.
        UIManager.Instance.SetBlurActive(true);
        SetVisible(true, 1);
        if (!isLoaded)
        {
            return;
        }
        //先隐藏所有，防止渲染错误

        for (int i = 0; i < messGroups.Length; i++)
        {
            messGroups[i].SetActive(false);
        }
        for (int i = 0; i < btnGroups.Length; i++)
        {
            btnGroups[i].SetActive(false);
        }
        //设置按钮部分
        SetBtnName(btnType, leftBtnName, rightBtnName);
        //设置通知部分
        SetContentInfo(contentType, upLineStr, downLineStr, imageName, num);
        //赋值回调
        cancelClick = mCancelClick;
        sureClick = mSureClick;
        // The close object is shown only when isOpenCloseObj is true, and its Image receives the
        // tint chosen below.
        closeObj.SetActive(isOpenCloseObj);
        if (isSetBgColor)
        {
            bgImg.color = newColor;
        }
        else
        {
            bgImg.color = normalColor;
        }
    }

    public void SetIconAndNum(string name, int num, string atlas = null)
    {
        // Both paths are fixed to message layout 1, whatever layout Show selected.
        GameObject textObj = GetUIObject(thisGameObject.transform, "MessageGroup/1/NumText");
        GameObject imgObj = GetUIObject(thisGameObject.transform, "MessageGroup/1/Image");

        if (textObj != null)
        {
            font_Num.SetText(textObj.GetComponent<Text>(), num.ToString());
        }
        if (imgObj != null)
        {
            // With no atlas, the sprite is loaded by name alone; otherwise it is fetched from the
            // named atlas.
            if (string.IsNullOrEmpty(atlas))
            {
                imgObj.GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(name);
            }
            else
            {
                imgObj.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync(atlas, name);
            }
        }

    }

    #region 设置股东相关信息，包括内容部分和按钮部分
    private void SetBtnName(EnumBtnTipsType btnType, string leftName, string rightName)
    {
        // Enum value n selects BtnGroup child n-1, so the button enum must start at 1.
        GameObject btnGroup = btnGroups[(int)btnType - 1];
        btnGroup.SetActive(true);
        if (btnType == EnumBtnTipsType.OneBtn)
        {
            TranslationConfig ConfirmBtn = DataCenter.Instance.GetConfigData<TranslationConfig>(78071);
            Text okBtnText = GetUIObject(btnGroup.transform, "Button/Text").GetComponent<Text>();
            Image okBtnImg = GetUIObject(btnGroup.transform, "Button/Image").GetComponent<Image>();

            // leftName is split on '&' as icon&text or icon&text&background. For example, a&b&c
            // shows icon a and background c from OutCombat_all, with b written through the confirm
            // entry. A name without '&' shows only the text, centred, and hides the icon.
            string[] arr = leftName.Split('&');
            if (arr.Length > 1)
            {
                //image
                okBtnImg.sprite = AssetManager.FetchSpriteSync("OutCombat_all", arr[0]);

                if (ConfirmBtn != null)
                    ConfirmBtn.SetText(okBtnText, arr[1]);

                okBtnImg.gameObject.SetActive(true);
                okBtnText.gameObject.SetActive(true);

                // Moves the text right to make room for the icon. The text-only branch resets it
                // to 0 because the same object is reused between shows.
                okBtnText.transform.localPosition = new Vector3(44, 0, 0);

                if (arr.Length > 2)
                {
                    GetUIObject("Button").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("OutCombat_all", arr[2]);
                }
                else
                {
                    // Without a third part, the button background falls back to comm_btn_h.
                    GetUIObject("Button").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("comm_btn_h", "comm_btn_h");
                }
            }
            else
            {
                if (ConfirmBtn != null)
                    ConfirmBtn.SetText(okBtnText, arr[0]);

                okBtnText.gameObject.SetActive(true);
                okBtnText.transform.localPosition = new Vector3(0, 0, 0);

                okBtnImg.gameObject.SetActive(false);
            }

        }
        else if (btnType == EnumBtnTipsType.TwoBtnImg)
        {
            Text leftBtnText = GetUIObject(btnGroup.transform, "LeftBtn/Text").GetComponent<Text>();
            TranslationConfig CancelBtn =DataCenter.Instance.GetConfigData<TranslationConfig>(78072);
            if(CancelBtn != null)
            CancelBtn.SetText(leftBtnText, leftName);

            // The right name takes the form icon&text or icon&text&background, with the icon drawn
            // from comm_btn_h. If it has no '&', the right button's text and sprites keep whatever
            // an earlier Show left.
            string[] arr = rightName.Split('&');
            Image rightBtnImg = GetUIObject(btnGroup.transform, "RightBtn/Image").GetComponent<Image>();
            Text rightBtnText = GetUIObject(btnGroup.transform, "RightBtn/Text").GetComponent<Text>();
            if (arr.Length > 1)
            {
                rightBtnImg.sprite = AssetManager.FetchSpriteSync("comm_btn_h", arr[0]);
                TranslationConfig OkBtn = DataCenter.Instance.GetConfigData<TranslationConfig>(78073);
                if (OkBtn != null)
                {
                    OkBtn.SetText(rightBtnText, arr[1]);
                }
                if (arr.Length > 2)
                {
                    GetUIObject(btnGroup.transform, "RightBtn").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("OutCombat_all", arr[2]);
                }
                else
                {
                    GetUIObject(btnGroup.transform, "RightBtn").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("NewFrame", "new_btn_G");
                }
            }
        }
        else if (btnType == EnumBtnTipsType.TwoBtn)
        {
            Text leftBtnText = GetUIObject(btnGroup.transform, "LeftBtn/Text").GetComponent<Text>();
            TranslationConfig CancelBtn = DataCenter.Instance.GetConfigData<TranslationConfig>(78074);
            if (CancelBtn != null)
            CancelBtn.SetText(leftBtnText, leftName);


            // The right name is either text or text&background. arr[0] is always written, and the
            // background falls back to new_btn_G from NewFrame.
            string[] arr = rightName.Split('&');
            Text rightBtnText = GetUIObject(btnGroup.transform, "RightBtn/Text").GetComponent<Text>();
            TranslationConfig OkBtn = DataCenter.Instance.GetConfigData<TranslationConfig>(78075);
            if (OkBtn != null)
            {
                OkBtn.SetText(rightBtnText, arr[0]);
            }
            if (arr.Length > 1)
            {
                GetUIObject(btnGroup.transform, "RightBtn").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("OutCombat_all", arr[1]);
            }
            else
            {
                GetUIObject(btnGroup.transform, "RightBtn").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("NewFrame", "new_btn_G");
            }
        }

    }
    private void SetContentInfo(EnumContentTipsType contentType, string contentStr1, string contentStr2, string imageName = "", int num = 1)
    {
        // Enum value n selects MessageGroup child n-1, so the content enum must also start at 1.
        Transform group = messGroups[(int)contentType - 1].transform;
        group.gameObject.SetActive(true);
        if (contentType == EnumContentTipsType.BigChara)
        {
            Text contentText = GetUIObject(group, "Text").GetComponent<Text>();
            TranslationConfig UsePower = DataCenter.Instance.GetConfigData<TranslationConfig>(78064);
            if (UsePower != null)
                UsePower.SetText(contentText, contentStr1);
            GetUIObject(group, "Image").SetActive(false);
        }
        else if (contentType == EnumContentTipsType.BigCharaImg)
        {
            TranslationConfig Attention = DataCenter.Instance.GetConfigData<TranslationConfig>(78065);
            TranslationConfig UsePower = DataCenter.Instance.GetConfigData<TranslationConfig>(78066);
            Text numText = GetUIObject(group, "NumText").GetComponent<Text>();
            // A contentStr2 of the form a_b puts a on the down line and b in NumText; for example,
            // 5_20 gives 5 and 20, and any part after a second '_' is dropped. Without '_', the
            // raw string goes to the down line and NumText keeps its previous value.
            if (contentStr2.Contains("_"))
            {
                TranslationConfig Attention_last = DataCenter.Instance.GetConfigData<TranslationConfig>(78067);
                if (Attention_last != null)
                    Attention_last.SetText(numText, contentStr2.Split('_')[1]);
                Text downLineText = GetUIObject(group, "DownLineText").GetComponent<Text>();
                if (UsePower != null)
                    UsePower.SetText(downLineText, contentStr2.Split('_')[0]);
            }
            else
            {
                GetUIObject(group, "DownLineText").GetComponent<Text>().text = contentStr2;
            }
            Text upineText = GetUIObject(group, "UpLineText").GetComponent<Text>();
            if (Attention != null)
                Attention.SetText(upineText, contentStr1);
        }
        else if (contentType == EnumContentTipsType.BigSmallChara)
        {
            Text upText = GetUIObject(group, "UPLineText").GetComponent<Text>();
            Text downText = GetUIObject(group, "DownLineText").GetComponent<Text>();
            TranslationConfig Upineuse = DataCenter.Instance.GetConfigData<TranslationConfig>(78069);
            TranslationConfig Downeuse = DataCenter.Instance.GetConfigData<TranslationConfig>(78070);
            if (Upineuse != null)
                Upineuse.SetText(upText, contentStr1);
            if (Downeuse != null)
                Downeuse.SetText(downText, contentStr2);
        }
        else if (contentType == EnumContentTipsType.SmallChara)
        {
            Text contentText = GetUIObject(group, "Text").GetComponent<Text>();
            TranslationConfig SellPice = DataCenter.Instance.GetConfigData<TranslationConfig>(78068);
            if (SellPice != null)
                SellPice.SetText(contentText, contentStr1);
        }
        else if (contentType == EnumContentTipsType.TwoLineWithImage)
        {
            // Uses the fixed path of layout 4 rather than the selected group. The image comes from
            // the material atlas by imageName, and the count is shown with an x prefix, so num 3
            // appears as x3.
            Image img = GetUIObject("MessageGroup/4/img_1").GetComponent<Image>();
            img.sprite = AssetManager.FetchSpriteSync("material", imageName);
            GetUIObject("MessageGroup/4/text_3").GetComponent<Text>().text = "x" + num;
        }
    }
    #endregion
}
