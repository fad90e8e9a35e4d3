/*
 * Shows per-ship results for a report_discipline. ShowUI stores the report and makes the panel
 * visible, and each visible call fills the slots and then starts the animations. Up to six slots
 * show ship profiles looked up by the report's warship ids, with pre-battle level and experience,
 * HP, stars, favorability change and MVP highlight taken from the profiles and the
 * BattleEndingController. PlayAnimation starts one experience coroutine per ship, which fills the
 * bar from the pre-battle values to the new level, and plays the MVP's win voice line. OnUnLoad
 * stops those coroutines.
 */
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto.Proto;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZilvEndingUI : UIBase<ZilvEndingUI>
{
    GameObject btn_Close;
    /// <summary>
    /// The Victory object. All slot paths and the result Animation are resolved under it.
    /// </summary>
    Transform resultTransform;

    private string[] kResultTextImageNameA =
    {
        "txt_v01",
        "txt_v02",
        "txt_v03",
        "txt_v04"
    };

    private string[] kResultTextImageNameS =
    {
        "txt_v05",
        "txt_v06",
        "txt_v03",
        "txt_v04"
    };

    /// <summary>
    /// Set by ShowUI and read when the panel becomes visible; null leaves every slot hidden.
    /// </summary>
    private NetProto.Proto.report_discipline m_data;
    /// <summary>
    /// Supplies, per ship instance, the pre-battle level and experience, the experience gained, the
    /// losing HP and the favorability, plus the win state and the MVP id.
    /// </summary>
    private Game.Battle.BattleEndingController controller;

    /// <summary>
    /// The MVP slot gets a light translucent background with dark text; other slots get a dark
    /// translucent background with light grey-blue text.
    /// </summary>
    private Color kMvpBgColor = new Color(1, 1, 1, 0.5f);
    private Color kMvpTextColor = new Color(0.15f, 0.15f, 0.15f);
    private Color kNoMvpBgColor = new Color(0, 0, 0, 0.5f);
    private Color kNoMvpTextColor = new Color(0.7f, 0.76f, 0.8f);

    /// <summary>
    /// Number of result slots in the prefab, named shipInfo1 to shipInfo6.
    /// </summary>
    private const int kShipCountMax = 6;
    /// <summary>
    /// Seconds each experience coroutine waits before it starts filling its bar.
    /// </summary>
    private const float kPlayExpDelayTime = 3.14f;
    private const float kPlayExpSpeed = 1f;

    private const string kGradeImageNameA = "zhanbao_A";
    private const string kGradeImageNameS = "zhanbao_S";
    private const string kHeadBgImageName1 = "Winloss_role_bg01";
    private const string kHeadBgImageName2 = "Winloss_role_bg02";
    /// <summary>
    /// Experience coroutines started by PlayAnimation, kept so OnUnLoad can stop them.
    /// </summary>
    List<IEnumerator> coroutineList = new List<IEnumerator>();
    /// <summary>
    /// Profiles in report order; slot i+1 shows entry i.
    /// </summary>
    List<WarShipProfile> warshipList = new List<WarShipProfile>();

    /// <summary>
    /// Set to the profile count when the animations start.
    /// </summary>
    int shipsCount = 0;

    /// <summary>
    /// Incremented by an experience coroutine when its bar reaches its final value; reset to 0 in
    /// PlayAnimation.
    /// </summary>
    int shipsJishu = 0;

    public override void SetController(Controller c)
    {
        controller = c as Game.Battle.BattleEndingController;
    }

    #region 基本信息
    public override string ComponentName
    {
        get
        {
            return "ZilvEndingUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Tips;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ZilvEndingUI";
        }
    }
    #endregion

    #region 生命周期
    protected override void OnLoad()
    {
        btn_Close = GetUIObject("closeButton");
        resultTransform = GetUIObject("Victory").transform;

        // 添加按钮监听
        PointerEventTrigger.Get(btn_Close).onClick = OnClickCloseBtn;
        
    }

    protected override void OnUnLoad()
    {
        if (coroutineList != null && coroutineList.Count > 0)
        {
            for (int i = 0; i < coroutineList.Count; i++)
            {
                Singleton<CoroutineManager>.Instance.StopCoroutine(coroutineList[i]);
            }
        }
    }

    protected override void OnVisible()
    {
        // Slots must be filled first, because PlayAnimation reads warshipList to start the
        // experience coroutines.
        SetShipInfoList();
        PlayAnimation();
    }


    protected override void OnDisVisible()
    { }

    #endregion

    #region 按钮注册事件
    void OnClickCloseBtn(PointerEventData data)
    {
        Debug.Log("OnClickCloseBtn");
        SetVisible(false);
    }
    #endregion

    #region 自定义方法
    public void ShowUI(NetProto.Proto.report_discipline data)
    {
        m_data = data;
        SetVisible(true, 1);
    }
    /// <summary>
    /// 描绘数据
    /// </summary>
    void SetShipInfoList()
    {
        warshipList.Clear();
        // A missing report or ship array leaves the list empty, so every slot's info object is
        // hidden below.
        if (m_data != null && m_data.ships != null)
        {
            for (int i = 0; i < m_data.ships.Length; ++i)
            {
                //按ID获取Profile
                warshipList.Add(Singleton<UserManager>.Instance.GetShipData(m_data.ships[i].warshipId));
            }
        }
        int shipCount = warshipList.Count;
        for (int i = 0; i < kShipCountMax; ++i)
        {
            // Slot objects are 1-based: index 0 maps to shipInfo1.
            GameObject infoObj = GetUIObject(resultTransform, $"shipInfoList/shipInfo{i + 1}/info");
            if (i < shipCount)
            {
                infoObj.SetActive(true);
                Transform shipInfoTransform = GetUIObject(resultTransform, $"shipInfoList/shipInfo{i + 1}").transform;
                SetShipInfo(shipInfoTransform, warshipList[i]);
            }
            else
            {
                infoObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 描绘船的信息（战舰头像上面的信息，旁边的加减血量信息不描绘）
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="profile">Profile.</param>
    void SetShipInfo(Transform transform, WarShipProfile profile)
    {
        //船头像  100*100
        Image iconImage = GetUIObject(transform, "info/head/mask/headImage").GetComponent<Image>();
        iconImage.sprite = Summoner.AssetManager.LoadSpriteSync(profile.SkinIconMax);

        //船型
        Image shipTypeImage = GetUIObject(transform, "info/shipTypeImage").GetComponent<Image>();
        shipTypeImage.sprite = CommonFunction.GetWarshipTypeImage(profile.UnitType);

        //船名
        Text nameText = GetUIObject(transform, "info/name").GetComponent<Text>();
        var nameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022027);
        if (nameConfig != null)
        {
            nameConfig.SetText(nameText, profile.UnitName);
        }

        //船星
        SetStarList(transform, profile.WarshipStar);

        //等级
        uint origLv = controller.GetWarshipOrigLevel(profile.InstanceId);
        // The level text starts at the pre-battle level from the controller; the experience
        // coroutine later counts it up.
        Text levelText = GetUIObject(transform, "info/levelText").GetComponent<Text>();
        var levelConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022028);
        if (levelConfig != null)
        {
            levelConfig.SetText(levelText, origLv.ToString());
        }

        //经验进度条
        GetUIObject(transform, "info/under/exp").SetActive(false);
        // The bar starts at the controller's rate for the pre-battle level and experience, and the
        // gain row stays hidden until the experience coroutine shows it.
        uint origExp = controller.GetWarshipOrigExp(profile.InstanceId);
        Slider expBar = GetUIObject(transform, "info/expBar").GetComponent<Slider>();
        expBar.value = controller.GetWarshipExpRate(origLv, origExp, (byte)profile.Level);

        //疲劳值比例显示
        Text njRateText = GetUIObject(transform, "info/under/njRateText").GetComponent<Text>();
        var njRateConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022029);
        if (njRateConfig != null)
        {
            // On a win the text shows the profile's current HP and on a loss the controller's
            // value; the bar below always uses the profile's HP.
            if (controller.IsWin)
            {
                njRateConfig.SetText(njRateText, profile.CurrentHp.ToString(), profile.MaxHp.ToString());
            }
            else
            {
                njRateConfig.SetText(njRateText, controller.GetLoseCurHpById(profile.InstanceId).ToString(), profile.MaxHp.ToString());
            }
        }

        //疲劳值进度条
        float rate = profile.CurrentHp / (float)profile.MaxHp;
        // Example: CurrentHp 30 and MaxHp 100 give 0.3.
        Slider njBar = GetUIObject(transform, "info/under/njBar").GetComponent<Slider>();
        njBar.value = rate;

        //生命线
        var constConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
        // The rate is compared in percent, so 0.3 against a threshold of 40 gives 30 < 40, which
        // switches the slot to the second head background and shows the losses marker.
        bool isLifeLine = (rate * 100) < constConfig.value;

        //头像底图
        Image headBgImage = GetUIObject(transform, "info/head/mask").GetComponent<Image>();

        GameObject connotObj = GetUIObject(transform, "info/head/losses");
        if (!isLifeLine)
        {
            headBgImage.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", kHeadBgImageName1);
            connotObj.SetActive(false);
        }
        else
        {
            headBgImage.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", kHeadBgImageName2);
            connotObj.SetActive(true);
        }

        //好感度变化
        float activityValue = controller.GetFavorableValue(profile.InstanceId);
        // A positive change shows the up marker, a negative one the down marker, and zero hides
        // both.
        GetUIObject(transform, "info/head/favorableUp").SetActive(activityValue > 0);
        GetUIObject(transform, "info/head/favorableDown").SetActive(activityValue < 0);

        //mvp
        Image bgImage = GetUIObject(transform, "background").GetComponent<Image>();
        GameObject mvpObj = GetUIObject(transform, "info/mvp");
        // Only the ship whose instance id equals the controller's MVP id gets the MVP colours and
        // badge.
        if (profile.InstanceId == controller.MvpID)
        {
            bgImage.color = kMvpBgColor;
            nameText.color = kMvpTextColor;
            levelText.color = kMvpTextColor;
            mvpObj.SetActive(true);
        }
        else
        {
            bgImage.color = kNoMvpBgColor;
            nameText.color = kNoMvpTextColor;
            levelText.color = kNoMvpTextColor;
            mvpObj.SetActive(false);
        }
    }

    /// <summary>
    /// 描绘战舰星数
    /// </summary>
    /// <param name="star"></param>
    void SetStarList(Transform transform, int star)
    {
        Transform starList = GetUIObject(transform, "info/starList").transform;
        int count = starList.childCount;//child includes the inactive child
        for (int i = 0; i < count; ++i)
        {
            GameObject starObj = starList.GetChild(i).gameObject;
            starObj.SetActive(false);
            // Children with an index below star stay active: star 3 on five children shows the
            // first three, and zero or a negative value shows none.
            if (star >= i + 1)
            {
                starObj.SetActive(true);
            }
        }
    }

    void PlayAnimation()
    {
        coroutineList.Clear();
        Animation expAnimation = resultTransform.GetComponent<Animation>();
        // V01 starts at once, and V02 is queued to play after the running clips complete.
        expAnimation.PlayQueued("BattleEnding_V01", QueueMode.PlayNow);
        expAnimation.PlayQueued("BattleEnding_V02", QueueMode.CompleteOthers);

        // All six slot tweens restart even when fewer ships are shown; unused slots only have
        // their info child disabled.
        for (int i = 1; i <= kShipCountMax; ++i)
        {//left&bottom icon position animation
            DOTweenAnimation shipInfoAnim = GetUIObject(resultTransform, $"shipInfoList/shipInfo{i}").GetComponent<DOTweenAnimation>();
            shipInfoAnim.DORestart();
        }

        shipsCount = 0;
        shipsJishu = 0;

        shipsCount = warshipList.Count;

        for (int i = 0; i < shipsCount; ++i)
        {
            GameObject shipInfoObj = GetUIObject(resultTransform, $"shipInfoList/shipInfo{i + 1}");
            //此时战舰数据已经发生变化
            WarShipProfile profile = warshipList[i];
            uint increaseExp = controller.GetWarshipIncreaseExp(profile.InstanceId);//新增的任务经验
            uint origLv = controller.GetWarshipOrigLevel(profile.InstanceId);
            uint origExp = controller.GetWarshipOrigExp(profile.InstanceId);

            // Each ship gets its own coroutine, registered in coroutineList so OnUnLoad can stop
            // it.
            var expCoroutine = SetWarShipExpProgress(shipInfoObj, increaseExp, origLv, origExp, (byte)(profile.Level));
            Singleton<CoroutineManager>.Instance.StartCoroutine(expCoroutine);

            coroutineList.Add(expCoroutine);
        }

        // The win voice line comes from the MVP ship's figure config and is sent only when the MVP
        // id resolves to a profile.
        WarShipProfile mvpShipProfile = Singleton<UserManager>.Instance.GetShipData(controller.MvpID);
        if (mvpShipProfile != null)
        {
            var shipConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(mvpShipProfile.ConfigId);
            var ee = LineVoiceInfo.Instance.GetLineVoiceInfo(shipConfig.winText, resultTransform.gameObject, false, false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayVoiceLines, ee);
        }
    }

    /// <summary>
    /// 船经验变化过程
    /// </summary>
    /// <param name="shipInfoObj">ShipInfo</param>
    /// <param name="increaseExp">Increase exp.</param>
    /// <param name="origLv">战斗之前战舰等级</param>
    /// <param name="origExp">战斗之前战舰经验</param>
    /// <returns></returns>
    IEnumerator SetWarShipExpProgress(GameObject shipInfoObj, uint increaseExp, uint origLv, uint origExp, byte expId)
    {
        UDebug.Log("increaseExp:::" + increaseExp + "origLv:::" + origLv + "origExp:::" + origExp);

        // Every bar waits the same fixed delay, so all ships start filling together.
        yield return StaticCoroutine.WaitForSecond(kPlayExpDelayTime);

        Slider expSlider = GetUIObject(shipInfoObj.transform, "info/expBar").GetComponent<Slider>();
        Text addExpText = GetUIObject(shipInfoObj.transform, "info/under/exp/valueText").GetComponent<Text>();
        GetUIObject(shipInfoObj.transform, "info/under/exp").SetActive(true);
        GetUIObject(shipInfoObj.transform, "info/expBar/fillArea/particle").SetActive(true);
        DOTweenAnimation animation = GetUIObject(shipInfoObj.transform, "info/under/levelUp").GetComponent<DOTweenAnimation>();
        animation.gameObject.SetActive(false);
        //战舰经验配置列表
        List<uint> explist = Singleton<DataCenter>.Instance.GetWarshipExpListByType(0);

        //初始化等级，经验值
        uint nowLv = origLv;
        uint lastLv = nowLv;
        // Total experience to spend, counted from the pre-battle level.
        uint tempExp = origExp + increaseExp;
        var expConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022030);
        if (expConfig != null)
        {
            expConfig.SetText(addExpText, increaseExp.ToString());
        }

        //计算最终的等级
        if (lastLv != explist.Count)
        {
            // Example: origLv 3, origExp 50, gain 200, and explist[2..4] of 100, 150, 200. The
            // total 250 drops to 150 at level 4, then to 0 at level 5, and 0 < 200 stops, so
            // lastLv is 5 and tempExp is 0.
            while ((int)lastLv < explist.Count && explist[(int)lastLv - 1] <= tempExp)  //如果比之前积攒的经验大，就减掉等级所对应的经验，等级加1
            {
                tempExp -= explist[(int)lastLv - 1];
                lastLv++;
            }
            //循环的次数
            uint nowNum = 0;
            // Levels gained; in the example 5 - 3 gives 2, and the loop below runs maxNum + 1
            // passes, one per displayed level.
            uint maxNum = lastLv - nowLv;

            if (expConfig != null)
            {
                expConfig.SetText(addExpText, increaseExp.ToString());
            }
            var levelConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022028);

            while (nowNum <= maxNum)
            {

                yield return StaticCoroutine.waitForFrame;
                int upIndex = Mathf.Min((int)(nowLv + nowNum), explist.Count - 1);
                // The per-frame step is twice the gap between the current and previous level
                // requirements, scaled by frame time; upIndex is clamped to the last list entry.
                float upValue = 2 * Time.deltaTime * (explist[upIndex] - explist[upIndex - 1]);
                // exp restarts from origExp on every pass; only the final pass resets it to 0, and
                // only when at least one level was gained.
                float exp = origExp;
                // The final pass fills up to the leftover tempExp at level lastLv; earlier passes
                // fill to the full requirement of their level.
                if (nowLv + nowNum >= lastLv)
                {
                    if (lastLv > nowLv)
                    {
                        exp = 0;
                    }
                    while (exp <= tempExp)
                    {
                        yield return StaticCoroutine.waitForFrame;
                        exp += upValue;
                        // On reaching the leftover value the bar is clamped, the finished counter
                        // rises and the particle is hidden; the loop breaks after this frame is
                        // drawn.
                        if (exp >= tempExp)
                        {
                            exp = tempExp;
                            shipsJishu++;
                            if (expConfig != null)
                            {
                                expConfig.SetText(addExpText, increaseExp.ToString());
                            }
                            GetUIObject(shipInfoObj.transform, "info/expBar/fillArea/particle").SetActive(false);
                        }
                        // Divides by the requirement of the level being shown, nowLv + nowNum.
                        expSlider.value = exp / explist[(int)nowLv - 1 + (int)nowNum];//将数值放在面板控制
                        Text levelText = GetUIObject(shipInfoObj.transform, "info/levelText").GetComponent<Text>();

                        if (levelConfig != null)
                        {
                            levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
                        }
                        if (exp >= tempExp)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    while (exp <= explist[(int)nowLv - 1 + (int)nowNum])
                    {
                        yield return StaticCoroutine.waitForFrame;
                        exp += upValue;
                        expSlider.value = exp / explist[(int)nowLv - 1 + (int)nowNum];//将数值放在面板控制
                        Text levelText = GetUIObject(shipInfoObj.transform, "info/levelText").GetComponent<Text>();
                        if (levelConfig != null)
                        {
                            levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
                        }

                        // The level-up tween is enabled and restarted once, on the first frame of
                        // the first full-level pass.
                        if (!animation.gameObject.activeSelf)
                        {
                            animation.gameObject.SetActive(true);
                            animation.DORestart();
                        }
                    }
                }
                nowNum++;
            }
            // After the loop nowNum is maxNum + 1, so this sum is lastLv + 1; the text is
            // rewritten with that value only when it equals 100.
            if (nowLv + nowNum == 100)
            {
                Text levelText = GetUIObject(shipInfoObj.transform, "info/levelText").GetComponent<Text>();
                if (levelConfig != null)
                {
                    levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
                }
            }
        }
        else
        {//满级
            if (expConfig != null)
            {
                expConfig.SetText(addExpText, increaseExp.ToString());
            }
        }
    }
    #endregion
}
