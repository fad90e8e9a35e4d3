/*
 * Runs a tabbed frame window. OnLoad registers the Person and Book panels and wires the tab, book
 * and close buttons, and OnVisible selects the Person tab. Every tab switch goes through
 * PlayBtnAnim: it calls the old tab's animation with true and the new tab's with false, closes the
 * old panel, opens the new one (only for Person) and stores the new tab in curBtnType. The
 * animPlayEnd flag blocks switching, since PlayBtnAnim clears it and PlayEnd sets it again when
 * the new tab's animation completes. OnUnLoad unloads every registered panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;
using Game.Config;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IllustratedHandbookFrameUI : UIBase<IllustratedHandbookFrameUI>
{

    #region 字段

    /// <summary>
    /// The values line up with the tab children's names: Person is 1, Book is 2 and Story is 3, so
    /// a child's number can be cast straight to this enum.
    /// </summary>
    enum EnumBtnType
    {
        None,
        Person,
        Book,
        Story,
    }

    /// <summary>
    /// Holds a panel with its open, close and unload delegates, so the frame can drive any panel
    /// through uiDir without knowing its type.
    /// </summary>
    class PanelData
    {
        public IUIBase ui;
        public Action<GameObject> OpenUI;
        public Action CloseUI;
        public Action UnLoadUI;

        public PanelData(IUIBase mUI, Action<GameObject> mOpenUI, Action mCloseUI, Action unLoadUI)
        {
            ui = mUI;
            OpenUI = mOpenUI;
            CloseUI = mCloseUI;
            UnLoadUI = unLoadUI;
        }
    }

    private GameObject markObj;
    /// <summary>
    /// Stores the requested visibility, so a SetMarkObj call made before load still takes effect in
    /// OnVisible.
    /// </summary>
    private bool isShowMark;

    private GameObject uiNode;
    private bool animPlayEnd = false;//Tab动画播放结束之前不可切换tab
    private Dictionary<EnumBtnType, TabBtnData> btnGroupsDir = new Dictionary<EnumBtnType, TabBtnData>();
    private Dictionary<EnumBtnType, PanelData> uiDir = new Dictionary<EnumBtnType, PanelData>();
    /// <summary>
    /// None means no tab is selected. OnDisVisible resets it to None so that OnVisible's call for
    /// Person isn't stopped by PlayBtnAnim's same-tab check.
    /// </summary>
    private EnumBtnType curBtnType = EnumBtnType.None;
    #endregion

    #region 接口
    public override string ComponentName { get { return "IllustratedHandbookFrameUI"; } }

    protected override string ComponentPath { get { return "IllustratedHandbookFrameUI"; } }

    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

    protected override void OnLoad()
    {
        uiNode = GetUIObject("UINode");
        markObj = GetUIObject("BtnGroups/dangAn/tishi");
        AddUI();
        RegisterEvent();
    }

    protected override void OnVisible()
    {
        base.OnVisible();

        // Set to true so the gate in PlayBtnAnim lets the first Person selection through, even if
        // an earlier switch left it false.
        animPlayEnd = true;
        SetMarkObj(isShowMark);
        PlayBtnAnim(EnumBtnType.Person, ref curBtnType);
    }

    protected override void OnDisVisible()
    {
        //播放动画
        if (btnGroupsDir.ContainsKey(curBtnType))
        {
            TabBtnData btn = btnGroupsDir[curBtnType];
            Util.PlayStartOrBackAnimation(btn.anim, "shipReform_btn2", true);
            curBtnType = EnumBtnType.None;
        }
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        btnGroupsDir.Clear();
        var all = uiDir.GetEnumerator();
        while (all.MoveNext())
        {
            // Calls the UnLoad delegate of each panel added in AddUI.
            all.Current.Value.UnLoadUI();
        }

        all.Dispose();
    }

    #endregion

    #region IButton响应事件

    /// <summary>
    /// 添加UI界面
    /// </summary>
    void AddUI()
    {
        // Clearing first means a second OnLoad won't make Dictionary.Add throw on duplicate keys.
        uiDir.Clear();
        uiDir.Add(EnumBtnType.Person, new PanelData(UIBase<IllustratedPersonUI>.Instance, UIBase<IllustratedPersonUI>.Instance.OpenUI, UIBase<IllustratedPersonUI>.Instance.CloseUI, UIBase<IllustratedPersonUI>.Instance.UnLoad));
        uiDir.Add(EnumBtnType.Book, new PanelData(UIBase<IllustratedHandbookUI>.Instance, UIBase<IllustratedHandbookUI>.Instance.OpenUI, UIBase<IllustratedHandbookUI>.Instance.CloseUI, UIBase<IllustratedHandbookUI>.Instance.UnLoad));
    }

    /// <summary>
    /// 添加事件
    /// </summary>
    void RegisterEvent()
    {
        Transform group = GetUIObject("BtnGroups").transform;
        btnGroupsDir.Clear();
        // Looks up children named "1" up to childCount-1. For example, with 4 children, "1" to "3"
        // become the Person, Book and Story tabs.
        for (int i = 1; i <= group.childCount - 1; i++)
        {
            TabBtnData btnData = new TabBtnData(group.Find(i.ToString()), BtnGroupClick);
            btnGroupsDir.Add((EnumBtnType)i, btnData);
        }

        //书按钮
        EventTriggerListener.Get(GetUIObject("BtnGroups/dangAn")).onClick = BookClick;

        //关闭按钮
        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseClick;
    }

    /// <summary>
    /// 组按钮（图鉴，列表，故事包）点击响应
    /// </summary>
    void BtnGroupClick(PointerEventData data)
    {
        // The name of the pressed object is read as the tab number, and a non-numeric name makes
        // int.Parse throw FormatException.
        int btnName = int.Parse(data.pointerPress.transform.name);
        PlayBtnAnim((EnumBtnType)btnName, ref curBtnType);
    }

    /// <summary>
    /// 设置档案按钮动效的可见性
    /// </summary>
    /// <param name="isShow"></param>
    public void SetMarkObj(bool isShow)
    {
        isShowMark = isShow;
        // Before load, markObj isn't assigned yet, so only the flag is stored.
        if (!IsLoad)
        {
            return;
        }
        markObj.SetActive(isShowMark);
    }

    /// <summary>
    /// 播放按钮动画，包括新按钮激活和原按钮戳回动画，以及对应ui的变换切换
    /// </summary>
    /// <param name="selectBtnType">预备选中的按钮</param>
    /// <param name="curBtnType">选中的按钮如果能够成功切换则更改该变量</param>
    void PlayBtnAnim(EnumBtnType selectBtnType, ref EnumBtnType curBtnType)
    {
        if (selectBtnType == curBtnType)
        {
            return;
        }

        //暂时屏蔽故事包界面
        if (selectBtnType == EnumBtnType.Story)
        {
            // Shows the text of config entry 73020 as a tip when that entry exists, and leaves the
            // current tab unchanged.
            var tra = DataCenter.Instance.GetConfigData<TranslationConfig>(73020);
            if (tra != null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(tra.text, 1);
            }
            return;
        }

        // While a switch is still animating, new clicks are ignored until PlayEnd runs.
        if (!animPlayEnd)
        {
            return;
        }

        animPlayEnd = false;

        //播放动画
        if (btnGroupsDir.ContainsKey(curBtnType))
        {
            TabBtnData btn = btnGroupsDir[curBtnType];
            Util.PlayStartOrBackAnimation(btn.anim, "shipReform_btn2", true);
        }

        if (btnGroupsDir.ContainsKey(selectBtnType))
        {
            TabBtnData btn = btnGroupsDir[selectBtnType];
            Util.PlayStartOrBackAnimation(btn.anim, "shipReform_btn2", false);
            // Completion of the new tab's animation opens the gate again through PlayEnd.
            btn.animCallUI.onItemPlayAnimationComplete = PlayEnd;
        }

        //关闭原界面
        if (uiDir.ContainsKey(curBtnType))
        {
            uiDir[curBtnType].CloseUI();
        }

        //打开下一界面
        if (uiDir.ContainsKey(selectBtnType))
        {
            // Only Person opens inside uiNode here, while the Book panel opens from BookClick on
            // the root canvas.
            if (selectBtnType == EnumBtnType.Person)
            {
                uiDir[selectBtnType].OpenUI(uiNode);
            }
        }

        curBtnType = selectBtnType;
    }

    /// <summary>
    /// 打开档案界面
    /// </summary>
    void BookClick(PointerEventData data)
    {
        // Skips PlayBtnAnim, so no gate check, tab animation or CloseUI runs before the Book panel
        // opens.
        curBtnType = EnumBtnType.Book;
        uiDir[curBtnType].OpenUI(UIManager.Instance.UICanvas.gameObject);
    }

    void CloseClick(PointerEventData data)
    {
        // Leaves the frame by forwarding to CampUI through UIManager.
        UIManager.Instance.Forward(UIBase<CampUI>.Instance);
    }

    /// <summary>
    /// 播放动画结束
    /// </summary>
    void PlayEnd(GameObject go)
    {
        animPlayEnd = true;
    }
    #endregion

}
