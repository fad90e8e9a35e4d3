/*
 * Shows an error dialog that holds a callback and optional title and description text, which Open
 * stores before making it visible. Closing hides the dialog first and then invokes the callback.
 * If LoginController.NeedReLogin is set, closing also clears every UI and its components and loads
 * the login scene through the loading scene. OnNetworkError turns a network error event into an
 * Open call that uses the event's error string as the description.
 */
using System;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 错误提示窗口
/// </summary>
public class ErrorTipsUI : UIBase<ErrorTipsUI>
{
    public override string ComponentName { get { return "ErrorTips"; } }
    protected override string ComponentPath { get { return "ErrorTips"; } }

    public override global::Game.UI.EnumUIType ComponentType
    {
        get { return global::Game.UI.EnumUIType.Tips; }
    }

    Image mSign;
    Text mName;
    Text mDec;
    private Sprite signSprite;
    private string nameText;
    private string decText;
    /// <summary>
    /// 回调
    /// </summary>
    System.Action mCallBack;

    TranslationConfig nameConfig;
    TranslationConfig desCofig;

    protected override void OnLoad()
    {

        mSign = GetUIObject("message_group1/Image").GetComponent<Image>();
        mName = GetUIObject("message_group1/Text_big").GetComponent<Text>();

        // overrideSorting lets this canvas use its own sort order instead of inheriting the parent
        // canvas's, so the dialog can draw above other panels.
        var ui = thisGameObject.GetComponent<Canvas>();
        ui.overrideSorting = true;
    }

    protected override void OnVisible()
    {
        if (nameText != null && nameConfig != null)
        {
        }
        if (decText != null && desCofig != null)
        {
        }
    }

    protected override void OnDisVisible()
    {
    }

    protected override void OnUnLoad()
    {

    }

    void OnNetworkError(GameEvent mEvent)
    {
        //当发生网络事件的时候//
        NetworkErrorInfo errorInfo = mEvent.Param as NetworkErrorInfo;
        // Param is cast with as, so a missing or different payload makes errorInfo null and this
        // line throws; the title is always null here.
        Open(errorInfo.callBack, null, errorInfo.errorString);
    }

    public void RegisterNetErrorListener()
    {
    }
    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="name"></param>
    public void Open(System.Action callBack, string name = null, string dec = null)
    {
        // A second Open before closing replaces the earlier callback, so only the latest one runs
        // on close.
        mCallBack = callBack;
        this.nameText = name;
        this.decText = dec;
        SetVisible(true, 1);
    }

    private void CloseBtnClick(PointerEventData data)
    {
        // The dialog hides before the callback runs, and the callback runs before any re-login
        // teardown, so the callback still sees the current UI state.
        SetVisible(false, 0);
        if (null != mCallBack)
            mCallBack();
        if (global::LoginController.NeedReLogin)
        {
            UIManager.Instance.ClearAll();
            UIManager.Instance.ClearAllComponent();
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.LoginScene, false, () =>
            {

            }, "LoadingScene");

        }
    }
    




}
