/*
 * Shows the arena battle result screen. initData must run before loading, because OnLoad calls
 * FreshUI, which reads the stored victory flag, settlement info, arena info and team list. FreshUI
 * then hands off to ShowVictory or ShowFail, which fill the Victory or Fail panel: one slot per
 * team ship with its damage share, HP and stars, the arena tier title and the score. On victory
 * the panel also shows the MVP's spine figure. Once the result animation ends, the close button
 * drives ShowReward: the item rewards are shown once, then each newly unlocked warship, and each
 * dialog gets ShowReward as its callback. When nothing is left, Close applies the item changes,
 * resets the reward state and loads the camp scene.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Proto;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PvpEndingUI: UIBase<PvpEndingUI>
{
    private Text selfScore;
    private Text addScore;
    private Text areanType;
    private Text curStep;
    private Text newTitle;

    private GameObject Person;

    private GameObject victory;
    private GameObject failure;
    /// <summary>
    /// Set by ShowVictory or ShowFail. OnClickCloseButton and Close read it, so one of those must
    /// have run first.
    /// </summary>
    private Transform resultTransform;//胜利或失败的Transform

    /// <summary>
    /// Set in initData. FreshUI reads it to choose between the Victory and Fail panels.
    /// </summary>
    private bool isVictory;//胜利还是失败
    private arena_settlement_return_info resultInfo;
    private arena_basic_type_info curAreanInfo;
    private  List<WarShipProfile> TeamInfo;

    /// <summary>
    /// Stays true until the item step of ShowReward has run once. Close sets it back to true.
    /// </summary>
    bool isShowItem = true;
    /// <summary>
    /// Index of the next entry in resultInfo.itemchange.warship that ShowReward opens. Close resets
    /// it to 0.
    /// </summary>
    int shipRewardIndex;//显示新开启舰船的Index

    #region 常量
    /// <summary>
    /// Slot head backgrounds chosen in SetShipInfo: 01 for a ship above the life line, 02 for a
    /// lost one.
    /// </summary>
    private const string kHeadBgImageName1 = "Winloss_role_bg01";
    private const string kHeadBgImageName2 = "Winloss_role_bg02";
    #endregion


    public override string ComponentName
    {
        get { return "PvpEndingUI"; }
    }
    protected override string ComponentPath
    {
        get
        {
            return "PvpEndingUI";
        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Arena;
        }
    }
    protected override void OnInit()
    {
        base.OnInit();
    }
    protected override void OnLoad()
    {

        // Both panels are found once at load. ShowVictory and ShowFail each turn one on and the
        // other off.
        victory = GetUIObject("Victory");
        failure = GetUIObject("Fail");


        GameObject closeButton = GetUIObject("closeButton");
        // The close button does not close directly. It goes through the animation check and then
        // the reward sequence.
        EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;

        // FreshUI runs during load, so values passed to initData after this point are not shown by
        // this call.
        FreshUI();
    }

    /// <summary>
    /// Stores references only. Because the team list is kept as given, the ArenaShip values written
    /// in ShowVictory or ShowFail land on the caller's profile objects.
    /// </summary>
    public void initData(
        bool _isVictory,
        arena_settlement_return_info _resultInfo,
        arena_basic_type_info _curAreanInfo,
        List<WarShipProfile> Team
        )
    {
        isVictory = _isVictory;
        resultInfo = _resultInfo;
        curAreanInfo = _curAreanInfo;
        TeamInfo = Team;
    }

    /// <summary>
    /// 刷新UI
    /// </summary>
    void FreshUI()
    {
        if (isVictory)
        {
            ShowVictory();
        }
        else
        {
            ShowFail();
        }
    }

    private void ShowVictory()
    {
        resultTransform = victory.transform;
        victory.SetActive(true);
        failure.SetActive(false);
        victory.GetComponent<Animation>().Play("BattleEnding_V01");

        //================显示舰船信息
        for (int i = 1; i <= 6; i++)
        {
            // All six slots are hidden first, so slots left on by an earlier showing stay off.
            // Only slots for team ships are turned back on below.
            Transform shipInfoList = victory.transform.Find("shipInfoList").transform;
            shipInfoList.Find("shipInfo" + i).gameObject.SetActive(false);
        }

        // The MVP is the first ship with the highest damage, because ties do not replace it
        // (strict >). comparePoint starts at -1, so a ship with 0 damage can still be chosen.
        ulong mvpId = 0;
        float comparePoint = -1;
        WarShipProfile msvpprofile = null;
        // The sum of the team's damage. It is the denominator of every slot's damage bar.
        float totalDamage = 0;
        for (int i = 0; i < TeamInfo.Count; i++)
        {
            // GetDamageOfAttacker is read again for the comparison, the MVP value and the sum. All
            // three read the same ship id.
            if (Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId) > comparePoint)
            {
                comparePoint = Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId);
                mvpId = TeamInfo[i].WarshUnId;
                msvpprofile = TeamInfo[i];
            }
            totalDamage += Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId);
        }


        for (int i = 0; i < TeamInfo.Count; i++)
        {
            // Slots are taken by child order, so TeamInfo must hold no more ships than the six
            // slots hidden above.
            var shipInfoTrans = victory.transform.Find("shipInfoList").GetChild(i);
            shipInfoTrans.gameObject.SetActive(true);
            SetShipInfo(shipInfoTrans, TeamInfo[i]);
            // Replays each shown slot's tween from its start.
            shipInfoTrans.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);


            // The badge is matched by WarshUnId rather than by index, so every ship whose id
            // equals the MVP's gets it.
            if (mvpId == TeamInfo[i].WarshUnId)
            {
                shipInfoTrans.Find("info/mvp").gameObject.SetActive(true);
            }
            else
            {
                shipInfoTrans.Find("info/mvp").gameObject.SetActive(false);
            }

            // Bar shows each ship's share of team damage, e.g. 300 of 1200 gives 0.25; if the team
            // dealt 0 damage this divides 0 by 0 and gives NaN.
            shipInfoTrans.Find("info/expBar").GetComponent<Slider>().value = Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId) / totalDamage;
        }

        //================显示竞技场地位阶
        TranslationConfig step = DataCenter.Instance.GetConfigData<TranslationConfig>(78866);
        // The tier number comes straight from curAreanInfo.step.
        step.SetText(victory.transform.Find("lineImage2/img/num").GetComponent<Text>(), curAreanInfo.step);
        TranslationConfig lv1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78867);
        TranslationConfig lv2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78868);
        TranslationConfig lv3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78869);
        Text curTitle = victory.transform.Find("lineImage2/img/lv").GetComponent<Text>();
        // Besides the tier title, this sets every team ship's ArenaShip to 201, 202 or 203 for
        // arena types 0, 1 and 2; other types leave both unchanged.
        switch (curAreanInfo.arenatype)
        {
            case 0:
                lv1.SetText(curTitle);
                for (int i = 0; i < TeamInfo.Count; i++)
                {
                    TeamInfo[i].ArenaShip = 201;
                }
                break;
            case 1:
                lv2.SetText(curTitle);
                for (int i = 0; i < TeamInfo.Count; i++)
                {
                    TeamInfo[i].ArenaShip = 202;
                }
                break;
            case 2:
                lv3.SetText(curTitle);
                for (int i = 0; i < TeamInfo.Count; i++)
                {
                    TeamInfo[i].ArenaShip = 203;
                }
                break;
            default:
                break;
        }
        //================显示竞技场积分
        if (curAreanInfo.score + resultInfo.scorechange > curAreanInfo.maxscore)
        {
            victory.transform.Find("title/userInfo/new").gameObject.SetActive(true);
        }
        else
        {
            victory.transform.Find("title/userInfo/new").gameObject.SetActive(false);
        }
        TranslationConfig score = DataCenter.Instance.GetConfigData<TranslationConfig>(78870);
        // A null fightResult is treated like fewer than five results, and the plain score is
        // shown.
        if (curAreanInfo.fightResult != null)
        {
            // When five or more fight results are stored, the shown score is forced to 0 and the
            // "new" badge is hidden again.
            if (curAreanInfo.fightResult.Length >= 5)
            {
                score.SetText(victory.transform.Find("title/userInfo/pt/valueText").GetComponent<Text>(), 0);
                victory.transform.Find("title/userInfo/new").gameObject.SetActive(false);
            }
            else
            {
                score.SetText(victory.transform.Find("title/userInfo/pt/valueText").GetComponent<Text>(), curAreanInfo.score);
            }
        }
        else
        {
            score.SetText(victory.transform.Find("title/userInfo/pt/valueText").GetComponent<Text>(), curAreanInfo.score);
        }
        TranslationConfig addscore = DataCenter.Instance.GetConfigData<TranslationConfig>(78871);
        // The change is shown on its own line. The score line shows curAreanInfo.score without the
        // change added.
        addscore.SetText(victory.transform.Find("title/userInfo/pt/add").GetComponent<Text>(), resultInfo.scorechange);
        //================显示对话中的人物信息变化
        SkeletonAnimation main = GetUIObject(resultTransform, "ren_SkeletonRenderer")
            .GetComponent<SkeletonAnimation>();
        // msvpprofile stays null only when TeamInfo is empty, and then this throws.
        WarShipProfile profile = msvpprofile;
        ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(profile.ConfigId);
        // The spine is loaded from the MVP's SpinePath with its figure config's mvpFigure.
        Util.ChangeSkillSpineAni(main, profile.SpinePath, profile.FigureConfig.mvpFigure);
    }


    private void ShowFail()
    {
        resultTransform = failure.transform;
        victory.SetActive(false);
        failure.SetActive(true);
        // The fail panel plays its title clip. The close button waits for this panel's Animation
        // to stop.
        failure.GetComponent<Animation>().Play("BattleEnding_F_Title");

        //================显示舰船信息
        for (int i = 1; i <= 6; i++)
        {
            Transform shipInfoList = failure.transform.Find("shipInfoList").transform;
            shipInfoList.Find("shipInfo" + i).gameObject.SetActive(false);
        }

        //系统会判断MVP
        ulong mvpId = 0;
        float comparePoint = -1;
        float totalDamage = 0;
        for (int i = 0; i < TeamInfo.Count; i++)
        {
            if (Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId) > comparePoint)
            {
                comparePoint = Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId);
                mvpId = TeamInfo[i].WarshUnId;
            }
            totalDamage += Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId);
        }

        // Unlike the victory panel, this loop does not touch the info/mvp badge.
        for (int i = 0; i < TeamInfo.Count; i++)
        {
            var shipInfoTrans = failure.transform.Find("shipInfoList").GetChild(i);
            shipInfoTrans.gameObject.SetActive(true);
            SetShipInfo(shipInfoTrans, TeamInfo[i]);
            shipInfoTrans.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);


            // The same damage share as on victory: this ship's damage divided by the team total.
            shipInfoTrans.Find("info/expBar").GetComponent<Slider>().value = Game.Battle.BattleTool.Controller.GetDamageOfAttacker(TeamInfo[i].WarshUnId) / totalDamage;
        }

        //================显示竞技场段位阶
        TranslationConfig step = DataCenter.Instance.GetConfigData<TranslationConfig>(78866);
        step.SetText(failure.transform.Find("lineImage2/img/num").GetComponent<Text>(), curAreanInfo.step);
        TranslationConfig lv1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78867);
        TranslationConfig lv2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78868);
        TranslationConfig lv3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78869);
        var curTitle = failure.transform.Find("lineImage2/img/lv").GetComponent<Text>();
        // The same mapping as on victory: arena types 0, 1 and 2 give tier titles and ArenaShip
        // values of 201, 202 and 203.
        switch (curAreanInfo.arenatype)
        {
            case 0:
                lv1.SetText(curTitle);
                for (int i = 0; i < TeamInfo.Count; i++)
                {
                    TeamInfo[i].ArenaShip = 201;
                }
                break;
            case 1:
                lv2.SetText(curTitle);
                for (int i = 0; i < TeamInfo.Count; i++)
                {
                    TeamInfo[i].ArenaShip = 202;
                }
                break;
            case 2:
                lv3.SetText(curTitle);
                for (int i = 0; i < TeamInfo.Count; i++)
                {
                    TeamInfo[i].ArenaShip = 203;
                }
                break;
            default:
                break;
        }
        //================显示竞技场积分
        if (curAreanInfo.score + resultInfo.scorechange > curAreanInfo.maxscore)
        {
            failure.transform.Find("title/userInfo/new").gameObject.SetActive(true);
        }
        else
        {
            failure.transform.Find("title/userInfo/new").gameObject.SetActive(false);
        }
        TranslationConfig score = DataCenter.Instance.GetConfigData<TranslationConfig>(78870);
        // The fail panel always shows curAreanInfo.score, with no check on the number of fight
        // results.
        score.SetText(failure.transform.Find("title/userInfo/pt/valueText").GetComponent<Text>(), curAreanInfo.score);
        TranslationConfig addscore = DataCenter.Instance.GetConfigData<TranslationConfig>(78871);
        addscore.SetText(failure.transform.Find("title/userInfo/pt/add").GetComponent<Text>(), resultInfo.scorechange);
    }

    private void SetShipInfo(Transform transform, WarShipProfile profile)
    {
        //设置头像
        Image headIcon = GetUIObject(transform, "info/head/mask/headImage").GetComponent<Image>();
        // The head icon is loaded synchronously from the profile's SkinIconMax.
        headIcon.sprite = Summoner.AssetManager.LoadSpriteSync(profile.SkinIconMax);

        //设置船类型
        Image shipTypeIcon = GetUIObject(transform, "info/shipTypeImage").GetComponent<Image>();
        shipTypeIcon.sprite =  GetWarshipTypeImage(profile.UnitType );

        //设置船名称
        Text nameText = GetUIObject(transform, "info/name").GetComponent<Text>();
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78872);
        config.SetText(nameText, profile.UnitName);


        //设置星级
        SetStarList(transform, profile.WarshipStar);

        //设置等级
        uint level = profile.Level;
        Text levelText = GetUIObject(transform, "info/levelText").GetComponent<Text>();
        TranslationConfig leve = DataCenter.Instance.GetConfigData<TranslationConfig>(78873);
        // The level is passed through the level translation entry as a number.
        leve.SetText(levelText, level);

        //设置经验
        Text expText = GetUIObject(transform, "info/under/exp/valueText").GetComponent<Text>();
        TranslationConfig expNum = DataCenter.Instance.GetConfigData<TranslationConfig>(78874);
        // The "exp" text shows the damage this ship dealt. This is the same value that forms the
        // numerator of its damage bar.
        expNum.SetText(expText, Game.Battle.BattleTool.Controller.GetDamageOfAttacker(profile.WarshUnId));
        //设置耐久条
        Text njText = GetUIObject(transform, "info/under/njRateText").GetComponent<Text>();
        TranslationConfig ExpConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022029);
        // The HP text is filled only when its translation entry exists. The HP bar below is set
        // either way.
        if (ExpConfig !=null)
        {
            ExpConfig.SetText(njText, profile.CurrentHp.ToString(), profile.MaxHp.ToString());
        }
        // MaxHp is cast to float so the division is done in floating point. For example, 30 HP of
        // 120 gives 0.25.
        float rate = profile.CurrentHp / ((float)profile.MaxHp);
        Slider njBar = GetUIObject(transform, "info/under/njBar").GetComponent<Slider>();
        njBar.value = rate;
        //设置背景
        ConstConfig life_config = DataCenter.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
        // A ship counts as lost when its remaining HP percent is below the ConstHumanLifeLine
        // value, e.g. 15 of 100 HP is 15 and is lost under a line of 20; MaxHp of 0 makes the rate
        // NaN or infinity.
        bool isDead = rate * 100 < life_config.value;
        Image headBgIcon = GetUIObject(transform, "info/head/mask").GetComponent<Image>();
        GameObject deadObj = GetUIObject(transform, "info/head/losses");
        if (!isDead)
        {
            // Both background sprites come from the same "SP_and_Card" sprite group. Only the
            // sprite name differs.
            headBgIcon.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", kHeadBgImageName1);
            deadObj.SetActive(false);
        }
        else
        {
            headBgIcon.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", kHeadBgImageName2);
            deadObj.SetActive(true);
        }
    }

    private Sprite GetWarshipTypeImage(byte warshipType)
    {
        string resultSpriteName = string.Empty;

        // The byte unit type is cast to ShipType to pick the icon name. Six types have icons.
        switch ((ShipType)warshipType)
        {
            case ShipType.Quzhu:
                resultSpriteName = "zd_tix_icon_quzhu";
                break;
            case ShipType.Qingzhu:
                resultSpriteName = "zd_tix_icon_qingxun";
                break;
            case ShipType.Zhongzhu:
                resultSpriteName = "zd_tix_icon_zhongxun";
                break;
            case ShipType.Zhanlie:
                resultSpriteName = "zd_tix_icon_zhanlie";
                break;
            case ShipType.Qinghang:
                resultSpriteName = "zd_tix_icon_qinghang";
                break;
            case ShipType.Zhanghang:
                resultSpriteName = "zd_tix_icon_zhenghang";
                break;
            // An unknown ship type looks up an empty sprite name.
            default:
                break;
        }

        // The lookup runs even when no case matched and the name is still empty.
        return Summoner.AssetManager.FetchSpriteSync("SP_and_Card", resultSpriteName);
    }

    private void SetStarList(Transform transform, int star)
    {
        Transform StarListTransform = GetUIObject(transform, "info/starList").transform;
        // Shows the first `star` children and hides the rest; a star count above the number of
        // children shows them all.
        for (int starIndex = StarListTransform.childCount, i = 0; i < starIndex; i++)
        {
            GameObject goItem = StarListTransform.GetChild(i).gameObject;
            goItem.SetActive(false);
            // For example, with 3 stars and 5 children, indexes 0 to 2 pass (3 >= 1, 2, 3) and
            // indexes 3 and 4 stay hidden.
            if (star >= i + 1)
            {
                goItem.SetActive(true);
            }
        }
    }

    private void OnClickCloseButton(PointerEventData eventData)
    {
        // The check uses the panel chosen by FreshUI, so only that panel's animation blocks the
        // click.
        Animation anim = resultTransform.GetComponent<Animation>();
        // Clicks are ignored while the result animation is still playing.
        if (!anim.isPlaying)
        {
            ShowReward();
        }
    }

    /// <summary>
    /// 关闭UI的时候展示战斗的结果
    /// </summary>
    private void ShowReward()
    {
        if (isShowItem)
        {
            // The flag is cleared even when there are no items, so later calls go straight to the
            // warship step.
            isShowItem = false;
            // 展示道具奖励
            List<PropData> data_list = PropIconHandle.Instance.GetItemDataList(resultInfo.itemchange, false);
            List<int> newItemList = PropIconHandle.Instance.NewItemList;
            if (data_list.Count > 0)
            {
                // The dialog gets ShowReward as its callback, so closing it continues the
                // sequence. The return leaves the warship step for that next call.
                ShowRewardDialogUI.Instance.ShowUI(data_list, newItemList, ShowReward, EnumShowRewardTitle.GXHD);
                return;
            }
        }
        //展示开启的船只
        if (shipRewardIndex < resultInfo.itemchange.warship.Length)
        {
            // Each unlocked warship opens the recruit screen by its tid. With two entries, calls
            // one and two open them and call three reaches Close.
            uint shipId = resultInfo.itemchange.warship[shipRewardIndex].tid;
            RecruitShipUI.Instance.OpenUI((int)shipId, true, 1, false);
            RecruitShipUI.Instance.CloseDelegate = ShowReward;
            // The index moves forward after the callback is set, so the next call shows the
            // following ship.
            ++shipRewardIndex;
        }
        else
        {
            // The delegate is cleared so that closing the recruit screen later does not run
            // ShowReward again.
            RecruitShipUI.Instance.CloseDelegate = null;
            Close();
        }
    }

    private void Close()
    {
        // Resetting the flag and index lets the reward sequence run again the next time this screen is used.
        isShowItem = true;
        shipRewardIndex = 0;
        // The campaign state is set to AreanExit before the camp scene is loaded.
        CampMediator.CampaignState = EnumCampaignState.AreanExit;
        // The battle group's HP is recharged through the PvP path before leaving.
        Singleton<UserManager>.Instance.RechargeBattleGroupHpByPvp();
        resultTransform.gameObject.SetActive(false);
        // The item changes are applied to the user only here, after all rewards have been shown.
        UserManager.Instance.ChangeItemInfo(resultInfo.itemchange);
        SetVisible(false, 0);
        // The camp scene is loaded asynchronously with "LoadingScene" as the loading scene.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, false, null, "LoadingScene");
    }
}
