/*
 * Runs the dock screen: a column of numbered left-hand buttons, each tied to a content panel that
 * hosts a separate sub-UI for building, enhancing, dismantling, and accessory creation and
 * dismantling. OnLoad maps each numbered child of BtnGroups to its animation data in
 * dockBtnDataDic, wires the click handlers, caches the panel transforms and keeps the
 * function-open rows for this screen. OnVisible then reopens the button stored in curBtnIndex
 * through SetBtnState. SetBtnState is the single switch point: it checks lock tips, waits on
 * canClick until the pressed button's animation completes, swaps the button animations, hides
 * every panel and shows the chosen one. Closing or unloading hides and unloads each of the listed
 * sub-UIs before going back.
 */
using System.Collections.Generic;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UDebug;

public class DockUI : UIBase<DockUI>
{
    /// <summary>
    /// The values match the BtnGroups child names "1" to "6", so both (EnumBtnType)i in OnLoad and
    /// int.Parse of a clicked child's name in BtnGroupsClick produce keys of dockBtnDataDic and
    /// cases of the switch in SetBtnState.
    /// </summary>
    private enum EnumBtnType
    {
        Build = 1,
        Repair = 2,
        Enchance = 3,
        Dismantle = 4,
        AccessiorCreate = 5,
        AccessiorDismantle = 6,
    }

    /// <summary>
    /// Same parameter shape as SetBtnMaskState, which is what SetBtnState hands to the sub-UIs'
    /// ShowUI.
    /// </summary>
    public delegate void ShowFristUIDele(bool bFirstUI, GameObject panelOneParent, GameObject panelTwoParent);
    private EnumDockSpeedUp speedUpType;

    private GameObject closeBtnObj;

    public EnumDockSpeedUp SpeedUpType
    {
        get { return speedUpType; }
        set { speedUpType = value; }
    }


    private DockController controller;
    public DockController Controller
    {
        get { return controller; }
    }


    public override string ComponentName
    {
        get { return "DockUI"; }
    }

    /// <summary>
    /// 组件路径
    /// </summary>
    protected override string ComponentPath
    {
        get { return "DockUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    /// <summary>
    /// The cast uses as, so a controller of any other type leaves controller null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as DockController;
    }

    /// <summary>
    /// Starts at 1, so a first show opens the build button; OpenUI sets it to 4 before forwarding,
    /// and SetBtnState stores every index it is given.
    /// </summary>
    private int curBtnIndex = 1;
    private bool bFirstUI;
    /// <summary>
    /// 保存着功能开放表格的数据
    /// </summary>
    private List<FunctionOpenConfig> openConfigList = new List<FunctionOpenConfig>();

    public int CurBtnIndex
    {
        get { return curBtnIndex; }
        set { curBtnIndex = value; }
    }
    /// <summary>
    /// One child of BtnGroups is left out of the count, and the loop finds buttons by the names "1"
    /// to leftBtnCount; for example, 7 children give buttons 1 to 6.
    /// </summary>
    private int leftBtnCount = 0;
    /// <summary>
    /// 很多地方都会通过这个字典数据来赋值或者控制相应的动画
    /// </summary>
    private Dictionary<EnumBtnType, BtnChildObjData> dockBtnDataDic = new Dictionary<EnumBtnType, BtnChildObjData>();
    /// <summary>
    /// Button whose animation was last played with false; null until the first successful switch,
    /// which means no previous button is played back then.
    /// </summary>
    private BtnChildObjData curBtnData = null;
    protected override void OnLoad()
    {
        base.OnLoad();

        //负责按钮功能的处理
        var btnGroups = GetUIObject("BtnGroups").transform;
        closeBtnObj = GetUIObject("Title_noclose/CloseBtn");
        // This marker sits under button 1 and is driven by showFlag, not by RefreshCreateNum.
        redFlgObj = GetUIObject("BtnGroups/1/Button_group/tishi");//设备制作的红色标记
        EventTriggerListener.Get(closeBtnObj).onClick = ClostBtnClick;

        //左边按钮为6个
        leftBtnCount = btnGroups.childCount - 1;
        for (int i = 1; i <= leftBtnCount; i++)
        {
            var btnChild = GetUIObject(btnGroups, i.ToString()).transform;//左侧按钮集合以及自身动画
            var callUI = btnChild.GetComponent<AnimationCallUI>();
            var anim = btnChild.GetComponent<UnityEngine.Animation>();
            BtnChildObjData childData = new BtnChildObjData(null, null, callUI, anim);

            // Dictionary.Add throws on a duplicate key; OnUnLoad clears the dictionary so a later
            // OnLoad can fill it again.
            dockBtnDataDic.Add((EnumBtnType)i, childData);

            // The handler sits on the inner Button_group, which is why BtnGroupsClick reads the
            // parent's name to get the index.
            EventTriggerListener.Get(GetUIObject(btnGroups, i + "/Button_group")).onClick = BtnGroupsClick;
        }

        buildParentTrans = GetUIObject("Build").transform;
        repairParentTrans = GetUIObject("Repair").transform;
        enchanceUITrans = GetUIObject("Enchance").transform;
        dismantleUITrans = GetUIObject("Dismantle").transform;
        accessiorCreateUITrans = GetUIObject("AccessiorCreate").transform;
        accessiorDismantleUITrans = GetUIObject("AccessiorDismantle").transform;

        GetFunctionOpenData();
        // RefreshCreateNum depends on the button 5 entry added by the loop above, and
        // SetRedFlagState needs redFlgObj to be set already.
        RefreshCreateNum();
        SetRedFlagState();       
    }

    /// <summary>
    /// 获取功能开放表的数据
    /// </summary>
    private void GetFunctionOpenData()
    {
        // Cleared first so that repeated calls do not add the same rows twice.
        openConfigList.Clear();
        List<IConfig> allOpenDataList = DataCenter.Instance.GetConfigList<FunctionOpenConfig>();
        for (int i = 0; i < allOpenDataList.Count; i++)
        {
            FunctionOpenConfig openConfig = allOpenDataList[i] as FunctionOpenConfig;
            if (openConfig.interfaceType == ComponentName)
            {
                openConfigList.Add(openConfig);
            }
        }
    }

    /// <summary>
    /// 调用函数开启与关闭的函数
    /// </summary>
    public void UpdateFunctionBtn()
    {
        // Does nothing before the view is loaded, so it can be called at any time; OnVisible calls
        // it again on each show.
        if (!isLoaded)
        {
            return;
        }
        for (int i = 0; i < openConfigList.Count; i++)
        {
            controller.GetFunctionOpenBtnState(thisTransform,openConfigList[i]);
        }
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        // Unloads each sub-UI that is still loaded, matching ClostBtnClick, so no child view
        // outlives the dock screen.
        if (UIBase<DockBuildUI>.Instance.IsLoad)
        {
            UIBase<DockBuildUI>.Instance.SetVisible(false);
            UIBase<DockBuildUI>.Instance.UnLoad();
        }
        if (UIBase<DockShipItemUI>.Instance.IsLoad)
        {
            UIBase<DockShipItemUI>.Instance.SetVisible(false);
            UIBase<DockShipItemUI>.Instance.UnLoad();
        }
        if (UIBase<DockEnchanceUI>.Instance.IsLoad)
        {
            UIBase<DockEnchanceUI>.Instance.SetVisible(false);
            UIBase<DockEnchanceUI>.Instance.UnLoad();
        }
        if (UIBase<DockDismantleUI>.Instance.IsLoad)
        {
            UIBase<DockDismantleUI>.Instance.SetVisible(false);
            UIBase<DockDismantleUI>.Instance.UnLoad();

        }
        if (UIBase<ResourceItemUI>.Instance.IsLoad)
        {
            UIBase<ResourceItemUI>.Instance.SetVisible(false);
            UIBase<ResourceItemUI>.Instance.UnLoad();
        }
        if (UIBase<ResearchBuild>.Instance.IsLoad)
        {
            UIBase<ResearchBuild>.Instance.SetVisible(false);
            UIBase<ResearchBuild>.Instance.UnLoad();
        }
        if (UIBase<ResearchDismantle>.Instance.IsLoad)
        {
            UIBase<ResearchDismantle>.Instance.SetVisible(false);
            UIBase<ResearchDismantle>.Instance.UnLoad();
        }
        // Resets the flag that makes ClostBtnClick and SetBtnState return early.
        Allfun.isSaoguang = false;
        // Emptied so the next OnLoad can Add the same keys without throwing.
        dockBtnDataDic.Clear();
        openConfigList.Clear();
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        // When IsReturn is true, the rest is skipped: the red flag, button and panels are not
        // reapplied.
        if (IsReturn)
            return;

        // Uses the cached showFlag, which SetRedFlagState may have updated while the view was not
        // loaded.
        redFlgObj.SetActive(showFlag);
        // The click gate is reopened before SetBtnState; otherwise a button animation that never
        // completed would block the reopening switch.
        canClick = true;
        CameraController.Instance.IsAllowMove = false;
        SetBtnState(curBtnIndex);
        SetBtnMaskState(true);
        UpdateFunctionBtn();
    }

    //是其他情况下打开船厂界面
    public void OpenUI()
    {
        // Index 4 is the Dismantle button, so this entry path opens the dismantle panel once
        // OnVisible runs.
        CurBtnIndex = 4;
        UIManager.Instance.Forward(this);
    }

    public void EnterUI(int index)
    {
        SetBtnState(index);
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="data"></param>
    private void ClostBtnClick(PointerEventData data)
    {
        // Ignored while Allfun.isSaoguang is set or while a button animation is still running.
        if (Allfun.isSaoguang)
            return;
        if (!canClick)
        {
            return;
        }
        CameraController.Instance.IsAllowMove = true;

        // The dock red flag is computed and broadcast before closing: it is true if an accessory
        // can be harvested or DockBuildController.IsShipConfirm() holds.
        bool isShowRedFlag = ResearchController.CheckCanHarvestAccesst() || DockBuildController.IsShipConfirm();
        EventCenter.Instance.SendEvent(EnumEventType.DockFlag, isShowRedFlag);
        if (UIBase<DockBuildUI>.Instance.IsLoad)
        {
            UIBase<DockBuildUI>.Instance.SetVisible(false);
            UIBase<DockBuildUI>.Instance.UnLoad();
        }
        if (UIBase<DockShipItemUI>.Instance.IsLoad)
        {
            UIBase<DockShipItemUI>.Instance.SetVisible(false);
            UIBase<DockShipItemUI>.Instance.UnLoad();
        }
        if (UIBase<DockEnchanceUI>.Instance.IsLoad)
        {
            UIBase<DockEnchanceUI>.Instance.SetVisible(false);
            UIBase<DockEnchanceUI>.Instance.UnLoad();
        }
        if (UIBase<DockDismantleUI>.Instance.IsLoad)
        {
            UIBase<DockDismantleUI>.Instance.SetVisible(false);
            UIBase<DockDismantleUI>.Instance.UnLoad();
        }
        if (UIBase<ResourceItemUI>.Instance.IsLoad)
        {
            UIBase<ResourceItemUI>.Instance.SetVisible(false);
            UIBase<ResourceItemUI>.Instance.UnLoad();
        }
        if (UIBase<ResearchBuild>.Instance.IsLoad)
        {
            UIBase<ResearchBuild>.Instance.SetVisible(false);
            UIBase<ResearchBuild>.Instance.UnLoad();
        }
        if (UIBase<ResearchDismantle>.Instance.IsLoad)
        {
            UIBase<ResearchDismantle>.Instance.SetVisible(false);
            UIBase<ResearchDismantle>.Instance.UnLoad();
        }
        // Goes back only after the sub-UIs above are unloaded.
        UIManager.Instance.Backward();
    }

    /// <summary>
    /// 子按钮集合
    /// </summary>
    /// <param name="data"></param>
    private void BtnGroupsClick(PointerEventData data)
    {
        // pointerPress is the Button_group object, and its parent is named "1" to "6"; int.Parse
        // throws on a non-numeric name.
        var btnType = data.pointerPress.transform.parent.name;
        OldVersionVoiceInfo ovv = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, ovv);
        SetBtnState(int.Parse(btnType));
    }

    /// <summary>
    /// Set as onItemPlayAnimationComplete for the pressed button, so the next switch is allowed
    /// only after its animation ends; the argument is not read.
    /// </summary>
    private void PlayLeftBtnAnim(GameObject obj)
    {
        canClick = true;
    }
    /// <summary>
    /// Starts false, so no switch happens until OnVisible or an animation callback opens it.
    /// </summary>
    private bool canClick = false;

    private void SetBtnState(int index)
    {
        if (Allfun.isSaoguang)
            return;
        BtnChildObjData currBtnData;
        // Unknown indices, and any index before OnLoad fills the dictionary (EnterUI), are only
        // stored, so that OnVisible opens on them.
        if (!dockBtnDataDic.TryGetValue((EnumBtnType)index, out currBtnData))//找出指定的比较锅质地的动画
        {
            curBtnIndex = index;
            return;
        }
        // The lock check runs before the canClick gate, so a lock tip can show even while an
        // animation is running; a true result abandons the switch and keeps the current button.
        if (index == 3)//因为和改造处有重合的情况，所以单独显示设备制作的弹窗
        {
            var b = controller.ShowLockTipInfo(openConfigList, 3);
            if (b)
            {
                return;
            }
        }
        else if (index == 5 || index == 6)//因为和改造处有重合的情况，所以单独显示配件开发与拆除的弹窗
        {
            // The function id is index + 6, so button 5 checks 11 and button 6 checks 12.
            var b = controller.ShowLockTipInfo(openConfigList, index + 6, true, true);
            if (b)
            {
                return;
            }
        }

        if (!canClick)
        {
            return;
        }
        // Closed here and reopened by PlayLeftBtnAnim, so clicks during the animation are dropped.
        canClick = false;
        curBtnIndex = index;
        // The new button is played with false and the previous one with true.
        Util.PlayStartOrBackAnimation(currBtnData.Anim, "Label_item", false);
        currBtnData.AnimCallUI.onItemPlayAnimationComplete = PlayLeftBtnAnim;

        if (curBtnData != null && curBtnData != currBtnData)//播放对应的按钮动画结束后播放上一个按钮的动画  如果上一个按钮为空，也就是没有这个数据，不用再执行收回
        {
            Util.PlayStartOrBackAnimation(curBtnData.Anim, "Label_item", true);
        }

        curBtnData = currBtnData;//很关键 相当在这里设置了当前的状态，且保留了以前的状态数据

        //每次设置按钮状态前都重置一次按钮点击状态面板
        ResetPanelState();

        switch (index)
        {
            case 1:
                buildParentTrans.gameObject.SetActive(true);
                // SetBtnMaskState is passed in so the sub-UI can switch between its own first and
                // second panel roots.
                UIBase<DockBuildUI>.Instance.ShowUI(SetBtnMaskState, buildParentTrans);
                break;
            case 2:
                // Repair has no sub-UI here, so after ResetPanelState every panel stays hidden.
                break;
            case 3:
                enchanceUITrans.gameObject.SetActive(true);
                UIBase<DockEnchanceUI>.Instance.ShowUI(SetBtnMaskState, enchanceUITrans);
                break;
            case 4:
                dismantleUITrans.gameObject.SetActive(true);
                UIBase<DockDismantleUI>.Instance.ShowUI(SetBtnMaskState, dismantleUITrans);
                break;
            case 5:
                accessiorCreateUITrans.gameObject.SetActive(true);
                UIBase<ResearchBuild>.Instance.ShowUI(accessiorCreateUITrans);//现在刷新配件，使用这个指令。
                break;
            case 6:
                accessiorDismantleUITrans.gameObject.SetActive(true);
                UIBase<ResearchDismantle>.Instance.OpenUI(accessiorDismantleUITrans);
                break;
        }
    }

    /// <summary>
    /// With bFirstUI true, panelOneParent is shown and panelTwoParent hidden; with false, the
    /// reverse happens. A null parent is skipped through Unity's object-to-bool conversion, so a
    /// call with only the flag changes nothing.
    /// </summary>
    public void SetBtnMaskState(bool bFirstUI, GameObject panelOneParent = null, GameObject panelTwoParent = null)
    {
        if (panelOneParent)
            panelOneParent.SetActive(bFirstUI);
        if (panelTwoParent)
            panelTwoParent.SetActive(!bFirstUI);
    }

    #region//建造中的舰船处理的红点标记
    private bool showFlag  = false; 
    private GameObject redFlgObj;
    public void SetRedFlagState()
    {
        // The flag is computed even before load, so OnVisible can apply it later.
        showFlag =  DockBuildController.IsShipConfirm();
        if (!isLoaded)
            return;
        redFlgObj.SetActive(showFlag);
    }
    #endregion
    #region//配件开发的红点标记
    /// <summary>
    /// 刷新配件开发等待时间
    /// </summary>
    public void RefreshCreateNum()
    {
        BtnChildObjData currBtnData;
        // Does nothing until OnLoad has added button 5 to the dictionary.
        if (dockBtnDataDic.TryGetValue(EnumBtnType.AccessiorCreate, out currBtnData))//找出指定的比较锅质地的动画
        {
            // The Animation component sits on the button root "5", so its transform leads to that
            // button's tishi marker.
            Transform tempObj = currBtnData.Anim.transform;
            var num_obj = GetUIObject(tempObj, "Button_group/tishi");
            var canHarvest = ResearchController.CheckCanHarvestAccesst();
            num_obj.SetActive(canHarvest);
        }
        
    }
    #endregion
    #region data
    private Transform buildParentTrans;
    /// <summary>
    /// 维修界面暂时不需要
    /// </summary>
    private Transform repairParentTrans;
    private Transform enchanceUITrans;
    private Transform dismantleUITrans;
    private Transform accessiorCreateUITrans;
    private Transform accessiorDismantleUITrans;

    //原则上但是使用这物体时，应重置为不显示
    public void ResetPanelState()
    {
        buildParentTrans.gameObject.SetActive(false);
        repairParentTrans.gameObject.SetActive(false);
        dismantleUITrans.gameObject.SetActive(false);
        enchanceUITrans.gameObject.SetActive(false);
        accessiorCreateUITrans.gameObject.SetActive(false);
        accessiorDismantleUITrans.gameObject.SetActive(false);

    }
    #endregion
}
