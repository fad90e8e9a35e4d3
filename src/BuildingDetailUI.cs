/*
 * Shows a detail panel for one building in one of three modes: upgrade requirements, description,
 * or instant-completion cost. OnLoad looks up every child widget once and wires the close, upgrade
 * and accelerate buttons. Each Show method then stores the building in currentBuilding, makes the
 * panel visible and reparents it, fills the shared header and attribute rows through
 * ShowBasicInfo, and activates its own sub-panel. OnVisible and OnDisVisible switch the
 * controller's touch events off and on and reset the sub-panels, and OnVisible also starts a
 * once-per-second coroutine that copies a timer text from BuildingUI. The button handlers act on
 * currentBuilding and diamondCost, so they depend on a Show method having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.UI;
using Game.Config;
using UnityEngine.UI;
using Summoner;
using System;
using Manager;

/// <summary>
/// 建筑详细信息界面(包括说明、升级等)
/// </summary>
public class BuildingDetailUI : UIBase<BuildingDetailUI>
{
    /// <summary>
    /// Set through SetController; supplies the resource and level checks, time formatting, touch
    /// registration and the upgrade and instant-complete requests.
    /// </summary>
    BuildingController controller;



    /// <summary>
    /// 内容
    /// </summary>
    //建筑名
    Text nameText;

    //建筑icon
    Image buildingIcon;

    /// <summary>
    /// Written by ShowBasicInfo with a build or upgrade duration and then overwritten by
    /// ShowAccelerateInfo with RepairMaxTime; the coroutine started in OnVisible also writes a
    /// timer into the widget at this same path every second.
    /// </summary>
    Text timeValueText;

    //建筑属性说明 与 值
    private Text[] arrtTextArray = new Text[8];
    /// <summary>
    /// Paired with arrtTextArray by index; both hold eight slots filled in OnLoad from
    /// AttrText0..AttrText7 and AttrValueText0..AttrValueText7, and ShowBasicInfo blanks every slot
    /// the building has no attribute for.
    /// </summary>
    private Text[] arrtValueTextArray = new Text[8];


    /// <summary>
    /// Shows building.Level + 1 in upgrade mode.
    /// </summary>
    Text targetLvText;

    //升级需求Text
    Text upgradeNumText1;
    /// <summary>
    /// Icons and amount texts come in three pairs, one for each consumption slot 0..2 in
    /// ShowUpgradeInfo; a fourth or later consumption entry has no slot and is not shown.
    /// </summary>
    Image upgradeIcon1;
    Text upgradeNumText2;
    Image upgradeIcon2;
    Text upgradeNumText3;
    Image upgradeIcon3;

    /// <summary>
    /// Upgrade sub-panel; its LockedInfo child holds the player-level and prerequisite-level
    /// condition texts.
    /// </summary>
    GameObject upgradeInfo;
    Text conditionText;
    Text condition2Text;

    /// <summary>
    /// Every coroutine started by OnVisible is added here so OnUnLoad can stop them all; each
    /// OnVisible call adds one more entry.
    /// </summary>
    private List<IEnumerator> dictIEnumerators = new List<IEnumerator>();

    /// <summary>
    /// Recorded as Time.time whenever SetController runs.
    /// </summary>
    float startTime;

    public override string ComponentName
    {
        get
        {
            return "BuildingDetailUI";
        }
    }

    /// <summary>
    /// The as-cast yields null when the controller passed in is of any other type.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as BuildingController;
        startTime = Time.time;
    }

    /// <summary>
    /// 组件路径
    /// </summary>
    protected override string ComponentPath
    {
        get
        {
            return "BuildingDetailUI";
        }
    }

    /// <summary>
    /// 组件类型
    /// </summary>
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// Resolves every widget by child path once; the Show methods and OnVisible use these fields,
    /// so this must have run before them.
    /// </summary>
    protected override void OnLoad()
    {
        //普通显示
        nameText = GetUIObject("NameText").GetComponent<Text>();
        levelText = GetUIObject("LevelValueText").GetComponent<Text>();
        buildingIcon = GetUIObject("Icon").GetComponent<Image>();

        //升级显示
        upgradeInfo = GetUIObject("UpgradeInfo").gameObject;
        targetLvText = GetUIObject("UpgradeInfo/LevelText").GetComponent<Text>();

        upgradeNumText1 = GetUIObject("UpgradeInfo/ResNum1").GetComponent<Text>();
        upgradeIcon1 = GetUIObject("UpgradeInfo/icon1").GetComponent<Image>();
        upgradeNumText2 = GetUIObject("UpgradeInfo/ResNum2").GetComponent<Text>();
        upgradeIcon2 = GetUIObject("UpgradeInfo/icon2").GetComponent<Image>();
        upgradeNumText3 = GetUIObject("UpgradeInfo/ResNum3").GetComponent<Text>();
        upgradeIcon3 = GetUIObject("UpgradeInfo/icon3").GetComponent<Image>();


        // LockedInfo and its two condition texts are found with transform.Find under upgradeInfo,
        // so they must be direct children with exactly these names.
        GameObject lockedInfo = upgradeInfo.transform.Find("LockedInfo").gameObject;
        conditionText = lockedInfo.transform.Find("ConditionText").GetComponent<Text>();
        condition2Text = lockedInfo.transform.Find("ConditionText1").GetComponent<Text>();
        //升级结束时间
        timeValueText = GetUIObject("AttrDescription/TimeValueText").GetComponent<Text>();

        // The loop index builds the child names, so the prefab needs AttrText0..7 and
        // AttrValueText0..7 for the eight slots.
        for (int i = 0; i < arrtTextArray.Length; i++)
        {
            //属性具体描述
            arrtTextArray[i] = GetUIObject("AttrDescription/AttrText" + i).GetComponent<Text>();
            //属性具体值
            arrtValueTextArray[i] = GetUIObject("AttrDescription/AttrValueText" + i).GetComponent<Text>();
        }

        descriptionInfo = GetUIObject("DescriptionInfo");

        hpSlider = GetUIObject("AttrDescription/HpSlider").GetComponent<Slider>();
        hpText = GetUIObject(hpSlider.transform, "HpText").GetComponent<Text>();
        descriptionText = GetUIObject(descriptionInfo.transform, "DescriptionText").GetComponent<Text>();

        accelerateInfo = GetUIObject("AccelerateInfo");
        acceResNum = GetUIObject(accelerateInfo.transform, "ResNum").GetComponent<Text>();



        updateBtnBG = GetUIObject("UpgradeInfo/UpgradeButton").GetComponent<Image>();

        // Handlers are assigned with =, so a second OnLoad replaces the earlier delegate rather
        // than adding another.
        EventTriggerListener.Get(updateBtnBG.gameObject).onClick = OnUpgradeButtonClicked;

        accelerateButton = accelerateInfo.transform.Find("AccelerateButton").gameObject;

        EventTriggerListener.Get(accelerateButton).onClick = OnAccelerateButtonClicked;

        GameObject closeButton = GetUIObject("CloseButton").gameObject;

        EventTriggerListener.Get(closeButton).onClick = OnCloseButtonClicked;
    }

    protected override void OnVisible()
    {
        // BuildingUI's move tip and build-button grid are hidden only when that UI is loaded and
        // visible; OnCloseButtonClicked brings the buttons back through ShowBuildingButton.
        if (UIBase<BuildingUI>.Instance.IsLoad && UIBase<BuildingUI>.Instance.IsVisible)
        {

            UIBase<BuildingUI>.Instance.moveTip.SetActive(false);

            UIBase<BuildingUI>.Instance.buildButtonGrid.SetActive(false);

        }
        // Touch input stays unregistered while this panel is visible; OnDisVisible registers it
        // again and OnUnLoad unregisters it once more.
        controller.UnRegisterTouchEvent();

        // All three sub-panels start hidden; each Show method then activates only its own.
        upgradeInfo.SetActive(false);
        descriptionInfo.SetActive(false);
        accelerateInfo.SetActive(false);

        // Started before the currentBuilding check, so the timer copy runs even when the early
        // return below is taken.
        IEnumerator a = ShowTimeProgress222();
        CoroutineManager.Instance.StartCoroutine(a);
        dictIEnumerators.Add(a);

        Text time = GetUIObject("AttrDescription/TimeValueText").GetComponent<Text>();

        if (currentBuilding == null)
        {
            Debug.Log("currentBuilding空的");
            return;
        }

        // The time value and its "Time" sibling show only while some build, repair or upgrade time
        // remains, e.g. UpgradeLeftTime 40 with the other two at 0 shows them.
        if (currentBuilding.BuildTLeftime > 0 || currentBuilding.RepairLeftTime > 0 || currentBuilding.UpgradeLeftTime > 0)
        {
            time.gameObject.SetActive(true);

            time.transform.parent.Find("Time").gameObject.SetActive(true);
        }
        else
        {
            time.gameObject.SetActive(false);

            time.transform.parent.Find("Time").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Endless loop that only OnUnLoad stops, through dictIEnumerators. Each second it reads the
    /// TimeText of BuildingUI's info plane keyed by the constructionId of BuildingUI's
    /// lastBuildingProfile, not of currentBuilding, and copies it here. With no matching plane the
    /// text keeps its last value; while BuildingUI is hidden or unloaded it shows "--:--:--".
    /// </summary>
    IEnumerator ShowTimeProgress222()
    {
        while (true)
        {
            Text time = GetUIObject("AttrDescription/TimeValueText").GetComponent<Text>();
            if (UIBase<BuildingUI>.Instance.IsLoad && UIBase<BuildingUI>.Instance.IsVisible)
            {
                Dictionary<ulong, GameObject> temp = UIBase<BuildingUI>.Instance.dictInfoPlanes;

                if (temp.ContainsKey(UIBase<BuildingUI>.Instance.lastBuildingProfile.Getconstruction_info().constructionId))
                {
                    Text timeText = UIBase<BuildingUI>.Instance.dictInfoPlanes[UIBase<BuildingUI>.Instance.lastBuildingProfile.Getconstruction_info().constructionId].transform.Find("TimeText").GetComponent<Text>();
                    time.text = timeText.text;
                }
            }
            else
            {
                time.text = "--:--:--";
            }
            yield return new WaitForSeconds(1f);
        }
    }

    protected override void OnDisVisible()
    {
        // Restores scene touch input and resets the sub-panels so the next Show call starts from a
        // hidden state.
        controller.RegisterTouchEvent();

        upgradeInfo.SetActive(false);
        descriptionInfo.SetActive(false);
        accelerateInfo.SetActive(false);
    }

    protected override void OnUnLoad()
    {
        // Also hides and unloads MakePlaneUI if it is loaded, then stops every tracked coroutine
        // and clears the list so a later load starts with none running.
        controller.UnRegisterTouchEvent();

        //制造界面关掉
        if (UIBase<MakePlaneUI>.Instance.IsLoad)
        {
            UIBase<MakePlaneUI>.Instance.SetVisible(false);
            UIBase<MakePlaneUI>.Instance.UnLoad();
        }

        if (timeCorotine != null)
        {
            CoroutineManager.Instance.StopCoroutine(timeCorotine);
        }

        for (int i = 0; i < dictIEnumerators.Count; i++)
        {
            CoroutineManager.Instance.StopCoroutine(dictIEnumerators[i]);
        }

        dictIEnumerators.Clear();
    }

    /// <summary>
    /// Set by each Show method and read by OnVisible and the three button handlers.
    /// </summary>
    private BuildingProfile currentBuilding;

    /// <summary>
    /// 显示升级信息
    /// </summary>
    public void ShowUpgradeInfo(BuildingProfile building, Transform mParent)
    {
        // Upgrade data comes from the config at ConfigId + 1, used as the next level's entry;
        // ShowBasicInfo runs with isUpdate true so the attribute rows and duration also come from
        // that entry.
        currentBuilding = building;
        SetVisible(true);
        this.thisTransform.SetParent(mParent);

        ShowBasicInfo(building, true);
        upgradeInfo.SetActive(true);

        ConstructionConfig config = DataCenter.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);

        for (int i = 0; i < config.BuildConsumption.Count; i++)
        {
            // Each consumption entry i gets icon and text pair i + 1 and its own TranslationConfig
            // id; for i of 3 or more icon and uiText stay null and both blocks below are skipped.
            ItemConfig itemDataConfig = DataCenter.Instance.GetConfigData<ItemConfig>(config.BuildConsumption[i].ItemId);

            int unitConfigId = 0;

            Image icon = null;

            Text uiText = null;

            switch (i)
            {
                case 0:

                    icon = upgradeIcon1;

                    uiText = upgradeNumText1;

                    unitConfigId = 11019116;

                    break;
                case 1:

                    icon = upgradeIcon2;

                    uiText = upgradeNumText2;

                    unitConfigId = 11019117;

                    break;
                case 2:

                    icon = upgradeIcon3;

                    uiText = upgradeNumText3;

                    unitConfigId = 11019118;

                    break;
            }

           

            if (icon != null)
            {
                icon.sprite = AssetManager.FetchSpriteSync("material", itemDataConfig.icon);
            }

            if (uiText != null)
            {
                TranslationConfig unitConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(unitConfigId);

                if (unitConfig != null)
                {
                    // A quantity of 0 is shown as "--" instead of the number.
                    unitConfig.SetText(uiText, config.BuildConsumption[i].ItemQuantity != 0 ? config.BuildConsumption[i].ItemQuantity.ToString() : "--");
                }

                // Red when IsHaveEnoughResource fails for this index, gray (0.5, 0.5, 0.5)
                // otherwise.
                if (!controller.IsHaveEnoughResource(config, i))
                {
                    uiText.color = Color.red;
                }
                else
                {
                    uiText.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
        }

        if (targetLvText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019119);

            // Target level is Level + 1, e.g. Level 4 shows 5.
            constConfig.SetText(targetLvText, (building.Level + 1).ToString());
        }
        else
        {
            targetLvText.text = (building.Level + 1).ToString();
        }

        // TextConfig 1838 and TranslationConfig 50204 supply format strings whose {0} receives the
        // required player level and the derived prerequisite level.
        TextConfig constantDataConfig = DataCenter.Instance.GetConfigData<TextConfig>(1838);
        TranslationConfig constantDataConfig3 = DataCenter.Instance.GetConfigData<TranslationConfig>(50204);

        // frontId is parsed as an integer and 10100 subtracted, so "10105" gives 5; int.Parse
        // throws on a value that is not a whole number.
        int commandCenterLv = int.Parse(config.frontId) - 10100;

        if (conditionText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019120);

            constConfig.SetText(conditionText, string.Format(constantDataConfig.text, config.playerLv));
        }
        else
        {
            conditionText.text = string.Format(constantDataConfig.text, config.playerLv);
        }

        if (condition2Text != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019121);

            constConfig.SetText(condition2Text, string.Format(constantDataConfig3.text, commandCenterLv));
        }
        else
        {
            condition2Text.text = string.Format(constantDataConfig3.text, commandCenterLv);
        }

        // Each condition is colored on its own: red when unmet, gray when met.
        if (!controller.IsNextBuildingMeetPlayerLV(building))
        {
            conditionText.color = Color.red;
        }
        else
        {
            conditionText.color = new Color(0.5f, 0.5f, 0.5f);
        }

        if (!controller.IsNeetCommandCenterLV(building))
        {
            condition2Text.color = Color.red;
        }
        else
        {
            condition2Text.color = new Color(0.5f, 0.5f, 0.5f);
        }

        // The button sprite depends only on the two level conditions, not on resources; the click
        // handler checks again with IsMeetUpdateCondition before sending anything.
        if (!(controller.IsNeetCommandCenterLV(building) && controller.IsNextBuildingMeetPlayerLV(building)))
        {
            updateBtnBG.sprite = AssetManager.FetchSpriteSync("NewFrame", "btn_close");
        }
        else
        {
            updateBtnBG.sprite = AssetManager.FetchSpriteSync("NewFrame", "new_btn_G");
        }
    }

    /// <summary>
    /// 描述Text
    /// </summary>
    private Text descriptionText;

    private GameObject descriptionInfo;

    /// <summary>
    /// Same setup as the other Show methods with isUpdate false, so the rows show current values;
    /// then fills building.Description.
    /// </summary>
    public void ShowDescriptionInfo(BuildingProfile building, Transform mParent)
    {
        currentBuilding = building;
        SetVisible(true);
        this.thisTransform.SetParent(mParent);

        ShowBasicInfo(building);
        descriptionInfo.SetActive(true);

        if (descriptionText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019122);

            constConfig.SetText(descriptionText, building.Description);
        }
        else
        {
            descriptionText.text = building.Description;
        }
    }

    /// <summary>
    /// Hidden by ShowTimeProgress once the countdown reaches zero.
    /// </summary>
    GameObject accelerateButton;

    /// <summary>
    /// Fills the instant-completion sub-panel and computes diamondCost, which
    /// OnAccelerateButtonClicked later compares with the player's diamonds.
    /// </summary>
    public void ShowAccelerateInfo(BuildingProfile building, Transform mPatent)
    {
        currentBuilding = building;
        SetVisible(true);
        this.thisTransform.SetParent(mPatent);

        ShowBasicInfo(building);

        accelerateInfo.SetActive(true);

        // While the building is under construction the level line shows "1"; otherwise it shows
        // Level + 1.
        if (building.BuildTLeftime>0)
        {
            if (accelerateInfo.transform.Find("LevelValueText").GetComponent<Text>() != null)
            {
                TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019124);

                constConfig.SetText(accelerateInfo.transform.Find("LevelValueText").GetComponent<Text>(), "1");
            }
            else
            {
                accelerateInfo.transform.Find("LevelValueText").GetComponent<Text>().text = "1";
            }
        }
        else
        {
            if (accelerateInfo.transform.Find("LevelValueText").GetComponent<Text>() != null)
            {
                TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019125);

                constConfig.SetText(accelerateInfo.transform.Find("LevelValueText").GetComponent<Text>()
                , (building.Level + 1).ToString());
            }
            else
            {
                accelerateInfo.transform.Find("LevelValueText").GetComponent<Text>().text = (building.Level + 1).ToString();
            }
        }
        

        if (timeValueText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019126);

            // Shows RepairMaxTime as a raw number, replacing the formatted duration ShowBasicInfo
            // wrote.
            constConfig.SetText(timeValueText, building.RepairMaxTime.ToString());
        }
        else
        {
            timeValueText.text = building.RepairMaxTime.ToString();
        }

        ConstructionConfig constructionDataConfig = DataCenter.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);

        // With no config at ConfigId + 1 the cost is fixed at 2. Otherwise the remaining build
        // time, or else the remaining upgrade time, is divided by 60 and rounded up, then
        // multiplied by the config cost: 125 left with cost 4 gives ceil(2.08) = 3, so 12. With
        // neither time remaining mTime stays 0 and the cost is 0.
        if (constructionDataConfig == null)
        {
            diamondCost = 2;
        }
        else
        {
            uint mTime = 0;

            if (building.BuildTLeftime > 0)
            {
                mTime = (uint)Math.Ceiling(building.BuildTLeftime / 60f);
            }
            else if (building.UpgradeLeftTime > 0)
            {
                mTime = (uint)Math.Ceiling(building.UpgradeLeftTime / 60f);
            }

            diamondCost = (uint)constructionDataConfig.cost * mTime;
        }

        if (acceResNum != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019127);

            constConfig.SetText(acceResNum, diamondCost.ToString());
        }
        else
        {
            acceResNum.text = diamondCost.ToString();
        }

        int allDiamond = UserManager.Instance.GetAllDiamond();

        // The amount turns red when the diamond total is below the cost, white otherwise; the
        // button stays usable and its handler repeats the comparison.
        if (allDiamond < diamondCost)
        {
            acceResNum.color = Color.red;
        }
        else
        {
            acceResNum.color = Color.white;
        }
    }

    Text levelText;

    IEnumerator timeCorotine;

    /// <summary>
    /// Fills the name, level, icon, the eight attribute rows, the duration and the HP bar; isUpdate
    /// switches the rows and duration from the building's current values to the next-level config.
    /// </summary>
    private void ShowBasicInfo(BuildingProfile building, bool isUpdate = false)
    {
        string lblMoneyNameCn = "产出速度";
        string lblMoneyNameCn3 = "临时存量";

        // The first pair of values is overwritten here, so only these two strings are compared
        // with attribute names to pick the production-speed or stored-amount formatting.
        lblMoneyNameCn = "産出速度";
        lblMoneyNameCn3= "一時在庫";

        if (nameText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019128);

            constConfig.SetText(nameText, building.UnitName);
        }
        else
        {
            nameText.text = building.UnitName;
        }

        if (levelText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019129);

            constConfig.SetText(levelText, building.Level.ToString());
        }
        else
        {
            levelText.text = building.Level.ToString();
        }

        ConstructionFigureConfig constructionFigureConfig = DataCenter.Instance.GetConfigData<ConstructionFigureConfig>(building.FigureID);

        // The icon comes from the figure config keyed by FigureID, not from the construction
        // config.
        buildingIcon.sprite = AssetManager.LoadSpriteSync(constructionFigureConfig.icon);

        // Next-level entry at ConfigId + 1, read only in the isUpdate branches.
        ConstructionConfig currentConstructionDataConfig = DataCenter.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);

        for (int i = 0; i < arrtTextArray.Length; i++)
        {
            // Rows past the building's attribute count, and rows whose name is the literal string
            // "null", are blanked and their decorations hidden through SetBgShow; with 3
            // attributes, rows 3..7 are blanked.
            if (i > building.ConstructionAttDes.Count - 1)
            {
                if (arrtTextArray[i] != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019130);

                    constConfig.SetText(arrtTextArray[i], string.Empty);
                }
                else
                {
                    arrtTextArray[i].text = string.Empty;
                }

                SetBgShow(arrtTextArray[i].gameObject, false);

                if (arrtValueTextArray[i] != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019131);

                    constConfig.SetText(arrtValueTextArray[i], string.Empty);
                }
                else
                {
                    arrtValueTextArray[i].text = string.Empty;
                }
            }
            else if (building.ConstructionAttDes[i].attName == "null")
            {
                if (arrtTextArray[i] != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019132);

                    constConfig.SetText(arrtTextArray[i], string.Empty);
                }
                else
                {
                    arrtTextArray[i].text = string.Empty;
                }

                SetBgShow(arrtTextArray[i].gameObject, false);

                if (arrtValueTextArray[i] != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019133);

                    constConfig.SetText(arrtValueTextArray[i], string.Empty);
                }
                else
                {
                    arrtValueTextArray[i].text = string.Empty;
                }
            }
            else
            {
                //设置标题
                string value = string.Empty;

                // Upgrade mode takes the name and description template from the next-level config
                // at the same index, while the name comparisons below still use the building's own
                // attribute name at that index.
                if (isUpdate)
                {
                    if (arrtTextArray[i] != null)
                    {
                        TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019134);

                        constConfig.SetText(arrtTextArray[i], currentConstructionDataConfig.ConstructionAttDes[i].attName);
                    }
                    else
                    {
                        arrtTextArray[i].text = currentConstructionDataConfig.ConstructionAttDes[i].attName;
                    }

                    SetBgShow(arrtTextArray[i].gameObject, true);

                    value = currentConstructionDataConfig.ConstructionAttDes[i].des;




                    // For these three type values every row's template receives the storage limit
                    // as {0}. Other types fill in the speed for a production-speed row and the
                    // stored amount plus harvest limit for a stored-amount row; any other row
                    // keeps its template text unformatted.
                    if (building.Type == 10400 || building.Type == 10600 || building.Type == 10800)
                    {
                        value = string.Format(value, currentConstructionDataConfig.storeLimit);
                    }
                    else if (building.ConstructionAttDes[i].attName == lblMoneyNameCn)
                    {
                        int speed = currentConstructionDataConfig.Resours.ItemQuantity;
                        value = string.Format(value, speed);
                    }
                    else if (building.ConstructionAttDes[i].attName == lblMoneyNameCn3)
                    {
                        //已经产出好的资源
                        int stored = (int)(building.StoredResource * building.HurtRate);
                        // The stored amount is scaled by HurtRate and truncated toward zero, so
                        // 150 at 0.5 gives 75; it fills {0} and the harvest limit fills {1}.
                        value = string.Format(value, stored, currentConstructionDataConfig.harvestLimit);
                    }
                }
                else
                {
                    if (arrtTextArray[i] != null)
                    {
                        TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019135);

                        constConfig.SetText(arrtTextArray[i], building.ConstructionAttDes[i].attName);
                    }
                    else
                    {
                        arrtTextArray[i].text = building.ConstructionAttDes[i].attName;
                    }

                    SetBgShow(arrtTextArray[i].gameObject, true);

                    value = building.ConstructionAttDes[i].des;

                    if (building.Type == 10400 || building.Type == 10600 || building.Type == 10800)
                    {
                        value = string.Format(value, building.ResourceLimit);
                    }
                    else if (building.ConstructionAttDes[i].attName == lblMoneyNameCn)
                    {
                        int speed = building.ResourceOutput.ItemQuantity;
                        value = string.Format(value, speed);
                    }
                    else if (building.ConstructionAttDes[i].attName == lblMoneyNameCn3)
                    {
                        int stored = (int)(building.StoredResource * building.HurtRate);
                        value = string.Format(value, stored, building.HarvestLimit);
                    }
                }
                //设置值

                if (arrtValueTextArray[i] != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019136);

                    constConfig.SetText(arrtValueTextArray[i], value);
                }
                else
                {
                    arrtValueTextArray[i].text = value;
                }
            }
        }

        // Upgrade mode shows the next config's buildTime, otherwise the building's UpgradeTime,
        // both through GetTimeString; a value of 0 shows "--:--".
        if (isUpdate)
        {
            if (currentConstructionDataConfig.buildTime != 0)
            {
                if (timeValueText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019137);

                    constConfig.SetText(timeValueText, controller.GetTimeString(currentConstructionDataConfig.buildTime));
                }
                else
                {
                    timeValueText.text = controller.GetTimeString(currentConstructionDataConfig.buildTime);
                }
            }
            else
            {
                if (timeValueText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019138);

                    constConfig.SetText(timeValueText, "--:--");
                }
                else
                {
                    timeValueText.text = "--:--";
                }
            }
        }
        else
        {
            if (building.UpgradeTime != 0)
            {
                if (timeValueText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019139);

                    constConfig.SetText(timeValueText, controller.GetTimeString(building.UpgradeTime));
                }
                else
                {
                    timeValueText.text = controller.GetTimeString(building.UpgradeTime);
                }
            }
            else
            {
                if (timeValueText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019140);

                    constConfig.SetText(timeValueText, "--:--");
                }
                else
                {
                    timeValueText.text = "--:--";
                }
            }
        }

        if (hpText != null)
        {
            TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019141);

            constConfig.SetText(hpText, building.CurrentHp + "/" + building.MaxHp);
        }
        else
        {
            hpText.text = building.CurrentHp + "/" + building.MaxHp;
        }

        // The cast to float comes before the division so the slider gets a fraction: 300 of 1200
        // gives 0.25 rather than integer 0.
        hpSlider.value = (float)building.CurrentHp / building.MaxHp;
    }

    /// <summary>
    /// Written by ShowAccelerateInfo and by the ShowTimeProgress loop, read by
    /// OnAccelerateButtonClicked.
    /// </summary>
    uint diamondCost;
    private Text acceResNum;

    /// <summary>
    /// Takes the last character of the object's name as the slot index, e.g. "AttrText3" gives "3",
    /// and toggles the children "line3" and "image3". This works because the slot names end in a
    /// single digit; a missing child makes the .gameObject access throw.
    /// </summary>
    void SetBgShow(GameObject gb, bool bo)
    {
        string str = gb.name.Substring(gb.name.Length - 1);
        GameObject go1 = gb.transform.Find("line" + str).gameObject;

        GameObject go2 = gb.transform.Find("image" + str).gameObject;

        go1.SetActive(bo);

        go2.SetActive(bo);
    }

    Image updateBtnBG;

    GameObject accelerateInfo;

    /// <summary>
    /// 关闭按钮事件
    /// </summary>
    private void OnCloseButtonClicked(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Hides this panel first, then has BuildingUI show the action buttons for currentBuilding
        // again, undoing what OnVisible hid.
        SetVisible(false);

        if (UIBase<BuildingUI>.Instance.IsLoad && UIBase<BuildingUI>.Instance.IsVisible)
        {
            UIBase<BuildingUI>.Instance.ShowBuildingButton(currentBuilding);
        }
    }

    private void OnUpgradeButtonClicked(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The request is sent only when IsMeetUpdateCondition passes; the panel closes either way,
        // with no message on failure.
        if (controller.IsMeetUpdateCondition(currentBuilding))
        {
            controller.SendUpgradeRequest(currentBuilding);
        }

        SetVisible(false);
    }

    private void OnAccelerateButtonClicked(UnityEngine.EventSystems.PointerEventData eventData)
    {
        int allDiamond = UserManager.Instance.GetAllDiamond();
        // Uses the diamondCost from the last ShowAccelerateInfo or ShowTimeProgress run; when
        // diamonds are short it shows the TextConfig 1014 text through ShowTipsUI instead of
        // sending. The panel closes in both cases.
        if (allDiamond >= diamondCost)
        {
            controller.SendImmediatelyCompleteRequest(currentBuilding);
        }
        else
        {

            string mString = DataCenter.Instance.GetConfigData<TextConfig>(1014).text;

            UIBase<ShowTipsUI>.Instance.ShowTips(mString, 1);
        }

        SetVisible(false);
    }

    /// <summary>
    /// 显示倒计时进度
    /// </summary>
    /// <param name="building"></param>
    /// <param name="mSlider"></param>
    /// <param name="mText"></param>
    /// <param name="diamonText"></param>
    /// <returns></returns>
    IEnumerator ShowTimeProgress(BuildingProfile building, Slider mSlider, Text mText, Text diamonText)
    {
        // Each frame this updates the countdown text, the slider and diamondCost from the live
        // building object until the remaining time reaches zero, then hides accelerateButton.
        // Upgrade time is checked before build time; with neither remaining the coroutine ends at
        // once.
        float upgradeTime = building.UpgradeTime;

        if (building.UpgradeLeftTime > 0)
        {
            while (building.UpgradeLeftTime > 0)
            {
                if (mText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019142);

                    constConfig.SetText(mText, controller.GetTimeString(building.UpgradeLeftTime));
                }
                else
                {
                    mText.text = controller.GetTimeString(building.UpgradeLeftTime);
                }

                // Progress is the elapsed fraction: 30 left of 120 gives 1 - 0.25 = 0.75.
                float value = 1 - (building.UpgradeLeftTime / upgradeTime);

                if (mSlider)
                {
                    mSlider.value = value;
                }

                // Upgrade cost is the remaining time times ConstValue, rounded up: 45 × 0.1 = 4.5
                // gives 5.
                diamondCost = (uint)Mathf.CeilToInt(building.UpgradeLeftTime *
                    DataCenter.Instance.GetConfigData<ConstConfig>("ConstValue").value);

                if (diamonText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019143);

                    constConfig.SetText(diamonText, diamondCost.ToString());
                }
                else
                {
                    diamonText.text = diamondCost.ToString();
                }

                // The loop ends only when another part of the program lowers the remaining time on
                // this same building object.
                yield return StaticCoroutine.waitForFrame;
            }
            accelerateButton.SetActive(false);
        }
        else if (building.BuildTLeftime > 0u)
        {
            while (building.BuildTLeftime > 0u)
            {
                if (mText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019144);

                    constConfig.SetText(mText, controller.GetTimeString(building.BuildTLeftime));
                }
                else
                {
                    mText.text = controller.GetTimeString(building.BuildTLeftime);
                }

                // BuildTime is cast to float so the division keeps its fraction.
                float value = 1 - (building.BuildTLeftime / (float)building.BuildTime);

                if (mSlider)
                {
                    mSlider.value = value;
                }

                // Build cost truncates instead of rounding up, then is raised to at least 1: 5 ×
                // 0.1 = 0.5 becomes 0, then 1.
                diamondCost = (uint)(building.BuildTLeftime * DataCenter.Instance.GetConfigData<ConstConfig>("ConstValue").value);

                if (diamondCost < 1) diamondCost = 1;

                if (diamonText != null)
                {
                    TranslationConfig constConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019145);

                    constConfig.SetText(diamonText, diamondCost.ToString());
                }
                else
                {
                    diamonText.text = diamondCost.ToString();
                }

                yield return StaticCoroutine.waitForFrame;
            }

            accelerateButton.SetActive(false);
        }
    }

    Text declineText;
    Text hpText;
    Slider hpSlider;
}
