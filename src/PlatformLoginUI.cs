/*
 * Presents the login platform choice and moves through the login states. OnLoad clones a template
 * item for each login SDK type in LoginManager's server info, gives it an icon and a translated
 * label, and names it after the type; it also builds a tip listing the non-tourist types. A click
 * parses the item name back into PlatformLoginType and stores it on the PlatformLoginManager,
 * which SetManager must supply before the view is shown. SetStatus then shows the selection frame
 * or the guest warning, or hides the selection and starts the manager's login.
 */
using Game.Config;
using Game.Event;
using Game.SDK.Login;
using Game.UI;
using Manager;
using Summoner;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EditLogin;

class PlatformLoginUI : UIBase<PlatformLoginUI>
{
    LoginController controller;
    PlatformLoginManager log_manager;
    private GameObject loginPanel;
    private GameObject loginJapan;
    private GameObject loginJapanFrame;
    private GameObject loginJapanGuestWarn;
    private GameObject loginPlatFormItemPrefab;
    private Transform loginPlatFormItemPrefabParent;
    private bool isInit;

    /// <summary>
    /// Current state; the code shown changes it only through SetStatus, and it starts at
    /// SelectPlatform.
    /// </summary>
    public LoginStatus loginStatus = LoginStatus.SelectPlatform;

    /// <summary>
    /// Values start at 1; LoginResult has no setup step in SetStatus and leaves the panels as they
    /// are.
    /// </summary>
    public enum LoginStatus
    {
        SelectPlatform=1,
        Logining,
        LoginResult,
        TouristTips,
    }

    public override string ComponentName
    {
        get
        {
            return "PlatformLoginUI";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as LoginController;
    }

    public void SetManager(PlatformLoginManager manager)
    {
        log_manager = manager;
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.PlatformLogin;
        }
    }

    #region 事件
    protected override string ComponentPath
    {
        get
        {
            return "PlatformLoginUI";
        }
    }

    protected override void OnLoad()
    {
        loginPanel = GetUIObject("LoginPanel");
        loginJapan = GetUIObject("LoginPanelJapan");
        loginPlatFormItemPrefab = GetUIObject("LoginPanelJapan/item");
        loginPlatFormItemPrefabParent = GetUIObject("LoginPanelJapan/frame/items").transform;
        loginJapanFrame = GetUIObject("LoginPanelJapan/frame");
        loginJapanGuestWarn = GetUIObject("LoginPanelJapan/guestWarn");
        Text tip= GetUIObject("LoginPanelJapan/guestWarn/tip").GetComponent<Text>();
        EventTriggerListener.Get(GetUIObject("LoginPanelJapan/guestWarn/btn_cancal")).onClick = OnClickLoginTouristCancel;
        EventTriggerListener.Get(GetUIObject("LoginPanelJapan/guestWarn/btn_ok")).onClick = OnClickLoginTouristOk;
        // With no SDK list, no items are built and the guest tip keeps its prefab text.
        if (LoginManager.Instance.baseServerInfo.LoginSdkTypes != null)
        {
            string tips = string.Empty;
            for (int i = 0; i < LoginManager.Instance.baseServerInfo.LoginSdkTypes.Count; i++)
            {
                GameObject go = GameObject.Instantiate(loginPlatFormItemPrefab);
                // The item name is the type name and is parsed back in OnClickLogin, so it must
                // match a PlatformLoginType member or Enum.Parse throws.
                go.name = LoginManager.Instance.baseServerInfo.LoginSdkTypes[i].loginSdkType.ToString();
                Image img_icon= go.transform.Find("icon").GetComponent<Image>();
                Text txt = go.transform.Find("Text").GetComponent<Text>();
                string spriteDisplay = string.Empty;
                int configDisplay = 0;
                PlatformLoginType type = (PlatformLoginType)Enum.Parse(typeof(PlatformLoginType), go.name);
                switch (type)
                {
                    case PlatformLoginType.AppleAppStore://gamecenter
                        spriteDisplay = "custom_gamecenter";
                        configDisplay = 13080005;
                        // Tourist is left out of the tip; two listed types give "first、second",
                        // joined by the ideographic comma.
                        tips = tips + ((tips == string.Empty ? "" : "、")) + go.name;
                        break;
                    case PlatformLoginType.GooglePlay://google
                        spriteDisplay = "custom_google";
                        configDisplay = 13080006;
                        tips = tips + ((tips == string.Empty ? "" : "、")) + go.name;
                        break;
                    case PlatformLoginType.FaceBook://facebook
                        spriteDisplay = "custom_facebook";
                        configDisplay = 13080009;
                        tips = tips + ((tips == string.Empty ? "" : "、")) + go.name;
                        break;
                    case PlatformLoginType.Twitter://twitter
                        spriteDisplay = "custom_twitter";
                        configDisplay = 13080007;
                        tips = tips + ((tips == string.Empty ? "" : "、")) + go.name;
                        break;
                    case PlatformLoginType.Tourist://self
                        spriteDisplay = "custom_self";
                        configDisplay = 13080008;
                        break;
                }
                img_icon.sprite= AssetManager.FetchSpriteSync("JapanUse_custom", spriteDisplay);
                TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(configDisplay);
                if (config != null)
                {
                    config.SetText(txt);
                }
                EventTriggerListener.Get(go).onClick = OnClickLogin;
                // Passing false keeps the clone's local layout values instead of preserving its
                // world position under the new parent.
                go.transform.SetParent(loginPlatFormItemPrefabParent,false);
                go.SetActive(true);
            }
            // The tip is filled only when both the translation and the tip Text are present.
            TranslationConfig config_tip = DataCenter.Instance.GetConfigData<TranslationConfig>(13080004);
            if (config_tip != null&&tip!=null)
            {
                config_tip.SetText(tip,tips);
            }
        }

        base.OnLoad();
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        // A manager whose current type is Normal sends the user to platform selection; any other
        // type goes straight to logining with that type.
        if (log_manager.CurrentLoginType == PlatformLoginType.Normal)
        {
            SetStatus(LoginStatus.SelectPlatform);
        }
        else
        {
            SetStatus(LoginStatus.Logining);
        }
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
    }

    #endregion

    /// <summary>
    /// 初始化选择
    /// </summary>
    public void SetStatus(LoginStatus status)
    {
        // Records the state before running its setup, so handlers see the new state; LoginResult
        // only records it.
        loginStatus = status;
        switch (loginStatus)
        {
            case LoginStatus.SelectPlatform:
                InitSelectPlatform();
                break;
            case LoginStatus.Logining:
                InitLogining();
                break;
            case LoginStatus.LoginResult:

                break;
            case LoginStatus.TouristTips:
                InitTouristTips();
                break;
        }
    }

    /// <summary>
    /// Warning view: the selection screen stays shown, but its frame is swapped for the guest
    /// warning.
    /// </summary>
    private void InitTouristTips()
    {
        //初始化选择平台框
        loginPanel.SetActive(false);
        loginJapan.SetActive(true);
        loginJapanFrame.SetActive(false);
        loginJapanGuestWarn.SetActive(true);
    }

    void OnClickLoginTouristOk(PointerEventData eventData)
    {
        // The tourist account request is asynchronous. Only when its callback returns uid and
        // token are they saved under the current type, Tourist here, and logining started.
        LoginManager.Instance.GetTouristAccount(
             delegate (string uid, string token)
             {
                 log_manager.SaveLoginType(log_manager.CurrentLoginType, uid, token);
                 SetStatus(LoginStatus.Logining);
             }
        );
        //确认选择游客后操作
    }

    void OnClickLoginTouristCancel(PointerEventData eventData)
    {
        //取消选择游客后操作
        SetStatus(LoginStatus.SelectPlatform);
    }

    /// <summary>
    /// Shows the plain login panel and has the manager initialise the platform before calling
    /// Login; both run each time this state is entered.
    /// </summary>
    private void InitLogining()
    {
        //隐藏选择平台框
        loginPanel.SetActive(true);
        loginJapan.SetActive(false);
        log_manager.InitPlatForm();
        log_manager.Login();
    }

    private void InitSelectPlatform()
    {
        //初始化选择平台框
        loginPanel.SetActive(false);
        loginJapan.SetActive(true);
        loginJapanFrame.SetActive(true);
        loginJapanGuestWarn.SetActive(false);
    }

    /// <summary>
    /// Uses the name of the pressed object, which OnLoad set to the type name. Tourist first asks
    /// for confirmation, and every other type starts logining at once.
    /// </summary>
    void OnClickLogin(PointerEventData eventData)
    {
        log_manager.CurrentLoginType = (PlatformLoginType)Enum.Parse(typeof(PlatformLoginType), eventData.pointerPress.name);
        if (log_manager.CurrentLoginType == PlatformLoginType.Tourist)
        {
            SetStatus(LoginStatus.TouristTips);
        }
        else
        {
            SetStatus(LoginStatus.Logining);
        }
    }
}
