/*
 * Runs a screen with three arena cards, Light, Medium and Heavy, of which one at a time is
 * centered and widened to show its step, scores, rank, recent results and a reward-list button.
 * OnLoad looks up every widget by hierarchy path, binds the click handlers, sends an arena info
 * request and then fills the cards through InitData and FreshUI from the arena info UserManager
 * already holds. Clicking a card refreshes the action-point readout, then FreshState hides the
 * parts that will change, DOTween resizes the three cards and a Show coroutine fades those parts
 * back in and records the new card in beforeState. The reward panel lists the ArenaRankConfig rows
 * of one arena type in reverse order and scrolls toward the player's step, and OnUpdate redraws
 * the season countdown about once a second. FreshState indexes AreanfoList directly, so
 * GetAeranInfoData must already have stored every arena type that DuanweiDiac holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PvpUI : UIBase<PvpUI>
{
    /// <summary>
    /// Set by SetController; supplies the rank-change checks, the percent value, the ship lists for
    /// the add-ship panel and a mediator used for item backgrounds.
    /// </summary>
    private PvpController controller;

    public override string ComponentName
    {
        get { return "PVPChoose"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.Camp; }
    }

    protected override string ComponentPath
    {
        get { return "PVPChoose"; }
    }

    /// <summary>
    /// 三个UI阶段
    /// </summary>
    public enum PageState
    {
        /// <summary>
        /// None and Left share the value 0, so each switch on PageState handles a Left state
        /// through its None case, and (int)state gives 0, 1 or 2, which is used directly as the
        /// arena type and the index into executions.
        /// </summary>
        None = 0,
        Left = 0,
        Middle = 1,
        Right = 2,
    }

    /// <summary>
    /// Records which card was centered before the latest switch. It is written only at the end of
    /// the Show coroutines and read by FreshState and the Show coroutines to pick the title and
    /// consume block that must be hidden and faded back in.
    /// </summary>
    public enum BeforeState
    {
        Left=0,Middle=1,Right=2
    }

    public PageState state;
    private BeforeState beforeState;
    public override void SetController(Controller c)
    {
        // The as-cast leaves controller null when c is not a PvpController, and the later calls
        // such as controller.IsUp would then throw.
        controller = c as PvpController;
    }

    protected override void OnInit()
    {
        base.OnInit();
        // A fresh screen always starts with the Light card centered, which matches the starting
        // widths applied by FreshWithState for None.
        state = PageState.None;
        // The entry animation plays unless the campaign state is AreanExit; in that case the side
        // panels are placed directly without tweening.
        PlayTwenn(CampMediator.CampaignState != EnumCampaignState.AreanExit);
        // Only the centered card's reward button may take clicks, even though the others are also
        // present in the layout.
        RewardBtnResh(state);
    }

    /// <summary>
    /// Jumps to a page with no animation. Unlike the card click handlers it leaves curArena,
    /// beforeState and the action-point readout unchanged.
    /// </summary>
    public void RestState(PageState page)
    {
        state = page;
        FreshWithState();
        RewardBtnResh(state);
    }

    /// <summary>
    /// Applies the final look of a state at once. The centered card is 1000 wide and the others are
    /// 400, which matches the end values of the DOPreferredSize tweens in the click handlers. Only
    /// the centered card shows its score block and reward button.
    /// </summary>
    private void FreshWithState()
    {
        switch (state)
        {
            case PageState.None:
                LightCard.preferredWidth = 1000;
                MediumCard.preferredWidth = 400;
                HeavyCard.preferredWidth = 400;
                LightScore.GetComponent<CanvasGroup>().alpha = 1;
                LightRewardBtn.GetComponent<CanvasGroup>().alpha = 1;
                LightConsume.GetComponent<CanvasGroup>().alpha = 1;
                LightTitle.GetComponent<CanvasGroup>().alpha = 1;
                MediumScore.GetComponent<CanvasGroup>().alpha = 0;
                MediumRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                MediumConsume.GetComponent<CanvasGroup>().alpha = 1;
                MediumTitle.GetComponent<CanvasGroup>().alpha = 1;
                HeavyScore.GetComponent<CanvasGroup>().alpha = 0;
                HeavyRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                HeavyConsume.GetComponent<CanvasGroup>().alpha = 1;
                HeavyTitle.GetComponent<CanvasGroup>().alpha = 1;
                break;
            case PageState.Middle:
                LightCard.preferredWidth = 400;
                MediumCard.preferredWidth = 1000;
                HeavyCard.preferredWidth = 400;
                LightScore.GetComponent<CanvasGroup>().alpha = 0;
                LightRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                LightConsume.GetComponent<CanvasGroup>().alpha = 1;
                LightTitle.GetComponent<CanvasGroup>().alpha = 1;
                MediumScore.GetComponent<CanvasGroup>().alpha = 1;
                MediumRewardBtn.GetComponent<CanvasGroup>().alpha = 1;
                MediumConsume.GetComponent<CanvasGroup>().alpha = 1;
                MediumTitle.GetComponent<CanvasGroup>().alpha = 1;
                HeavyScore.GetComponent<CanvasGroup>().alpha = 0;
                HeavyRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                HeavyConsume.GetComponent<CanvasGroup>().alpha = 1;
                HeavyTitle.GetComponent<CanvasGroup>().alpha = 1;
                break;
            case PageState.Right:
                LightCard.preferredWidth = 400;
                MediumCard.preferredWidth = 400;
                HeavyCard.preferredWidth = 1000;
                LightScore.GetComponent<CanvasGroup>().alpha = 0;
                LightRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                LightConsume.GetComponent<CanvasGroup>().alpha = 1;
                LightTitle.GetComponent<CanvasGroup>().alpha = 1;
                MediumScore.GetComponent<CanvasGroup>().alpha = 0;
                MediumRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                MediumConsume.GetComponent<CanvasGroup>().alpha = 1;
                MediumTitle.GetComponent<CanvasGroup>().alpha = 1;
                HeavyScore.GetComponent<CanvasGroup>().alpha = 1;
                HeavyRewardBtn.GetComponent<CanvasGroup>().alpha = 1;
                HeavyConsume.GetComponent<CanvasGroup>().alpha = 1;
                HeavyTitle.GetComponent<CanvasGroup>().alpha = 1;
                break;
        }
    }

    /// <summary>
    /// 播放入场动画
    /// </summary>
    /// <param name="isplay"></param>
    private void PlayTwenn(bool isplay)
    {
        // When isplay is true, the two DOTweenAnimation components and both legacy Animation
        // components start their clips.
        if (isplay)
        {
            LeftTween.DOPlay();
            RightTween.DOPlay();
            TopTween.Play();
            mainAnimation.Play();
        }
        else
        {
            // Setting anchoredPosition to zero places both panels at once in place of their
            // tweens; Vector3.zero converts implicitly to Vector2.zero.
            LeftTween.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            RightTween.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
    }

    #region 组件

    private DOTweenAnimation DoA1;
    private DOTweenAnimation DoA2;
    private DOTweenAnimation DoA3;
    private DOTweenAnimation LeftTween;
    private DOTweenAnimation RightTween;
    private Animation TopTween;

    private GameObject closeAddRoleBtn;
    private GameObject closeRewardBtn;
    private GameObject AddPeopleBtn;
    private GameObject ShopBtn;
    private GameObject StartBtn;
    private GameObject HelpBtn;
    private GameObject CloseBtn;
    private GameObject TimeObj;
    private Text TiemText;

    private Text SuipianNum;

    private Text LightLimit;
    private Text MediumLimit;
    private Text HeavyLimit;

    private Text AcitonText;

    /// <summary>
    /// These LayoutElements are what makes a card centered: its preferredWidth goes to 1000 while
    /// the other two go to 400, either at once in FreshWithState or through DOPreferredSize in the
    /// click handlers.
    /// </summary>
    private LayoutElement LightCard;
    private LayoutElement MediumCard;
    private LayoutElement HeavyCard;

    private Transform LightScore;
    private Transform MediumScore;
    private Transform HeavyScore;

    private Transform LightTitle;
    private Transform MediumTitle;
    private Transform HeavyTitle;

    private Transform LightConsume;
    private Transform MediumConsume;
    private Transform HeavyConsume;

    /// <summary>
    /// The reward buttons are the objects named 0, 1 and 2 in the hierarchy, and RestScrollView
    /// parses that object name as the arena type whose list it opens.
    /// </summary>
    private GameObject LightRewardBtn;
    private GameObject MediumRewardBtn;
    private GameObject HeavyRewardBtn;

    private GameObject AddActionBtn;
    private GameObject RewardPanel;
    private GameObject AddRolePane;
    private GameObject AddActionPanel;

    private UIWarpContent RewardWarp;
    /// <summary>
    /// Despite its name this holds the content node of the main card scroll view, and FreshUI
    /// treats its first three children as card roots when writing placeholder text.
    /// </summary>
    private Transform RewardWarpContent;

    private Transform AddRoleLayout;


    private Animation mainAnimation;
    #endregion

    protected override void OnLoad()
    {
        LeftTween = GetUIObject("xingdongdian").GetComponent<DOTweenAnimation>();
        RightTween = GetUIObject("rightBtns").GetComponent<DOTweenAnimation>();
        TopTween = GetUIObject("pvp_anniuquyu").GetComponent<Animation>();
        mainAnimation = GetUIObject("main").GetComponent<Animation>();
        //按键枚举
        AddPeopleBtn = GetUIObject("pvp_anniuquyu/btnAdd");
        ShopBtn = GetUIObject("pvp_anniuquyu/btnShop");
        StartBtn = GetUIObject("rightBtns/btnIn");
        HelpBtn = GetUIObject("xingdongdian/help");
        CloseBtn = GetUIObject("Title_noclose/CloseBtn");

        TimeObj = GetUIObject("pvp_anniuquyu/time");
        TiemText = GetUIObject("pvp_anniuquyu/time/num").GetComponent<Text>();

        SuipianNum = GetUIObject("leftBtns/clip/clipmain/num").GetComponent<Text>();

        closeAddRoleBtn = GetUIObject("AddRole/frame/close");
        closeRewardBtn = GetUIObject("Reward/frame/close");

        LightLimit = GetUIObject("main/Scroll View/Viewport/Content/Light/consume/Number").GetComponent<Text>();
        MediumLimit = GetUIObject("main/Scroll View/Viewport/Content/Medium/consume/Number").GetComponent<Text>();
        HeavyLimit = GetUIObject("main/Scroll View/Viewport/Content/Heavy/consume/Number").GetComponent<Text>();

        LightCard = GetUIObject("main/Scroll View/Viewport/Content/Light").GetComponent<LayoutElement>();
        MediumCard = GetUIObject("main/Scroll View/Viewport/Content/Medium").GetComponent<LayoutElement>();
        HeavyCard = GetUIObject("main/Scroll View/Viewport/Content/Heavy").GetComponent<LayoutElement>();

        LightTitle = GetUIObject("main/Scroll View/Viewport/Content/Light/title").transform;
        MediumTitle = GetUIObject("main/Scroll View/Viewport/Content/Medium/title").transform;
        HeavyTitle = GetUIObject("main/Scroll View/Viewport/Content/Heavy/title").transform;

        LightScore = GetUIObject("main/Scroll View/Viewport/Content/Light/score").transform;
        MediumScore = GetUIObject("main/Scroll View/Viewport/Content/Medium/score").transform;
        HeavyScore = GetUIObject("main/Scroll View/Viewport/Content/Heavy/score").transform;

        // Object names here double as arena type ids: Light is 0, Medium is 1 and Heavy is 2.
        LightRewardBtn = GetUIObject("main/Scroll View/Viewport/Content/Light/0");
        MediumRewardBtn = GetUIObject("main/Scroll View/Viewport/Content/Medium/1");
        HeavyRewardBtn = GetUIObject("main/Scroll View/Viewport/Content/Heavy/2");

        LightConsume = GetUIObject("main/Scroll View/Viewport/Content/Light/consume").transform;
        MediumConsume = GetUIObject("main/Scroll View/Viewport/Content/Medium/consume").transform;
        HeavyConsume = GetUIObject("main/Scroll View/Viewport/Content/Heavy/consume").transform;

        AcitonText = GetUIObject("xingdongdian/clip/clipmain/num").GetComponent<Text>();

        AddActionBtn = GetUIObject("xingdongdian/clip/clipmain/add");
        RewardPanel = GetUIObject("Reward");
        AddRolePane = GetUIObject("AddRole");
        AddActionPanel = GetUIObject("AddActionPanel");

        RewardWarp = GetUIObject("Reward/frame/Scroll View/").GetComponent<UIWarpContent>();
        RewardWarpContent = GetUIObject("main/Scroll View/Viewport/Content").transform;

        AddRoleLayout = GetUIObject("AddRole/frame/cards").transform;

        //组件绑定
        EventTriggerListener.Get(AddPeopleBtn).onClick = AddRoleClick;
        EventTriggerListener.Get(ShopBtn).onClick = ShopClick;
        EventTriggerListener.Get(StartBtn).onClick = StartClcik;
        EventTriggerListener.Get(HelpBtn).onClick = HelpClick;
        EventTriggerListener.Get(CloseBtn).onClick = CloseClick;
        // The card objects themselves are the click targets that switch the centered arena.
        EventTriggerListener.Get(LightCard.gameObject).onClick = LightClick;
        EventTriggerListener.Get(MediumCard.gameObject).onClick = MediumClick;
        EventTriggerListener.Get(HeavyCard.gameObject).onClick = HeavyClick;
        EventTriggerListener.Get(closeAddRoleBtn).onClick = HideAddRolePanel;
        EventTriggerListener.Get(closeRewardBtn).onClick = HideRewardPanel;
        // All three reward buttons share one handler, which tells them apart only by the name of
        // the clicked object.
        EventTriggerListener.Get(LightRewardBtn).onClick = RestScrollView;
        EventTriggerListener.Get(MediumRewardBtn).onClick = RestScrollView;
        EventTriggerListener.Get(HeavyRewardBtn).onClick = RestScrollView;
        EventTriggerListener.Get(AddActionBtn).onClick = AddAction;

        // The request carries no payload. InitData and FreshUI below read the arena info already
        // stored in UserManager, not a reply to this call.
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.arena_basicinfo_req, null);
        /// 设置组件元素数据
        InitData();
        /// 设置UI
        FreshUI();
    }

    private MusicConfig musicConfig;

    protected override void OnVisible()
    {
        base.OnVisible();
        // The music config is fetched once and cached, while the PlayBGM event is sent again every
        // time the screen becomes visible.
        if (musicConfig == null)
        {
            musicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1002);
        }

        var info = MusicInfo.Instance.GetMusicInfo(musicConfig.name, true, 1f, true);
        EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, info);
    }

    /// <summary>
    /// 数据
    /// </summary>
    private ArenaData arenaDta;

    /// <summary>
    /// One shared list instance: GetRewarList clears and refills it, and the reward warp callbacks
    /// and WrapTeen read it.
    /// </summary>
    List<ArenaRankConfig> RewardList = new List<ArenaRankConfig>();

    /// <summary>
    /// Maps arena type to the player's step in that arena; any arena type missing from it makes
    /// CurDuanwei fall back to 1.
    /// </summary>
    private Dictionary<byte, sbyte> DuanweiDiac = new Dictionary<byte, sbyte>();
    /// <summary>
    /// Maps arena type to its full record. Only GetAeranInfoData fills it; FreshState, the card
    /// click handlers and StartClcik read it.
    /// </summary>
    public Dictionary<int, arena_basic_type_info> AreanfoList = new Dictionary<int, arena_basic_type_info>();

    /// <summary>
    /// Assigned only by the card click handlers, and null when the clicked arena type is missing
    /// from AreanfoList. It stays null until a card has been clicked.
    /// </summary>
    private arena_basic_type_info curArena;



    /// <summary>
    /// Season id from the arena info; passed to the controller to get the ship ids and bonus values
    /// for the add-ship panel and the formation screen.
    /// </summary>
    private int CurSeanSon;
    /// <summary>
    /// Step of the arena in view. RestScrollView and FreshState set it, WrapTeen uses it to pick a
    /// scroll target and RefreshRewardInfo uses it to highlight the matching row.
    /// </summary>
    private int CurDuanwei;
    /// <summary>
    /// Action points for the selected arena and their configured cap, drawn together by
    /// FreshAction.
    /// </summary>
    private int CurAction;
    private int MaxJionNum;

    /// <summary>
    /// Per-arena cost limits read from ConstConfig and written onto the three cards' consume
    /// labels.
    /// </summary>
    private int Limit1;
    private int Limit2;
    private int Limit3;

    private int replaceId;
    /// <summary>
    /// Taken from AreanfoList by FreshState and passed on to the formation screen; it keeps its
    /// previous value when the new arena type is missing.
    /// </summary>
    private int CurVictory;

    /// <summary>
    /// 刷新动画间隔时间
    /// </summary>
    private float Animtontime = 0.45f;
    /// <summary>
    /// The Show coroutines wait 0.1 s before starting their 0.2 s fades, so fading runs from 0.1 s
    /// to 0.3 s while the 0.45 s width tween is still under way.
    /// </summary>
    private float waittime = 0.1f;
    private float duration = 0.2f;
    private float time = 0;
    /// <summary>
    /// 天梯倒计时时间
    /// </summary>
    private float Djstime =1;
    /// <summary>
    /// Loads the stored arena info, builds the arena-type-to-step map, reads the cost limits, wires
    /// the reward list callbacks and subscribes to action-point updates. When there is no arena
    /// info it returns early, leaving the limits at 0, the warp callbacks unset and the listener
    /// unregistered.
    /// </summary>
    public void InitData()
    {
        arenaDta = new ArenaData();
        /// 添加竞技场基本信息
        arenaDta.AremaInfo = UserManager.Instance.GetArenaInfo();
        if (arenaDta.AremaInfo == null)
        {
            UDebug.LogWarning("Arena Data is null!");
            return;
        }
        CurSeanSon = arenaDta.AremaInfo.seasonid;
        for (int i = 0; i < arenaDta.AremaInfo.arenaInfo.Length; i++)
        {
            // The indexer overwrites, so if two entries share an arena type the later one's step
            // wins.
            DuanweiDiac[arenaDta.AremaInfo.arenaInfo[i].arenatype] = arenaDta.AremaInfo.arenaInfo[i].step;
        }
        if (DuanweiDiac.ContainsKey(0))
        {
            CurDuanwei = DuanweiDiac[0];
        }
        else
        {
            CurDuanwei = 1;
        }
        /// 获取三个竞技场的消耗上限
        Limit1 = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostLimt1").value;
        Limit2 = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostLimt2").value;
        Limit3 = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostLimt3").value;

        replaceId = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaJoinItem").value;

        // The reward list builds its rows from the PvpRewardItem prefab, scrolls on its first
        // initialization and fills each row through RefreshRewardInfo.
        RewardWarp.goItemPrefab = "PvpRewardItem";
        RewardWarp.onFirstInitializeItem = FirstFresh;
        RewardWarp.onInitializeItem = RefreshRewardInfo;

        // Paired with the UnRegisterListener calls in CloseClick and OnUnLoad.
        EventCenter.Instance.RegisterListener(EnumEventType.ArenaAction, FreshActionDta);
    }

    /// <summary>
    /// 刷新UI
    /// </summary>
    public void FreshUI()
    {
        // Draws the three cards. It first resets every score label to placeholder text and hides
        // the rank-state icon and result slots, then overwrites them from each arena record it
        // finds, so a card with no record keeps the placeholders. It ends by refreshing the action
        // readout for the current state.
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(78835);
        text.SetText(LightLimit, Limit1);
        text.SetText(MediumLimit, Limit2);
        text.SetText(HeavyLimit, Limit3);

        TranslationConfig placeholderText = DataCenter.Instance.GetConfigData<TranslationConfig>(78836);
        for (int i = 0; i < 3; i++)
        {
            // These finds assume the content node has at least three children, each with the score
            // sub-tree.
            placeholderText.SetText(RewardWarpContent.GetChild(i).Find("score/Total/Number").GetComponent<Text>());
            placeholderText.SetText(RewardWarpContent.GetChild(i).Find("score/Rank/Number").GetComponent<Text>());
            placeholderText.SetText(RewardWarpContent.GetChild(i).Find("score/Present/Number").GetComponent<Text>());
            placeholderText.SetText(RewardWarpContent.GetChild(i).Find("score/Ranklevel/Number").GetComponent<Text>());
            placeholderText.SetText(RewardWarpContent.GetChild(i).Find("score/Rank/Percent").GetComponent<Text>());
            // A fully transparent colour hides the rank-state icon until an arena record makes it
            // opaque below.
            RewardWarpContent.GetChild(i).Find("score/Ranklevel/state").GetComponent<Image>().color = new Color(0, 0, 0, 0);
            // Only combo children 1 to 5 are reset; child 0 is left as it is.
            for (int j = 1; j < 6; j++)
            {
                Image ss = RewardWarpContent.GetChild(i).Find("score/Combo").GetChild(j).Find("Image").GetComponent<Image>();
                ss.color = new Color(ss.color.r, ss.color.g, ss.color.b, 0);
            }
        }

        // Without arena info the cards stay on placeholders and the season timer is hidden.
        if (arenaDta.AremaInfo == null)
        {
            TimeObj.SetActive(false);
            return;
        }
        for (int i = 0; i < arenaDta.AremaInfo.arenaInfo.Length; i++)
        {
            Transform btn = null;
            int type = 0;
            arena_basic_type_info currinfo = arenaDta.AremaInfo.arenaInfo[i];
            // Arena type 0 maps to the Light card and 1 to the Medium card; any other value goes
            // to the Heavy card.
            if (currinfo.arenatype == 0)
            {
                btn = LightCard.transform;
                type = 0;
            }
            else if (currinfo.arenatype == 1)
            {
                btn = MediumCard.transform;
                type = 1;
            }
            else
            {
                btn = HeavyCard.transform;
                type = 2;
            }
            //等级
            TranslationConfig levelText = DataCenter.Instance.GetConfigData<TranslationConfig>(78840);
            levelText.SetText(btn.Find("score/Ranklevel/Number").GetComponent<Text>(), currinfo.step);
            btn.Find("score/Ranklevel/state").GetComponent<Image>().color = new Color(1, 1, 1, 1);
            //段位升级状态
            if (controller.IsUp((int)currinfo.rankPercent, type, currinfo.step, currinfo.rankNum))
            {
                Sprite changeup = Summoner.AssetManager.FetchSpriteSync("PVPin", "weijie_up");
                btn.Find("score/Ranklevel/state").GetComponent<Image>().sprite = changeup;
            }
            else if (controller.IsDown((int)currinfo.rankPercent, type, currinfo.step, currinfo.rankNum))
            {
                Sprite change = Summoner.AssetManager.FetchSpriteSync("PVPin", "weijie_down");
                btn.Find("score/Ranklevel/state").GetComponent<Image>().sprite = change;
            }
            else if (controller.isNotChange((int)currinfo.rankPercent, type, currinfo.step, currinfo.rankNum))
            {
                Sprite changedown = Summoner.AssetManager.FetchSpriteSync("PVPin", "weijie_normal");
                btn.Find("score/Ranklevel/state").GetComponent<Image>().sprite = changedown;
            }

            //胜点
            TranslationConfig maxScoreText = DataCenter.Instance.GetConfigData<TranslationConfig>(78838);
            maxScoreText.SetText(btn.Find("score/Total/Number").GetComponent<Text>(), currinfo.maxscore);
            TranslationConfig scoreText = DataCenter.Instance.GetConfigData<TranslationConfig>(78839);
            scoreText.SetText(btn.Find("score/Present/Number").GetComponent<Text>(), currinfo.score);

            // A rankNum of 0 shows the placeholder text instead of a rank number.
            if (currinfo.rankNum == 0)
            {
                scoreText.SetText(btn.Find("score/Rank/Number").GetComponent<Text>(), placeholderText.text);
            }
            else
            {
                scoreText.SetText(btn.Find("score/Rank/Number").GetComponent<Text>(), currinfo.rankNum);
            }

            //排名
            string strtemp;
            // Formatting with "0.00" and parsing back rounds the ratio to two decimals before
            // scaling, for example 0.12345 becomes "0.12", then 0.12, and shows as 12.
            var temp = controller.ChangeStep(currinfo.rankPercent, currinfo.rankNum);
            strtemp = temp.ToString("0.00");
            var ratio = float.Parse(strtemp);
            TranslationConfig percentText = DataCenter.Instance.GetConfigData<TranslationConfig>(78841);
            if (currinfo.rankNum == 0)
            {
                percentText.SetText(btn.Find("score/Rank/Percent").GetComponent<Text>(), ratio * 100);
            }
            else
            {
                percentText.SetText(btn.Find("score/Rank/Percent").GetComponent<Text>(), ratio * 100);
            }

            // A record with maxscore 0 has its rank number and percent replaced by the
            // placeholder, overriding the values set just above.
            if (currinfo.maxscore == 0)
            {
                placeholderText.SetText(btn.Find("score/Rank/Number").GetComponent<Text>());
                placeholderText.SetText(btn.Find("score/Rank/Percent").GetComponent<Text>());
            }
            //连胜-荣誉结算
            for (int j = 0; j < currinfo.fightResult.Length; j++)
            {
                Image img = btn.Find("score/Combo").GetChild(currinfo.fightResult[j].fightnum).Find("Image")
                    .GetComponent<Image>();
                Sprite ok = Summoner.AssetManager.FetchSpriteSync("PVPin", "ok");
                Sprite nook = Summoner.AssetManager.FetchSpriteSync("PVPin", "nook");
                img.color = new Color(img.color.r,img.color.g,img.color.b,1);
                img.sprite = currinfo.fightResult[j].fightresult ? ok : nook;
            }
        }

        // (int)state is 0, 1 or 2, the same value FreshAction takes as an arena type.
        FreshAction((int)state);

        // The timer is hidden here and shown again by OnUpdate on its next one-second tick if
        // seasontime is not zero.
        TimeObj.SetActive(false);
    }


    /// <summary>
    /// Hides everything that the matching Show coroutine will fade back in. This covers the new
    /// centered card in full, the score block and reward button on the other cards, and the title
    /// and consume block of the previously centered card, which is changing width.
    /// </summary>
    private void FreshState()
    {

        switch (state)
        {
            case PageState.None:
                if (DuanweiDiac.ContainsKey(0))
                {
                    CurDuanwei = DuanweiDiac[0];
                    // This indexes AreanfoList with the same key DuanweiDiac has, and throws
                    // KeyNotFoundException if GetAeranInfoData has not stored that arena type.
                    CurVictory = AreanfoList[0].victory;
                }
                else
                {
                    CurDuanwei = 1;
                }
                LightScore.GetComponent<CanvasGroup>().alpha = 0;
                LightConsume.GetComponent<CanvasGroup>().alpha = 0;
                LightRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                LightTitle.GetComponent<CanvasGroup>().alpha = 0;

                MediumScore.GetComponent<CanvasGroup>().alpha = 0;
                MediumRewardBtn.GetComponent<CanvasGroup>().alpha = 0;

                HeavyScore.GetComponent<CanvasGroup>().alpha = 0;
                HeavyRewardBtn.GetComponent<CanvasGroup>().alpha = 0;

                // Only the previously centered card's title and consume block are hidden, because
                // only that card and the new one change width; the third card's title and consume
                // stay visible.
                if (beforeState == BeforeState.Middle)
                {
                    MediumTitle.GetComponent<CanvasGroup>().alpha = 0;
                    MediumConsume.GetComponent<CanvasGroup>().alpha = 0;
                }
                if (beforeState == BeforeState.Right)
                {
                    HeavyTitle.GetComponent<CanvasGroup>().alpha = 0;
                    HeavyConsume.GetComponent<CanvasGroup>().alpha = 0;
                }
                break;
            case PageState.Middle:
                if (DuanweiDiac.ContainsKey(1))
                {
                    CurDuanwei = DuanweiDiac[1];
                    CurVictory = AreanfoList[1].victory;
                }
                else
                {
                    CurDuanwei = 1;
                }
                MediumScore.GetComponent<CanvasGroup>().alpha = 0;
                MediumConsume.GetComponent<CanvasGroup>().alpha = 0;
                MediumRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                MediumTitle.GetComponent<CanvasGroup>().alpha = 0;

                LightScore.GetComponent<CanvasGroup>().alpha = 0;
                LightRewardBtn.GetComponent<CanvasGroup>().alpha = 0;

                HeavyScore.GetComponent<CanvasGroup>().alpha = 0;
                HeavyRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                if (beforeState == BeforeState.Left)
                {
                    LightTitle.GetComponent<CanvasGroup>().alpha = 0;
                    LightConsume.GetComponent<CanvasGroup>().alpha = 0;
                }
                if (beforeState == BeforeState.Right)
                {
                    HeavyTitle.GetComponent<CanvasGroup>().alpha = 0;
                    HeavyConsume.GetComponent<CanvasGroup>().alpha = 0;
                }
                break;
            case PageState.Right:
                if (DuanweiDiac.ContainsKey(2))
                {
                    CurDuanwei = DuanweiDiac[2];
                    CurVictory = AreanfoList[2].victory;
                }
                else
                {
                    CurDuanwei = 1;
                }
                HeavyScore.GetComponent<CanvasGroup>().alpha = 0;
                HeavyConsume.GetComponent<CanvasGroup>().alpha = 0;
                HeavyRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                HeavyTitle.GetComponent<CanvasGroup>().alpha = 0;

                LightScore.GetComponent<CanvasGroup>().alpha = 0;
                LightRewardBtn.GetComponent<CanvasGroup>().alpha = 0;

                MediumScore.GetComponent<CanvasGroup>().alpha = 0;
                MediumRewardBtn.GetComponent<CanvasGroup>().alpha = 0;
                if (beforeState == BeforeState.Left)
                {
                    LightTitle.GetComponent<CanvasGroup>().alpha = 0;
                    LightConsume.GetComponent<CanvasGroup>().alpha = 0;
                }
                if (beforeState == BeforeState.Middle)
                {
                    MediumTitle.GetComponent<CanvasGroup>().alpha = 0;
                    MediumConsume.GetComponent<CanvasGroup>().alpha = 0;
                }
                break;
        }

    }

    public void GetAeranInfoData(arena_basic_info info)
    {
        // Clear followed by Add rebuilds the map from the message. Dictionary.Add throws
        // ArgumentException if one message repeats an arena type.
        AreanfoList.Clear();
        for (int i = 0; i < info.arenaInfo.Length; i++)
        {
            AreanfoList.Add(info.arenaInfo[i].arenatype, info.arenaInfo[i]);
        }
    }

    /// <summary>
    /// 刷新行动点数据
    /// </summary>
    /// <param name="type"></param>
    private void FreshAction(int type)
    {
        // Loads the action points for one arena from executions and its cap from the matching
        // ConstArenaCostquantity entry; type 1, for example, reads executions[1] and
        // ConstArenaCostquantity2.
        switch (type)
        {
            case 0:
                CurAction = arenaDta.AremaInfo.executions[0];
                MaxJionNum = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity1").value;
                break;
            case 1:
                CurAction = arenaDta.AremaInfo.executions[1];
                MaxJionNum = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity2").value;
                break;
            case 2:
                CurAction = arenaDta.AremaInfo.executions[2];
                MaxJionNum = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity3").value;
                break;
            // Any other type keeps the previous CurAction and MaxJionNum but still redraws the
            // text.
            default:
                break;
        }
        TranslationConfig actionText = DataCenter.Instance.GetConfigData<TranslationConfig>(78842);
        // The translation template receives both numbers, current first and cap second.
        actionText.SetText(AcitonText, CurAction, MaxJionNum);
    }

    /// <summary>
    /// 购买行动点
    /// </summary>
    /// <param name="eventData"></param>
    private void AddAction(PointerEventData eventData)
    {
        // Opens the purchase screen as an overlay, leaving this screen in place beneath it.
        UIManager.Instance.Overlay(UIBase<PvpBuyActionUI>.Instance);
    }
    /// <summary>
    /// 添加出战船只
    /// </summary>
    /// <param name="eventData"></param>
    private void AddRoleClick(PointerEventData eventData)
    {
        // The panel is shown before its cards are filled.
        AddRolePane.SetActive(true);
        RefshAddWrshPanel();
    }

    private void FreshActionDta(GameEvent e)
    {
        /// 添加竞技场基本信息
        arenaDta.AremaInfo = UserManager.Instance.GetArenaInfo();
        FreshAction((int)state);
    }

    /// <summary>
    /// 进入商店
    /// </summary>
    /// <param name="eventData"></param>
    private void ShopClick(PointerEventData eventData)
    {
        // The shop is pushed onto the UI stack first and then told which page to open.
        UIManager.Instance.Forward(UIBase<ShopUI>.Instance);
        UIBase<ShopUI>.Instance.EnterUI(101);
    }

    /// <summary>
    /// 开始按钮
    /// </summary>
    /// <param name="eventData"></param>
    private void StartClcik(PointerEventData eventData)
    {
        // The battle type is set before the formation screen is prepared and shown.
        UserManager.Instance.BattleType = EnumBattleType.PVP;
        List<int> shipId = controller.GetAddRoleShipId(CurSeanSon);
        List<float> shipvalue = controller.GetAddRoleValueId(CurSeanSon);
        // state is used as the arena type key. When that arena has no record, the formation screen
        // gets a new one with step 1 and zero scores.
        if (AreanfoList.ContainsKey((int)state))
        {
            // curArena comes from the last card click and can be null, while the last argument is
            // looked up from the current state.
            UIBase<PVPFormationTeamUI>.Instance.NewInitData(curArena, state, CurVictory, shipId, shipvalue, AreanfoList[(int)state]);
        }
        else
        {
            arena_basic_type_info info = new arena_basic_type_info();
            info.arenatype = (byte)state;
            info.step = 1;
            info.maxscore = 0;
            info.score = 0;
            UIBase<PVPFormationTeamUI>.Instance.NewInitData(curArena, state, CurVictory, shipId, shipvalue, info);
        }
        UIManager.Instance.Forward(UIBase<PVPFormationTeamUI>.Instance);
    }
    private void HelpClick(PointerEventData eventData)
    {
        UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.Pvp, null);
    }

    /// <summary>
    /// 切换UI中心Action
    /// </summary>
    /// <param name="eventData"></param>
    private void LightClick(PointerEventData eventData)
    {
        // Each card click first selects that arena's record and action points, even when the card
        // is already centered, so clicking it again re-syncs the readout without any animation.
        if (AreanfoList.ContainsKey(0))
        {
            curArena = AreanfoList[0];
        }
        else
        {
            curArena = null;
        }
        FreshAction(0);
        if (state == PageState.None)
        {
            return;
        }
        // The new state must be set before FreshState, which switches on it, and FreshState must
        // run before the tweens so the faded parts are hidden while the cards resize.
        state = PageState.None;
        FreshState();
        // The height stays at 679 and only the width changes. The snapping argument rounds tweened
        // values to whole numbers, and OutQuint makes most of the resize happen early.
        LightCard.DOPreferredSize(new Vector2(1000, 679), Animtontime, true).SetEase(Ease.OutQuint);
        MediumCard.DOPreferredSize(new Vector2(400, 679), Animtontime, true).SetEase(Ease.OutQuint);
        HeavyCard.DOPreferredSize(new Vector2(400, 679), Animtontime, true).SetEase(Ease.OutQuint);
        // The coroutine runs on the CoroutineManager singleton rather than on this UI's own
        // GameObject.
        Singleton<CoroutineManager>.Instance.StartCoroutine(LightShow());
    }
    private void MediumClick(PointerEventData eventData)
    {
        if (AreanfoList.ContainsKey(1))
        {
            curArena = AreanfoList[1];
        }
        else
        {
            curArena = null;
        }
        FreshAction(1);

        if (state == PageState.Middle)
        {
            return;
        }
        state = PageState.Middle;
        FreshState();
        // Same sequence as LightClick with Medium as the 1000-wide card.
        LightCard.DOPreferredSize(new Vector2(400, 679), Animtontime, true).SetEase(Ease.OutQuint);
        MediumCard.DOPreferredSize(new Vector2(1000, 679), Animtontime, true).SetEase(Ease.OutQuint);
        HeavyCard.DOPreferredSize(new Vector2(400, 679), Animtontime, true).SetEase(Ease.OutQuint);
        Singleton<CoroutineManager>.Instance.StartCoroutine(MediumShow());
    }
    private void HeavyClick(PointerEventData eventData)
    {
        if (AreanfoList.ContainsKey(2))
        {
            curArena = AreanfoList[2];
        }
        else
        {
            curArena = null;
        }
        FreshAction(2);

        if (state == PageState.Right)
        {
            return;
        }
        state = PageState.Right;
        FreshState();
        // Same sequence as LightClick with Heavy as the 1000-wide card.
        LightCard.DOPreferredSize(new Vector2(400, 679), Animtontime, true).SetEase(Ease.OutQuint);
        MediumCard.DOPreferredSize(new Vector2(400, 679), Animtontime, true).SetEase(Ease.OutQuint);
        HeavyCard.DOPreferredSize(new Vector2(1000, 679), Animtontime, true).SetEase(Ease.OutQuint);
        Singleton<CoroutineManager>.Instance.StartCoroutine(HeavyShow());
    }

    /// <summary>
    /// 刷新排行榜点击状态
    /// </summary>
    /// <param name="state"></param>
    private void RewardBtnResh(PageState state)
    {
        // Only the centered card's reward button blocks raycasts, so the alpha-0 buttons on narrow
        // cards cannot be clicked. During a switch the old button stays clickable until the Show
        // coroutine calls this again.
        switch (state)
        {
            case PageState.None:
                LightRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = true;
                MediumRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
                HeavyRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
                break;
            case PageState.Middle:
                LightRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
                MediumRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = true;
                HeavyRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
                break;
            case PageState.Right:
                LightRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
                MediumRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
                HeavyRewardBtn.GetComponent<CanvasGroup>().blocksRaycasts = true;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="eventData"></param>
    private void CloseClick(PointerEventData eventData)
    {
        // Goes back to the camp screen, clears the campaign state and drops the action-point
        // listener; OnUnLoad removes the listener as well.
        UIManager.Instance.Backward(true, UIBase<CampUI>.Instance);
        CampMediator.CampaignState = EnumCampaignState.None;
        EventCenter.Instance.UnRegisterListener(EnumEventType.ArenaAction, FreshActionDta);
    }


    #region CallShowAction
    IEnumerator LightShow()
    {
        // After a short delay, fades in everything FreshState hid for this card, then records the
        // card as beforeState and hands raycasts to its reward button.
        yield return StaticCoroutine.WaitForSecond(waittime);

        LightScore.GetComponent<CanvasGroup>().DOFade(1, duration);
        LightConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        LightRewardBtn.GetComponent<CanvasGroup>().DOFade(1, duration);
        LightTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
        if (beforeState == BeforeState.Middle)
        {
            MediumTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
            MediumConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        }
        if (beforeState == BeforeState.Right)
        {
            HeavyTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
            HeavyConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        }
        // beforeState changes only here, after the wait, so FreshState and this coroutine both see
        // the card that was centered before the click.
        beforeState = BeforeState.Left;
        RewardBtnResh(state);
        yield return null;
    }
    IEnumerator MediumShow()
    {
        yield return StaticCoroutine.WaitForSecond(waittime);

        MediumScore.GetComponent<CanvasGroup>().DOFade(1, duration);
        MediumConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        MediumRewardBtn.GetComponent<CanvasGroup>().DOFade(1, duration);
        MediumTitle.GetComponent<CanvasGroup>().DOFade(1, duration);

        if (beforeState == BeforeState.Left)
        {
            LightTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
            LightConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        }
        if (beforeState == BeforeState.Right)
        {
            HeavyTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
            HeavyConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        }
        beforeState = BeforeState.Middle;
        RewardBtnResh(state);
        yield return null;
    }
    IEnumerator HeavyShow()
    {
        yield return StaticCoroutine.WaitForSecond(waittime);

        HeavyScore.GetComponent<CanvasGroup>().DOFade(1, duration);
        HeavyConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        HeavyRewardBtn.GetComponent<CanvasGroup>().DOFade(1, duration);
        HeavyTitle.GetComponent<CanvasGroup>().DOFade(1, duration);

        MediumTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
        MediumConsume.GetComponent<CanvasGroup>().DOFade(1, duration);

        if (beforeState == BeforeState.Left)
        {
            LightTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
            LightConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        }
        if (beforeState == BeforeState.Middle)
        {
            MediumTitle.GetComponent<CanvasGroup>().DOFade(1, duration);
            MediumConsume.GetComponent<CanvasGroup>().DOFade(1, duration);
        }

        beforeState = BeforeState.Right;
        RewardBtnResh(state);
        yield return null;
    }
    #endregion
    /// <summary>
    /// 刷新添加船只UI
    /// </summary>
    private void RefshAddWrshPanel()
    {
        // Fills one card per ship id the controller returns for the current season; ids and values
        // are paired by index.
        List<int> id = controller.GetAddRoleShipId(CurSeanSon);
        List<float> values = controller.GetAddRoleValueId(CurSeanSon);
        //先全部关闭
        for (int i = 0; i < AddRoleLayout.childCount; i++)
        {
            // Every child is hidden first so that cards left over from a longer earlier list do
            // not stay visible.
            AddRoleLayout.GetChild(i).gameObject.SetActive(false);
        }

        // Card i is child i of the layout, so the layout needs at least as many children as there
        // are ship ids.
        for (int i = 0; i < id.Count; i++)
        {
            WarshipConfig ship = DataCenter.Instance.GetConfigData<WarshipConfig>(id[i]);
            ShipFigureConfig shipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(ship.figureId);
            Transform trans = AddRoleLayout.GetChild(i);
            trans.gameObject.SetActive(true);
            trans.Find("kapai_button_item/DB_group1/icon").GetComponent<Image>().sprite = Summoner.AssetManager.LoadSpriteSync(shipFigure.iconMax);
            Image bg = trans.Find("kapai_button_item/DB_group1/small_diban1").GetComponent<Image>();
            controller.GetShipBGSpriteNameByStarts(bg, ship.star);
            trans.Find("kapai_button_item/DB_group1/icon_shadow").GetComponent<Image>().sprite = Summoner.AssetManager.LoadSpriteSync(shipFigure.iconMax);
            TranslationConfig costText = DataCenter.Instance.GetConfigData<TranslationConfig>(11014127);
            costText.SetText(trans.Find("kapai_button_item/action/num").GetComponent<Text>(), ship.cost);
            TranslationConfig nameText = DataCenter.Instance.GetConfigData<TranslationConfig>(11014128);
            nameText.SetText(trans.Find("kapai_button_item/name/NameTxt").GetComponent<Text>(), ship.name);
            CommonFunction.GetShipTypeIconNameByType(trans.Find("kapai_button_item/icon_jianzhong").GetComponent<Image>(),
                ship.Class);
            TranslationConfig bonusText = DataCenter.Instance.GetConfigData<TranslationConfig>(11014121);
            // The bonus value is shown as a percentage, for example 0.15 becomes 15.
            bonusText.SetText(trans.Find("kapai_button_item/DB_group1/ptbg/pt").GetComponent<Text>(), values[i] * 100);
            // The star strip is 34 wide and 34 tall per star, so a three-star ship gets a 34 by
            // 102 strip.
            trans.Find("kapai_button_item/DB_group1/kapaiview1_diban/star1").GetComponent<RectTransform>().sizeDelta = new Vector2(34, 34 * ship.star);
        }
    }
    /// <summary>
    /// 关闭添加船只UI
    /// </summary>
    /// <param name="eventData"></param>
    private void HideAddRolePanel(PointerEventData eventData)
    {
        AddRolePane.SetActive(false);
    }

    /// <summary>
    /// The first initialization of the reward list also starts the auto-scroll.
    /// </summary>
    private void FirstFresh()
    {
        Singleton<CoroutineManager>.Instance.StartCoroutine(WrapTeen());
    }
    /// <summary>
    /// 打开排行榜并刷新信息
    /// </summary>
    /// <param name="eventData"></param>
    private void RestScrollView(PointerEventData eventData)
    {
        // Shows the reward panel for the arena type taken from the clicked button's name and
        // rebuilds the list from the matching rank configs.
        RewardPanel.SetActive(true);
        // The button objects are named 0, 1 and 2, so int.Parse yields the arena type; a
        // non-numeric name would throw FormatException.
        int eventtype = int.Parse(eventData.pointerDrag.name);
        RewardList = GetRewarList(eventtype);

        // One item per line with four rows in view; Recycle clears the previous rows before Init
        // builds them for the new count.
        RewardWarp.maxPerLine = 1;
        RewardWarp.viewCount = 4;
        RewardWarp.Recycle();
        RewardWarp.Init(RewardList.Count);

        // CurDuanwei becomes the opened arena's step, or 1 if that arena is missing, and both the
        // scroll target and the row highlight use it.
        if (DuanweiDiac.ContainsKey((byte)eventtype))
        {
            CurDuanwei = DuanweiDiac[(byte)eventtype];
        }
        else
        {
            CurDuanwei = 1;
        }



        Singleton<CoroutineManager>.Instance.StartCoroutine(WrapTeen());
    }
    /// <summary>
    /// 排行榜协程
    /// </summary>
    /// <returns></returns>
    IEnumerator WrapTeen()
    {
        // Scrolls the list up by 90 units per frame until it reaches a target of 200 units per
        // row. With 10 rows and CurDuanwei 5 the target is (10 - 5) * 200 = 1000, reached after 12
        // frames with the last step clamped from 1080; with CurDuanwei 2 or less the target is (10
        // - 3) * 200 + 25 = 1425.
        float x = 0;
        float y = 0;
        float limit = 0;
        if (CurDuanwei <= 2)
        {
            limit = (RewardList.Count - 3) * 200 + 25;
        }
        else
        {
            limit = (RewardList.Count - CurDuanwei) * 200;
        }
        // If the target is 0 or less the loop never runs and the content position is not set at
        // all.
        while (y < limit)
        {
            y += 90f;
            if (y > limit)
            {
                y = limit;
            }
            RewardWarp.content.anchoredPosition = new Vector2(x, y);
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    /// <summary>
    /// 刷新排行榜信息
    /// </summary>
    /// <param name="go">物体</param>
    /// <param name="dataIndex">数据索引</param>
    /// <param name="realIndex">实际索引</param>
    private void RefreshRewardInfo(GameObject go, int dataIndex, int realIndex)
    {
        // Rows are filled from the end of RewardList, so with 10 entries dataIndex 0 shows entry 9
        // and dataIndex 2 shows entry 7.
        var data = RewardList[RewardList.Count - dataIndex - 1];
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(78843);
        text.SetText(go.transform.Find("num").GetComponent<Text>(), data.lev);
        // The row whose lev equals CurDuanwei gets the now marker and a tinted background, and
        // every other row gets the dark default.
        if (data.lev == CurDuanwei)
        {
            go.transform.Find("now").gameObject.SetActive(true);
            go.transform.Find("bg").GetComponent<Image>().color = new Color(0.44f, 0.53f, 0.64f, 0.56f);
        }
        else
        {
            go.transform.Find("now").gameObject.SetActive(false);
            go.transform.Find("bg").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
        }
        // Reward slots beyond the row's item count are hidden, so a reused row never shows a
        // previous row's items.
        for (int i = 0; i < go.transform.Find("cards").childCount; i++)
        {
            if (i < data.ItemList.Count)
            {
                //id
                ItemConfig info = DataCenter.Instance.GetConfigData<ItemConfig>(data.ItemList[i].id);
                Transform item = go.transform.Find("cards").GetChild(i);
                item.gameObject.SetActive(true);
                // The slot is renamed to the item id, and OnClickShowTips reads that name back
                // from the slot to know which item was pressed.
                item.name = data.ItemList[i].id.ToString();
                Transform img = item.Find("WeaponItem/ICONBag");
                Transform img2 = item.Find("WeaponItem/icon");
                // Pressing shows the item tip and releasing hides it.
                PointerEventTrigger.Get(item.Find("WeaponItem").gameObject).onDown = OnClickShowTips;
                PointerEventTrigger.Get(item.Find("WeaponItem").gameObject).onUp = OnClickCloseTips;
                Sprite spriteBuilding = Summoner.AssetManager.FetchSpriteSync("material", info.icon);
                // Items whose use types include Use are drawn as a box sprite with the material
                // icon inside it; all other items show only the plain icon.
                if (info.UseType.Count > 0 && info.UseType.Contains(EnumItemUseType.Use))
                {
                    img.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", info.icon);
                    item.Find("WeaponItem/ICONBag/img").GetComponent<Image>().sprite = spriteBuilding;
                    img.gameObject.SetActive(true); img2.gameObject.SetActive(false);
                }
                else { img2.GetComponent<Image>().sprite = spriteBuilding; img2.gameObject.SetActive(true); img.gameObject.SetActive(false); }
                Image img1 = item.Find("WeaponItem/iconbg").GetComponent<Image>();
                controller.Mediator.GetSmallBGSpriteNameByStarts(img1, info.quality);

                TranslationConfig countText = DataCenter.Instance.GetConfigData<TranslationConfig>(78844);
                countText.SetText(item.Find("WeaponItem/num").GetComponent<Text>(), data.ItemList[i].count);
                item.Find("WeaponItem/stars").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("cards").GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears the shared RewardList, refills it with the rank configs of the given type in config
    /// order and returns that same instance.
    /// </summary>
    List<ArenaRankConfig> GetRewarList(int type)
    {
        RewardList.Clear();
        List<IConfig> list = DataCenter.Instance.GetConfigList<ArenaRankConfig>();
        for (int i = 0; i < list.Count; i++)
        {
            ArenaRankConfig info = list[i] as ArenaRankConfig;
            if (info.type == type)
            {
                RewardList.Add(info);
            }
        }
        return RewardList;
    }
    /// <summary>
    /// 关闭排行榜
    /// </summary>
    /// <param name="eventData"></param>
    private void HideRewardPanel(PointerEventData eventData)
    {
        RewardPanel.SetActive(false);
    }
    public void OnClickShowTips(PointerEventData data)
    {
        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);
        // Plays the click sound and opens the item tip 200 units to the left of and 50 above the
        // pressed object's local position.
        GameObject go = data.selectedObject;
        Vector3 v3;
        v3 = new Vector3(go.transform.localPosition.x - 200, go.transform.localPosition.y + 50, 0);
        // The parent is the reward slot that RefreshRewardInfo renamed to the item id, so this
        // parses that id even though the variable is called stars.
        int stars = int.Parse(go.transform.parent.name);
        int temp = CommonFunction.GetItemStars(stars);
        bool bigIcon = false;
        // The out flag from GetItemSmallIcon chooses which ShowTipsInfo overload is called.
        CommonFunction.GetItemSmallIcon(stars, out bigIcon);
        if (bigIcon)
        {
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(stars, go.transform.parent, v3, temp);
        }
        else
        {
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(stars, go.transform.parent, v3, false);
        }
    }
    public void OnClickCloseTips(PointerEventData data)
    {
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
    }




    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Djstime starts at 1, so the first frame draws the timer at once; after that the check
        // runs about once a second.
        Djstime += Time.deltaTime;
        // This reads UserManager's arena data rather than arenaDta. While that data is null the
        // timer is not reset, so the first frame with data redraws at once.
        if (Djstime >= 1 && UserManager.Instance.Arenadata.AremaInfo != null)
        {
            if (UserManager.Instance.Arenadata.AremaInfo.seasontime <= 0)
            {
                TimeObj.SetActive(false);
            }
            if (UserManager.Instance.Arenadata.AremaInfo.seasontime != 0)
            {
                // The remaining seconds are split into days, hours, minutes and seconds, for
                // example 90061 seconds shows as 1, 1, 1 and 1.
                TimeSpan ts = new TimeSpan(0, 0, (int)UserManager.Instance.Arenadata.AremaInfo.seasontime);
                if (!TimeObj.activeSelf)
                {
                    TimeObj.SetActive(true);
                }
                TranslationConfig timeText = DataCenter.Instance.GetConfigData<TranslationConfig>(78845);
                timeText.SetText(TiemText, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                if (TimeObj.activeSelf)
                {
                    TimeObj.SetActive(false);
                }
            }
            // Only reset after a check has run.
            Djstime = 0;
        }
    }


    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        // Resetting both states means the next load starts with the Light card centered, matching
        // OnInit and the layout FreshWithState applies for None.
        state = PageState.None;
        beforeState = BeforeState.Left;
        EventCenter.Instance.UnRegisterListener(EnumEventType.ArenaAction, FreshActionDta);
    }
}
