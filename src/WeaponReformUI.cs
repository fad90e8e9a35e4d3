/*
 * Shows the weapon reform screen in two stages: category buttons first, then a detail area for the
 * chosen category, with fields that live from load to unload. For that category the reform configs
 * are grouped by subType into CaliberDictionary objects, and each group becomes a tab label.
 * Picking a tab lays out pooled cards in quality-coloured columns and joins each card to its
 * sources with line pieces. Cards whose weapon and item needs are met are unmasked, and the
 * ShowTab coroutine reveals labels, cards and lines in turn. Weapon ids already seen as buildable
 * go into a semicolon string kept in PlayerPrefs, and that string decides which tab bubbles light.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Game.Config;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using Game.UI;
using ElreVik;
using System.Linq;
using UnityEngine.EventSystems;
using Manager;
using Summoner;

/// <summary>
/// WeaponReformUI 武器改造视图
/// </summary>
public class WeaponReformUI : UIBase<WeaponReformUI>
{
    /// <summary>
    /// Filled by SetController through an "as" cast, so a controller of any other type leaves this
    /// null and the card clicks and condition checks then fail.
    /// </summary>
    private WeaponReformController controller;

    /// <summary>
    /// The chosen category, compared with button names parsed as integers; it is reset to None when
    /// the view hides, so the next category click always goes through.
    /// </summary>
    private Enum_WeaponReform_Type CurrentType;
    /// <summary>
    /// Rebuilt by CreateAllItem for CurrentType and keyed by the config's subType string; the label
    /// keys must also be keys here, because dictionary[CurrentTab] is read right after a tab is
    /// chosen.
    /// </summary>
    public Dictionary<string, CaliberDictionary> dictionary = new Dictionary<string, CaliberDictionary>();
    /// <summary>
    /// Animation of the highlighted tab label; it is frozen on its first frame before another label
    /// takes the highlight.
    /// </summary>
    private Animation lastLabels;
    /// <summary>
    /// Key shared by dictionary and labels; CreateReformTab sets it to the first label key, and
    /// hiding the view empties it.
    /// </summary>
    private string CurrentTab;
    /// <summary>
    /// Tab label instances keyed by the entry strings taken from the miscellaneous config; each
    /// object is named by its key, so a click can read the key back from the object name.
    /// </summary>
    public Dictionary<string, GameObject> labels = new Dictionary<string, GameObject>();
    /// <summary>
    /// Card instances keyed by their data object; FlushItemState walks these keys to switch masks.
    /// </summary>
    public Dictionary<ReformWeaponItemData, GameObject> itemCard = new Dictionary<ReformWeaponItemData, GameObject>();
    /// <summary>
    /// Number of card columns used by each quality area, written by SetColorAreaWidth and summed by
    /// CreateReformLine to turn an area-local column into a column across the whole content.
    /// </summary>
    public Dictionary<EnumWeaponQuality, int> areaWidth = new Dictionary<EnumWeaponQuality, int>();
    /// <summary>
    /// Pooled line pieces for the cards on screen; they are made hidden and ShowTab turns them on.
    /// </summary>
    public List<GameObject> lines = new List<GameObject>();
    #region reuse stuffes
    private Tweener tweener;
    /// <summary>
    /// When true, ShowTab fades the labels in one by one and then clears it; DoVisible and title
    /// clicks set it again, while tab clicks leave it false so only the cards refresh.
    /// </summary>
    private bool tab;
    /// <summary>
    /// Set only when the detail area finishes its opening animation, so cards and lines appear one
    /// after another just on that first reveal and all at once afterwards.
    /// </summary>
    private bool itemcard;
    /// <summary>
    /// Handle of the running ShowTab coroutine on CoroutineManager, kept so a new tab or hiding the
    /// view can stop it.
    /// </summary>
    private Coroutine cortinue;
    /// <summary>
    /// Semicolon-separated weapon ids already shown as buildable, loaded in OnLoad and saved in
    /// CreateWeaponItemCard; an id found here keeps its tab bubble off.
    /// </summary>
    private string cantCreateTip=string.Empty;
    #endregion
    #region Ui path
   
    public override string ComponentName { get { return "WeaponReformUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.WeaponReform; } }
    protected override string ComponentPath { get { return "WeaponReformUI"; } }
    private Transform _labels;
    private Transform _backGround;
    private Transform _backGroup;
    private Transform _btns;
    private Transform _particle;
    private Transform _main;
    private Transform _labelsContent;
    private GameObject _guangEffects;
    private Transform _hengxianEffects;
    private Transform _content;
    private Transform _closeBtn;
    private Transform _downText;
    private Transform _colorContent;
    private GameObject _helpBtn;

    #endregion

    public GameObject GetButtonOfTittle(Enum_WeaponReform_Type type)
    {
        // Title buttons are children of Main/Labels named by the category's integer value, and the
        // click handlers parse that name back.
        return GetUIObject("Main/Labels/"+(int)type);
    }
	
    public GameObject GetButtonOfAnimate(Enum_WeaponReform_Type type)
    {
        // Big category buttons are children of btns named the same way as the title buttons.
        return GetUIObject("btns/" + (int)type);
    }

    public void BtnActive(GameObject btn, bool isChoose)
    {
        // Each button has a "choose" child and a "normal" child, and exactly one of them is shown.
        GetUIObject(btn.transform, "choose").SetActive(isChoose);
        GetUIObject(btn.transform, "normal").SetActive(!isChoose);
    }

    // 将所有按钮设置为非激活
    public void BtnActiveAllFalse()
    {
        BtnActive(GetButtonOfTittle(Enum_WeaponReform_Type.Cannon), false);
        BtnActive(GetButtonOfTittle(Enum_WeaponReform_Type.AirDefense), false);
        BtnActive(GetButtonOfTittle(Enum_WeaponReform_Type.Torpedo), false);
        BtnActive(GetButtonOfTittle(Enum_WeaponReform_Type.Plane), false);
    }

    // 根据参数激活对应的按钮
    public void BtnActiveOne(GameObject btn)
    {
        BtnActiveAllFalse();
        BtnActive(btn, true);
    }

    /// <summary>
    /// Quality areas are children of the scroll content named one less than the quality's integer
    /// value.
    /// </summary>
    public GameObject GetColorArea(EnumWeaponQuality quality)
    {
        return GetUIObject("Main/main/Scroll View/Viewport/Content/" + ((int)quality-1));
    }


    public override void SetController(Controller controller)
    {
        this.controller = controller as WeaponReformController;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        #region find part
        // Restores the ids seen on earlier visits, so bubbles only light for weapons that became
        // buildable since.
        cantCreateTip = PlayerPrefs.GetString("WeaponReformTip");
        _labels = GetUIObject("Main/Labels").transform;
        _backGround = GetUIObject("Background_group/BigFrame_bg").transform;
        _backGroup = GetUIObject("Background_group").transform;
        _btns = GetUIObject("btns").transform;
        _particle = GetUIObject("btns/Particle System").transform;
        _main = GetUIObject("Main").transform;
        _labelsContent = GetUIObject("Main/leftLabels/Scroll View/Viewport/Content").transform;
        _guangEffects = GetUIObject("btns/1/guang");
        _hengxianEffects = GetUIObject("hengxian").transform;
        _content = GetUIObject("Content").transform;
        _closeBtn = GetUIObject("Title_noclose/But_back").transform;
        _downText = GetUIObject("Main/down/Text").transform;
        _colorContent = GetUIObject("Main/main/Scroll View/Viewport/Content").transform;
        _helpBtn = GetUIObject("HelpBtn");
        // Translation used by CreateItemCard to write the group description into the bottom text.
        font_Labels = DataCenter.Instance.GetConfigData<TranslationConfig>(11012075);
        #endregion
        // The count is one less than the children of btns, and btns also holds the Particle System
        // object; buttons are named from 1 up, hence i + 1.
        for (int i = 0; i < _btns.childCount - 1; i++)
        {
            EventTriggerListener.Get(GetButtonOfAnimate((Enum_WeaponReform_Type)(i + 1))).onClick = OnClickAnimateBtn;
        }
        for (int i = 0; i < _labels.childCount; i++)
        {
            // Every child of Main/Labels is taken as a title button named 1 to childCount.
            EventTriggerListener.Get(GetButtonOfTittle((Enum_WeaponReform_Type)(i + 1))).onClick = OnClickTitleBtn;
        }
        EventTriggerListener.Get(GetUIObject("HelpBtn")).onClick
            = (go) =>
            {
                UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.WeaponeReform, null);
            };
        EventTriggerListener.Get(_closeBtn.gameObject).onClick = OnClickCloseBtn;
    }

    protected override void OnUnLoad()
    {
        // Handlers are cleared before the label, card and line instances go back to their pools,
        // so reused instances carry no stale click handlers.
        base.OnUnLoad();
        // 取消标签页绑定
        UnRegisterTab();
        // 取消武器卡绑定
        UnRegisterCard();
        // 移除武器卡下的指示连线
        RemoveReformLine();
        // 移除标签页
        RemoveLabelsPrefab();
        // 移除武器卡
        RemoveWeaponItemCard();
        dictionary.Clear();
        areaWidth.Clear();
        // Must use the same counts as OnLoad so every handler bound there is cleared here.
        for (int i = 0; i < _btns.childCount - 1; i++)
        {
            EventTriggerListener.Get(GetButtonOfAnimate((Enum_WeaponReform_Type)(i + 1))).onClick = null;
        }
        for (int i = 0; i < _labels.childCount; i++)
        {
            EventTriggerListener.Get(GetButtonOfTittle((Enum_WeaponReform_Type)(i + 1))).onClick = null;
        }

        // The pools are cleared only after all instances have been returned above.
        AssetManager.ClearObjectPool("WeaponReformLabels");
        AssetManager.ClearObjectPool("WeaponReformItem");
        AssetManager.ClearObjectPool("WeaponReformLine");
    }

    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        // Showing starts the intro: the background and button animations play, and the full-screen
        // _content object takes clicks to skip them until the button intro ends.
        if (mVisible)
        {
            tab = true;
            _content.gameObject.SetActive(true);
            EventTriggerListener.Get(_content.gameObject).onClick = SkipActionAnimation;
            _backGroup.GetComponent<Animation>().Play("wuqibq");
            _backGroup.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = BackGroupAnimCallBack;
            _btns.GetComponent<Animation>().Play("iconstart");
            _btns.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = BtnsStartAnimCallBack;
            _particle.gameObject.SetActive(true);
            if (!_helpBtn.activeSelf)
            {
                _helpBtn.SetActive(true);
            }
        }
        else
        {
            // Hiding stops the reveal coroutine and all clips, then puts the screen back to the
            // category-button stage, with no category or tab chosen, for the next show.
            if (cortinue != null)
            {
                CoroutineManager.Instance.StopCoroutine(cortinue);
                cortinue = null;
            }
            _btns.GetComponent<Animation>().Stop();
            _backGroup.GetComponent<Animation>().Stop();
            _main.GetComponent<Animation>().Stop();
            tab = true;
            tweener.Pause();
            tweener = null;
            CurrentType = Enum_WeaponReform_Type.None;
            CurrentTab = string.Empty;
            _content.gameObject.SetActive(true);
            _btns.gameObject.SetActive(true);
            _main.gameObject.SetActive(false);
            _guangEffects.gameObject.SetActive(false);

            _hengxianEffects.gameObject.SetActive(false);
        }
    }

    #region Call Back

    private void BtnsStartAnimCallBack(GameObject ga)
    {
        // The intro is over, so the click catcher that skipped it is hidden and unbound.
        _content.gameObject.SetActive(false);
        EventTriggerListener.Get(_content.gameObject).onClick = null;
    }

    private void BtnsEndAnimCallBack(GameObject ga)
    {
        // Runs when "iconend" completes after a category click; the big buttons stay hidden until
        // the view is hidden.
        _btns.gameObject.SetActive(false);
        _btns.GetComponent<Animation>().Stop();
    }

    private void BackGroupAnimCallBack(GameObject ga)
    {
        // Once the background intro ends, the frame scales between 1 and 1.1 over 10 seconds each
        // way, looping without end.
        tweener = _backGround.DOScale(Vector3.one * 1.1f, 10).SetAutoKill(false).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Pause();
        tweener.Play();
    }

    private void MainAreaAnimCallBack(GameObject ga)
    {
        // Builds the detail content once the opening clip ends. CreateAllItem must run first
        // because tab creation reads dictionary; CreateReformTab sets CurrentTab, which the
        // following calls index by. SetColorAreaWidth must run before CreateItemCard, since the
        // line layout reads areaWidth.
        _main.GetComponent<Animation>().Stop();
        _hengxianEffects.gameObject.SetActive(false);
        itemcard = true;
        // 生成所有的武器卡
        CreateAllItem();
        //创建tab页半下去之前的按钮
        CreateReformTab();
        // 设置指定武器页的区域宽度
        SetColorAreaWidth(dictionary[CurrentTab]);
        ShowLabelTip();
        CreateItemCard(dictionary[CurrentTab].GetAllItemData());
        FlushItemState();

        ShowTabCortinue();
    }

    #endregion

    private void ShowTabCortinue()
    {
        // Stopping the old run keeps a single reveal sequence active when tabs are clicked
        // quickly.
        if (cortinue != null)
        {
            CoroutineManager.Instance.StopCoroutine(cortinue);
        }
        cortinue = CoroutineManager.Instance.StartCoroutine(ShowTab());
    }


    #region Update

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    #endregion

    private void SkipActionAnimation(PointerEventData data)
    {
        // Moving both intro clips to their full length jumps them to their final frame.
        _backGroup.GetComponent<Animation>()["wuqibq"].time = _backGroup.GetComponent<Animation>()["wuqibq"].length;
        _btns.GetComponent<Animation>()["iconstart"].time = _btns.GetComponent<Animation>()["iconstart"].length;
    }

    #region Btn CallBack
    // 返回按钮
    private void OnClickCloseBtn(PointerEventData data)
    {
        UIManager.Instance.Backward(true, null);
    }

    // 大按钮点击回调
    private void OnClickAnimateBtn(PointerEventData data)
    {

        // Category buttons are named by their enum value, so clicking the current category does
        // nothing.
        if (CurrentType == (Enum_WeaponReform_Type)int.Parse(data.pointerPress.name))
        {
            return;
        }
        // The buttons play their exit clip while the detail area plays its entry clip;
        // MainAreaAnimCallBack builds the content when that clip ends.
        _btns.GetComponent<Animation>().Play("iconend");
        _btns.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = BtnsEndAnimCallBack;
        _main.gameObject.SetActive(true);
        _main.GetComponent<Animation>().Play("wuqixiangqing");
        _main.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = MainAreaAnimCallBack;
        _particle.gameObject.SetActive(false);

        CurrentType = (Enum_WeaponReform_Type)int.Parse(data.pointerPress.name);
        BtnActiveOne(GetButtonOfTittle(CurrentType));
        // The glow effect is moved under the clicked button and centred on it.
        _guangEffects.transform.SetParent(data.pointerPress.transform);
        _guangEffects.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        _guangEffects.gameObject.SetActive(true);
        _hengxianEffects.gameObject.SetActive(true);
        _helpBtn.SetActive(false);
    }

    // 标题按钮点击回调
    private void OnClickTitleBtn(PointerEventData data)
    {
        // Switching category from the title row rebuilds everything at once, without the
        // detail-area clip. The old tab is frozen first and the old cards are returned to the
        // pool. tab is set so the new labels animate in, while itemcard stays false so the cards
        // appear without stagger.
        if (CurrentType == (Enum_WeaponReform_Type)int.Parse(data.pointerPress.name))
        {
            return;
        }
        // lastLabels is null until a tab has been created for an earlier category.
        if (lastLabels != null)
        {
            ResetAnim(lastLabels.gameObject, "research_yeqian");
        }
        // 清除已经创建的武器卡
        RemoveWeaponItemCard();
        // 获取当前按下的标题按钮
        CurrentType = (Enum_WeaponReform_Type)int.Parse(data.pointerPress.name);
        // 设置对应的标题按钮为选中状态
        BtnActiveOne(GetButtonOfTittle(CurrentType));
        // 生成所有的武器卡
        CreateAllItem();
        //创建tab页半下去之前的按钮
        CreateReformTab();
        ShowLabelTip();
        tab = true;
        // 设置指定武器页的区域宽度
        SetColorAreaWidth(dictionary[CurrentTab]);
        CreateItemCard(dictionary[CurrentTab].GetAllItemData());
        FlushItemState();

        ShowTabCortinue();
    }
    // Tab按钮点击回调
    private void OnClickTabBtn(PointerEventData data)
    {
        // 如果是当前点击的按钮和上次点击的按钮为同一个那就return
        if (CurrentTab == data.pointerPress.name)
        {
            return;
        }
        // 如果上次点击的脑袋和这次点击的不同那重置播放动画将活跃的动画播至最后一帧
        if (lastLabels != null)
        {
            // The previous tab's highlight is reset to its first frame before the new one plays.
            ResetAnim(lastLabels.gameObject, "research_yeqian");
        }
        // 获取当前点击的Tab按钮上的动画组件
        lastLabels = data.pointerPress.gameObject.GetComponent<Animation>();
        // 激活当前动画播放动画
        lastLabels.Play("research_yeqian");
        // 获取当前按下的TAB
        CurrentTab = data.pointerPress.name;
        // Only the cards change here, so tab stays false and ShowTab shows the new cards straight
        // away.
        SetColorAreaWidth(dictionary[CurrentTab]);
        CreateItemCard(dictionary[data.pointerPress.name].GetAllItemData());
        FlushItemState();

        ShowTabCortinue();
       
    }
    // 武器战卡回调
    private void OnClickCardBtn(PointerEventData data)
    {
        // The clickable part is child 0 of a card whose object name is its weaponTID, so the
        // parent's name gives the id passed to the controller.
        controller.OpenDialogue(int.Parse(data.pointerPress.transform.parent.name));
    }
    #endregion

    // 取消标签页绑定
    public void UnRegisterTab()
    {
        foreach (var item in labels)
        {
            EventTriggerListener.Get(item.Value).onClick = null;
        }
    }
    // 绑定标签页
    public void RegisterTab()
    {
        // New labels are bound and then hidden, so ShowTab can reveal them.
        foreach (var item in labels)
        {
            EventTriggerListener.Get(item.Value).onClick = OnClickTabBtn;
            item.Value.gameObject.SetActive(false);
        }
    }
    // 取消武器卡绑定
    public void UnRegisterCard()
    {
        // Card clicks are bound on child 0, the same object OnClickCardBtn reads the parent of.
        foreach (var item in itemCard)
        {
            EventTriggerListener.Get(item.Value.transform.GetChild(0).gameObject).onClick = null;
        }
    }
    // 绑定武器卡
    public void RegisterCard()
    {
        foreach (var item in itemCard)
        {
            EventTriggerListener.Get(item.Value.transform.GetChild(0).gameObject).onClick = OnClickCardBtn;
            item.Value.gameObject.SetActive(false);
        }
    }


    // 移除标签页
    public void RemoveLabelsPrefab()
    {
        // Each label is reset to its first frame and has its bubble turned off. It is then renamed
        // to the pool name, which creation had replaced with its key, before going back to the
        // pool.
        GameObject go;
        // The keys are copied so the dictionary is only cleared after the loop.
        List<string> keys = new List<string>(labels.Keys);
        for (var i = 0; i < keys.Count; i++)
        {
            if (labels[keys[i]] != null)
            {
                ResetAnim(labels[keys[i]], "research_yeqian");
                go = labels[keys[i]].transform.GetChild(0).Find("qipao").gameObject;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
                labels[keys[i]].name = "WeaponReformLabels";
                AssetManager.DeleteAsset(labels[keys[i]]);
            }
        }
        labels.Clear();
    }

    // 移除武器卡
    public void RemoveWeaponItemCard()
    {
        // Each card is reset to the end of its entry clip and both masks are turned back on before
        // pooling. FlushItemState only changes masks that differ from isLight, so a reused card
        // must start masked.
        List<ReformWeaponItemData> keys = new List<ReformWeaponItemData>(itemCard.Keys);
        for (var i = 0; i < keys.Count; i++)
        {
            if (itemCard[keys[i]] != null)
            {
                ResetAnim(itemCard[keys[i]].transform.GetChild(0).gameObject, "wuqijianyin", 1f);
                itemCard[keys[i]].transform.Find("weapon_item/MaskImg").gameObject.SetActive(true);
                itemCard[keys[i]].transform.Find("weapon_item/lvmask").gameObject.SetActive(true);
                itemCard[keys[i]].name = "WeaponReformItem";
                AssetManager.DeleteAsset(itemCard[keys[i]]);
            }
        }
        itemCard.Clear();
        // Lines belong to the cards, so they are returned together with them.
        RemoveReformLine();
    }

    public void RemoveReformLine()
    {
        if (lines == null) return;
        if (lines.Count == 0) return;
        for (var i = 0; i < lines.Count; i++)
        {
            AssetManager.DeleteAsset(lines[i]);
        }
        lines.Clear();
    }

    /// <summary>
    /// 创建武器改造子页按钮
    /// </summary>
    public void CreateReformTab()
    {
        // The old labels are unbound and returned to the pool first, because labels are rebuilt
        // from scratch for the current dictionary.
        UnRegisterTab();
        RemoveLabelsPrefab();
        List<string> keys = new List<string>(this.dictionary.Keys);

        string strstr = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(44).condition2;
        // The config value has quotes and square brackets stripped and is then split on commas, so
        // a bracketed list of quoted entries becomes plain strings.
        strstr = strstr.Replace("\"", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty);
        string[] getStr = strstr.Split(',');
        List<string> labs = new List<string>();
        // Config order sets the label order. An entry is kept when it contains, as a substring,
        // the subInt of the first item of some group, so groups without a matching entry get no
        // tab.
        for (int i = 0; i < getStr.Length; i++)
        {
            for (var j = 0; j < keys.Count; j++)
            {
                if (getStr[i].Contains(dictionary[keys[j]].GetAllItemData()[0].subInt.ToString()))
                {
                    labs.Add(getStr[i]);
                }
            }
        }
        CreateLabelsPrefab(labs);
        // 中CrTab此值为第一个key
        CurrentTab = labels.Keys.First();
        lastLabels = labels[CurrentTab].GetComponent<Animation>();
        RegisterTab();
    }

    /// <summary>
    /// 创建武器卡列表
    /// </summary>
    /// <param name="reformList"></param>
    public void CreateItemCard(List<ReformWeaponItemData> reformList)
    {
        // The old cards and their lines are removed before new ones are made.
        UnRegisterCard();
        RemoveWeaponItemCard();
        // The bottom description is the translation whose id is one above the group's subInt, for
        // example subInt 5 reads id 6; reformList must not be empty.
        TranslationConfig trans = DataCenter.Instance.GetConfigData<TranslationConfig>(reformList[0].subInt + 1);
        font_Labels.SetText(_downText.GetComponent<Text>(), trans.text);

        UDebug.Log(CurrentTab);

        // Cards are only built once a tab is chosen, because CreateWeaponItemCard indexes labels
        // by CurrentTab.
        if (!string.IsNullOrEmpty(CurrentTab))
        {
            // 生成武器卡列表
            CreateWeaponItemCard(reformList, controller.camp);
        }
        else
        {
            UDebug.LogWarning("当前没有选择页签!");
        }


        RegisterCard();
    }

    /// <summary>
    /// 生成所有武器卡
    /// </summary>
    private void CreateAllItem()
    {
        // Every reform config is scanned, and those of the current category are grouped by
        // subType, starting a new CaliberDictionary for the first config of each group.
        if (dictionary == null) dictionary = new Dictionary<string, CaliberDictionary>();
        else dictionary.Clear();
        List<IConfig> iconfigList = DataCenter.Instance.GetConfigList<WeaponReformConfig>();
        for (var i = 0; i < iconfigList.Count; ++i)
        {
            WeaponReformConfig weaponReform = iconfigList[i] as WeaponReformConfig;
            string type = weaponReform.subType;
            if (weaponReform.Type == CurrentType)
            {
                if (dictionary.ContainsKey(type))
                {
                    dictionary[type].AddItemData(weaponReform);
                }
                else
                {
                    dictionary.Add(type, new CaliberDictionary(weaponReform));
                }
            }
        }
    }

    /// <summary>
    /// 刷新所有的武器卡可否改造的状态
    /// </summary>
    public void FlushItemState()
    {
        // The list is taken from the live cards, so only the visible tab is refreshed.
        List<ReformWeaponItemData> keys = new List<ReformWeaponItemData>(itemCard.Keys);

        RefreshAllItem(keys);
        GameObject mask;
        for (var i = 0; i < keys.Count; i++)
        {
            mask = itemCard[keys[i]].transform.Find("weapon_item/MaskImg").gameObject;
            // The mask should be on when the item is not buildable, so it changes only when it
            // currently equals isLight. Newly buildable ids join the seen list here, but the list
            // is only saved by the next CreateWeaponItemCard.
            if (mask.activeSelf == keys[i].isLight)
            {
                mask.SetActive(!keys[i].isLight);
                itemCard[keys[i]].transform.Find("weapon_item/lvmask").gameObject.SetActive(!keys[i].isLight);
                if (keys[i].isLight && !cantCreateTip.Contains(keys[i].weaponTID.ToString()))
                {
                    cantCreateTip =cantCreateTip+ keys[i].weaponTID + ";";
                }
            }
        }
    }

    /// <summary>
    /// 刷新所有武器的可改造状态
    /// </summary>
    /// <param name="reformList"></param>
    private void RefreshAllItem(List<ReformWeaponItemData> reformList)
    {
        for (var i = 0; i < reformList.Count; i++)
        {
            // An item is buildable only when both its weapon needs and its item needs are met;
            // isLight is reset first, so items that lost a resource dim again.
            reformList[i].isLight = false;
            if (CheckWeaponCondition(reformList[i].weaponAndNum) && CheckItemCondition(reformList[i].itemAndNum))
            {
                reformList[i].isLight = true;
            }
        }
    }

    /// <summary>
    /// 检查武器消耗条件是否达成 
    /// </summary>
    /// <param name="weaponAndNum"></param>
    /// <returns></returns>
    private bool CheckWeaponCondition(List<GenericsPair<int, int>> weaponAndNum)
    {
        // Each pair is a weapon id and a required count, and an id of 0 marks an empty slot. For
        // example, a need of two of some id with one owned returns false, while an empty list
        // returns true.
        for (var i = 0; i < weaponAndNum.Count; i++)
        {
            if (weaponAndNum[i].Left == 0) continue;
            if (controller.GetWeaponListByID(weaponAndNum[i].Left).Count >= weaponAndNum[i].Right)
            {
                continue;
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// 检查物品消耗条件是否达成
    /// </summary>
    /// <param name="itemAndNum"></param>
    /// <returns></returns>
    private bool CheckItemCondition(List<GenericsPair<int, int>> itemAndNum)
    {
        for (var i = 0; i < itemAndNum.Count; i++)
        {
            if (itemAndNum[i].Left == 0) continue;
            // Same rule as CheckWeaponCondition, but counted from the controller's resource
            // amounts, with the id cast to uint.
            if (controller.GetResouceAmount(((uint)itemAndNum[i].Left)) >= itemAndNum[i].Right)
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// 逐个生成标签按钮
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowTab()
    {
        // The label list is copied, so later changes to labels do not affect this run.
        List<GameObject> lab = new List<GameObject>(labels.Values);
        if (tab)
        {
            // The highlight goes back to the first label, matching the CurrentTab that
            // CreateReformTab chose.
            lastLabels = labels[labels.Keys.First()].GetComponent<Animation>();
            for (var i = 0; i < lab.Count; i++)
            {
                if (lab[i] != null)
                {
                    // The label tween is restarted and then rewound, and its highlight clip is
                    // frozen on the first frame before playing. Labels appear 0.1 seconds apart,
                    // so four labels take 0.4 seconds before the 0.15-second pause.
                    lab[i].transform.GetChild(0).GetComponent<DOTweenAnimation>().DORestart();
                    lab[i].SetActive(true);
                    lab[i].transform.GetChild(0).GetComponent<DOTweenAnimation>().DORewind();
                    if (lab[i] == lastLabels.gameObject)
                    {
                        ResetAnim(lastLabels.gameObject, "research_yeqian");
                        lastLabels.Play("research_yeqian");
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            tab = false;
        }
        yield return new WaitForSeconds(0.15f);

        if (itemcard)
        {
            // On the first reveal each card plays "wuqijianyin" 0.05 seconds after the one before,
            // and the lines follow at the same rate.
            List<GameObject> ite = new List<GameObject>(itemCard.Values);
            for (var i = 0; i < ite.Count; i++)
            {
                if (ite[i] != null)
                {
                    ite[i].SetActive(true);
                }
                ite[i].GetComponentInChildren<Animation>().Play("wuqijianyin");
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(0.05f);
            for (var i = 0; i < lines.Count; i++)
            {
                if (lines[i] != null)
                {
                    lines[i].SetActive(true);
                }
                yield return new WaitForSeconds(0.05f);
            }
            itemcard = false;
        }
        else
        {
            // Later refreshes show all cards and lines in the same frame.
            List<GameObject> ite = new List<GameObject>(itemCard.Values);
            for (var i = 0; i < ite.Count; i++)
            {
                if (ite[i] != null)
                {
                    ite[i].SetActive(true);
                }
            }
            for (var i = 0; i < lines.Count; i++)
            {
                if (lines[i] != null)
                {
                    lines[i].SetActive(true);
                }
            }
        }
        yield return null;
    }

    public void SetColorAreaWidth(CaliberDictionary caliber)
    {
        // Quality areas are laid out left to right starting at integer value 2. Each area is one
        // card column (247 wide) for every column its cards use, with at least one column when
        // empty. Each area starts where the previous one ends. For example, a first area whose
        // largest column is 3 is 741 wide, and the next area starts 741 further right.
        if (areaWidth == null) areaWidth = new Dictionary<EnumWeaponQuality, int>();
        else areaWidth.Clear();
        for (var i = 2; i < (int)EnumWeaponQuality.Colorful + 1; i++)
        {
            List<ReformWeaponItemData> list = caliber.GetQualityWeapon((EnumWeaponQuality)i);
            RectTransform rect = GetColorArea((EnumWeaponQuality)i).GetComponent<RectTransform>();
            if (i > 2)
            {
                RectTransform lastRect = GetColorArea((EnumWeaponQuality)(i - 1)).GetComponent<RectTransform>();
                rect.anchoredPosition3D = new Vector3(lastRect.anchoredPosition3D.x + lastRect.sizeDelta.x, 0, 0);
            }
            int largestNum = 0;
            if (list != null && list.Count != 0)
            {
                for (var idx = 0; idx < list.Count; idx++)
                {
                    if (list[idx].position.Left > largestNum)
                    {
                        largestNum = list[idx].position.Left;
                    }
                }
            }
            else
            {
                largestNum = 1;
            }
            // The column count is stored before it is scaled to a width, because CreateReformLine
            // works in columns.
            areaWidth.Add((EnumWeaponQuality)i, largestNum);
            largestNum *= 247;
            rect.sizeDelta = new Vector2(largestNum, rect.sizeDelta.y);
        }
        // The scroll content ends at the right edge of the last area, so scrolling covers every
        // area.
        RectTransform rect2 = _colorContent.GetComponent<RectTransform>();
        RectTransform rect3 = GetColorArea(EnumWeaponQuality.Colorful).GetComponent<RectTransform>();

        Vector2 vector = new Vector2(rect3.anchoredPosition3D.x + rect3.sizeDelta.x, rect2.sizeDelta.y);
        rect2.sizeDelta = vector;
    }

    public void ResetAnim(GameObject go, string anim, float i = 0)
    {
        // Freezes a clip at time i by sampling it and then stopping it, so the object keeps that
        // pose. An i of 1 or more means the clip's end, 0 means its first frame, and inactive
        // objects are left alone.
        if (go.activeSelf)
        {
            if (i >= 1)
            {
                i = go.GetComponent<Animation>()[anim].length;
            }
            go.GetComponent<Animation>().Play(anim);
            go.GetComponent<Animation>()[anim].time = i;
            go.GetComponent<Animation>().enabled = true;
            go.GetComponent<Animation>().Sample();
            go.GetComponent<Animation>().enabled = false;
            go.GetComponent<Animation>().Stop(anim);
            go.GetComponent<Animation>().enabled = true;
        }
    }


    private void ShowLabelTip()
    {
        // Every group is checked, not only the shown tab, so any tab with a newly buildable weapon
        // can show its bubble.
        List<string> keys = new List<string>(dictionary.Keys);
        for (var i = 0; i < keys.Count; i++)
        {
            List<ReformWeaponItemData> all = dictionary[keys[i]].GetAllItemData();
            RefreshAllItem(all);
            for (var idx = 0; idx < all.Count; idx++)
            {
                if (all[idx].isLight)
                {
                    if (!cantCreateTip.Contains(all[idx].weaponTID.ToString()))
                    {
                        // The label key is built from the weapon id: 90000 plus the thousands part
                        // times ten, so an id of 123456 gives 90000 + 123 × 10 = 91230. At most
                        // one bubble is set per group, because of the break.
                        labels[(90000 + all[idx].weaponTID / 1000 * 10).ToString()].transform.GetChild(0).Find("qipao").gameObject.SetActive(true);
                        break;
                    }

                }
            }
        }
    }

    #region CreateUIPrefab
    TranslationConfig font_Labels;
    /// <summary>
    /// 创建标签页签预制点
    /// </summary>
    /// <param name="strs">strs预制点文字</param>
    public void CreateLabelsPrefab(List<string> strs)
    {
        // Any earlier labels go back to the pool before new ones are loaded.
        if (labels == null) labels = new Dictionary<string, GameObject>();
        else RemoveLabelsPrefab();
        for (var i = 0; i < strs.Count; i++)
        {
            GameObject instanitateObj = AssetManager.LoadGameObjectPooledSync("WeaponReformLabels", true);
            // A null result is only logged, and the next line then throws.
            if (instanitateObj == null) UDebug.LogWarning("对象不能为空！");
            //所有按钮命名为本武器cantonID;
            instanitateObj.name = strs[i];

            instanitateObj.transform.SetParent(_labelsContent);
            RectTransform rect = instanitateObj.transform as RectTransform;
            rect.localRotation = Quaternion.identity;
            rect.localScale = Vector3.one;
            // Labels are centred and stacked 100 units apart, so the third label (index 2) sits at
            // y = -200.
            rect.anchoredPosition3D = new Vector3(0, i * -100, 0);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);


            // Each entry string is also parsed as a translation id for the label text, so entries
            // must be integers.
            TranslationConfig trans = DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(strs[i]));
            trans.SetText(instanitateObj.GetComponentInChildren<Text>());

            labels.Add(strs[i], instanitateObj);
        }
    }

    /// <summary>
    /// 创建武器改造卡
    /// </summary>
    /// <param name="reformList"></param>
    /// <param name="camp"></param>
    public void CreateWeaponItemCard(List<ReformWeaponItemData> reformList, CampMediator camp)
    {
        // Any earlier cards and their lines are removed before the list is rebuilt.
        if (itemCard == null) itemCard = new Dictionary<ReformWeaponItemData, GameObject>();
        else RemoveWeaponItemCard();
        for (var i = 0; i < reformList.Count; i++)
        {
            GameObject instanitateObj = AssetManager.LoadGameObjectPooledSync("WeaponReformItem", true);
            instanitateObj.name = reformList[i].weaponTID.ToString();
            instanitateObj.transform.position = Vector3.zero;

            RectTransform rect = instanitateObj.transform as RectTransform;
            rect.SetParent(GetColorArea(reformList[i].quality).transform);
            rect.localRotation = Quaternion.identity;
            rect.localScale = Vector3.one;
            rect.anchoredPosition3D = Vector3.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);

            //创建位置
            rect.anchoredPosition3D = new Vector3((reformList[i].position.Left * 2 - 1) * 123.5f,
                -(reformList[i].position.Right * 2 - 1) * 126.5f - (reformList[i].position.Right) * 31.5f - 12f, 0);
            //设置层
            instanitateObj.layer = GetColorArea(reformList[i].quality).layer;

            //设置icon
            instanitateObj.transform.Find("weapon_item/icon").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(reformList[i].icon);
            //设置星级
            Transform star = instanitateObj.transform.Find("weapon_item/StarGroup");
            // The first (int)quality stars are shown and the rest hidden.
            for (var j = 0; j < star.childCount; j++)
            {
                if (j >= (int)reformList[i].quality)
                {
                    star.GetChild(j).gameObject.SetActive(false);
                }
                else
                {
                    star.GetChild(j).gameObject.SetActive(true);
                }
            }
            //设置名称
            reformList[i].tag.SetText(instanitateObj.transform.Find("weapon_item/lv/Text").GetComponent<Text>());
            //设置卡牌颜色
            camp.GetShipBGSpriteNameByStarts(instanitateObj.transform.Find("weapon_item/BG").GetComponent<Image>(), (int)reformList[i].quality);
            //设置T级
            GameObject tCla = instanitateObj.transform.Find("weapon_item/T").gameObject;
            // A classTag of 0 hides the T badge; otherwise its number sprite is "t" followed by
            // the tag, from the "card" atlas.
            if (reformList[i].weapon.classTag == 0)
            {
                tCla.SetActive(false);
            }
            else
            {
                tCla.SetActive(true);
                tCla.transform.Find("num").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("card", "t" + reformList[i].weapon.classTag);
            }
           
            //机型图标
            Image airpType = instanitateObj.transform.Find("weapon_item/airtypeBg/airtype").GetComponent<Image>();
            string spr=string.Empty;
            

            airpType.transform.parent.gameObject.SetActive(true);

            // Only fighters, bombers and torpedo planes keep the aircraft type badge; any other
            // type hides it, and the sprite is then skipped.
            switch (reformList[i].weapon.Type)
            {
                case EnumWeaponType.Fighter:
                    spr = "t_air_zhan";
                    break;
                case EnumWeaponType.Bomber:
                    spr = "t_air_bao";
                    break;
                case EnumWeaponType.TorpedoPlane:
                    spr = "t_air_gong";
                    break;
                default:
                    airpType.transform.parent.gameObject.SetActive(false);
                    break;
            }
            if (airpType.transform.parent.gameObject.activeSelf)
            {
                airpType.sprite = AssetManager.FetchSpriteSync("card", spr);
            }

            itemCard.Add(reformList[i], instanitateObj);
            // Lines are built after the card is added, and they read areaWidth, so
            // SetColorAreaWidth must already have run for this group.
            CreateReformLine(reformList[i]);

            // isLight still holds the value from the last refresh of these shared data objects. A
            // buildable weapon now on screen counts as seen, so its bubble is not lit again.
            if (reformList[i].isLight)
            {
                if (!cantCreateTip.Contains(reformList[i].weaponTID.ToString()))
                {
                    cantCreateTip = cantCreateTip + reformList[i].weaponTID + ";";
                }
            }
        }
        // The shown tab's bubble is turned off and the seen list is saved; CurrentTab must be a
        // key in labels.
        labels[CurrentTab].transform.GetChild(0).Find("qipao").gameObject.SetActive(false);
        PlayerPrefs.SetString("WeaponReformTip", cantCreateTip);

    }

    /// <summary>
    /// 创建武器卡指示线
    /// </summary>
    /// <param name="reform"></param>
    public void CreateReformLine(ReformWeaponItemData reform)
    {
        // Joins one card to each of its source weapons. Columns are counted across the whole
        // content by adding the widths of all lower quality areas. For example, with area widths 3
        // and 2, a card at column 1 of the third area is at column 6, and a source at column 3 of
        // the first area is at column 3. That gives |6−3| plus the row difference in unit pieces.
        if (lines == null) lines = new List<GameObject>();
        for (var i = 0; i < reform.from.Count; i++)
        {
            int xScale = 0;
            int xScaleFrom = 0;
            for (var j = 0; j < (int)(reform.quality) - 2; j++)
            {
                xScale += areaWidth[(EnumWeaponQuality)(j + 2)];
            }
            for (var j = 0; j < (int)(reform.fromQuality[i]) - 2; j++)
            {
                xScaleFrom += areaWidth[(EnumWeaponQuality)(j + 2)];
            }
            int end = (xScale + reform.position.Left);
            int from = (xScaleFrom + reform.from[i].Left);
            float center = (end - from) / 2f + from - 0.5f;
            int total = (Mathf.Abs(end - from) + Mathf.Abs(reform.position.Right - reform.from[i].Right));
            for (var j = 0; j < total; j++)
            {
                GameObject wrLine = GetUIObject("Main/main/Scroll View/Viewport/Content/Line");
                GameObject instanitateObj = AssetManager.LoadGameObjectPooledSync("WeaponReformLine", true);
                instanitateObj.transform.SetParent(wrLine.transform);
                RectTransform rect = instanitateObj.transform as RectTransform;
                rect.localRotation = Quaternion.identity;
                rect.localScale = Vector3.one;
                rect.pivot = new Vector2(0.5f, 0.5f);
                // The first y pieces are vertical: turned 90°, 299.5 long, and placed at the
                // centre of the card's column, one row pitch apart starting from the card's row.
                int y = Mathf.Abs(reform.position.Right - reform.from[i].Right);

                if (j < y)
                {
                    rect.sizeDelta = new Vector2(299.5f, rect.sizeDelta.y);
                    rect.localRotation = Quaternion.Euler(0, 0, 90);
                    rect.anchoredPosition3D = new Vector3((end * 2f - 1f) * 123.5f, -142.25f * (reform.position.Right + j) * 2f - 15f - 15.75f, 0);
                }
                else
                {
                    // Horizontal pieces lie on the source row. Piece k is centred at (from+k)×247,
                    // so it spans the centres of columns from+k and from+k+1.
                    rect.sizeDelta = new Vector2(247, rect.sizeDelta.y);
                    rect.anchoredPosition3D = new Vector3((from + j - y) * 2f * 123.5f, -142.25f * (reform.from[i].Right * 2f - 1f) - 15f - 15.75f, 0);
                }
                // Pieces start hidden, and ShowTab turns them on after the cards.
                instanitateObj.SetActive(false);

                // The name records source column and row, then card column and row.
                instanitateObj.name = from + "_" + reform.from[i].Right + "-" + end + "_" + reform.position.Right;
                lines.Add(instanitateObj);
            }
        }
    }
    #endregion
    /// <summary>
    /// 武器类型的Dictionary结构体
    /// </summary>
    public class CaliberDictionary
    {
        /// <summary>
        /// One list per quality; a White weapon is never stored, so GetAllItemData()[0] only exists
        /// when a group holds a weapon of another quality.
        /// </summary>
        public List<ReformWeaponItemData> green = new List<ReformWeaponItemData>();
        public List<ReformWeaponItemData> blue = new List<ReformWeaponItemData>();
        public List<ReformWeaponItemData> purple = new List<ReformWeaponItemData>();
        public List<ReformWeaponItemData> gold = new List<ReformWeaponItemData>();
        public List<ReformWeaponItemData> colorful = new List<ReformWeaponItemData>();

        private CaliberDictionary() { }

        public CaliberDictionary(WeaponReformConfig wrConfig)
        {
            AddItemData(wrConfig);
        }

        public void AddItemData(WeaponReformConfig wrConfig)
        {
            // The quality comes from the WeaponConfig with the same id as the reform config.
            WeaponConfig weapon = DataCenter.Instance.GetConfigData<WeaponConfig>(wrConfig.id);
            switch (weapon.Quality)
            {
                case EnumWeaponQuality.White: break;
                case EnumWeaponQuality.Green: green.Add(new ReformWeaponItemData(wrConfig)); break;
                case EnumWeaponQuality.Blue: blue.Add(new ReformWeaponItemData(wrConfig)); break;
                case EnumWeaponQuality.Purple: purple.Add(new ReformWeaponItemData(wrConfig)); break;
                case EnumWeaponQuality.Gold: gold.Add(new ReformWeaponItemData(wrConfig)); break;
                case EnumWeaponQuality.Colorful: colorful.Add(new ReformWeaponItemData(wrConfig)); break;
            }
        }

        /// <summary>
        /// 获取对应数据列表
        /// </summary>
        /// <returns></returns>
        public List<ReformWeaponItemData> GetAllItemData()
        {
            // Returns a new list in order green, blue, purple, gold, colorful, holding the same
            // data objects, so isLight set through it stays on the stored items.
            List<ReformWeaponItemData> temp = new List<ReformWeaponItemData>();
            temp.AddRange(green);
            temp.AddRange(blue);
            temp.AddRange(purple);
            temp.AddRange(gold);
            temp.AddRange(colorful);
            return temp;
        }

        public List<ReformWeaponItemData> GetQualityWeapon(EnumWeaponQuality quality)
        {
            // None and White give null, which SetColorAreaWidth treats as an empty area.
            switch (quality)
            {
                case EnumWeaponQuality.None: break;
                case EnumWeaponQuality.White: break;
                case EnumWeaponQuality.Green: return green;
                case EnumWeaponQuality.Blue: return blue;
                case EnumWeaponQuality.Purple: return purple;
                case EnumWeaponQuality.Gold: return gold;
                case EnumWeaponQuality.Colorful: return colorful;
            }
            return null;
        }
    }

    /// <summary>
    /// 武器改造器的卡片属性
    /// </summary>
    public class ReformWeaponItemData
    {
        public bool isShip;
        /// <summary>
        /// 条件是否已满足
        /// </summary>
        public bool isLight;
        /// <summary>
        /// 滞化武器GID
        /// </summary>
        public int weaponTID;
        /// <summary>
        /// 武器名称
        /// </summary>
        public string name;
        /// <summary>
        /// 武器icon
        /// </summary>
        public string icon;
        /// <summary>
        /// 武器口径大小
        /// </summary>
        public EnumWeaponSize size;
        /// <summary>
        /// 武器大小类型
        /// </summary>
        public int subInt;
        /// <summary>
        /// 武器子类型
        /// </summary>
        public TranslationConfig tag;
        /// <summary>
        /// 武器品质
        /// </summary>
        public EnumWeaponQuality quality;
        /// <summary>
        /// 炮击(穿甲炮)火力
        /// </summary>
        public float gunPower;
        /// <summary>
        /// 雷击火力
        /// </summary>
        public float torpedopower;
        /// <summary>
        /// 防空火力
        /// </summary>
        public float aapower;
        /// <summary>
        /// 航空火力
        /// </summary>
        public float aircraftpower;
        /// <summary>
        /// 命中值
        /// </summary>
        public float hit;
        /// <summary>
        /// 影响连射时间
        /// </summary>
        public float reload;
        /// <summary>
        /// 装填值
        /// </summary>
        public uint load;
        /// <summary>
        /// 武器所在位置X,Y
        /// </summary>
        public GenericsPair<int, int> position;
        /// <summary>
        /// 武器由以下id组成
        /// </summary>
        public List<GenericsPair<int, int>> from = new List<GenericsPair<int, int>>();
        /// <summary>
        /// 武器由以下品阶的武器组成
        /// </summary>
        public List<EnumWeaponQuality> fromQuality = new List<EnumWeaponQuality>();
        /// <summary>
        /// 合成武器需要的其他武器
        /// </summary>
        public List<GenericsPair<int, int>> weaponAndNum = new List<GenericsPair<int, int>>();
        /// <summary>
        /// 合成武器需要的物品
        /// </summary>
        public List<GenericsPair<int, int>> itemAndNum = new List<GenericsPair<int, int>>();
        /// <summary>
        /// 此武器的配置
        /// </summary>
        public WeaponConfig weapon;
        /// <summary>
        /// 需要合成武器的配置ID
        /// </summary>
        public List<int> weaponConfigID = new List<int>();
        /// <summary>
        /// 需要合成武器+物品的配置ID
        /// </summary>
        public List<int> fromeConfigID = new List<int>();
        /// <summary>
        /// Reads the weapon, figure and tag configs for one reform entry and copies their display
        /// values. Then, for each required weapon, it looks up that weapon's own reform entry to
        /// get its grid position and quality, which CreateReformLine uses as line sources. Any
        /// exception in that lookup ends it quietly, so the card just gets fewer sources.
        /// </summary>
        public ReformWeaponItemData(WeaponReformConfig weaponReform)
        {
            weapon = DataCenter.Instance.GetConfigData<WeaponConfig>(weaponReform.id);
            WeaponFigureConfig figure = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weapon.figureId);
            tag = DataCenter.Instance.GetConfigData<TranslationConfig>(weaponReform.tag);
            subInt = int.Parse(weaponReform.subType);
            weaponTID = weaponReform.id;
            name = weapon.Name.text;
            icon = figure.icon;
            size = weapon.Size;
            quality = weapon.Quality;
            gunPower = weapon.gunPower;
            torpedopower = weapon.torpedoPower;
            aapower = weapon.aaPower;
            aircraftpower = weapon.aircraftPower;
            hit = weapon.hit;
            reload = weapon.reload;
            load = weapon.load;
            position = weaponReform.Pos;
            weaponAndNum = weaponReform.WeaponAndNum;
            itemAndNum = weaponReform.ItemAndNum;
            isLight = false;
            isShip = false;
            try
            {
                for (var i = 0; i < weaponAndNum.Count; i++)
                {
                    WeaponReformConfig tempc =
                        DataCenter.Instance.GetConfigData<WeaponReformConfig>(weaponAndNum[i].Left);
                    from.Add(tempc.Pos);
                    fromQuality.Add(
                        DataCenter.Instance.GetConfigData<WeaponConfig>(tempc.id).Quality);
                }
            }
            catch (Exception) { }
            // 初始化武器配置
            for (var i = 0; i < weaponAndNum.Count; i++)
            {
                // weaponConfigID repeats each required weapon id once per needed copy, so a need
                // of three of some id adds three entries. fromeConfigID is that list followed by
                // each item id once.
                for (var j = 0; j < weaponAndNum[i].Right; j++)
                {
                    weaponConfigID.Add(weaponAndNum[i].Left);
                }

            }
            fromeConfigID.AddRange(weaponConfigID);
            // 初始化材料配置
            for (var i = 0; i < itemAndNum.Count; i++)
            {
                fromeConfigID.Add(itemAndNum[i].Left);
            }

        }
        /// <summary>
        /// 通过配置ID查找材料需求数量
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public int GetItemNum(int configID)
        {
            // Returns the needed amount of the first pair with that item id; when none matches it
            // logs an error and returns -1.
            for (int i = 0; i < itemAndNum.Count; i++)
            {
                if (itemAndNum[i].Left == configID)
                {
                    return itemAndNum[i].Right;
                }
            }
            UDebug.LogError("该武器" + weapon.Name.text + "合成不需要材料" + configID);
            return -1;
        }
    }
}
