/*
 * Drives a share panel for a screenshot texture. ShowUI stores the image path, texture, title and
 * comment, then makes the panel visible; OnVisible resets it to the button frame, shows the gouhao
 * marker while the last share is under seven days old, prefills the input and fills the reward
 * icon and count from config. WeiBoClick swaps to the editor sub-panel showing the texture, and
 * either close button steps back out. The ack handler registered in OnLoad replaces the stored
 * share info and applies item changes when seven or more days passed since the previous share.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Config;
using NetProto;
using NetProto.Api;
using NetProto.Proto;

using Game.UI;

using System.Collections.Generic;

public class ShareUI : UIBase<ShareUI>
{
    public ShareUI()
    {
    }

    /// <summary>
    /// Shown while fewer than seven days have passed since the stored share time, hidden otherwise.
    /// </summary>
    GameObject firstShare;
    GameObject editorShare;
    Transform btnParent;

    RawImage screenshotImg;

    // share action
    private string shareImgPath;
    /// <summary>
    /// Owned by this panel: destroyed when ShowUI replaces it and when the frame's close button is
    /// clicked.
    /// </summary>
    private Texture2D shareImg;
    private string title;
    private string comment;

    /// <summary>
    /// Placeholder text captured once in OnLoad, so each OnVisible rebuilds the input from the same
    /// prefix instead of appending to earlier text.
    /// </summary>
    private string headStr;
    private InputField inputField;

    Image resImg;
    Text resNum;

    MiscellaneousConfig misConfig;

    public override string ComponentName
    {
        get
        {
            return "shareUI";
        }
    }

    protected override string ComponentPath
    {
        get { return "shareUI_prefab"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Common; }
    }

    /// <summary>
    /// Resolves every child by path, wires the click handlers, registers the ack handler and loads
    /// config 59; OnVisible dereferences these fields, so this must run first.
    /// </summary>
    protected override void OnLoad()
    {
        btnParent = GetUIObject("share/frame").transform;
        resImg = GetUIObject(btnParent, "icondim").GetComponent<Image>();
        resNum = GetUIObject(btnParent, "info2").GetComponent<Text>();

        firstShare = GetUIObject(btnParent, "gouhao");
        GameObject weixinFriendBtn = GetUIObject(btnParent, "btn1");
        GameObject weixinMomentsBtn = GetUIObject(btnParent, "btn2");
        GameObject weiboBtn = GetUIObject(btnParent, "btn3");
        GameObject weixinCollectBtn = GetUIObject(btnParent, "btn4");
        GameObject closeBtn = GetUIObject(btnParent, "close");

        editorShare = GetUIObject("shareSecond");
        screenshotImg = GetUIObject(editorShare.transform, "img").GetComponent<RawImage>();
        GameObject closeBtn2 = GetUIObject(editorShare.transform, "close");
        GameObject shareBtn = GetUIObject(editorShare.transform, "share");
        inputField = GetUIObject(editorShare.transform, "InputField").GetComponent<InputField>();

        headStr = GetUIObject(editorShare.transform, "InputField/Placeholder").GetComponent<Text>().text;

        GameObject addImgBtn = GetUIObject(editorShare.transform, "icon1");
        GameObject addAtBtn = GetUIObject(editorShare.transform, "icon2");
        GameObject addBtn = GetUIObject(editorShare.transform, "icon3");
        GameObject addEmojiBtn = GetUIObject(editorShare.transform, "icon4");

        PointerEventTrigger.Get(weixinFriendBtn).onClick = new PointerEventTrigger.VoidDelegate(WeiXinFriendClick);
        PointerEventTrigger.Get(weixinMomentsBtn).onClick = new PointerEventTrigger.VoidDelegate(WeiXinMomentsClick);
        PointerEventTrigger.Get(weiboBtn).onClick = new PointerEventTrigger.VoidDelegate(WeiBoClick);
        PointerEventTrigger.Get(weixinCollectBtn).onClick = new PointerEventTrigger.VoidDelegate(WeiXinCollectClick);
        PointerEventTrigger.Get(closeBtn).onClick = new PointerEventTrigger.VoidDelegate(CloseClick);

        PointerEventTrigger.Get(closeBtn2).onClick = new PointerEventTrigger.VoidDelegate(CancleClick);
        PointerEventTrigger.Get(shareBtn).onClick = new PointerEventTrigger.VoidDelegate(ShareEditorClick);

        PointerEventTrigger.Get(addImgBtn).onClick = new PointerEventTrigger.VoidDelegate(AddImgClick);
        PointerEventTrigger.Get(addAtBtn).onClick = new PointerEventTrigger.VoidDelegate(AddAtBtnClick);
        PointerEventTrigger.Get(addBtn).onClick = new PointerEventTrigger.VoidDelegate(AddBtnClick);
        PointerEventTrigger.Get(addEmojiBtn).onClick = new PointerEventTrigger.VoidDelegate(AddEmojiBtnClick);

        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.everyweek_share_success_ack, SendShareSuccess);

        // Cached once; OnVisible reads its Condition2List on every show.
        misConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(59);

        OnInit();
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// Each show restarts on the button frame with the editor hidden, regardless of where the
    /// previous visit ended.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();

        //first share
        System.DateTime shareTime = TimeUtility.ConvertIntDateTime(Singleton<UserManager>.Instance.ShareInfo.sharetime);
        System.DateTime curTime = TimeManager.Instance.ServerTime;
        System.TimeSpan interval = curTime - shareTime;
        // Example: a stored share time three days before server time gives 3 < 7, so the marker
        // stays active; at exactly 7.0 days or more it is hidden.
        if (interval.TotalDays >= 7f)
        {
            firstShare.gameObject.SetActive(false);
        }
        else
        {
            firstShare.gameObject.SetActive(true);
        }

        btnParent.gameObject.SetActive(true);
        editorShare.SetActive(false);

        // Before the first ShowUI the comment is null, and C# string concatenation treats null as
        // empty, so the field then holds just the prefix.
        inputField.text = headStr + comment;
        inputField.ActivateInputField();

        // Entry 0 is the reward item id used for the icon and entry 1 the count; with [id, 50] the
        // count text becomes "50" through translation 77998. With fewer than two entries the icon
        // and text keep their earlier values.
        List<int> conditionList = misConfig.Condition2List;
        if (conditionList.Count >= 2)
        {
            TranslationConfig numCof = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(77998);
            if (numCof != null)
            {
                numCof.SetText(resNum, conditionList[1].ToString());
            }

            ItemConfig itemCof = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(conditionList[0]);
            resImg.sprite = Summoner.AssetManager.FetchSpriteSync("shareUI", itemCof.icon);
        }
        else
        {
            UDebug.Log("mis config is error");
        }
    }

    /// <summary>
    /// Destroys the previous texture before taking ownership of the new one, so repeated calls do
    /// not keep old textures alive.
    /// </summary>
    public void ShowUI(string mImgPath, Texture2D tex, string title = "", string comment = "")
    {
        // After CloseClick destroys the texture, Unity's overloaded null check reports it as null,
        // so it is not destroyed a second time here.
        if (shareImg != null)
        {
            UnityEngine.Object.Destroy(shareImg);
        }

        shareImgPath = mImgPath;
        shareImg = tex;
        this.title = title;
        this.comment = comment;

        SetVisible(true);
    }

    /// <summary>
    /// A null object is ignored; with the default argument the object is hidden.
    /// </summary>
    public void SetShareBtn(GameObject shareObj, bool isShow = false)
    {
        if (shareObj == null)
        {
            return;
        }

        shareObj.SetActive(isShow);
    }

    //Share Action Callback
    void WeiXinFriendClick(UnityEngine.EventSystems.PointerEventData data)
    {
    }

    void WeiXinMomentsClick(UnityEngine.EventSystems.PointerEventData data)
    {
    }

    /// <summary>
    /// Swaps the button frame for the editor sub-panel and shows the texture stored by ShowUI.
    /// </summary>
    void WeiBoClick(UnityEngine.EventSystems.PointerEventData data)
    {
        btnParent.gameObject.SetActive(false);
        editorShare.SetActive(true);
        screenshotImg.texture = shareImg;
    }

    void WeiXinCollectClick(UnityEngine.EventSystems.PointerEventData data)
    {
    }

    /// <summary>
    /// The texture is destroyed after hiding, so a later show needs a fresh ShowUI to display an
    /// image.
    /// </summary>
    void CloseClick(UnityEngine.EventSystems.PointerEventData data)
    {
        SetVisible(false);
        UnityEngine.Object.Destroy(shareImg);
    }

    /// <summary>
    /// Returns to the button frame without clearing the typed text; the next OnVisible resets it.
    /// </summary>
    void CancleClick(UnityEngine.EventSystems.PointerEventData data)
    {
        editorShare.SetActive(false);
        btnParent.gameObject.SetActive(true);
    }

    void ShareEditorClick(UnityEngine.EventSystems.PointerEventData data)
    {
        UDebug.Log("Share content: " + inputField.text);
    }

    void AddImgClick(UnityEngine.EventSystems.PointerEventData data)
    {

    }

    void AddAtBtnClick(UnityEngine.EventSystems.PointerEventData data)
    {

    }

    void AddBtnClick(UnityEngine.EventSystems.PointerEventData data)
    {

    }

    void AddEmojiBtnClick(UnityEngine.EventSystems.PointerEventData data)
    {

    }

    /// <summary>
    /// Unpacks the server's share_info and stores it as current, keeping the old copy for
    /// comparison. Example: previous share ten days before the new one gives 10 ≥ 7, so the item
    /// change is applied; two days applies nothing. Always returns null.
    /// </summary>
    private object SendShareSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray bytes = new NetProto.Proto.ByteArray(data);

        NetProto.Proto.share_info curInfo = NetProto.Proto.share_info.UnPack(bytes);

        NetProto.Proto.share_info historyInfo = Singleton<UserManager>.Instance.ShareInfo;

        Singleton<UserManager>.Instance.ShareInfo = curInfo;

        long interval = curInfo.sharetime - historyInfo.sharetime;

        System.DateTime shareTime = TimeUtility.ConvertIntDateTime(curInfo.sharetime);
        System.DateTime shareLastTime = TimeUtility.ConvertIntDateTime(historyInfo.sharetime);

        System.TimeSpan shareInterval = shareTime - shareLastTime;

        // Uses the same seven-day threshold as the marker check in OnVisible.
        if (shareInterval.TotalDays >= 7f)
        {
            Singleton<UserManager>.Instance.ChangeItemInfo(curInfo.itemChange);
        }

        return null;
    }
}
