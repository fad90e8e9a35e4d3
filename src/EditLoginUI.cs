/*
 * Drives the account screen, which has a login panel and a registration panel whose fields and
 * buttons are looked up in OnLoad. Logging in, registering with typed details and entering as a
 * tourist all end in LoginEnd, which checks the name and password, saves the name and hands both
 * to the EditLoginManager. Both registration routes post a form to the server's registration
 * handler through SendRegisterRequest. The password is held in a field until RegisterResponse
 * reads the reply and, on success, logs in with it. SetController and SetManager must be called
 * before the screen is shown, since OnVisible and LoginEnd use what they supply.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;
using System;
using Summoner;
using UnityEngine.EventSystems;
using Game.Config;
using Game.Http;
using LitJson;
using Game.Event;
using Game.UI;
using EditLogin;

public class EditLoginUI : UIBase<EditLoginUI>
{

    /// <summary>
    /// Set by SetController with an as cast, so it is null if the passed controller is not a
    /// LoginController, and OnVisible would then throw.
    /// </summary>
    LoginController controller;
    GameObject login_LoginPanel;
    GameObject login_RegisterPanel;
    InputField AccoutField;
    InputField PasswordField;
    InputField ReAccoutField;
    InputField RePasswordField;
    InputField RePasswordReField;
    InputField IdCardField;
    //负责登录逻辑
    EditLoginManager log_manager;
    //注册账号信息
    string password;
    /// <summary>
    /// Rebuilt on every read from the current server's URL, so switching servers between requests
    /// changes where the next request goes.
    /// </summary>
    string Url { get { return GameInit.Instance.GetCurrentServerInfo().serverURL + "commonlogin/UserRegHandler.ashx"; } }

    public override string ComponentName
    {
        get
        {
            return "EditLoginUI";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as LoginController;
    }

    public void SetManager(EditLoginManager manager)
    {
        log_manager = manager;
    }
    protected override string ComponentPath
    {
        get
        {
            return "EditLoginUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Login;
        }
    }

    /// <summary>
    /// Every path is relative to this UI's root. The fields found here are used by OnVisible, so
    /// loading must happen first. The tourist buttons on both panels share one handler.
    /// </summary>
    protected override void OnLoad()
    {
        login_LoginPanel = GetUIObject("LoginPanel");
        login_RegisterPanel = GetUIObject("RegisterPanel");
        AccoutField = GetUIObject("LoginPanel/UserName/Input").GetComponent<InputField>();
        PasswordField = GetUIObject("LoginPanel/Key/Input").GetComponent<InputField>();
        ReAccoutField = GetUIObject("RegisterPanel/UserName/Input").GetComponent<InputField>();
        RePasswordField = GetUIObject("RegisterPanel/Key/Input").GetComponent<InputField>();
        RePasswordReField = GetUIObject("RegisterPanel/KeyAgin/Input").GetComponent<InputField>();
        IdCardField = GetUIObject("RegisterPanel/ID/Input").GetComponent<InputField>();
        //登陆面板注册按钮
        EventTriggerListener.Get(GetUIObject("LoginPanel/BtnLogin")).onClick = LoginClick;
        EventTriggerListener.Get(GetUIObject("LoginPanel/BtnRegister")).onClick = RegisterClick;
        EventTriggerListener.Get(GetUIObject("LoginPanel/BtnTourists")).onClick = TouristsClick;
        EventTriggerListener.Get(GetUIObject("RegisterPanel/BtnTourists")).onClick = TouristsClick;
        EventTriggerListener.Get(GetUIObject("LoginPanel/ForgetBtn")).onClick = ForgetKeyClick;
        EventTriggerListener.Get(GetUIObject("RegisterPanel/RegisterAndLoginBtn")).onClick = RegisterAndLoginClick;
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        SetInputFieldFont();
        // PlayerPrefs.GetString returns an empty string for a missing key, so once LoginEnd has
        // deleted the stored password, the password field comes up empty.
        AccoutField.text = PlayerPrefs.GetString("UserAccout");
        PasswordField.text = PlayerPrefs.GetString("PassWord");
        controller.InitClickState();
        if (UIBase<ErrorTipsUI>.Instance != null)
            UIBase<ErrorTipsUI>.Instance.SetVisible(false, 0); //关闭二次确认窗口
        SetFreezed(false);
    }

    #region 账号登陆相关
    /// <summary>
    /// Shared end point for every login route. An empty name or password shows translation 7139 as
    /// a tip and stops there. Otherwise the account name is remembered for the next visit, any
    /// stored password is removed and the pair goes to the manager.
    /// </summary>
    private void LoginEnd(string name, string password)
    {
        if(string.IsNullOrEmpty(name)||string.IsNullOrEmpty(password))
        {
            TranslationConfig config=DataCenter.Instance.GetConfigData<TranslationConfig>(7139);
            if(config!=null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
            }
        }
        else
        {

            PlayerPrefs.SetString("UserAccout", name);
            PlayerPrefs.DeleteKey("PassWord");
            log_manager.LoginEnd(name,password);
        }
    }

    void LoginClick(PointerEventData eventData)
    {
        LoginEnd(AccoutField.text,PasswordField.text);
    }

    void RegisterClick(PointerEventData eventData)
    {
        UDebug.Log("注册");
        login_LoginPanel.gameObject.SetActive(false);
        login_RegisterPanel.gameObject.SetActive(true);
    }

    void ForgetKeyClick(PointerEventData eventData)
    {
        UDebug.Log("忘记密码");
    }

    /// <summary>
    /// Picks a value from 0 to 61. Values 0 to 9 add 48 to give digits, 10 to 35 add 55 to give
    /// uppercase letters that are then lowered, and 36 to 61 add 61 to give lowercase letters. For
    /// example, 12 gives 'C', returned as 'c', and 5 gives '5'.
    /// </summary>
    public char GetChar()
    {

        int i = UnityEngine.Random.Range(0, 62);
        if (i < 10)
        {
            return (char)(i + 48);
        }
        else if (i < 36)
        {
            return char.ToLower((char)(i + 55));
        }
        else
        {
            return (char)(i + 61);
        }

    }


    void TouristsClick(PointerEventData eventData)
    {
        // Seven characters from GetChar form the tourist account name.
        string name = String.Format("{0}{1}{2}{3}{4}{5}{6}", GetChar(), GetChar(), GetChar(), GetChar(), GetChar(), GetChar(), GetChar());
        string pass = "111111";
        WWWForm touristClick = new WWWForm();

        touristClick.AddField("UserName", name);
        touristClick.AddField("UserPassword", pass);
        touristClick.AddField("UserRepassword", pass);
        touristClick.AddField("IdCard", pass);
        touristClick.AddField("_simple", "1");
        SendRegisterRequest(Url, touristClick, pass);
    }

    /// <summary>
    /// 注册账号
    /// </summary>
    /// <param name="eventData"></param>
    void RegisterAndLoginClick(PointerEventData eventData)
    {

        string RePSWd = RePasswordField.text.Trim();
        string name = ReAccoutField.text.Trim();
        // Name and password are trimmed before the check. Both must be non-empty and the password
        // must equal the confirmation field, otherwise translation 7140 is shown and nothing is
        // sent.
        if (RePSWd.CompareTo(RePasswordReField.text) == 0 && name != string.Empty && RePSWd != string.Empty)
        {
            WWWForm form = new WWWForm();
            form.AddField("UserName", name);
            form.AddField("UserPassword", RePSWd);
            form.AddField("UserRepassword", RePSWd);
            form.AddField("IdCard", IdCardField.text);
            form.AddField("_simple", "1");
            SendRegisterRequest(Url, form, RePSWd);
        }
        else
        {
            TranslationConfig config=DataCenter.Instance.GetConfigData<TranslationConfig>(7140);
            if (config != null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
            }
        }
    }

    /// <summary>
    /// Stores the password for RegisterResponse, since only the account name is read from the
    /// server reply. A second request sent before the first reply arrives overwrites it.
    /// </summary>
    public void SendRegisterRequest(string url, WWWForm form, string pass)
    {
        password = pass;
        HttpRequest request = new HttpRequest(url, RegisterResponse, form);
        HttpManager.Instance.Send(request);
    }
    private void RegisterResponse(HttpResponse data)
    {
        UDebug.Log(data.Text);
        JsonData json = JsonMapper.ToObject(data.Text);

        // A status of 1 means success; any other value shows the reply's error text as a tip.
        int state = int.Parse(json["status"].ToString());
        if (state == 1)
        {
            string name= string.Empty;
            // The name comes from data.username. If data has no entries, the name stays empty and
            // LoginEnd shows its empty-field tip.
            for (int i = 0; i < json["data"].Count; i++)
            {
                name = json["data"]["username"].ToString();
            }
            LoginEnd(name, password);
        }
        else
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(json["error"].ToString(), 1);
        }
    }
    #endregion
  
    /// <summary>
    /// Login fields take their text settings from translation 78099 and registration fields from
    /// 78098. A missing entry leaves those fields untouched.
    /// </summary>
    private void SetInputFieldFont()
    {
        TranslationConfig accoutConfig=DataCenter.Instance.GetConfigData<TranslationConfig>(78099);
        if(accoutConfig!=null)
        {
            accoutConfig.SetText(AccoutField.textComponent, string.Empty);
        }
        if(accoutConfig!=null)
        {
            accoutConfig.SetText(PasswordField.textComponent, string.Empty);
        }
        TranslationConfig registConfig=DataCenter.Instance.GetConfigData<TranslationConfig>(78098);
        if(registConfig!=null)
        {
            registConfig.SetText(ReAccoutField.textComponent, string.Empty);
        }
        if(registConfig!=null)
        {
            registConfig.SetText(RePasswordField.textComponent, string.Empty);
        }
        if(registConfig!=null)
        {
            registConfig.SetText(RePasswordReField.textComponent, string.Empty);
        }
        if(registConfig!=null)
        {
            registConfig.SetText(IdCardField.textComponent, string.Empty);
        }
    }
}
