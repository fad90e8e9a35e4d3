/*
 * Drives the role-creation screen of the login flow. It moves through a name entry panel, a timed
 * run of intermediate panels, a press-and-hold fill gauge and a final activation panel with two
 * counting readouts. OnVisible hides every panel and zeroes the counters. The notice dialog, or
 * EndUserNotice directly, then leads to SetFingerAnimStart, which shows the name panel. Holding
 * the gauge runs one FingerTime coroutine through MoveProgress, and releasing it at 100 opens the
 * last panel, whose animation callbacks start the counters and finally call
 * LoginController.LoginAnimFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Manager;
using Summoner;
using UnityEngine.EventSystems;
using Game.Config;
using Game.Event;
using Game.Http;
using Game.UI;

/// <summary>
/// The five panels are switched on and off in sequence, and progress, upProgress and downProgress
/// are shared between the input handlers and the coroutines that animate them.
/// </summary>
public class CreatRoleUI : UIBase<CreatRoleUI>
{

    LoginController controller;
    GameObject namePanel01;
    GameObject namePanel02;
    GameObject namePanel03;
    GameObject namePanel04;
    GameObject namePanel05;
    private GameObject show_healthy_notice_obj;
    private Button show_healthy_notice_btn;
    private Text show_healthy_notice_text;

    Text fingerProgressText;
    Text upProgressText;
    Text downProgressText;

    Image fingerProgressImage;
    Animation txtSliderAnim;

    InputField RoleName;
    byte[] tempByte;
    /// <summary>
    /// Gauge value driven by FingerTime: it rises by 2 per tick while held, falls by 1 per tick
    /// otherwise, and is clamped to 100 at the top.
    /// </summary>
    int progress;
    /// <summary>
    /// Direction set by the last press or release; FingerTime reads it on every tick, so it can
    /// change while the coroutine is running.
    /// </summary>
    bool addProgress;
    /// <summary>
    /// Handle of the running FingerTime coroutine, kept so MoveProgress can stop it before starting
    /// another.
    /// </summary>
    Coroutine fingerIEtor;
    /// <summary>
    /// Counts down from 19 to 8 in UpSlider; InitFingerData restores 19 each time the screen
    /// becomes visible.
    /// </summary>
    int upProgress = 19;
    int downProgress;
    string oldStr = string.Empty;
    string oldStr2 = string.Empty;
    string oldStr3 = string.Empty;
    /// <summary>
    /// Last name text that fit the width limit in OnUpdate; an over-long edit is rolled back to it.
    /// </summary>
    string oldStr4 = string.Empty;
    public override string ComponentName
    {
        get
        {
            return "CreatRoleUI";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as LoginController;
    }

    protected override string ComponentPath
    {
        get
        {
            return "CreateRoleName";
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
    /// Runs every frame to cap the name by display width rather than character count. Each char
    /// above 0x7F counts 2, every other counts 1, and a total of 14 is allowed. For example, seven
    /// wide chars weigh 14 and are kept, but an eighth makes 16 and the text reverts to oldStr4.
    /// </summary>
    protected override void OnUpdate()
    {
        //调整创建角色昵称展示
        int ch1 = 0; int ch2 = 0; 
        for (int i = 0; i < RoleName.text.Length; i++)
        {
            if (this.RoleName.text[i] > 0x7F)
                ch1++;
            else
                ch2++;
        }
        if (ch1 * 2 + ch2 <= 14)
            this.oldStr4 = this.RoleName.text;
        else
            this.RoleName.text = this.oldStr4;
    }
    /// <summary>
    /// Resolves every UI object by path once when the view loads; the results are used without null
    /// checks, so the paths must match the prefab.
    /// </summary>
    protected override void OnLoad()
    {
        oldStr = string.Empty;
        namePanel01 = GetUIObject("Panel");
        namePanel02 = GetUIObject("Panel02");
        namePanel03 = GetUIObject("Panel03");
        namePanel04 = GetUIObject("Panel04");
        namePanel05 = GetUIObject("Panel05");
        show_healthy_notice_obj = GetUIObject("Notice_custom");
        show_healthy_notice_btn = (GetUIObject(show_healthy_notice_obj.transform, "Notice/btnSure").GetComponent<Button>());
        show_healthy_notice_text = GetUIObject(show_healthy_notice_obj.transform, "Notice/Scroll View/Viewport/Msg").GetComponent<Text>();
        // Confirming the notice continues the flow through EndUserNotice.
        show_healthy_notice_btn.onClick.AddListener(EndUserNotice);
        fingerProgressText = GetUIObject(namePanel04.transform, "finger/Num").GetComponent<Text>();
        upProgressText = GetUIObject(namePanel05.transform, "ActiveBlood/mask01/battery/Num02").GetComponent<Text>();
        downProgressText = GetUIObject(namePanel05.transform, "ActiveBlood/mask02/active/Num").GetComponent<Text>();
        fingerProgressImage = GetUIObject(namePanel04.transform, "finger/blood/BloodMask").GetComponent<Image>();
        txtSliderAnim = GetUIObject(namePanel04.transform, "Txt_slider").GetComponent<Animation>();

        RoleName = GetUIObject("Panel/SetName/Input").GetComponent<InputField>();
        TranslationConfig nameConfig=Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13040102);
        if(nameConfig!=null)
        {
            nameConfig.SetText(RoleName.textComponent, string.Empty);
        }

        EventTriggerListener.Get(GetUIObject("Panel/SetName/ConfirmBtn")).onClick = ConfirmClick;
        EventTriggerListener.Get(GetUIObject("Panel/SetName/Input/Dice")).onClick = DiceClick;
        // Press and release on the same finger object drive the gauge in both directions.
        EventTriggerListener.Get(GetUIObject(namePanel04.transform, "finger/finger")).onDown = FingerDownClick;
        EventTriggerListener.Get(GetUIObject(namePanel04.transform, "finger/finger")).onUp = FingerUpClick;
    }

    /// <summary>
    /// Hides the error tips, login and server list windows if they exist, then resets all gauge
    /// state and panels so reopening the screen starts from zero. The gauge label and lower readout
    /// are then written with the reset values, both 0.
    /// </summary>
    protected override void OnVisible()
    {
            base.OnVisible();
            if (UIBase<ErrorTipsUI>.Instance != null)
                UIBase<ErrorTipsUI>.Instance.SetVisible(false, 0); //关闭二次确认窗口
            if (UIBase<EditLoginUI>.Instance != null) //关闭登录界面
                UIBase<EditLoginUI>.Instance.SetVisible(false,0);
            if (UIBase<ServiceUI>.Instance != null)  //关闭服务器列表
            UIBase<ServiceUI>.Instance.SetVisible(false,0);

        InitFingerData();
        TranslationConfig fingerConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022034);
        if (fingerConfig != null)
        {
            fingerConfig.SetText(fingerProgressText, progress.ToString());
        }
        TranslationConfig upConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022036);
        if (upConfig != null)
        {
            upConfig.SetText(downProgressText, downProgress.ToString());
        }
    }

    void DiceClick(PointerEventData eventData)
    {
        UDebug.Log("骰子");
        // Replaces whatever was typed; OnUpdate then applies the same width limit to the generated
        // name.
        RoleName.text = controller.RandomRoleName();
    }

    void ConfirmClick(PointerEventData eventData)
    {
        UDebug.Log("确定");
        // Passes the raw input text; the only length control is the OnUpdate width cap.
        controller.ConfirmRoleName(RoleName.text);
    }

    /// <summary>
    /// Looks up the music config by id and asks for it to be played by sending a PlayBGM event. Id
    /// 1014 is used when the name panel opens and 1015 when the final panel opens.
    /// </summary>
    public void PlayBgMusic(int musicId)
    {
        MusicConfig bgMusicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(musicId);
        MusicInfo newMusicInfo = MusicInfo.Instance.GetMusicInfo(bgMusicConfig.name, true, 3, true);
        EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, newMusicInfo);
    }
    /// <summary>
    /// Sends a voice event after the given delay; AnimMiddleEvent uses it with a 6 second delay.
    /// </summary>
    IEnumerator LaterPlayeMusic(EnumUIVoice type, float time)
    {
        yield return StaticCoroutine.WaitForSecond(time);
        NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(type);
        EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);
        yield return null;
    }

    /// <summary>
    /// Shows the notice dialog only when default server data exists with its state flag set and the
    /// dialog object was found. Otherwise it goes straight on through EndUserNotice, so both paths
    /// end the same way. The message is a translated template filled with the text of a config file
    /// loaded synchronously.
    /// </summary>
    public void ShowUserNotice()
    {
        ServerManager.ServerData data = ServerManager.Instance.GetDefultData();
        if(data!=null&&data.state&&show_healthy_notice_obj!=null)
        {
            if (show_healthy_notice_text != null)
            {
                TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(13071100);
                string str = AssetManager.LoadConfigSync("JapanProvisionConfig", ".txt");
                config.SetText(show_healthy_notice_text, new object[] { str });
                ContentSizeFitter sizefitter = show_healthy_notice_text.GetComponent<ContentSizeFitter>();
                // Recomputes the text height now so the scroll view matches the new message
                // length.
                sizefitter.SetLayoutVertical();
            }
            show_healthy_notice_obj.SetActive(true);
        }
        else
        {
            EndUserNotice();
        }
    }

    /// <summary>
    /// Closes the dialog and moves to the name panel, either directly when Setting.SkipLoginAnim is
    /// set or after the intro movie.
    /// </summary>
    private void EndUserNotice()
    {
        if (show_healthy_notice_obj != null)
        { 
            show_healthy_notice_obj.SetActive(false);
        }
        UnityEngine.Debug.Log("调用视频动画方法PlayMovie");
        
        if (Setting.SkipLoginAnim)
        {
            SetFingerAnimStart();
        }
        else
        {
            Singleton<CoroutineManager>.Instance.StartCoroutine(PlayMovie());
        }
    }
    /// <summary>
    /// Plays the intro movie full screen, waits one frame, then opens the name panel through
    /// SetFingerAnimStart.
    /// </summary>
    IEnumerator PlayMovie()
    {
        UnityEngine.Debug.Log("开始播放视频动画");
        Handheld.PlayFullScreenMovie("LoginMovieForFhone.mov", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        UnityEngine.Debug.Log("播放视频动画结束");
        yield return StaticCoroutine.waitForFrame;
        SetFingerAnimStart();
        yield return null;
    }
    /// <summary>
    /// Steps from the name panel through panel 02 for 1 second and panel 03 for 2.2 seconds to the
    /// gauge panel 04, where the hold prompt voice is sent. The caller must run it as a coroutine.
    /// </summary>
    public IEnumerator ShowAnimPanel()
    {
        namePanel01.SetActive(false);
        namePanel02.SetActive(true);
        yield return StaticCoroutine.WaitForSecond(1f);
        namePanel02.SetActive(false);

        namePanel03.SetActive(true);
        yield return StaticCoroutine.WaitForSecond(2.2f);
        namePanel03.SetActive(false);

        namePanel04.SetActive(true);
        NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.Openging_finger02);
        EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);

        yield return null;
    }

    /// <summary>
    /// Shows the name panel and starts background music 1014; the other panels stay as
    /// InitFingerData left them.
    /// </summary>
    public void SetFingerAnimStart()
    {
        namePanel01.SetActive(true);
        PlayBgMusic(1014);

     
    }


    /// <summary>
    /// Each 0.05 second tick adds 2 while held or subtracts 1 after release, then updates the label
    /// and fill image. Holding from 0 takes 50 ticks, about 2.5 seconds, to reach 100; there the
    /// value is clamped, the slider text animation plays and the loop ends. Falling to 0 also ends
    /// it.
    /// </summary>
    IEnumerator FingerTime()
    {
        TranslationConfig fingerConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022034);
        while (progress < 100 && progress >= 0)
        {
            if (addProgress)
            {
                progress += 2;
            }
            else
            {
                progress--;
            }

            // Clamping before drawing means an odd step such as 99 + 2 still shows 100 and a full
            // fill.
            if (progress >= 100)
            {
                progress = 100;
                txtSliderAnim.Play("LoginConfirm_TxtSlider03");
            }

            if (fingerConfig != null)
            {
                fingerConfig.SetText(fingerProgressText, progress.ToString());
            }
            // Dividing by 100f gives a float fraction; integer division would yield only 0 or 1.
            fingerProgressImage.fillAmount = progress / 100f;
            if (progress >= 100 || progress <= 0) yield break;
            yield return StaticCoroutine.WaitForSecond(0.05f);
        }

        yield return null;
    }

    /// <summary>
    /// Stops the previous FingerTime before starting a new one, so only one coroutine changes
    /// progress; two running at once would step it twice per tick.
    /// </summary>
    private void MoveProgress()
    {
        if (fingerIEtor != null)
        {
            Singleton<CoroutineManager>.Instance.StopCoroutine(fingerIEtor);
        }
        fingerIEtor = Singleton<CoroutineManager>.Instance.StartCoroutine(FingerTime());
    }

    /// <summary>
    /// A press does nothing once the gauge is full; otherwise it sets the rising direction,
    /// restarts FingerTime and sends the press voice.
    /// </summary>
    void FingerDownClick(PointerEventData eventData)
    {
        if (progress < 100)
        {
            addProgress = true;
            MoveProgress();

            NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.Openging_finger01);
            EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);
        }
    }

    /// <summary>
    /// Releasing at 100 finishes the gauge: panel 04 gives way to panel 05, the ActiveBlood
    /// animation callbacks are hooked up, and music 1015 and two voices are sent. Releasing earlier
    /// only reverses the direction, so the gauge drains.
    /// </summary>
    void FingerUpClick(PointerEventData eventData)
    {
        if (progress >= 100)
        {
            namePanel04.SetActive(false);
            namePanel05.SetActive(true);

            AnimationCallUI animationCallUI = GetUIObject(namePanel05.transform, "ActiveBlood").GetComponent<AnimationCallUI>();
            // The callbacks are assigned with =, so each new assignment replaces the earlier one
            // rather than adding to it.
            animationCallUI.onItemPlayAnimationMiddle = AnimMiddleEvent;
            animationCallUI.onItemPlayAnimationComplete = AnimFinishEvent;

            PlayBgMusic(1015);
            NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.Openging_finger03);
            EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);
            NewVersionVoiceInfo mahan = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.Openging_mahan);
            EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, mahan);
        }
        else
        {
            addProgress = false;
            MoveProgress();
        }
    }

    /// <summary>
    /// Hands control back to LoginController when the activation animation completes.
    /// </summary>
    void AnimFinishEvent(GameObject go)
    {
        controller.LoginAnimFinish();
    }

    /// <summary>
    /// At the animation midpoint, sends the activating voice, schedules the activated voice 6
    /// seconds later and starts both readout counters together.
    /// </summary>
    void AnimMiddleEvent(GameObject go)
    {
        NewVersionVoiceInfo activedVoice = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.Openging_activing);
        EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, activedVoice);
        Singleton<CoroutineManager>.Instance.StartCoroutine(LaterPlayeMusic(EnumUIVoice.Openging_actived, 6f));
        Singleton<CoroutineManager>.Instance.StartCoroutine(UpSlider());
        Singleton<CoroutineManager>.Instance.StartCoroutine(DownSlider());
    }

    
    /// <summary>
    /// Counts upProgress down by 1 every 0.4 seconds from 19 to 8, 11 steps taking about 4 seconds,
    /// and writes each value through config 11022035.
    /// </summary>
    IEnumerator UpSlider()
    {
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11022035);
        while (upProgress > 8)
        {
            upProgress--;
            if (config != null)
            {
                config.SetText(upProgressText, upProgress.ToString());
            }
            if (upProgress <= 8) yield break;
            yield return StaticCoroutine.WaitForSecond(0.4f);
        }
        yield return null;
    }
   
    /// <summary>
    /// Counts downProgress up by 1 every 0.04 seconds from 0 to 100, about 4 seconds in all.
    /// </summary>
    IEnumerator DownSlider()
    {
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11022036);
        while (downProgress < 100)
        {
            downProgress++;
            if (config != null)
            {
                config.SetText(downProgressText, downProgress.ToString());
            }
            if (downProgress >= 100) yield break;
            yield return StaticCoroutine.WaitForSecond(0.04f);
        }
        yield return null;
    }

    /// <summary>
    /// Restores the counters to their starting values and hides all five panels; OnVisible calls it
    /// before writing the readouts.
    /// </summary>
    void InitFingerData()
    {
        progress = 0;
        addProgress = false;
        upProgress = 19;
        downProgress = 0;
        namePanel01.SetActive(false);
        namePanel02.SetActive(false);
        namePanel03.SetActive(false);
        namePanel04.SetActive(false);
        namePanel05.SetActive(false);
    }
}
