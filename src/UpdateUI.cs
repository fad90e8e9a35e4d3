/*
 * Drives the pre-game update screen. SetVisible(true) creates the UpdateUI prefab under the Canvas
 * and looks up its progress bar, size dialog, buttons and tips. InitEnd hides the init info and
 * has AssetsManager check assets: a reported upgrade leads to Copy, otherwise UpgradeEndCallback
 * sets a loading tip and asks UpdateFeature to check for updates. The handlers added by
 * SetUpdateAction cover the rest: OnHasUpdate shows the download size, OK starts the update,
 * OnContent turns file counts into UpdateGame events, and OnUpdateCompleted hides the progress and
 * unsubscribes. UnLoad destroys the screen and clears its references so it can be built again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Summoner;
using Spine.Unity;
using Game.Config;
using Game.Event;
using Spine;
using Manager;

public class UpdateUI
{
    /// <summary>
    /// Created once, when the class is first used, and shared through Instance.
    /// </summary>
    private static UpdateUI instance = new UpdateUI();

    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
    }
    public static UpdateUI Instance
    {
        get
        {
            return instance;
        }
    }

    private GameObject thisRoot;

    GameObject progressObj;
    Image progressLine;
    Text messageText;
    Text progressText;
    GameObject copy_tips_obj;
    RectTransform progressLine_rt;
    float progressLine_width;
    float progressLine_height;
    GameObject waterSpine;
    GameObject _tipIcon;
    GameObject _tipDialogue;
    Text loadSizeText;
    bool clientReady;

    GameObject _btnOk;
    GameObject _btnCancel;
    GameObject _update_tips;
    GameObject _update_button;

    GameObject initShowObject;

    private bool _isVisible;

    /// <summary>
    /// Passing true builds a new root on every call, while false only deactivates the existing one.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        _isVisible = isVisible;
        if (isVisible)
        {
            Transform Canvas_transform = GameObject.Find("Canvas").transform;
            thisRoot = GameObject.Instantiate(Resources.Load("UI/UpdateUI")) as GameObject;
            thisRoot.transform.SetParent(Canvas_transform);
            thisRoot.transform.localScale = Vector3.one;
            thisRoot.transform.localPosition = Vector3.zero;
            RectTransform asset = thisRoot.transform as RectTransform;
            asset.offsetMax = Vector2.zero;
            asset.offsetMin = Vector2.zero;
            thisRoot.name = "UpdateUI";

            // With the Harmony setting on, the GameAdvice object is shown.
            if (Setting.IsHarmony)
            {
                GameObject gameAdvice = thisRoot.transform.Find("GameAdvice").gameObject;
                gameAdvice.SetActive(true);
            }
            progressObj = thisRoot.transform.Find("Progress").gameObject;
            progressLine = thisRoot.transform.Find("Progress/Loading/Image").GetComponent<Image>();
            messageText = thisRoot.transform.Find("Progress/Des").GetComponent<Text>();
            progressText = thisRoot.transform.Find("Progress/Text").GetComponent<Text>();
            copy_tips_obj = thisRoot.transform.Find("Progress/CopyTips").gameObject;

            // The progress bar stays hidden until the player confirms the download.
            if (progressObj.activeSelf)
            {
                progressObj.SetActive(false);
            }

            waterSpine = thisRoot.transform.Find("Login_bg").gameObject;
            _tipIcon = thisRoot.transform.Find("Prompt").gameObject;
            _tipDialogue = thisRoot.transform.Find("Bounced").gameObject;
            loadSizeText = thisRoot.transform.Find("Bounced/Bg/bg1/Text/txt1").GetComponent<Text>();
            _btnCancel = thisRoot.transform.Find("Bounced/Bg/bg2/left_button").gameObject;
            _btnOk = thisRoot.transform.Find("Bounced/Bg/bg2/right_button").gameObject;
            initShowObject = thisRoot.transform.Find("InitShowInfo").gameObject;


            _btnOk.AddComponent<Button>().onClick.AddListener(OnClickOkButton);
            _btnCancel.AddComponent<Button>().onClick.AddListener(OnClickCancelButton);
            _update_tips = thisRoot.transform.Find("UpdateTips").gameObject;
            _update_button = thisRoot.transform.Find("UpdateTips/Bg/update_button").gameObject;
            _update_button.AddComponent<Button>().onClick.AddListener(OnClickUpdateButton);
        }
        else
        {
            if (thisRoot != null)
                thisRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Makes the logo play at most once over this instance's life.
    /// </summary>
    bool firstPlayLogo = true;

    public void SetUpdateAction()
    {
        UpdateFeature.Instance.onContent += OnContent;
        UpdateFeature.Instance.onProgess += OnProgress;
        UpdateFeature.Instance.onError += OnError;
        UpdateFeature.Instance.onHasUpdate += OnHasUpdate;
        UpdateFeature.Instance.onCompleted += OnUpdateCompleted;
    }
    /// <summary>
    /// 播放主页上的bgm
    /// </summary>
    public void ShowLoginInfo()
    {
        if (!play_bgm)
        {
            PlayBGM();
        }
    }

    private System.Action play_logo_callback;
    /// <summary>
    /// 播放Logo 并显示主页
    /// </summary>
    public void ShowPlayLogo(System.Action callback)
    {
        play_logo_callback = callback;
        // When the logo is skipped or has already played, the callback runs at once; otherwise it
        // runs from CompleteDelegate. This path needs thisRoot built.
        if (!Setting.SkipLogoAnim && firstPlayLogo)
        {
            firstPlayLogo = false;
            Singleton<CoroutineManager>.Instance.StartCoroutine(PlayLogoSpine());
        }
        else
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void InitEnd()
    {
        ShowInitInfo(false);
        CheckUpdate();
    }

    /// <summary>
    /// 检测更新
    /// </summary>
    private void CheckUpdate()
    {
        // Plays the music here and sets play_bgm, so a later ShowLoginInfo does not start it
        // again.
        PlayBGM();
        AssetsManager.Instance.OnHasUpgradeCallback = HasUpgradeCallback;
        AssetsManager.Instance.OnUpgradeEndCallback = UpgradeEndCallback;
        AssetsManager.Instance.CheckAssets();
    }

    private void HasUpgradeCallback(bool result)
    {
        // True starts AssetsManager.Copy; false goes straight to the same step as a finished
        // upgrade.
        if (result)
        {
            AssetsManager.Instance.Copy();
        }
        else
        {
            UpgradeEndCallback();
        }
    }

    private void UpgradeEndCallback()
    {
        Singleton<LoadUnzipUIControl>.Instance.SetLoadingTipsInfo(13063016);
        Summoner.UpdateFeature.Instance.TryCheckUpdate();
    }

    private void OnClickOkButton()
    {
        if (_tipDialogue.activeSelf)
        {
            _tipDialogue.SetActive(false);
        }
        // The first time it is shown, the bar starts empty and the copy tips are hidden.
        if (!progressObj.activeSelf)
        {
            progressObj.SetActive(true);
            copy_tips_obj.SetActive(false);
            if (progressLine != null)
            {
                progressLine.fillAmount = 0;
            }
        }
        if (!_tipIcon.activeSelf)
        {
            _tipIcon.SetActive(true);
        }

        // Passing with_param as true clears the bottom tip until progress events fill it with the
        // percent.
        Singleton<LoadUnzipUIControl>.Instance.SetLoadingTipsInfo(13063015, true);
        UpdateFeature.Instance.ReadyUpdate();
    }

    private void OnClickCancelButton()
    {
        if (_tipDialogue.activeSelf)
        {
            _tipDialogue.SetActive(false);
        }
        // Declining the download closes the application.
        Application.Quit();
    }
    bool play_bgm = false;

    public void PlayBGM()
    {
        play_bgm = true;
        AudioClip soundEffect = Resources.Load("lobby_retake") as AudioClip;
        Singleton<AudioManager>.Instance.PlayMusic(soundEffect);
    }

    public void UnLoad()
    {
        if (thisRoot == null)
        {
            return;
        }
        thisRoot.SetActive(false);
        UnityEngine.Object.Destroy(waterSpine); //备注 必须毁掉 因为有Finish事件
        if (_isVisible)
        {
            _isVisible = false;
        }

        // The root is released through AssetManager, and then the cached fields are nulled so the
        // next SetVisible(true) builds fresh ones.
        AssetManager.DeleteAsset(thisRoot);
        AssetManager.Unload("UpdateUI", true);

        waterSpine = null;
        thisRoot = null;
        progressLine = null;
        messageText = null;
        progressText = null;
        loadSizeText = null;
        progressObj = null;
        logoSpine = null;
        // Reset so the music plays again after the screen is rebuilt.
        play_bgm = false;
    }

    public void ShowInitInfo(bool state)
    {
        if (initShowObject != null)
        {
            initShowObject.SetActive(state);
        }
    }

    void OnGameUpdate(GameEvent mEvent)
    {
        var update_msg = mEvent.Param as UpdateMessage;
        progressLine.fillAmount = update_msg.Progress;
        var t_config = DataCenter.Instance.GetConfigData<TranslationConfig>(78807);
        if (t_config != null)
        {
            // Shows the percent with no decimals, so 0.456 gives "46".
            t_config.SetText(progressText, (update_msg.Progress * 100).ToString("f0"));
        }
        var t_config_2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78808);
        if (t_config_2 != null)
        {
            t_config_2.SetText(messageText, update_msg.Message);
        }
    }

    public void OnUpdateCompleted()
    {
        progressObj.SetActive(false);
        _tipIcon.SetActive(false);

        // Removes the same five handlers that SetUpdateAction added.
        Summoner.UpdateFeature.Instance.onContent -= OnContent;
        Summoner.UpdateFeature.Instance.onProgess -= OnProgress;
        Summoner.UpdateFeature.Instance.onError -= OnError;
        Summoner.UpdateFeature.Instance.onHasUpdate -= OnHasUpdate;
        Summoner.UpdateFeature.Instance.onCompleted -= OnUpdateCompleted;
    }

    //资源更新大小 100%
    void OnContent(int left_number, int max_number)
    {
        // Turns remaining and total counts into progress: 30 left of 120 gives 1 - 0.25 = 0.75.
        // Because the division is in float, a max_number of 0 gives NaN or Infinity instead of
        // throwing.
        float percent = 1.0f - left_number * 1f / max_number;
        var s_data = new UpdateMessage();
        s_data.Progress = percent;
        TranslationConfig t_config = DataCenter.Instance.GetConfigData<TranslationConfig>(76020);
        s_data.Message = t_config.text;
        // LoadUnzipUI listens for UpdateGame and draws this message on its progress bar.
        EventCenter.Instance.SendEvent(EnumEventType.UpdateGame, s_data);
    }

    void OnProgress(float progress)
    {

    }

    void OnError(string msg)
    {
        UnityEngine.Debug.LogError("OnErrorOnErrorOnErrorOnError");
        TranslationConfig t_config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(73079);
        TranslationConfig t_config2 = DataCenter.Instance.GetConfigData<TranslationConfig>(73080);
        TranslationConfig t_config3 = DataCenter.Instance.GetConfigData<TranslationConfig>(76812);
        TranslationConfig t_config4 = DataCenter.Instance.GetConfigData<TranslationConfig>(76813);
        // After logging, the update is asked to resume.
        Summoner.UpdateFeature.Instance.Resume();
    }

    private void OnHasUpdate(ulong files_size)
    {
        ulong total = files_size;

        // Bytes become KB, and only above 1024 KB do they become MB: 5,242,880 bytes gives 5120 KB
        // and then "5.00MB", while 1,048,576 bytes stays "1024.00KB".
        float total_kb = (float)total / 1024;
        float total_mb = 0;
        if (total_kb > 1024)
        {
            total_mb = total_kb / 1024;
        }
        var t_config = DataCenter.Instance.GetConfigData<TranslationConfig>(78811);
        if (t_config != null)
        {
            string total_size = total_mb > 0 ? string.Format("{0:F}MB", total_mb) : string.Format("{0:F}KB", total_kb);
            t_config.SetText(loadSizeText, total_size);
        }
        _tipDialogue.SetActive(true);
    }

    GameObject logoSpine;

    /// <summary>
    /// Shows the logo and hooks the completion of its Spine animation, so the callback waits for
    /// that animation to finish.
    /// </summary>
    private IEnumerator PlayLogoSpine()
    {
        logoSpine = thisRoot.transform.Find("LogoSpine").gameObject;
        logoSpine.SetActive(true);
        var skeletion_graphic = logoSpine.GetComponent<SkeletonGraphic>();
        skeletion_graphic.AnimationState.Complete += CompleteDelegate;
        yield return null;
    }

    /// <summary>
    /// Hides the logo, runs the stored callback and unfreezes the login UI if it is loaded.
    /// </summary>
    public void CompleteDelegate(TrackEntry trackEntry)
    {
        logoSpine.SetActive(false);
        if (play_logo_callback != null)
        {
            play_logo_callback();
        }
        if (EditLoginUI.Instance.IsLoad)
        {
            EditLoginUI.Instance.SetFreezed(false);
        }
    }

    string update_url = string.Empty;

    public void ShowUpdateTips(string url)
    {
        // Keeps the URL for the update button, which opens it with Application.OpenURL.
        update_url = url;
        if (_update_tips != null)
        {
            _update_tips.SetActive(true);
        }
    }

    private void OnClickUpdateButton()
    {
        Application.OpenURL(update_url);
    }
}
