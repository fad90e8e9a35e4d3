//<Summary>
//<抽船差不多一样，偏船的抽奖界面, UI/recruit/RecruitShipUI.prefab>
//<系统流程图：ShipRecruitSys.jpg>
//</Summary>
using DG.Tweening;
using Game;
using Game.Event;
using Game.UI;
using Manager;
using NetProto;
using Newtonsoft.Json;
using Summoner;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NetProto.Api;
using Spine.Unity;
using Game.Config;

/// <summary>
/// 神秘舰船界面
/// </summary>
public class RecruitShipUI : UIBase<RecruitShipUI>
{
    /// <summary>
    /// Drives the reveal screen for a newly obtained warship or accessory (fitting): an optional
    /// draw or letter animation, then an info panel with stars, name, dialogue text and either a
    /// rendered 3D ship model or a fitting icon. OpenUI stores the item id and type, then either
    /// goes straight to InitUI or first captures the screen in CutImage, makes the panel visible
    /// and plays the draw animation (ships) or the letter animation (fittings), each of which ends
    /// in InitUI. InitUI fills the panel through ShowShip or ShowFitting, which set curStarNum; the
    /// star, colour and background tables are then indexed by curStarNum - 1. Scene objects are
    /// found once in OnLoad and cached by key in UIObjDic, and the other methods read them from
    /// there. Closing is ignored until a delay after InitUI. If the ship is still in the user's
    /// new-ship list, closing first offers to lock it, and OnDisVisible releases the render
    /// resources and fires the one-shot OverCallBack.
    /// </summary>
    Dictionary<string, GameObject> UIObjDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Bracket-star objects "kuohao_xing1".."kuohao_xing6" under message_left; InitUI shows only
    /// the one at index curStarNum - 1.
    /// </summary>
    List<GameObject> starList = new List<GameObject>();
    /// <summary>
    /// Six star objects on the letter animation; SetStarAndBGShow shows the first N of them for an
    /// N-star item.
    /// </summary>
    List<GameObject> starLetterList = new List<GameObject>();
    /// <summary>
    /// When true, closing hides the panel and then calls CloseDelegate; when false, CloseDelegate
    /// is cleared first.
    /// </summary>
    bool IsContinue;
    /// <summary>
    /// Holds OpenUI's skipAnim flag; for ships it shortens the close delay in InitUI from 3 to 0.5
    /// seconds.
    /// </summary>
    bool IsPropDraw;
    float isAlreadyHaveTime;
    /// <summary>
    /// Set as a side effect of IsNewShip to the matching entry, so SendLockReq knows which ship
    /// instance to lock.
    /// </summary>
    NewShipInfo newShipInfo;

    /// <summary>
    /// Name text colours indexed by star count minus one, so six entries cover 1 to 6 stars.
    /// </summary>
    Color[] nameColor = new Color[]
    {
        new Color32(249, 251, 255, 255),
        new Color32(176, 237, 246, 255),
        new Color32(151, 214, 243, 255),
        new Color32(176, 178, 255, 255),
        new Color32(236, 207, 74, 255),
        new Color32(249, 149, 238, 255)
    };
    /// <summary>
    /// Rich-text wrappers with the same six colours as nameColor, used where the colour has to
    /// travel inside the string passed to the translation text.
    /// </summary>
    string[] nameColor_D = new string[]
    {
        "<color=#F9FBFF>{0}</color>",
        "<color=#B0EDF6>{0}</color>",
        "<color=#97D6F3>{0}</color>",
        "<color=#B0B2FF>{0}</color>",
        "<color=#ECCF4A>{0}</color>",
        "<color=#F995EE>{0}</color>"
    };
    Color[] jianzhongColor = new Color[]
    {
        new Color32(201, 210, 221, 255),
        new Color32(110, 228, 245, 255),
        new Color32(120, 193, 231, 255),
        new Color32(125, 133, 243, 255),
        new Color32(196, 165, 57, 255),
        new Color32(238, 146, 237, 255)
    };
    /// <summary>
    /// Background sprite names indexed by star count minus one, e.g. a 5-star item loads "jz_bg_5".
    /// </summary>
    string[] BGIcon = new string[] { "jz_bg_1", "jz_bg_2", "jz_bg_3", "jz_bg_4", "jz_bg_5", "jz_bg_6" };

    public override string ComponentName
    {
        /// override keyword is required as it is inherited from UIBase
        get { return "RecruitShipUI"; }
    }
    protected override string ComponentPath
    {
        get { return "RecruitShipUI"; }
    }
    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Tips; }
    }

    #region 模型相关变量

    private RenderTexture tempRt = null;
    /// <summary>
    /// Created lazily as a 1024x1024 ARGB32 texture with a 16-bit depth buffer; the model camera
    /// renders into it and the "Ship/chuan" RawImage shows it. OnDisVisible destroys it and clears
    /// the field, so the next use creates a new one.
    /// </summary>
    private RenderTexture Rt
    {
        get
        {
            if (tempRt == null)
            {
                tempRt = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
            }
            return tempRt;
        }
    }

    private Camera tempModelCamera = null;
    /// <summary>
    /// Lazily obtained from CommonFunction and reused; OnDisVisible detaches its target texture and
    /// deactivates it rather than destroying it.
    /// </summary>
    private Camera ShipModelCamera
    {
        get
        {
            if (tempModelCamera == null)
            {
                tempModelCamera = CommonFunction.RenderModelCamera();
            }
            return tempModelCamera;
        }
    }

    private GameObject tempModelParent = null;
    /// <summary>
    /// Lazily obtained parent under which ShowShip spawns the ship model; if it comes back null, no
    /// model is created.
    /// </summary>
    private GameObject ModelParent
    {
        get
        {
            if (tempModelParent == null)
            {
                tempModelParent = CommonFunction.GetShipDetalModelParent();
            }
            return tempModelParent;
        }
    }
    #endregion

    #region friend

    private Text nameText;
    private Text nationText;
    /// <summary>
    /// Invoked once when the panel is hidden, then cleared, so each OpenUI caller must set it
    /// again.
    /// </summary>
    public System.Action OverCallBack;
    /// <summary>
    /// Called on close only in continue mode; in non-continue mode CloseUI clears it before hiding.
    /// </summary>
    public System.Action CloseDelegate;
    /// <summary>
    /// Chosen by OpenUI or ShowSkinUI and reset to None on hide; it selects which content and close
    /// path is used.
    /// </summary>
    PanelType shipModelType = PanelType.None;
    int configId = 0;
    bool newShipState = false;
    int curStarNum = 0;
    private float delayTime;
    GameObject shipModel;
    private GameObject logoObj;
    private GameObject qRcode;
    /// <summary>
    /// Gate for CloseUI: false from OpenUI until DelaySkipRecruship finishes waiting delayTime
    /// after InitUI.
    /// </summary>
    bool isOnClick;
    #endregion
    //3星6星radom转移到C#动画控制
    ParticleSystem particleFor;
    ParticleSystem particleRev;
    Animation chouka;
    /// <summary>
    /// OpenUI casts its integer argument to this enum, so 1 means Ship and 2 means Accessories.
    /// </summary>
    enum PanelType
    {
        None,
        Ship,
        Accessories,
        SkinInfo
    }
    /// <summary>
    /// Full-screen click target on the draw animation; it is active only while that animation
    /// plays, and a click on it skips to InitUI.
    /// </summary>
    Image RayCastImage;

    /// <summary>
    /// Screenshot captured by CutImage; SetMaterial feeds it to the draw-animation particle
    /// materials as their "_activity" texture.
    /// </summary>
    Texture2D activiteTexture = null;
    /// <summary>
    /// The spine asset path and animation name last applied in ShowShip, kept so
    /// OnSetSpineAnimState can reapply them when the spine state event arrives.
    /// </summary>
    string _lastAnimName = string.Empty;
    string lastFigure = null;
    /// <summary>
    /// Texture that owns the screenshot pixels; it is destroyed on hide and before each new capture
    /// so only one exists at a time.
    /// </summary>
    Texture2D _texture;
    private GameObject shareBtn;

    protected override void OnUpdate()
    {
    }

    /// <summary>
    /// Runs when the panel becomes visible, which lets the particle materials pick up the
    /// screenshot just captured in CutImage.
    /// </summary>
    protected override void OnVisible()
    {
        SetMaterial();
    }

    /// <summary>
    /// Tears down per-showing state: it frees the screenshot and render texture, turns off the
    /// model camera and stops listening for spine events. It then fires and clears OverCallBack,
    /// which runs after the cleanup above.
    /// </summary>
    protected override void OnDisVisible()
    {
        if (_texture != null)
        {
            GameObject.Destroy(_texture);
            _texture = null;
        }

        configId = 0;
        shipModelType = PanelType.None;
        shipModel = null;
        if (ShipModelCamera)
        {
            ShipModelCamera.targetTexture = null;
            ShipModelCamera.gameObject.SetActive(false);
        }
        if (tempRt)
        {
            GameObject.Destroy(tempRt);
            tempRt = null;
        }
        // Pairs with the registration in InitUI so the listener does not stay attached across
        // showings.
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SpineAnimState,OnSetSpineAnimState);
        // Fires at most once per showing because it is cleared right after being invoked.
        if (OverCallBack != null)
        {
            OverCallBack();
            OverCallBack = null;
        }
    }
    protected override void OnUnLoad()
    {
        UIObjDic.Clear();
        starList.Clear();
        CloseDelegate = null;
        starLetterList.Clear();
        lastFigure = null;
        GameObject.Destroy(Rt);
        
    }
    /// <summary>
    /// Looks up every panel object once and caches it by key; all later methods index UIObjDic with
    /// these keys, so a renamed key or path here breaks them.
    /// </summary>
    protected override void OnLoad()
    {
        Debug.Log(444);
        UIObjDic.Clear();
        starLetterList.Clear();
        starList.Clear();
        //跳动部分
        Transform RecruitShipUI = GetUIObject("LetterAni").transform.parent;
        nameText = GetUIObject("ShipInfo/nameE").transform.GetComponent<Text>();
        nationText = GetUIObject("ShipInfo/nation").transform.GetComponent<Text>();
        UIObjDic.Add("letter_yz_anim", GetUIObject(RecruitShipUI, "LetterAni/letter_yz_anim"));
        UIObjDic.Add("ShipInfo", GetUIObject(RecruitShipUI, "ShipInfo"));
        UIObjDic.Add("Background_group", GetUIObject(RecruitShipUI,"ShipInfo/Background_group"));
        UIObjDic.Add("background", GetUIObject(RecruitShipUI, "ShipInfo/Background_group/background"));
        UIObjDic.Add("message_left", GetUIObject(RecruitShipUI, "ShipInfo/message_left"));

        particleFor = GetUIObject(RecruitShipUI, "chouka/Particle System/beijingTextureFor").GetComponent<ParticleSystem>();
        particleRev = GetUIObject(RecruitShipUI, "chouka/Particle System/beijingTextureRer").GetComponent<ParticleSystem>();
        chouka = GetUIObject(RecruitShipUI, "chouka").GetComponent<Animation>();
        RayCastImage = GetUIObject(RecruitShipUI, "chouka/RayCastImage").GetComponent<Image>();
        shareBtn = GetUIObject("ShipInfo/btnShare");
        // The share button is passed to ShareUI here and its click goes to ShareBtnClick.
        Game.UI.UIBase<ShareUI>.Instance.SetShareBtn(shareBtn, false);
        logoObj = GetUIObject("ShipInfo/logo");
        qRcode = GetUIObject("ShipInfo/QRcode");
        EventTriggerListener.Get(shareBtn).onClick = ShareBtnClick;
        UIObjDic.Add("duihuakuang", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang/duihuakuang"));
        UIObjDic.Add("duihuakuang2", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang2/duihuakuang"));
        UIObjDic.Add("talk", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang/duihuakuang/talk"));
        UIObjDic.Add("Text_name", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang/duihuakuang/jianzhong/Text_name"));
        UIObjDic.Add("talk2", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang2/duihuakuang/talk"));
        UIObjDic.Add("Text_name2", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang2/duihuakuang/Text_name"));
        UIObjDic.Add("message_middle", GetUIObject(RecruitShipUI, "ShipInfo/message_middle"));
        UIObjDic.Add("jianzhong_icon", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang/duihuakuang/jianzhong/jianzhong_icon"));
        UIObjDic.Add("jianJi_icon", GetUIObject(RecruitShipUI, "ShipInfo/message_left/duihuakuang/duihuakuang/jianzhong/jianJi_icon"));
        UIObjDic.Add("spin_SkeletonRenderer", GetUIObject(RecruitShipUI, "ShipInfo/message_middle/Ship/renwu/spin_SkeletonRenderer"));
        UIObjDic.Add("new", GetUIObject(RecruitShipUI, "ShipInfo/new"));
        //跳动部分
        UIObjDic.Add("letterShipIcon", GetUIObject(RecruitShipUI, "LetterAni/letter_yz_anim/letter_open2/chuan_icon_zhezhao/chuan_icon"));
        UIObjDic.Add("letterShipRenIcon", GetUIObject(RecruitShipUI, "LetterAni/letter_yz_anim/ren_picture/ren_icon"));
        UIObjDic.Add("letterShipRenIconBg", GetUIObject(RecruitShipUI, "LetterAni/letter_yz_anim/ren_picture/bg"));
        UIObjDic.Add("letterShipName", GetUIObject(RecruitShipUI, "LetterAni/letter_yz_anim/letter_open2/Text_name"));
        UIObjDic.Add("starlv", GetUIObject(RecruitShipUI, "LetterAni/letter_yz_anim/letter_open2/starlv"));

        // Only star objects that exist are added, and later code indexes this list by curStarNum -
        // 1.
        for (int i = 1; i <= 6; i++)
        {
            var starobj = GetUIObject(UIObjDic["message_left"].transform, "kuohao_xing" + i);
            if (starobj != null)
            {
                starList.Add(starobj);
            }
        }
        for (int i = 1; i <= 6; i++)
        {
            starLetterList.Add(GetUIObject(UIObjDic["starlv"].transform, "star" + i));
        }
        // A click on the background is the normal way to close the panel.
        if (UIObjDic["background"] != null)
        {
            EventTriggerListener.Get(UIObjDic["background"]).onClick = CloseUI;
        }

       // Clicking the ray-cast image during the draw animation skips straight to the filled panel.
       PointerEventTrigger.Get(RayCastImage.gameObject).onClick = SkipAnimationBtn;
        SetNameAndNation();
    }
    /// <summary>
    /// Prepares the screen for a screenshot: it hides the share button and the "new" badge and
    /// shows the logo and QR code, then restores all of them in the capture callback.
    /// </summary>
    void ShareBtnClick(PointerEventData data)
    {
        shareBtn.SetActive(false);
        // Remembers the badge state so the callback can restore it exactly, whether it was on or
        // off.
        newShipState = UIObjDic["new"].activeSelf;
        UIObjDic["new"].SetActive(false);
		//SERVEROP-3270 分享风险
        logoObj.SetActive(true);
		qRcode.SetActive(true);
		InputManager.Instance.HideCurrentTouchEffect();
        // The share text comes from translation 79000 with the warship name, or 79001 with the
        // fitting name; for other panel types it stays empty.
        ScreenShotUtil.TakeScreenShot((string path, Texture2D tex) =>
        {
            string picTitle = string.Empty;
            string picContent = string.Empty;
            if (shipModelType == PanelType.Ship)
            {
                var wsConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(configId);
                var showContentConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(79000);
                picContent = string.Format(showContentConfig.text, wsConfig.name);
            }
            else if (shipModelType == PanelType.Accessories)
            {
                var fitConfig = Singleton<DataCenter>.Instance.GetConfigData<FittingConfig>(configId);
                var showContentConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(79001);
                picContent = string.Format(showContentConfig.text,fitConfig.name);
            }
            Game.UI.UIBase<ShareUI>.Instance.ShowUI(path, tex, picTitle, picContent);
            shareBtn.SetActive(true);
            UIObjDic["new"].SetActive(newShipState);
			//SERVEROP-3270 分享风险
            logoObj.SetActive(false);
			qRcode.SetActive(false);
        });

    }
    /// <summary>
    /// Fills the name and nation labels for the current warship, or blanks both when the warship,
    /// nation text or name text config is missing. It is also called from OnLoad, before OpenUI has
    /// set configId.
    /// </summary>
    void SetNameAndNation()
    {
        var wsConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(configId);
        var translationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022018);
        var translationConfig2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022019);
        nameText.enabled = true;
        nationText.enabled = true;
        if (wsConfig != null)
        {
            var configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(wsConfig.nationality);
            // Name text id is the warship id offset by 200000, e.g. configId 1503 reads
            // translation 201503.
            var translationConfigNation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(200000 + configId);
            if (configData != null && translationConfigNation != null)
            {
                if (translationConfig != null && nameText)
                {
                    translationConfig.SetText(nameText, translationConfigNation.text);
                }
                if (translationConfig2 != null && nationText)
                {
                    translationConfig2.SetText(nationText, configData.text);
                }
            }
            else
            {
                if (translationConfig != null && nameText)
                {
                    translationConfig.SetText(nameText, string.Empty);
                }
                if (translationConfig2 != null && nationText)
                {
                    translationConfig2.SetText(nationText, string.Empty);
                }
            }
        }
        else
        {
            if (translationConfig != null && nameText)
            {
                translationConfig.SetText(nameText, string.Empty);
            }
            if (translationConfig2 != null && nationText)
            {
                translationConfig2.SetText(nationText, string.Empty);
            }
        }
    }
    /// <summary>
    /// End of the letter animation: the animator callback set in PlayLeterAnimator lands here, and
    /// the method hands over to InitUI.
    /// </summary>
    public void LetterComplete()
    {

        UIObjDic["letter_yz_anim"].SetActive(false);
        InitUI();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI(PointerEventData data)
    {
        // Skin panels close through RecruiteSkinUI, and this happens before the click-delay gate,
        // so they can close at any time.
        if (shipModelType == PanelType.SkinInfo)
        {
            RecruiteSkinUI.Instance.CloseUI(null);
            return;
        }
        // Clicks before DelaySkipRecruship sets isOnClick are ignored.
        if (!isOnClick)
        {
            return;
        }
        // A ship still in the new-ship list first shows the lock prompt; ShowLockTip removes it
        // from the list, so the prompt's buttons call back into CloseUI and then get past this
        // check.
        if (IsNewShip(configId))
        {
            ShowLockTip();
            return;
        }
        // Continue mode destroys the model, hides the panel and lets the caller chain the next
        // reveal through CloseDelegate.
        if (IsContinue == true)
        {
            GameObject.Destroy(shipModel);
            SetVisible(false);

            if (CloseDelegate != null)
            {
                CloseDelegate();
            }
        }
        else
        {
            // Non-continue ships stop the gain voice line started in ShowShip, looking it up by
            // the same ShipFigureConfig id, before the model and camera are torn down.
            CloseDelegate = null;
            if (shipModelType == PanelType.Ship)
            {
                var shipFigureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(configId);
                var battleLinesConfig = Singleton<DataCenter>.Instance.GetConfigData<BattleLinesConfig>(shipFigureConfig.gainText);
                if (battleLinesConfig != null)
                {
                    Singleton<AudioManager>.Instance.Stop2DVoice(battleLinesConfig.cuename);
                }
                GameObject.Destroy(shipModel);
                if (ShipModelCamera != null)
                {
                    ShipModelCamera.gameObject.SetActive(false);
                }
                SetVisible(false);
            }
            else if (shipModelType == PanelType.Accessories)
            {
                SetVisible(false);
            }
        }
		// Tells the guide flow to advance whenever the panel closes through this path, for both
		// ships and fittings.
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext, null);
    }
    /// <summary>
    /// Skips the draw animation; for ships still in the new-ship list the skip is ignored and the
    /// animation runs to its end.
    /// </summary>
    public void SkipAnimationBtn(PointerEventData data)
    {
        if (IsNewShip(configId))
        {
            return;
        }
        chouka.Stop();
        chouka.gameObject.SetActive(false);
        InitUI();
    }
    /// <summary>
    /// Opens the close gate after delayTime, which InitUI sets to 0.5 seconds for skipped ship
    /// draws and 3 seconds otherwise.
    /// </summary>
    IEnumerator DelaySkipRecruship()
    {
        yield return StaticCoroutine.WaitForSecond(delayTime);
        isOnClick = true;
    }
    #region IBaseUI

    #region private

    /// <summary>
    /// 新获舰船界面打开
    /// </summary>
    /// <param name="configid"></param>
    public void OpenUI(int configid, bool isContinue, int nShipModelType = 1, bool skipAnim = true)
    {
        Debug.Log(333);
        IsContinue = isContinue;
        IsPropDraw = skipAnim;
        shipModelType = (PanelType)nShipModelType;
        configId = configid;
        // Closing stays blocked until InitUI's delay coroutine finishes.
        isOnClick = false;
        // A ship opened with skipAnim goes straight to the panel. Every other case captures the
        // screen first, and CutImage then calls Inits to play the matching animation.
        if (skipAnim == true && nShipModelType == 1)
        {
            SkipChouKaAnim();
        }
        else
        {
            Singleton<CoroutineManager>.Instance.StartCoroutine(CutImage());
        }
    }
    /// <summary>
    /// Shows a skin in the ship panel layout: ship-type icons and stars are hidden, the background
    /// uses the star count of the warship that owns the skin, and RecruiteSkinUI draws the skin
    /// under this panel's transform.
    /// </summary>
    public void ShowSkinUI(Game.Config.GirlSkinConfig girl, Game.Config.ShipSkinConfig ship,EnumSkinType skin= EnumSkinType.Girl)
    {
        SetVisible(true, 1);
        shipModelType = PanelType.SkinInfo;
        chouka.gameObject.SetActive(false);
        UIObjDic["letter_yz_anim"].SetActive(false);
        UIObjDic["ShipInfo"].SetActive(true);
        GetUIObject(UIObjDic["message_middle"].transform, "Ship").SetActive(true);
        UIObjDic["jianzhong_icon"].transform.parent.parent.gameObject.SetActive(false);
        GetUIObject(UIObjDic["message_middle"].transform, "Accessories").SetActive(false);
        for (int i = 1; i <= 6; i++)
        {
            starList[i - 1].SetActive(false);
        }
        UIObjDic["duihuakuang"].transform.parent.gameObject.SetActive(true);
        UIObjDic["duihuakuang2"].transform.parent.gameObject.SetActive(false);
        UIObjDic["duihuakuang"].SetActive(true);
        UIObjDic["duihuakuang"].GetComponent<DOTweenAnimation>().DORestart(true);
        // If both configs are null, curStarNum keeps its value from the previous showing.
        if (girl != null)
        {
            var wConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(girl.shipId);
            curStarNum = wConfig.star;
        }
        else if (ship != null)
        {
            var wConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(ship.shipId);
            curStarNum = wConfig.star;
        }
        UIObjDic["background"].GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(BGIcon[curStarNum- 1]);
        nameText.enabled = false;
        nationText.enabled=false;
        RecruiteSkinUI.Instance.ShowUI(girl, ship, skin,thisTransform);
    }

    /// <summary>
    /// Runs after the screenshot: it makes the panel visible and starts the draw animation for
    /// ships or the letter animation for fittings. Both animations end in InitUI.
    /// </summary>
    private void Inits()
    {
        SetVisible(true, 1);
        if (shipModelType == PanelType.Ship)
        {
            PlayChouKaAnimation();//播放抽卡动画
        }
        else if (shipModelType == PanelType.Accessories)
        {
            PlayLeterAnimator(configId);
        }
    }
    /// <summary>
    /// Builds the final panel and is reached from every path: the direct skip, the animation-skip
    /// click, and the end of either animation. ShowShip or ShowFitting must run first because they
    /// set curStarNum, which the lookups below index with.
    /// </summary>
    private void InitUI()
    {
        UIObjDic["letter_yz_anim"].SetActive(false);
        chouka.gameObject.SetActive(false);
        if (shipModelType == PanelType.Ship)
        {
            ShowShip();
        }
        else if (shipModelType == PanelType.Accessories)
        {
            ShowFitting();
        }
        // A 3-star item loads BGIcon[2], "jz_bg_3"; curStarNum must be 1 to 6.
        UIObjDic["background"].GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(BGIcon[curStarNum - 1]);
        for (int i = 1; i <= 6; i++)
        {
            starList[i - 1].SetActive(false);
        }
        // Only the bracket-star object for the exact star count is shown, and it plays its own
        // animation.
        starList[curStarNum - 1].SetActive(true);
        starList[curStarNum - 1].GetComponent<Animation>().Play();
        // Plays one star sound per star: for 3 stars the voices are ResearchStarClickVoice_1
        // offset by 1, 2 and 3.
        for (int i = 1; i <= 6; i++)
        {
            if (i <= curStarNum)
            {
                Singleton<AudioManager>.Instance.Play2DVoice(AudioPlayHelper.Instance.GetUIVoiceName(EnumUIVoice.ResearchStarClickVoice_1 + i));
            }
        }
        UIObjDic["ShipInfo"].SetActive(true);
        SetNameAndNation();
        // Registered on each InitUI and removed in OnDisVisible; it lets a spine state event
        // restore the ship's animation.
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SpineAnimState,OnSetSpineAnimState);
        // Only ship reveals opened with skipAnim get the short 0.5-second close delay.
        if (IsPropDraw && this.shipModelType == PanelType.Ship)
        {
            delayTime = 0.5f;
        }
        else
        {
            delayTime = 3f;
        }
        Singleton<CoroutineManager>.Instance.StartCoroutine(DelaySkipRecruship());
    }
    /// <summary>
    /// 启动战舰界面的时候的显示
    /// 3d的model显示
    /// </summary>
    private void ShowShip()
    {
        // Fills the ship panel: the spine portrait, ship-type icons, a 3D model rendered to a
        // texture, the gain voice line, the tag and name texts, and the "new" badge; it also sets
        // curStarNum from the warship's star count.
        var wsConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(configId);
        int warShipConfigID = configId;
        int ShipFigureID = wsConfig.figureId;
        string rarity = wsConfig.name;
        curStarNum = wsConfig.star;

        UIObjDic["spin_SkeletonRenderer"].SetActive(true);
        SkeletonAnimation skeletonAnimation = UIObjDic["spin_SkeletonRenderer"].GetComponent<SkeletonAnimation>();
        var figureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(ShipFigureID);
        // The first skill spine path and the MVP animation name are cached so OnSetSpineAnimState
        // can reapply the same animation later.
        lastFigure = figureConfig.SkillPathList[0];
        this._lastAnimName = figureConfig.mvpFigure;
         Util.ChangeSkillSpineAni(skeletonAnimation, lastFigure, figureConfig.mvpFigure);

        CommonFunction.GetShipTypeIconNameByType(UIObjDic["jianzhong_icon"].GetComponent<Image>(), wsConfig.Class);
        string tagStr = figureConfig.tagText;

        CommonFunction.GetShipTypeIconNameByType(UIObjDic["jianJi_icon"].GetComponent<Image>(), wsConfig.Class);
        #region 模型展示
        // The model is rendered by ShipModelCamera into Rt, and Rt is shown on the "Ship/chuan"
        // RawImage, so all three must be set together.
        if (ModelParent != null)
        {
            shipModel = CommonFunction.CreatShipMode(ModelParent.transform,figureConfig.modelMax);
            shipModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // The voice line is looked up by configId as a ShipFigureConfig id, the same lookup
            // CloseUI uses to stop it.
            var attr = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(configId);
            LineVoiceInfo lineVoice = LineVoiceInfo.Instance.GetLineVoiceInfo(attr.gainText, shipModel,false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayVoiceLines, lineVoice);

            GetUIObject(UIObjDic["message_middle"].transform, "Ship/chuan").GetComponent<RawImage>().texture = Rt;
            GetUIObject(UIObjDic["message_middle"].transform, "Ship/chuan").SetActive(true);
            ShipModelCamera.targetTexture = Rt;
            ShipModelCamera.gameObject.SetActive(true);
        }
        else
        {
            UDebug.LogError("load ship model fail");
        }

        #endregion
        GetUIObject(UIObjDic["message_middle"].transform, "Ship").SetActive(true);
        UIObjDic["jianzhong_icon"].transform.parent.parent.gameObject.SetActive(true);
        GetUIObject(UIObjDic["message_middle"].transform, "Accessories").SetActive(false);
        //leftMessage
        var translationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022013);
        if (translationConfig != null)
        {
            translationConfig.SetText(UIObjDic["talk"].GetComponent<Text>(), tagStr);
        }
        var translationConfigA = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022014);
        if (translationConfigA != null)
        {
            translationConfigA.SetText(UIObjDic["Text_name"].GetComponent<Text>(), rarity);
        }
        // IsNewShip here also caches newShipInfo for a later lock request.
        if (IsNewShip(configId))
        {
            UIObjDic["new"].gameObject.SetActive(true);
        }
        else
        {
            UIObjDic["new"].gameObject.SetActive(false);
        }
        // Name colour by rarity, e.g. 4 stars uses nameColor[3].
        UIObjDic["Text_name"].GetComponent<Text>().color = nameColor[curStarNum - 1];
        UIObjDic["duihuakuang"].transform.parent.gameObject.SetActive(true);
        UIObjDic["duihuakuang2"].transform.parent.gameObject.SetActive(false);
        UIObjDic["duihuakuang"].GetComponent<DOTweenAnimation>().DORestart(true);

        // IllustratedHandbookUI checks gifts after each ship reveal.
        UIBase<IllustratedHandbookUI>.Instance.CheckGift();
    }
    /// <summary>
    /// 配件界面的显示
    /// </summary>
    private void ShowFitting()
    {
        // Fittings never show the "new" badge; their quality stands in for the star count used by
        // InitUI's tables.
        UIObjDic["new"].gameObject.SetActive(false);
        int fittingId = configId;
        var attr = Singleton<DataCenter>.Instance.GetConfigData<FittingConfig>(fittingId);
        string rarity = attr.name;
        curStarNum = attr.quality;
        Image Peijian = GetUIObject(UIObjDic["message_middle"].transform, "Accessories/peijian").GetComponent<Image>();
        Peijian.sprite = AssetManager.LoadSpriteSync(attr.icon);
        GetUIObject(UIObjDic["message_middle"].transform, "Accessories").SetActive(true);
        GetUIObject(UIObjDic["message_middle"].transform, "Ship").SetActive(false);
        UIObjDic["jianzhong_icon"].transform.parent.parent.gameObject.SetActive(false);
        //UI文字替换
        var translationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022015);
        if (translationConfig != null)
        {
            translationConfig.SetText(UIObjDic["talk2"].GetComponent<Text>(), attr.limit);
        }
        // The colour goes into the string itself, e.g. quality 5 produces
        // "<color=#ECCF4A>name</color>".
        string str = string.Format(nameColor_D[curStarNum - 1], rarity);
        var translationConfigA = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022017);
        if (translationConfigA != null)
        {
            translationConfigA.SetText(UIObjDic["Text_name2"].GetComponent<Text>(), str);
        }
        UIObjDic["duihuakuang2"].transform.parent.gameObject.SetActive(true);
        UIObjDic["duihuakuang"].transform.parent.gameObject.SetActive(false);
        UIObjDic["duihuakuang2"].GetComponent<DOTweenAnimation>().DORestart(true);
    }
    /// <summary>
    /// Reapplies the cached spine path and animation name each time the spine state event fires.
    /// </summary>
    private void OnSetSpineAnimState(GameEvent obj)
    {
        SkeletonAnimation skeletonAnimation = UIObjDic["spin_SkeletonRenderer"].GetComponent<SkeletonAnimation>();
        Util.ChangeSkillSpineAni(skeletonAnimation, lastFigure, _lastAnimName);
    }
    
    /// <summary>
    /// 修改背景星星颜色
    /// </summary>
    /// <param name="starNum"></param>
    public void SetBgColor(int starNum)
    {
        Debug.Log("starNum:::" + starNum);
        Debug.Log(1111);
        // Picks tint colours by star count: 0 to 2 stars use cyan, 3 blue, 4 purple and 5 gold.
        // Higher counts keep black above and white below.
        Color color1 = Color.black;
        Color color2 = Color.white;
        if (starNum <= 2)
        {
            color1 = new Color(0f, 0.76f, 0.823f, 0.5f);
            color2 = new Color(0f, 0.8f, 0.913f, 0.5f);
        }
        else if (starNum <= 3)
        {
            color1 = new Color(0.102f, 0.666f, 1f, 0.5f);
            color2 = new Color(0f, 0.635f, 1f, 0.5f);
        }
        else if (starNum <= 4)
        {
            color1 = new Color(0.56f, 0.2078f, 1f, 0.5f);
            color2 = new Color(0.611f, 0f, 1f, 0.5f);
        }
        else if (starNum <= 5)
        {
            color1 = new Color(1f, 0.69f, 0.22f, 0.5f);
            color2 = new Color(1f, 0.686f, 0f, 0.5f);
        }
        // Writes the tints to the "_TintColor" of the upper and lower background particle
        // materials of the draw animation.
        ParticleScreenFit color1Script= GetUIObject("chouka/beijing/shang_lizi").transform.GetComponent<ParticleScreenFit>();
        color1Script.GetComponent<Renderer>().material.SetColor("_TintColor", color1);
        ParticleScreenFit color2Script = GetUIObject("chouka/beijing/xia_lizi").transform.GetComponent<ParticleScreenFit>();
        color2Script.GetComponent<Renderer>().material.SetColor("_TintColor", color2);
        Debug.Log(2222);
    }
    /// <summary>
    /// 播放跳动效果
    /// </summary>
    void PlayLeterAnimator(int configid)
    {
        // Fills the letter animation with the item's stars, icon and name, then plays it from the
        // start. Its completion callback leads to LetterComplete and then InitUI.
        UIObjDic["ShipInfo"].gameObject.SetActive(false);
        chouka.gameObject.SetActive(false);
        //赋值
        var nameTextConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022000);
        if (shipModelType == PanelType.Ship)
        {
            var attr = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(configid);
            int warShipConfigID =attr.id;
            int ShipFigureID = attr.figureId;
            var configData = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(ShipFigureID);
            SetStarAndBGShow(attr.star);
            UIObjDic["letterShipRenIcon"].GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(configData.iconMax);
            // Ship portraits use a 196x256 rect scaled by 1.2, while fitting icons use 256x256 at
            // scale 1.
            UIObjDic["letterShipRenIcon"].GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
            UIObjDic["letterShipRenIcon"].GetComponent<RectTransform>().sizeDelta=new Vector2(196,256);
            if (nameTextConfig != null)
            {
                nameTextConfig.SetText(UIObjDic["letterShipName"].GetComponent<Text>(), attr.name);
            }
        }
        else if (shipModelType == PanelType.Accessories)
        {
            var attr = Singleton<DataCenter>.Instance.GetConfigData<FittingConfig>(configid);
            SetStarAndBGShow(attr.quality);
            UIObjDic["letterShipRenIcon"].GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(attr.icon);
            UIObjDic["letterShipRenIcon"].GetComponent<RectTransform>().localScale = Vector3.one;
            UIObjDic["letterShipRenIcon"].GetComponent<RectTransform>().sizeDelta = new Vector2(256, 256);
            if (nameTextConfig != null)
            {
                nameTextConfig.SetText(UIObjDic["letterShipName"].GetComponent<Text>(), attr.name);
            }
        }
        UIObjDic["letter_yz_anim"].SetActive(true);
        // The callback is reassigned on each play so it always goes to LetterComplete.
        UIObjDic["letter_yz_anim"].GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = (GameObject g) => LetterComplete();
        UIObjDic["letter_yz_anim"].GetComponent<Animator>().Play("letter_yanzheng", -1, 0.0f);
    }
    /// <summary>
    /// Shows the first N of the six letter stars and loads the matching backdrop. The parameter
    /// hides the field of the same name, so the field is left unchanged here.
    /// </summary>
    void SetStarAndBGShow(int curStarNum)
    {
        for(int i = 1; i <= 6; i++)
        {
            if (i <= curStarNum)
            {
                starLetterList[i - 1].SetActive(true);
            }
            else
            {
                starLetterList[i - 1].SetActive(false);
            }
        }
        // The backdrop name ends in the count, e.g. 4 loads "com_6sebg04".
        UIObjDic["letterShipRenIconBg"].GetComponent<Image>().sprite = AssetManager.LoadSpriteSync("com_6sebg0" + curStarNum);
    }
    /// <summary>
    /// Starts the draw animation for ships only; the screenshot-based particle backgrounds and the
    /// SetBgColor tints are chosen by the ship's star count.
    /// </summary>
    void PlayChouKaAnimation()
    {
        UIObjDic["ShipInfo"].gameObject.SetActive(false);
        UIObjDic["letter_yz_anim"].SetActive(false);
        chouka.gameObject.SetActive(true);
        // The ray-cast image is on for the length of the animation, so a click can skip it; the
        // completion callback turns it off again.
        RayCastImage.gameObject.SetActive(true);
        if (shipModelType == PanelType.Ship)
        {
            // When the animation ends, the panel is built the same way as for a skip.
            chouka.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = (GameObject g) =>
            {
                RayCastImage.gameObject.SetActive(false);
                InitUI();
            };

            chouka.Play();
            int starnum = 0;
            if (shipModelType == PanelType.Ship)
            {
                var wship = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(configId);
                starnum = wship.star;
            }
            SetBgColor(starnum);
        }
    }
    /// <summary>
    /// Direct path for ships opened with skipAnim: no screenshot and no animation.
    /// </summary>
    void SkipChouKaAnim()
    {
        SetVisible(true, 1);
        InitUI();

    }
    //显示锁住提示
    void ShowLockTip()
    {
        // Shows a two-button prompt whose buttons are wired to SendLockReq and CancleClick. The
        // ship is removed from the new-ship list right away, so this prompt appears once per ship
        // and CloseUI can then close normally.
        if (IsNewShip(configId))
        {
            string cancleStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text;
            string sureStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;
            string shipAttr = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(2068).text;
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, shipAttr, string.Empty, sureStr, cancleStr, CancleClick, SendLockReq, true, true, string.Empty, 1);
            RemoveNewShip(configId);
        }
    }

    /// <summary>
    /// Declining the lock just closes the panel; the ship has already left the new-ship list.
    /// </summary>
    void CancleClick()
    {
        CloseUI(null);
    }
    /// <summary>
    /// Sends a lock request for the instance cached by IsNewShip, then closes. The id stays in
    /// lockShipId for GetShipLockSuccess.
    /// </summary>
    void SendLockReq()
    {
        lockShipId.id = newShipInfo.insId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.warchip_lock_req, lockShipId);
        CloseUI(null);
    }
    /// <summary>
    /// Request message reused for every lock request; its id is read back when the success response
    /// is handled.
    /// </summary>
    NetProto.Proto.entity_id lockShipId = new NetProto.Proto.entity_id();
    /// <summary>
    /// Marks the ship from the last lock request as locked in local user data, and does nothing if
    /// that ship is not found.
    /// </summary>
    public void GetShipLockSuccess()
    {
        var shipdata = Singleton<UserManager>.Instance.GetShipData(lockShipId.id);
        if (shipdata == null)
            return;
        shipdata.LockState = true;
    }

    /// <summary>
    /// Captures the current screen into _texture, then continues with Inits. The capture must
    /// finish before the panel is shown so the draw animation can use it as a backdrop.
    /// </summary>
    IEnumerator CutImage()
    {
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        if (_texture != null)
        {
            GameObject.Destroy(_texture);
            _texture = null;
        }
        _texture = new Texture2D(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), TextureFormat.RGB24,false);
        // Yields once before reading, so the pixels come from a rendered frame.
        yield return StaticCoroutine.waitForFrame;
        // Reads one pixel less than the screen in each direction, so the last row and column of
        // the texture are not filled.
        rect = new Rect(0, 0, Screen.width - 1, Screen.height - 1);
        _texture.ReadPixels(rect, 0, 0,false);
        _texture.Apply();

        // Inits makes the panel visible, which triggers OnVisible and SetMaterial, so the texture
        // must be assigned before that call.
        activiteTexture = _texture;
        Inits();
    }
    //2,3,4,5星动画的特效根据截图变换色调
    void SetMaterial()
    {
        //把图片纹理赋值给 材质
        Material backgroundShang = particleFor.GetComponent<Renderer>().material;
        Material backgroundXia = particleRev.GetComponent<Renderer>().material;
        // Both particle materials receive the same screenshot through the "_activity" property.
        if (backgroundShang != null)
        {
            backgroundShang.SetTexture("_activity", activiteTexture);
        }
        if (backgroundXia != null)
        {
            backgroundXia.SetTexture("_activity", activiteTexture);
        }
    }
    /// <summary>
    /// Linear search for the first new-ship entry with this config id; a match also caches it in
    /// newShipInfo as a side effect.
    /// </summary>
    bool IsNewShip(int configId)
    {
        List<NewShipInfo> newShipInfoList = Singleton<UserManager>.Instance.NewShipInfoList;
        for (int i = 0; i < newShipInfoList.Count; i++)
        {
            if (newShipInfoList[i].configId == configId)
            {
                newShipInfo = newShipInfoList[i];
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes only the first entry with this config id, so a duplicate id would still count as new
    /// afterwards.
    /// </summary>
    void RemoveNewShip(int configId)
    {
        List<NewShipInfo> newShipInfoList = Singleton<UserManager>.Instance.NewShipInfoList;
        int index = 0;
        bool isCon = false;
        for (int i = 0; i < newShipInfoList.Count; i++)
        {
            if (newShipInfoList[i].configId == configId)
            {
                isCon = true;
                index = i;
                break;
            }
        }
        if (isCon)
        {
            newShipInfoList.RemoveAt(index);
        }
    }

    #endregion

    #endregion
}
