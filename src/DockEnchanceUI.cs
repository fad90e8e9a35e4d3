/*
 * Runs the ship enhancement screen. The player picks a target ship, picks material ships from a
 * scroll list, previews the experience, level and property gains, and then submits through the
 * controller. OnLoad caches the widgets and OnVisible resets to the empty state. OnClickAddShipBtn
 * and ClickItemCallFunc choose the target. OnClickAddFoodBtn edits a working copy (tempShipList)
 * that SureClickCallFunc commits into selectShipList and foodItemList. OnClickEnhanceBtn may ask
 * for confirmation before SendEnhance, and the public EnhanceSuccess reloads the profile and plays
 * the result through ShowEffect. GetUpLv writes m_outExp and m_outExp2 as a side effect, and
 * ShowSelectShipInfo reads them right after calling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Manager;
using Game.Config;
using Game.UI;
using Game;
using Game.Event;
using CoroutineManager = Manager.CoroutineManager;

public class DockEnchanceUI : UIBase<DockEnchanceUI>
{
    /// <summary>
    /// Handle of the most recent AddProgressMove start, kept so OnDisVisible can stop it.
    /// </summary>
    private Coroutine jishiqiCoroutine;                        // 计时器（增加属性进度动画）
    /// <summary>
    /// Handle of the most recent CurProgressMove start, stopped in OnDisVisible.
    /// </summary>
    private Coroutine curProgressCoroutine;                    // 计时器（当前属性进度动画）
    /// <summary>
    /// Reassigned on each OnClickAddShipBtn to the controller-filtered target candidates;
    /// RemoveFoodShip drops consumed ships from it after a successful enhancement.
    /// </summary>
    private List<WarShipProfile> allEnchanceShipList = new List<WarShipProfile>();          //战舰强化中的数据
    /// <summary>
    /// Assigned in OnClickAddShipBtn to the list UserManager returned before the controller filter.
    /// RemoveEnhanceShip() and RemoveFoodShip remove entries from it in place. It stays empty until
    /// the target picker has been opened once.
    /// </summary>
    private List<WarShipProfile> allFoodShipList = new List<WarShipProfile>();              //战舰升级的数据
    /// <summary>
    /// Working selection while the material picker is open. It is seeded from selectShipList, so
    /// cancelling the picker leaves the committed choice untouched.
    /// </summary>
    private List<WarShipProfile> tempShipList = new List<WarShipProfile>();
    /// <summary>
    /// Committed materials. SendEnhance, the preview rows and the material cards all read this
    /// list, not tempShipList.
    /// </summary>
    private List<WarShipProfile> selectShipList = new List<WarShipProfile>();               //选中的用于战舰强化的舰娘
    /// <summary>
    /// One card per committed material, matched to ships by instanceId.
    /// </summary>
    private List<FoodItem> foodItemList = new List<FoodItem>();
    /// <summary>
    /// Four property rows built by AddBottomInfo. UpdateEnhanceInfo indexes it by position in
    /// SkillUpPropertyList, so that list is expected to have at most four entries.
    /// </summary>
    private List<EnhanceInfo> mEnhanceInfoList = new List<EnhanceInfo>();
    DockEnchanceController controller;
    /// <summary>
    /// Delegate passed in by ShowUI. It is called with true to show panel one and with false to
    /// hand the area over to the scroll list.
    /// </summary>
    DockUI.ShowFristUIDele showFirstUICall;
    Transform mTransform;                               //这个是用来返回父物体

    GameObject panelOneParent;
    GameObject panelTwoParent;
    /// <summary>
    /// Resource bar, toggled every frame by OnUpdate.
    /// </summary>
    Transform resParent;                                //资源条
    /// <summary>
    /// Anchor under which OnVisible places the shared ResourceItemUI.
    /// </summary>
    Transform cloneResParent;
    /// <summary>
    /// Shown while the enhancement effect plays and hidden by that effect's completion callback.
    /// </summary>
    GameObject maskObj;
    /// <summary>
    /// Empty slot shown until a target ship is chosen; hasShipObj replaces it once the selection
    /// animation ends.
    /// </summary>
    GameObject selectObj;
    GameObject hasShipObj;
    /// <summary>
    /// Sweep effect whose animation-complete callback finishes target selection in
    /// ClickItemCallFunc.
    /// </summary>
    GameObject selectedEffObj;
    GameObject enhanceEffObj;

    /// <summary>
    /// Placeholder shown in the empty slot before a ship is picked; selectShipImage takes over with
    /// the chosen ship's "z" image.
    /// </summary>
    RawImage emptyShipImage;
    RawImage selectShipImage;
    AnimationCallUI effAniCallUI;

    GameObject foodParent;

    /// <summary>
    /// Enhancement target. OnVisible resets it to null, the selection callback in ClickItemCallFunc
    /// sets it, and EnhanceSuccess replaces it with fresh data fetched by instance id.
    /// </summary>
    public WarShipProfile curWarShipProfile;

    Text diamondText;                                           //资源条上显示的钻石的数量

    SelectShipInfo selectShipInfo;                                  //战舰强化界面右侧上方相关信息


    /// <summary>
    /// Alpha phase advanced by SetOutExpAlpha in steps of 0.1 and wrapped back once it passes 1.
    /// </summary>
    private float colorA = 0.0f;
    /// <summary>
    /// Experience left inside the level GetUpLv stops at, shown as the level bar's current number.
    /// </summary>
    private int m_outExp2;
    /// <summary>
    /// That leftover as a fraction of the stop level's requirement. It is zero when no level would
    /// be gained or the cap of 100 is hit.
    /// </summary>
    private float m_outExp;

    public override string ComponentName
    {
        get { return "DockEnchanceUI"; }
    }
    //组件资源路径
    protected override string ComponentPath
    {
        get
        {
            return "DockEnchance";
        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// The cast uses as, so a controller of any other type leaves controller null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as DockEnchanceController;
    }

    /// <summary>
    /// Each frame, hides the resource bar while panel two shows the loaded, visible DockShipItemUI
    /// with its enhance info open, and shows the bar otherwise. IsLoad is tested first, so
    /// enhanceInfoObj is not read before the picker has loaded.
    /// </summary>
    protected override void OnUpdate()
    {
        if (DockShipItemUI.Instance.IsLoad && panelTwoParent.activeSelf && DockShipItemUI.Instance.IsVisible && DockShipItemUI.Instance.enhanceInfoObj.activeSelf)
        {
            resParent.gameObject.SetActive(false);
        }
        else
        {
            resParent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Caches every widget once, by path. hasShipObj must be assigned before AddSelectShipInfo and
    /// AddBottomInfo run, because both resolve their paths under it. Pressing the diamond icon
    /// opens tips on pointer down and closes them on pointer up.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        panelOneParent = GetUIObject("One");
        panelTwoParent = GetUIObject("Two");
        maskObj = GetUIObject("One/Mask");
        selectObj = GetUIObject(panelOneParent.transform, "Empty");
        hasShipObj = GetUIObject(panelOneParent.transform, "Selected");
        foodParent = GetUIObject(panelOneParent.transform, "Selected/Down/ScrollView/Viewport/Content");
        resParent = GetUIObject("Res").transform;
        cloneResParent = GetUIObject(resParent.transform, "CloneRes").transform;
        diamondText = GetUIObject("Res/Diamond/Text_in").GetComponent<Text>();
        PointerEventTrigger.Get(GetUIObject("Res/Diamond")).onDown = CommonFunction.OnClickShowTips;
        PointerEventTrigger.Get(GetUIObject("Res/Diamond")).onUp = CommonFunction.OnClickCloseTips;
        selectedEffObj = GetUIObject(selectObj.transform, "ShipBg/effect_shaoguang");
        emptyShipImage = GetUIObject(selectObj.transform, "ShipBg/Ship").GetComponent<RawImage>();
        selectShipImage = GetUIObject(selectObj.transform, "ShipBg/ShipType").GetComponent<RawImage>();
        EventTriggerListener.Get(GetUIObject(selectObj.transform, "ShipBg")).onClick = OnClickAddShipBtn; //点击添加战舰
        AddSelectShipInfo();
        enhanceEffObj = GetUIObject(panelOneParent.transform, "FX_UI_Frame_Flash01");
        effAniCallUI = GetUIObject(enhanceEffObj.transform, "TextGroup").GetComponent<AnimationCallUI>();
        AddBottomInfo();
        EventTriggerListener.Get(GetUIObject(panelOneParent.transform, "Selected/Down/Btns/BtnEnhance")).onClick = OnClickEnhanceBtn;
        EventTriggerListener.Get(GetUIObject(panelOneParent.transform, "Selected/Down/Btns/BtnCancel")).onClick = OnClickCancelBtn;
        PointerEventTrigger.Get(GetUIObject(panelOneParent.transform, "Selected/Down/Btns/Add")).onClick = OnClickAddFoodBtn; // 添加升级强化材料
    }

    /// <summary>
    /// Unloads the shared ResourceItemUI that OnVisible parented under cloneResParent, if it is
    /// loaded, before the base unload.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (ResourceItemUI.Instance.IsLoad)
        {
            ResourceItemUI.Instance.SetVisible(false);
            ResourceItemUI.Instance.UnLoad();
        }
        base.OnUnLoad();
    }

    /// <summary>
    /// Fills the upper-right panel references under hasShipObj, reusing an existing SelectShipInfo.
    /// starList is cleared first so that a repeated call does not append a second set of star1 to
    /// star6.
    /// </summary>
    private void AddSelectShipInfo()
    {
        if (selectShipInfo == null)
        {
            selectShipInfo = new SelectShipInfo();
        }
        selectShipInfo.shipNameText = GetUIObject(hasShipObj.transform, "Up/Name").GetComponent<Text>();
        selectShipInfo.shipIconImage = GetUIObject(hasShipObj.transform, "Up/Role/Role").GetComponent<RawImage>();
        // ShowSelectShipInfo later sets the ship texture on this material's "_jiaose" property as
        // well as on the image.
        selectShipInfo.shipIconMaterial = selectShipInfo.shipIconImage.material;
        selectShipInfo.shipTypeImage = GetUIObject(hasShipObj.transform, "Up/Role/TypeImg").GetComponent<Image>();
        selectShipInfo.shipLevelText = GetUIObject(hasShipObj.transform, "Up/LevelBg/Text").GetComponent<Text>();

        selectShipInfo.ship_c = GetUIObject(hasShipObj.transform, "Up/Ship/Ship_c").GetComponent<RawImage>();
        selectShipInfo.ship_t = GetUIObject(hasShipObj.transform, "Up/Ship/Ship_t").GetComponent<RawImage>();
        selectShipInfo.ship_f = GetUIObject(hasShipObj.transform, "Up/Ship/Ship_f").GetComponent<RawImage>();
        selectShipInfo.curExp = GetUIObject(hasShipObj.transform, "Up/expUp/num1").GetComponent<Text>();
        selectShipInfo.maxExp = GetUIObject(hasShipObj.transform, "Up/expUp/max").GetComponent<Text>();
        selectShipInfo.addExp = GetUIObject(hasShipObj.transform, "Up/expUp/add").GetComponent<Text>();//当前加的经验数
        selectShipInfo.curExpProgress = GetUIObject(hasShipObj.transform, "Up/expUp/blood02").GetComponent<Image>();
        selectShipInfo.addExpProgress = GetUIObject(hasShipObj.transform, "Up/expUp/blood01").GetComponent<Image>();
        selectShipInfo.imgLvCurExp = GetUIObject(hasShipObj.transform, "Up/expUp2/blood02").GetComponent<Image>();
        selectShipInfo.imgLvAddExp = GetUIObject(hasShipObj.transform, "Up/expUp2/blood01").GetComponent<Image>();
        selectShipInfo.imgLvOutExp = GetUIObject(hasShipObj.transform, "Up/expUp2/blood03").GetComponent<Image>();
        selectShipInfo.curExp2 = GetUIObject(hasShipObj.transform, "Up/expUp2/num1").GetComponent<Text>();
        selectShipInfo.maxExp2 = GetUIObject(hasShipObj.transform, "Up/expUp2/max").GetComponent<Text>();
        selectShipInfo.addExp2 = GetUIObject(hasShipObj.transform, "Up/expUp2/add").GetComponent<Text>();       //当前加的经验数
        // Clicking the filled header reopens the target picker, so the target can be changed after
        // it was chosen.
        EventTriggerListener.Get(GetUIObject(hasShipObj.transform, "Up")).onClick = OnClickAddShipBtn;

        selectShipInfo.starList.Clear();
        for (int i = 1; i <= 6; i++)
        {
            GameObject starObj = GetUIObject(hasShipObj.transform, "Up/Role/Stars/star" + i);
            selectShipInfo.starList.Add(starObj);
        }
    }

    /// <summary>
    /// Builds one EnhanceInfo per row under Up/Info/1 through Up/Info/4, after clearing the list so
    /// the count stays at four.
    /// </summary>
    private void AddBottomInfo()
    {
        mEnhanceInfoList.Clear();
        for (int i = 1; i <= 4; i++)
        {
            EnhanceInfo info = new EnhanceInfo();
            info.curText = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/CurNum").GetComponent<Text>();
            info.nextText = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/AddNum").GetComponent<Text>();
            info.maxText = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/MaxNum").GetComponent<Text>();
            info.curImage = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/CurProgress").GetComponent<Image>();
            info.AddImage = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/AddProgress").GetComponent<Image>();
            info.arrow = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/Arrow");
            info.maxObj = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/Max");
            info.icon = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/CircleBg/Icon").GetComponent<Image>();
            info.name = GetUIObject(hasShipObj.transform, "Up/Info/" + i + "/Name").GetComponent<Text>();
            mEnhanceInfoList.Add(info);
        }
    }

    /// <summary>
    /// 显示战舰强化的界面
    /// </summary>
    public void ShowUI(DockUI.ShowFristUIDele showFirstUIFunc, Transform parent)
    {
        mTransform = parent;
        showFirstUICall = showFirstUIFunc;
        SetVisible(true);
        thisTransform.SetParent(parent);
        thisTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// Resets to the empty state on every show. Both ship lists are cleared, material cards are
    /// destroyed, the property rows are zeroed and the target is dropped. The empty slot image is
    /// shown again and the diamond count is refreshed.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        ResourceItemUI.Instance.ShowUI(cloneResParent, false);
        BackLeftBtn();
        AddRes();
        maskObj.SetActive(false);
        hasShipObj.SetActive(false);
        selectObj.SetActive(true);
        selectShipList.Clear();
        tempShipList.Clear();
        ClearFood();
        InitEnhanceInfo();
        curWarShipProfile = null;
        emptyShipImage.gameObject.SetActive(true);
        selectShipImage.gameObject.SetActive(false);
        coroutineList2.Clear();
    }

    /// <summary>
    /// Holds the running SetExpProgress enumerator, so ShowSelectShipInfo can stop the previous bar
    /// animation before starting a new one.
    /// </summary>
    private List<IEnumerator> coroutineList = new List<IEnumerator>();
    private List<IEnumerator> coroutineList2 = new List<IEnumerator>();
    /// <summary>
    /// Stops every tracked animation so that none keeps writing fill amounts while the panel is
    /// hidden.
    /// </summary>
    protected override void OnDisVisible()
    {
        for (int i = 0; i < coroutineList.Count; i++)
        {
            CoroutineManager.Instance.StopCoroutine(coroutineList[i]);
        }
        for (int i = 0; i < coroutineList2.Count; i++)
        {
            CoroutineManager.Instance.StopCoroutine(coroutineList2[i]);
        }
        if (jishiqiCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(this.jishiqiCoroutine);
        }
        if (curProgressCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(this.curProgressCoroutine);
        }
    }

    /// <summary>
    /// Formats the player's total diamonds through a translation entry. If the entry is missing,
    /// the text keeps its previous value.
    /// </summary>
    private void AddRes()
    {
        TranslationConfig config78110 = DataCenter.Instance.GetConfigData<TranslationConfig>(78110);
        if (config78110 != null)
        {
            config78110.SetText(diamondText, new string[] { UserManager.Instance.GetAllDiamond().ToString() });
        }
    }

    /// <summary>
    /// Passing true asks the owner to show panel one and close the second panel.
    /// </summary>
    public void BackLeftBtn()
    {
        if (showFirstUICall != null)
        {
            showFirstUICall(true, panelOneParent, panelTwoParent); //主场景关掉第二个界面
        }
    }

    /// <summary>
    /// Redraws the upper panel for curWarShipProfile with selectShipList as materials, so the
    /// target must be non-null whenever selectShipInfo exists. GetUpLv at the level line must run
    /// before the curExp2 text and the level-bar animation, because it writes the m_outExp2 and
    /// m_outExp values they read. Two bars are drawn: evolution experience (CurrentEvolutionExp
    /// against NextEvolutionExp) and level experience (warshipExp against the current level's
    /// maximum).
    /// </summary>
    private void ShowSelectShipInfo()
    {
        if (selectShipInfo != null)
        {
            TranslationConfig config78112 = DataCenter.Instance.GetConfigData<TranslationConfig>(78112);
            if (config78112 != null)
            {
                config78112.SetText(selectShipInfo.shipNameText, new string[] { curWarShipProfile.UnitName });
            }
            Texture shipTexture = controller.GetCardSprite(curWarShipProfile);
            selectShipInfo.shipIconImage.texture = shipTexture;
            selectShipInfo.shipIconMaterial.SetTexture("_jiaose", shipTexture);
            CommonFunction.GetShipTypeIconNameByType(selectShipInfo.shipTypeImage, curWarShipProfile.Class);
            int lv = GetUpLv(curWarShipProfile, selectShipList);
            TranslationConfig config78111 = DataCenter.Instance.GetConfigData<TranslationConfig>(78111);
            if (config78111 != null)
            {
                config78111.SetText(selectShipInfo.shipLevelText, new string[] { lv.ToString() });
            }
            selectShipInfo.ship_c.texture = controller.GetShipImage(selectShipInfo.ship_c.texture, curWarShipProfile.UnitType, "c");
            selectShipInfo.ship_t.texture = controller.GetShipImage(selectShipInfo.ship_t.texture, curWarShipProfile.UnitType, "t");
            selectShipInfo.ship_f.texture = controller.GetShipImage(selectShipInfo.ship_f.texture, curWarShipProfile.UnitType, "f");

            controller.SetStar(selectShipInfo.starList, curWarShipProfile.WarshipStar);
            TranslationConfig config78113 = DataCenter.Instance.GetConfigData<TranslationConfig>(78113);
            if (config78113 != null)
            {
                config78113.SetText(selectShipInfo.curExp, new string[] { curWarShipProfile.CurrentEvolutionExp.ToString() });
                config78113.SetText(selectShipInfo.curExp2, new string[] { m_outExp2.ToString() });
            }

            TranslationConfig config78114 = DataCenter.Instance.GetConfigData<TranslationConfig>(78114);
            if (config78114 != null)
            {
                config78114.SetText(selectShipInfo.maxExp, new string[] { curWarShipProfile.NextEvolutionExp.ToString() });
                config78114.SetText(selectShipInfo.maxExp2, new string[] { curWarShipProfile.GetThisLevelMaxExp((uint)lv).ToString() });
            }

            // The cast comes first, so 30 of 120 gives 0.25 rather than integer 0.
            selectShipInfo.curExpProgress.fillAmount = (float)curWarShipProfile.CurrentEvolutionExp / curWarShipProfile.NextEvolutionExp;

            // Stops the previous level-bar animation so two coroutines do not race on the same
            // images.
            for (int i = 0; i < coroutineList.Count; i++)
            {
                CoroutineManager.Instance.StopCoroutine(coroutineList[i]);
            }
            coroutineList.Clear();

            IEnumerator enumerator = SetExpProgress(selectShipInfo.imgLvCurExp, selectShipInfo.imgLvAddExp, selectShipInfo.imgLvOutExp, GetLvCurExp(), GetLvAddExp(), m_outExp);
            CoroutineManager.Instance.StartCoroutine(enumerator);
            coroutineList.Add(enumerator);

            // The "+N" label counts only dog-ship experience, so it stays hidden when the
            // materials are all other ship classes.
            if (GetAddExp(selectShipList) > 0)
            {
                selectShipInfo.addExp2.gameObject.SetActive(true);
                TranslationConfig config78115 = DataCenter.Instance.GetConfigData<TranslationConfig>(78115);
                if (config78115 != null)
                {
                    config78115.SetText(selectShipInfo.addExp2, new string[] { "+" + GetAddExp(selectShipList).ToString() });
                }
            }
            else
            {
                selectShipInfo.addExp2.gameObject.SetActive(false);
            }

            // The evolution bar preview uses controller.EnhancedAddExp. For example, current 40,
            // added 50 and next 120 fill to 0.75. With no materials it matches the current fill.
            if (selectShipList.Count > 0)
            {
                selectShipInfo.addExp.gameObject.SetActive(true);
                TranslationConfig config78115 = DataCenter.Instance.GetConfigData<TranslationConfig>(78115);
                if (config78115 != null)
                {
                    config78115.SetText(selectShipInfo.addExp, new string[] { controller.EnhancedAddExp.ToString() });
                }
                selectShipInfo.addExpProgress.fillAmount = (curWarShipProfile.CurrentEvolutionExp + controller.EnhancedAddExp) / (float)curWarShipProfile.NextEvolutionExp;
            }
            else
            {
                selectShipInfo.addExp.gameObject.SetActive(false);
                selectShipInfo.addExpProgress.fillAmount = selectShipInfo.curExpProgress.fillAmount;
            }
        }
    }

    /// <summary>
    /// Waits 0.1 s, snaps the current and added bars to exp1 and empties the overflow bar. It then
    /// grows the added bar to exp2, followed by the overflow bar to exp3. The step is fixed once
    /// from the first frame's deltaTime: at 60 fps it is about 0.033, so a full bar takes about 30
    /// frames. The bars are clamped at 1, so a target above 1 would never be reached; GetLvAddExp
    /// caps exp2 at 1 and m_outExp stays below 1.
    /// </summary>
    private IEnumerator SetExpProgress(Image curExp, Image addExp, Image outExp, float exp1, float exp2, float exp3)
    {
        yield return new WaitForSeconds(0.1f);
        curExp.fillAmount = exp1;
        addExp.fillAmount = exp1;
        outExp.fillAmount = 0f;
        float upValue = 2f * Time.deltaTime;
        while (addExp.fillAmount < exp2)
        {
            yield return StaticCoroutine.waitForFrame;
            addExp.fillAmount += upValue;
            if (addExp.fillAmount >= 1f)
            {
                addExp.fillAmount = 1f;
            }
        }

        while (outExp.fillAmount < exp3)
        {
            yield return StaticCoroutine.waitForFrame;
            outExp.fillAmount += upValue;
            if (outExp.fillAmount >= 1f)
            {
                outExp.fillAmount = 1f;
            }
        }
    }

    /// <summary>
    /// Advances colorA by 0.1 every 0.1 s, wrapping past 1; for example, 1.05 becomes 0.05.
    /// </summary>
    private IEnumerator SetOutExpAlpha(Image outExp)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            colorA += 0.1f;
            if (colorA > 1f)
            {
                colorA -= 1f;
            }
            Color tempColor = outExp.color;
            tempColor.a = colorA;
        }
    }

    /// <summary>
    /// 获取当前的经验条
    /// </summary>
    /// <returns></returns>
    private float GetLvCurExp()
    {
        int curLv = curWarShipProfile.warshipInfo.shiplv;
        int curExp = curWarShipProfile.warshipInfo.warshipExp;
        int maxLvExp = (int)curWarShipProfile.GetThisLevelMaxExp((uint)curLv);
        if (maxLvExp == 0)
        {
            return 1f;
        }
        else
        {
            return (float)curExp / maxLvExp;
        }
    }

    /// <summary>
    /// 获取战舰强化之后的等级和经验数量
    /// </summary>
    private int GetUpLv(WarShipProfile warShipProfile, List<WarShipProfile> m_list)
    {
        if (warShipProfile == null)
        {
            return 0;
        }
        int curLv = warShipProfile.warshipInfo.shiplv;                  //当前等级
        int curExp = warShipProfile.warshipInfo.warshipExp;                    //当前经验
        int addExp = GetAddExp(m_list);                                 //增加的经验
        int current = curExp + addExp;
        int upLv = curLv;
        for (int i = curLv; i <= 100; i++)
        {
            WarshipLevelConfig WLconfig = DataCenter.Instance.GetConfigData<WarshipLevelConfig>(i);
            int exp = (int)WLconfig.levelExp;
            current = current - exp;
            if (current >= 0)
            {
                upLv++;
            }
            else
            {
                // When no level is gained, m_outExp2 still holds the current plus added
                // experience, but the fraction stays 0.
                m_outExp2 = current + exp;
                if (upLv > curLv)
                {
                    m_outExp = (float)(current + exp) / exp;
                }
                else
                {
                    m_outExp = 0f;
                }
                return upLv;
            }
            // Reaching the cap returns 100 at once and zeroes the leftover, so a capped ship shows
            // no overflow.
            if (upLv >= 100)
            {
                m_outExp2 = 0;
                m_outExp = 0f;
                return 100;
            }
        }
        m_outExp2 = 0;
        m_outExp = 0f;
        return upLv;
    }

    /// <summary>
    /// Sums the configured weight of each DogShip in the list, looked up by WarshipConfigID; other
    /// classes add nothing. For example, dog ships weighted 100 and 250 plus one cruiser give 350.
    /// Every dog-ship config id must be a key of the weight table, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    private int GetAddExp(List<WarShipProfile> m_list)
    {
        int count = m_list.Count;
        if (count > 0)
        {
            int total = 0;
            Dictionary<int, int> dogWeight = CommonFunction.GetDogShipsWithMiscellaneousConfig();
            for (int i = 0; i < count; i++)
            {
                int configId = m_list[i].WarshipConfigID;
                if (m_list[i].Class == ShipType.DogShip)
                {
                    total += dogWeight[configId];
                }
            }
            return total;
        }
        return 0;
    }

    /// <summary>
    /// Current plus dog-ship experience as a fraction of this level's maximum, capped at 1. For
    /// example, (300 + 350) / 1200 is about 0.54. It returns 0 with no materials or a zero maximum,
    /// unlike GetLvCurExp, which returns 1 in that case.
    /// </summary>
    private float GetLvAddExp()
    {
        int count = selectShipList.Count;
        if (count > 0)
        {
            int curLv = curWarShipProfile.warshipInfo.shiplv;
            int curExp = curWarShipProfile.warshipInfo.warshipExp;
            int maxLvExp = (int)curWarShipProfile.GetThisLevelMaxExp((uint)curLv);
            if (maxLvExp == 0)
            {
                return 0f;
            }
            int addLvExp = GetAddExp(selectShipList);
            float value = (float)(curExp + addLvExp) / maxLvExp;
            if (value > 1f)
            {
                value = 1f;
            }
            return value;
        }
        return 0f;
    }
    /// <summary>
    /// Only the part of the same fraction that runs past a full bar; for example, (900 + 600) /
    /// 1200 = 1.25 gives 0.25. Anything at or below 1 gives 0.
    /// </summary>
    private float GetLvOutExp()
    {
        int count = selectShipList.Count;
        if (count > 0)
        {
            int curLv = curWarShipProfile.warshipInfo.shiplv;
            int curExp = curWarShipProfile.warshipInfo.warshipExp;
            int maxLvExp = (int)curWarShipProfile.GetThisLevelMaxExp((uint)curLv);
            if (maxLvExp == 0)
            {
                return 0f;
            }
            int gained = 0;
            Dictionary<int, int> dogWeight = CommonFunction.GetDogShipsWithMiscellaneousConfig();
            int configId;
            for (int i = 0; i < count; i++)
            {
                configId = selectShipList[i].WarshipConfigID;
                if (selectShipList[i].Class == ShipType.DogShip)
                {
                    gained += dogWeight[configId];
                }
            }
            float value = (float)(curExp + gained) / maxLvExp;
            if (value > 1)
            {
                return (value - 1f);
            }
            return 0f;
        }
        return 0f;
    }

    /// <summary>
    /// Shows a fixed TextConfig entry's text in HelpTipsUI, anchored to this panel.
    /// </summary>
    private void OnClickHelp(PointerEventData data)
    {
        string des = DataCenter.Instance.GetConfigData<TextConfig>(1151).text;
        HelpTipsUI.Instance.ShowUI(thisTransform, des);
    }

    /// <summary>
    /// 添加战舰
    /// </summary>
    private void OnClickAddShipBtn(PointerEventData data)
    {
        allEnchanceShipList = UserManager.Instance.WarShipNeedEvolutionList(); //获取当前所有战舰
        allFoodShipList = allEnchanceShipList;
        allEnchanceShipList = controller.WarShipNeedEvolutionList(allEnchanceShipList);
        if (showFirstUICall != null)
        {
            showFirstUICall(false, panelOneParent, panelTwoParent);
        }
        //创建滚动条部分需换绑定数据
        DockShipItemUI.Instance.SetRectView(5, allEnchanceShipList, 2, ClickItemCallFunc);
        //显示City的舰娘滚动条
        DockShipItemUI.Instance.ShowUI(showFirstUICall, panelTwoParent.transform, panelOneParent.transform, false, false);
    }

    /// <summary>
    /// 添加升级强化材料
    /// </summary>
    private void OnClickAddFoodBtn(PointerEventData data)
    {
        if (curWarShipProfile != null)
        {
            if (curWarShipProfile.CurrentEvolutionLv >= curWarShipProfile.Level && curWarShipProfile.Level >= 100)
            {
                TranslationConfig config73858 = DataCenter.Instance.GetConfigData<TranslationConfig>(73858);
                if (config73858 != null)
                {
                    ShowTipsUI.Instance.ShowTips(config73858.text);
                }
                return;
            }
        }
        if (showFirstUICall != null)
        {
            showFirstUICall(false, panelOneParent, panelTwoParent);
        }
        tempShipList.Clear();
        for (int i = 0; i < selectShipList.Count; i++)
        {
            tempShipList.Add(selectShipList[i]);
        }
        List<WarShipProfile> allFoodList = new List<WarShipProfile>();
        List<WarShipProfile> allList = UserManager.Instance.GetAllWarShipList();
        // The candidates are the remaining allFoodShipList entries plus every dog ship in the full
        // list whose warshipInfo exists with a non-zero warshipTid.
        foreach (WarShipProfile warShip in allFoodShipList)
        {
            allFoodList.Add(warShip);
        }
        foreach (WarShipProfile warShipProfile in allList)
        {
            if (warShipProfile.warshipInfo == null || warShipProfile.warshipInfo.warshipTid == 0)
            {
                continue;
            }
            if (warShipProfile.Class == ShipType.DogShip)
            {
                allFoodList.Add(warShipProfile);
            }
        }
        DockShipItemUI.Instance.AddEnhanceInfoShow(curWarShipProfile, tempShipList);
        //显示City的舰娘滚动条
        DockShipItemUI.Instance.SetRectView(5, allFoodList, 2, AddFoodCallBack, ShowItemCallFunc);
        //显示City的舰娘滚动条
        DockShipItemUI.Instance.ShowUI(showFirstUICall, panelTwoParent.transform, panelOneParent.transform, true, true);
        //显示滚动条上的sure按钮
        DockShipItemUI.Instance.ShowSureBtn(SureClickCallFunc, tempShipList.Count);
    }

    //添加加武器的回调方法
    private void AddFoodCallBack(GameObject go, WarShipProfile shipProfile)
    {
        if (go == null && shipProfile == null)
        {
            return;
        }
        bool enoughButton = false;
        int index;
        bool isInList = controller.IsInSelectList(tempShipList, shipProfile, out index);
        if (isInList)
        {
            GameObject selectObj = GetUIObject(go.transform, "select");
            selectObj.SetActive(false);
            tempShipList.RemoveAt(index);
            DockShipItemUI.Instance.RefreshItemUI(enoughButton, tempShipList.Count);
            DockShipItemUI.Instance.AddEnhanceInfoShow(curWarShipProfile, tempShipList);
        }
        else
        {
            if (shipProfile.Class == ShipType.DogShip)
            {
                if (GetUpLv(curWarShipProfile, tempShipList) >= 100)
                {
                    Debug.Log("等级已满");
                }
                else
                {
                    GameObject selectObj = GetUIObject(go.transform, "select");
                    selectObj.SetActive(true);
                    tempShipList.Add(shipProfile);
                    DockShipItemUI.Instance.RefreshItemUI(enoughButton, tempShipList.Count);
                    DockShipItemUI.Instance.AddEnhanceInfoShow(curWarShipProfile, tempShipList);
                }
            }
            else
            {
                GameObject selectObj = GetUIObject(go.transform, "select");
                selectObj.SetActive(true);
                tempShipList.Add(shipProfile);
                DockShipItemUI.Instance.RefreshItemUI(enoughButton, tempShipList.Count);
                DockShipItemUI.Instance.AddEnhanceInfoShow(curWarShipProfile, tempShipList);
            }
        }

    }

    /// <summary>
    /// The clicked object is a card's "Bg" child, and the card is named after the ship's instance
    /// id in ShowFoodItem. The parent's name is therefore parsed back to the id. The first match is
    /// then removed from the cards, tempShipList and selectShipList, and the rows and bars are
    /// redrawn with the add animation.
    /// </summary>
    private void RemoveFoodItem(PointerEventData data)
    {
        string instanceId = data.pointerPress.transform.parent.name;
        for (int i = 0; i < foodItemList.Count; i++)
        {
            FoodItem foodItem = foodItemList[i];
            if (foodItem.instanceId == ulong.Parse(instanceId))
            {
                UnityEngine.Object.Destroy(foodItem.foodObj);
                foodItemList.Remove(foodItem);
                break;
            }
        }
        for (int i = 0; i < tempShipList.Count; i++)
        {
            WarShipProfile shipProfile = tempShipList[i];
            if (shipProfile.InstanceId == ulong.Parse(instanceId))
            {
                tempShipList.Remove(shipProfile);
                break;
            }
        }
        for (int i = 0; i < selectShipList.Count; i++)
        {
            WarShipProfile shipProfile = selectShipList[i];
            if (shipProfile.InstanceId == ulong.Parse(instanceId))
            {
                selectShipList.Remove(shipProfile);
                break;
            }
        }
        UpdateEnhanceInfo(false, true);
        ShowSelectShipInfo();
    }

    //显示滚动条item的展示
    private void ShowItemCallFunc(ShipItemData itemData, WarShipProfile shipProfile)
    {
        //依次为数据赋值 
        itemData.resObj.SetActive(true);
        itemData.resObj.SetActive(false);
        itemData.downObj.SetActive(true);
        int index = 0;
        bool isInList = controller.IsInSelectList(tempShipList, shipProfile, out index);
        itemData.hlObj.SetActive(isInList);
        if (isInList) { return; }
        itemData.mask.SetActive(false);
    }

    //添加点击布阵滚动的sure按钮的回调
    private void SureClickCallFunc()
    {
        ClearFood();
        selectShipList.Clear();
        for (int i = 0; i < tempShipList.Count; i++)
        {
            selectShipList.Add(tempShipList[i]);
        }
        DockShipItemUI.Instance.HideUI();
        CoroutineManager.Instance.StartCoroutine(ShowFoodItem());
        UpdateEnhanceInfo(false, true);
        ShowSelectShipInfo();
    }

    /// <summary>
    /// Builds one card per committed material, 0.2 s apart, each playing its "DockLevelUp"
    /// animation. The loop reads selectShipList.Count on every pass, so removals made while cards
    /// are still appearing shorten it. Each card is named with the ship's instance id so
    /// RemoveFoodItem can map a click back to the ship.
    /// </summary>
    private IEnumerator ShowFoodItem()
    {
        TranslationConfig nameConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78240);
        TranslationConfig levelConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78241);
        for (int i = 0; i < selectShipList.Count; i++)
        {
            GameObject card = Summoner.AssetManager.LoadGameObjectSync("DockLevelUp_items");
            card.transform.SetParent(foodParent.transform);
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            FoodItem item = new FoodItem();
            item.foodObj = card;
            item.typeImage = GetUIObject(item.foodObj.transform, "Bg/TypeImg").GetComponent<Image>();
            item.nameText = GetUIObject(item.foodObj.transform, "Bg/Name/NameText").GetComponent<Text>();
            item.levelText = GetUIObject(item.foodObj.transform, "Bg/Lv").GetComponent<Text>();
            item.instanceId = selectShipList[i].InstanceId;
            card.name = item.instanceId.ToString();
            PointerEventTrigger.Get(GetUIObject(item.foodObj.transform, "Bg")).onClick = RemoveFoodItem;

            for (int j = 1; j <= 6; j++)
            {
                GameObject starObj = GetUIObject(item.foodObj.transform, "Bg/Stars/star" + j);
                item.starList.Add(starObj);
            }
            foodItemList.Add(item);

            WarShipProfile shipProfile = selectShipList[i];
            CommonFunction.GetShipTypeIconNameByType(item.typeImage, shipProfile.Class);
            if (nameConfig != null)
            {
                nameConfig.SetText(item.nameText, new string[] { shipProfile.UnitName });
            }
            if (levelConfig != null)
            {
                levelConfig.SetText(item.levelText, new string[] { shipProfile.Level.ToString() });
            }
            controller.SetStar(item.starList, shipProfile.WarshipStar);
            Animation anim = GetUIObject(item.foodObj.transform, "Bg").GetComponent<Animation>();
            anim.Play("DockLevelUp");
            yield return StaticCoroutine.WaitForSecond(0.2f);
        }
        yield return null;
    }

    /// <summary>
    /// For each property id of the target, fills one row's name, icon, current value and maximum,
    /// and both progress bars. It does nothing when there is no target or no property list. The bar
    /// fill is 1 - (max - cur) / max × ConstStrPerRing. For example, max 200, cur 150 and a
    /// constant of 0.5 give 0.875, and a preview of 180 adds 30 / 200 × 0.5 for 0.95. It finishes
    /// by redrawing the upper panel.
    /// </summary>
    private void UpdateEnhanceInfo(bool curAnim = false, bool addAnim = false)
    {
        if (curWarShipProfile == null)
        {
            return;
        }
        if (curWarShipProfile.SkillUpPropertyList == null)
        {
            return;
        }
        TranslationConfig config78118 = DataCenter.Instance.GetConfigData<TranslationConfig>(78118);
        TranslationConfig config78116 = DataCenter.Instance.GetConfigData<TranslationConfig>(78116);
        TranslationConfig config78117 = DataCenter.Instance.GetConfigData<TranslationConfig>(78117);
        for (int i = 0; i < curWarShipProfile.SkillUpPropertyList.Count; i++)
        {
            int propertyId = curWarShipProfile.SkillUpPropertyList[i];
            ShipAttrIdConfig attrIdConfig = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(propertyId);
            EnhanceInfo info = mEnhanceInfoList[i];
            if (config78117 != null)
            {
                config78117.SetText(info.name, new string[] { attrIdConfig.name });
            }
            info.icon.sprite = controller.CurrentPropertySprite(curWarShipProfile, propertyId);
            int curValue = controller.CurrentProfileValue(curWarShipProfile, propertyId); //全部的数值
            if (config78118 != null)
            {
                config78118.SetText(info.curText, new string[] { curValue.ToString() });
            }
            int maxValue = controller.GetMaxValue(curWarShipProfile, propertyId, curWarShipProfile.Level, curWarShipProfile.CurrentEvolutionLv);
            if (config78116 != null)
            {
                config78116.SetText(info.maxText, new string[] { maxValue.ToString() });
            }
            float temp = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrPerRing").value;
            // With curAnim, the current bar is left at its old fill, and CurProgressMove walks it
            // up using addValue from the previous preview.
            if (curAnim)
            {
                curProgressCoroutine = CoroutineManager.Instance.StartCoroutine(CurProgressMove(curValue, maxValue, info, temp));
            }
            else
            {
                info.curImage.fillAmount = (1 - (float)((maxValue - curValue) / (float)maxValue) * temp);
            }
            info.arrow.SetActive(selectShipList.Count > 0 && curValue < maxValue);
            info.nextText.gameObject.SetActive(selectShipList.Count > 0 && curValue < maxValue);
            if (selectShipList.Count > 0)
            {
                int enhanceNum = controller.EnhancedValue(curWarShipProfile, selectShipList, propertyId);
                TranslationConfig config78119 = DataCenter.Instance.GetConfigData<TranslationConfig>(78119);
                if (config78119 != null)
                {
                    // The preview text is capped at the row maximum, although addValue and the add
                    // bar use the uncapped enhanceNum.
                    if (maxValue >= enhanceNum)
                    {
                        config78119.SetText(info.nextText, new string[] { enhanceNum.ToString() });
                    }
                    else
                    {
                        config78119.SetText(info.nextText, new string[] { maxValue.ToString() });
                    }
                }
                info.addValue = enhanceNum - curValue;
                // The add bar animates only when the preview grew past the last shown value; for
                // example, going from 160 to 180 plays 20 steps. Shrinking or unchanged previews
                // snap at once.
                bool isAdd = enhanceNum > info.tempValue;
                if (addAnim && isAdd != false)
                {
                    jishiqiCoroutine = CoroutineManager.Instance.StartCoroutine(AddProgressMove(curValue, maxValue, info, temp, enhanceNum));
                }
                else
                {
                    info.AddImage.fillAmount = (1 - (float)((maxValue - curValue) / (float)maxValue) * temp) + (float)((enhanceNum - curValue) / (float)maxValue) * temp;
                }
                info.tempValue = enhanceNum;
            }
            else
            {
                // With no materials, the add bar equals the current bar and tempValue resets to
                // the current value, so the next preview animates from there.
                info.AddImage.fillAmount = 1 - (float)((maxValue - curValue) / (float)maxValue) * temp;
                info.tempValue = curValue;
            }
        }
        ShowSelectShipInfo();
    }

    /// <summary>
    /// 初始化增加的战舰数据信息
    /// </summary>
    private void InitEnhanceInfo()
    {
        for (int i = 0; i < mEnhanceInfoList.Count; i++)
        {
            EnhanceInfo info = mEnhanceInfoList[i];
            info.curText.text = "0";
            info.arrow.SetActive(false);
            info.nextText.gameObject.SetActive(false);
            info.AddImage.fillAmount = info.curImage.fillAmount = 0f;
            info.tempValue = info.addValue = 0;
        }
    }

    /// <summary>
    /// 点击item 
    /// </summary>
    private void ClickItemCallFunc(GameObject go, WarShipProfile shipProfile)
    {
        if (go != null && shipProfile != null)
        {
            DockShipItemUI.Instance.HideUI();
        }
        SetFreezed(true);
        selectObj.SetActive(true);
        hasShipObj.SetActive(false);
        emptyShipImage.gameObject.SetActive(false);
        selectShipImage.gameObject.SetActive(true);
        selectShipImage.texture = controller.GetShipImage(selectShipImage.texture, shipProfile.UnitType, "z");
        selectedEffObj.SetActive(true);
        // Allfun.isSaoguang is true only while the sweep plays; the completion handler clears it.
        Allfun.isSaoguang = true;
        AnimationCallUI aniUI = selectedEffObj.GetComponent<AnimationCallUI>();
        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);
        aniUI.onItemPlayAnimationComplete = (GameObject a) =>
        {
            selectedEffObj.SetActive(false);
            Allfun.isSaoguang = false;
            panelOneParent.SetActive(true);
            selectObj.SetActive(false);
            hasShipObj.SetActive(true);
            curWarShipProfile = shipProfile;
            BackLeftBtn();
            // 移除升级战舰
            RemoveEnhanceShip();
            //移除选择的食物战舰
            RemoveEnhanceShip(shipProfile.InstanceId);
            ShowSelectShipInfo();
            UpdateEnhanceInfo(false, false);
            SetFreezed(false);
            EventCenter.Instance.SendEvent(EnumEventType.GuideWaitByEvent);
        };
    }

    /// <summary>
    /// 添加战舰成功后，移除升级的战舰
    /// </summary>
    private void RemoveEnhanceShip()
    {
        for (int i = 0; i < allFoodShipList.Count; i++)
        {
            WarShipProfile shipProfile = allFoodShipList[i];
            bool isInFormation = UserManager.Instance.IsInFormation(shipProfile.InstanceId);
            if (shipProfile.InstanceId == curWarShipProfile.InstanceId || shipProfile.LockState || isInFormation)
            {
                allFoodShipList.Remove(shipProfile);
                i--;
            }
        }
    }

    /// <summary>
    /// 强化成功先移除使用的战舰
    /// </summary>
    /// <param name="foodList"></param>
    private void RemoveFoodShip(List<WarShipProfile> foodList)
    {
        for (int i = 0; i < foodList.Count; i++)
        {
            for (int j = 0; j < allEnchanceShipList.Count; j++)
            {
                WarShipProfile shipProfile = allEnchanceShipList[j];
                if (shipProfile.InstanceId == foodList[i].InstanceId)
                {
                    allEnchanceShipList.Remove(shipProfile);
                    break;
                }
            }
        }

        for (int i = 0; i < foodList.Count; i++)
        {
            for (int j = 0; j < allFoodShipList.Count; j++)
            {
                WarShipProfile shipProfile = allFoodShipList[j];
                if (shipProfile.InstanceId == foodList[i].InstanceId)
                {
                    allFoodShipList.Remove(shipProfile);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removes the ship with this id from the cards, tempShipList and selectShipList, first match
    /// in each. Unlike RemoveFoodItem, it does not redraw; its caller does that.
    /// </summary>
    private void RemoveEnhanceShip(ulong instanceId)
    {
        for (int i = 0; i < foodItemList.Count; i++)
        {
            FoodItem foodItem = foodItemList[i];
            if (foodItem.instanceId == instanceId)
            {
                UnityEngine.Object.Destroy(foodItem.foodObj);
                foodItemList.Remove(foodItem);
                break;
            }
        }

        for (int i = 0; i < tempShipList.Count; i++)
        {
            WarShipProfile shipProfile = tempShipList[i];
            if (shipProfile.InstanceId == instanceId)
            {
                tempShipList.Remove(shipProfile);
                break;
            }
        }
        for (int i = 0; i < selectShipList.Count; i++)
        {
            WarShipProfile shipProfile = selectShipList[i];
            if (shipProfile.InstanceId == instanceId)
            {
                selectShipList.Remove(shipProfile);
                break;
            }
        }
    }


    /// <summary>
    /// Does nothing with no materials and shows a tip at the level and evolution cap. Otherwise, it
    /// asks for confirmation if any non-dog material has a quality-3 accessory, a level above
    /// ConstStrengLimit, three or more stars, or a weapon of quality 3 or higher. Dog ships skip
    /// all of these checks.
    /// </summary>
    private void OnClickEnhanceBtn(PointerEventData data)
    {
        if (selectShipList.Count == 0)
        {
            return;
        }
        if (curWarShipProfile.CurrentEvolutionLv >= curWarShipProfile.Level && curWarShipProfile.Level >= 100)
        {
            TranslationConfig config73858 = DataCenter.Instance.GetConfigData<TranslationConfig>(73858);
            if (config73858 != null)
            {
                ShowTipsUI.Instance.ShowTips(config73858.text);
            }
            return;
        }
        bool hasHighQuality = false;
        float shipLimitLv = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrengLimit").value;
        for (int i = 0; i < selectShipList.Count; i++)
        {
            if (selectShipList[i].Class != ShipType.DogShip)
            {
                if (CheckPJquality(selectShipList[i]))
                {
                    hasHighQuality = true;
                    break;
                }
                if (selectShipList[i].Level > shipLimitLv || selectShipList[i].WarshipStar >= 3)
                {
                    hasHighQuality = true;
                    break;
                }
                List<WeaponProfile> weaponList = UserManager.Instance.GetWarshipForId(selectShipList[i].InstanceId).GetAllWeapon();
                // The break here ends only the weapon loop, but hasHighQuality is already set, so
                // the dialog is still shown.
                for (int j = 0; j < weaponList.Count; j++)
                {
                    Debug.Log(weaponList[j].Quality);
                    if (weaponList[j].Quality >= 3)
                    {
                        hasHighQuality = true;
                        break;
                    }
                }
            }
        }

        if (hasHighQuality)
        {
            string content = DataCenter.Instance.GetConfigData<TranslationConfig>(50187).text;
            string rightStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
            string leftStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
            // Only the dialog's second callback sends the request; the first is null, so that
            // button just closes.
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara
                , EnumBtnTipsType.TwoBtn, content, string.Empty, leftStr, rightStr, null, () =>
                {
                    SendEnhance();
                });
        }
        else
        {
            SendEnhance();
        }
    }

    /// <summary>
    /// Linear search for the first accessory at pos. index is written only on a hit, so callers
    /// must read it only when true is returned.
    /// </summary>
    private bool IsExitAccess(List<NetProto.Proto.shipAccessories> shipAccessoriesList, int pos, ref int index)
    {
        bool found = false;
        for (int i = 0; i < shipAccessoriesList.Count; i++)
        {
            if (shipAccessoriesList[i].pos == pos)
            {
                index = i;
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// 判断舰载装备的品质是否达到3
    /// </summary>
    /// <param name="shipProfile"></param>
    /// <returns></returns>
    private bool CheckPJquality(WarShipProfile shipProfile)
    {
        List<AccessoriesSlot> fittingList = shipProfile.AccessoriesSlotList;
        for (int i = 0; i < fittingList.Count; i++)
        {
            if (fittingList[i].level != 0)
            {
                int index = 0;
                bool found = IsExitAccess(shipProfile.ShipAccessoriesList, i + 1, ref index);
                if (found)
                {
                    AccessoriesProfile accessoriesProfile = UserManager.Instance.GetAccesoriesProfile(shipProfile.ShipAccessoriesList[index].acs_id);
                    FittingConfig config = DataCenter.Instance.GetConfigData<FittingConfig>(accessoriesProfile.ConfigID);
                    if (config.quality >= 3)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the target's instance id with the material instance ids, in selection order, to the
    /// controller.
    /// </summary>
    private void SendEnhance()
    {
        ulong[] foodIds = new ulong[selectShipList.Count];
        for (int i = 0; i < selectShipList.Count; i++)
        {
            foodIds[i] = selectShipList[i].InstanceId;
        }
        controller.StartEnhance(curWarShipProfile.InstanceId, foodIds);
    }

    /// <summary>
    /// Discards both the committed and the working selection and redraws the rows without
    /// animation, which resets each tempValue to the current value.
    /// </summary>
    private void OnClickCancelBtn(PointerEventData data)
    {
        ClearFood();
        selectShipList.Clear();
        tempShipList.Clear();
        UpdateEnhanceInfo();
    }

    /// <summary>
    /// 强化成功
    /// </summary>
    public void EnhanceSuccess()
    {
        Game.SDK.Analyse.AnalyseManager.OnEvent("ShipEnchance");
        ShipFigureConfig figureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(curWarShipProfile.FigureID);
        LineVoiceInfo lv = LineVoiceInfo.Instance.GetLineVoiceInfo(figureConfig.strengthenText);
        EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, lv);
        curWarShipProfile = UserManager.Instance.GetShipData(curWarShipProfile.InstanceId);
        ShowEffect();
    }

    /// <summary>
    /// Plays the result effect with the mask up. RemoveFoodShip must run before selectShipList is
    /// cleared, because it reads that list. UpdateEnhanceInfo(true) then runs with no materials, so
    /// each row's current bar climbs by the addValue left from the last preview. The mask and
    /// effect are hidden when the text animation completes.
    /// </summary>
    public void ShowEffect()
    {
        enhanceEffObj.SetActive(true);
        maskObj.SetActive(true);
        RemoveFoodShip(selectShipList);
        ClearFood();
        selectShipList.Clear();
        tempShipList.Clear();
        UpdateEnhanceInfo(true);
        ShowSelectShipInfo();
        NewVersionVoiceInfo nv = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchStrengthsVoice);
        EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, nv);
        effAniCallUI.onItemPlayAnimationComplete = (GameObject go) =>
        {
            enhanceEffObj.SetActive(false);
            maskObj.SetActive(false);
        };
    }

    /// <summary>
    /// 清除强化材料
    /// </summary>
    public void ClearFood()
    {
        for (var i = 0; i < foodItemList.Count; i++)
        {
            UnityEngine.Object.Destroy(foodItemList[i].foodObj);
        }
        foodItemList.Clear();
    }

    /// <summary>
    /// Counts addValue down once every 0.2 s, drawing the current bar addValue units below cur each
    /// time, so it ends exactly at cur. For example, max 200, cur 180, addValue 20 and a constant
    /// of 1 go from 0.905 to 0.9 over 4 s.
    /// </summary>
    private IEnumerator CurProgressMove(int cur, int max, EnhanceInfo info, float temp)
    {
        while (info.addValue > 0)
        {
            yield return StaticCoroutine.WaitForSecond(0.2f);
            info.addValue--;
            if (info.curImage != null)
            {
                info.curImage.fillAmount = (1 - (max - cur + info.addValue) / (float)max * temp);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Grows the add bar one unit per 0.2 s from the last previewed value to enhanceNum. For
    /// example, 160 to 180 with max 200 and a constant of 1 goes from 0.8 to 0.9 in 20 steps.
    /// </summary>
    private IEnumerator AddProgressMove(int cur, int max, EnhanceInfo info, float temp, int enhanceNum)
    {
        int tempValue = info.tempValue;
        int addValue = enhanceNum - tempValue;
        int add = 0;
        while (add < addValue)
        {
            yield return StaticCoroutine.WaitForSecond(0.2f);
            add += 1;
            info.AddImage.fillAmount = (1 - (float)((max - tempValue) / (float)max) * temp) + (float)(add / (float)max) * temp;
        }
        yield return null;
    }

    /// <summary>
    /// 右侧上方战舰信息
    /// </summary>
    public class SelectShipInfo
    {
        public Text shipNameText;                                           //战舰名字
        public Image shipBgImage;                                           //战舰背景
        public RawImage shipIconImage;                                      //战舰ICON
        public Material shipIconMaterial;
        public Image shipTypeImage;                                         //战舰类型
        public Image expImage;
        public Text shipLevelText;                                          //战舰等级
        public Image hpImage;                                               //战舰血量加载
        public Text hpText;                                                 //战舰血量值
        public Text ammoText;                                               //战舰弹药
        public Text oilText;                                                //战舰油料
        public Text fightText;                                              //战舰战力

        public RawImage ship_c;
        public RawImage ship_t;
        public RawImage ship_f;
        public Text curExp;                                                 //当前经验
        public Text maxExp;                                                 //最大经验
        public Text addExp;                                                 //当前加的经验数

        public Image curExpProgress;                                        //当前经验
        public Image addExpProgress;                                        //添加经验

        /// <summary>
        /// The level bar's base, added and overflow layers, animated together by SetExpProgress.
        /// </summary>
        public Image imgLvCurExp;
        public Image imgLvAddExp;
        public Image imgLvOutExp;
        public Text curExp2;                                                 //当前经验
        public Text maxExp2;                                                 //最大经验
        public Text addExp2;                                                 //当前加的经验数

        public List<GameObject> starList = new List<GameObject>();
    }

    /// <summary>
    /// One property row's widgets plus two numbers that carry state between calls of
    /// UpdateEnhanceInfo.
    /// </summary>
    public class EnhanceInfo
    {
        public Text curText;
        public Text nextText;
        public Text maxText;
        public Image curImage;
        public Image AddImage;
        public GameObject arrow;
        public GameObject maxObj;
        public Image icon;
        public Text name;
        /// <summary>
        /// Preview value minus current value, counted down by CurProgressMove after an enhancement.
        /// </summary>
        public int addValue;
        /// <summary>
        /// Last value the add bar showed. It decides whether the next preview animates and where
        /// AddProgressMove starts.
        /// </summary>
        public int tempValue;
    }

    /// <summary>
    /// 食物item
    /// </summary>
    public class FoodItem
    {
        public GameObject foodObj;
        public Image typeImage;
        public Text levelText;
        public Text nameText;
        public ulong instanceId;
        public List<GameObject> starList = new List<GameObject>();
    }
}
