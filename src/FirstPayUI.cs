/*
 * Shows one activity's reward list and switches between a shop button and a claim button based on
 * how much the user has prepaid. OpenAction's closure loads the config, shows the panel and
 * stretches it inside the host, and showing the panel wires the controller callbacks and requests
 * activity info. The reply reaches RefreshUIReceive, which toggles the buttons and rebuilds the
 * list, whose cells are filled one by one through InitPrefab. OnLoad must run before any of this,
 * because it caches the widgets the later steps use.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Event;
using Game.UI;
using Game.Config;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using NetProto;
using NetProto.Proto;
using Summoner;
using NetProto.Api;

public class FirstPayUI : UIBase<FirstPayUI>
{
    /// <summary>
    /// Assigned in SetController; OnVisible and OnDisVisible attach and detach this panel's
    /// handlers on it.
    /// </summary>
    private ActivityFramUIController controller;
    private ActivityTypeConfig config;
    private activity serverdata;

    private string prefabName = "RewardItem";
    private UIWarpContent content;
    private TranslationConfig font_Num;
    /// <summary>
    /// Holds one wrapper per cell built by InitPrefab, and is emptied before each rebuild of the
    /// list.
    /// </summary>
    private List<RewardItem> rewardList;

    private Transform goShop;
    private Transform getItem;
    protected override string ComponentPath
    {
        get
        {
            return "FirstPayUI";
        }
    }
    public override string ComponentName
    {
        get
        {
            return "FirstPayUI";

        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }

    }

    public override void SetController(Controller c)
    {
        base.SetController(c);
        this.controller = c as ActivityFramUIController;
    }

    /// <summary>
    /// The config is fetched before SetVisible(true) because becoming visible runs OnVisible, which
    /// reads config.id right away to request activity info.
    /// </summary>
    public void OpenUI(Transform form, int activityid)
    {
        config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityid);
        SetVisible(true);
        thisTransform.SetParent(form);
    }
    public Action<int> OpenAction(Transform form)
    {
        return (id) =>
        {
            OpenUI(form, id);
            var rect = thisTransform.GetComponent<RectTransform>();

            // Zero offsets make the panel fill its anchors inside the new parent, and the scale is
            // reset to 1.
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
            thisTransform.localScale = new Vector3(1, 1, 1);

        };
    }
    public Action CloseAction(Transform form)
    {
        return () =>
        {
            SetVisible(false);
            thisTransform.SetParent(form);
        };
    }
    #region 回调函数
    protected override void OnVisible()
    {
        // With both controller callbacks routed here, a server reply or an activity refresh
        // redraws this panel while it is shown.
        this.controller.receiveActivityInfo = this.RefreshUIReceive;
        this.controller.RefreshActivity = this.RefreshUIRequest;
        RefreshUIRequest();
    }

    protected override void OnDisVisible()
    {
        this.controller.receiveActivityInfo = null;
        this.controller.RefreshActivity = null;
    }
    protected override void OnLoad()
    {
        rewardList = new List<RewardItem>();
        goShop = GetUIObject("1").transform;
        getItem = GetUIObject("2").transform;
        content = GetUIObject("Reward").GetComponent<UIWarpContent>();

        font_Num = DataCenter.Instance.GetConfigData<TranslationConfig>(11022084);

        PointerEventTrigger.Get(goShop.gameObject).onClick = GoShopUI;
        PointerEventTrigger.Get(getItem.gameObject).onClick = GetItem;

        // The warp content creates cells from this prefab name and calls InitPrefab for each cell
        // it fills.
        content.goItemPrefab = prefabName;
        content.onInitializeItem = InitPrefab;

        base.OnLoad();
    }
    protected override void OnUnLoad()
    {
        base.OnUnLoad();

        goShop = null;
        getItem = null;
        goShop = null;
        getItem = null;

        rewardList.Clear();
        content.Recycle();
        rewardList = null;
        content = null;
    }
    #endregion

    #region 自定义方法
    private void InitPrefab(GameObject go, int dataIndex, int realIndex)
    {
        // dataIndex picks only from the first item group, so cell 2 shows config.ItemList[0][2].
        RewardItem item = new RewardItem(go.transform);
        ItemData _data = default(ItemData);
        
        _data.item = config.ItemList[0][dataIndex];
        item.SetConfig(ref _data, ref font_Num);
        rewardList.Add(item);
    }

    private void GoShopUI(PointerEventData data)
    {
        // Sends a UI-switch sound event, then forwards to the shop UI and calls its EnterUI(1).
        var _info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship", null, null, null, false, false);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, _info);

        UIManager.Instance.Forward(UIBase<ShopUI>.Instance);
        UIBase<ShopUI>.Instance.EnterUI(1);
    }

    private void GetItem(PointerEventData data)
    {
        // Asks the controller to complete this activity's task, keyed by the config id.
        controller.NET_OverActivityTask(config.id);
    }
    #endregion

    #region 界面刷新
    private void RefreshUIRequest()
    {
        controller.NET_GetActivityInfo(Convert.ToInt32(config.id));
    }


    private void RefreshUIReceive(activity serverData)
    {
        serverdata = serverData;
        // The threshold is the ParamNum of the first condition in the first reward group. With
        // ParamNum 60, a PrepaidNum of 60 shows the claim button and 59 shows the shop button.
        bool isGetItem = UserManager.Instance.PrepaidNum >= config.RewardInfoList[0][0].ParamNum;

        if (!isGetItem)
        {
            goShop.gameObject.SetActive(true);
            getItem.gameObject.SetActive(false);
        }
        else
        {
            goShop.gameObject.SetActive(false);
            getItem.gameObject.SetActive(true);
        }

        // Init calls InitPrefab again for each of config.ItemList[0].Count items. Clearing the
        // wrappers and recycling the cells first keeps rewardList at one entry per cell.
        rewardList.Clear();
        content.Recycle();
        content.Init(config.ItemList[0].Count);

        UIBase<ActivityFramUI>.Instance.SetBtnRedPot((int)config.id);
    }
    #endregion

    #region 内部类
    /// <summary>
    /// Wraps one list cell, which must have children named "fittingIcon", "num" and "addbg".
    /// </summary>
    private class RewardItem
    {
        Transform root;
        private ItemData reward;
        Image icon;
        Image iconBag;
        Image iconBagFace;
        Image roleMask;
        Text num;
        Transform numbg;

        public RewardItem(Transform trans)
        {
            root = trans;
            icon = root.Find("fittingIcon").GetComponent<Image>();
            num = root.Find("num").GetComponent<Text>();
            numbg = root.Find("addbg");
        }

        public void SetConfig(ref ItemData _reward, ref TranslationConfig _num)
        {
            // Keeps a copy of the item so ShowTips can use its id, lays out the cell from that id
            // and writes the quantity through the translation text.
            reward = _reward;
            CommonFunction.SetItemTransform(root, reward.item.itemid);
            _num.SetText(num, reward.item.itemQuantity);

            // Pressing the cell shows the item's tips and releasing it hides them.
            EventTriggerListener.Get(ButtonGo).onDown = ShowTips;
            EventTriggerListener.Get(ButtonGo).onUp = HideTips;
        }

        public void SetServerInfo(params_info param, int state)
        {
        }

        #region 点击显示/关闭tips
        public void ShowTips(PointerEventData data)
        {
            Vector3 pos = new Vector3(-150, 50, 0);
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(reward.item.itemid, root.transform, pos);
        }

        public void HideTips(PointerEventData data)
        {
            UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
        }
        #endregion

        public GameObject ButtonGo { get { return root.gameObject; } }
    }

    /// <summary>
    /// Pairs a reward item with a condition entry; InitPrefab sets only the item.
    /// </summary>
    public struct ItemData
    {
        public ActivityTypeConfig.QItem2 item;
        public ActivityTypeConfig.QItem3 condition;
    }

    #endregion
}
