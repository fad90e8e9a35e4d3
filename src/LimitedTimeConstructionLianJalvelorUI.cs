/*
 * Shows one activity's panel inside the activity frame. OpenAction or OpenUI loads the activity's
 * ActivityTypeConfig, shows the panel and reparents it. OnVisible then hooks the frame
 * controller's callbacks, requests the activity's server data, fills the date label and loads the
 * background. Replies arrive in RefreshUIReceive, which stores them and updates the frame's red
 * dot for this activity. The Go button forwards to the dock UI at button index 1. Every step after
 * opening reads config, so OpenUI must run before the panel is shown.
 */
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Proto;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class LimitedTimeConstructionLianJalvelorUI : UIBase<LimitedTimeConstructionLianJalvelorUI>
{
    activity serverdata;
    private RawImage bgImage;
    private Text activityTime;
    private TranslationConfig font_Time;

    private ActivityFramUIController controller;
    public override string ComponentName { get { return "LimitedTimeConstructionLianJalvelorUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }
    protected override string ComponentPath { get { return "BuildLimitedTime"; } }
    ActivityTypeConfig config;   //配置
    public override void SetController(Controller c)
    {
        base.SetController(c);
        controller = c as ActivityFramUIController;
    }
    /// <summary>
    /// Assigns config before SetVisible because OnVisible reads config.id, timeBound,
    /// ActiveDataItemList and activityBg, so activityid must have a config entry.
    /// </summary>
    public void OpenUI(Transform form, int activityid) {

        config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityid);
        SetVisible(true);
        thisTransform.SetParent(form);
    }
    /// <summary>
    /// Returns a closure for the frame: opening with an id also zeroes both RectTransform offsets
    /// so the panel fills form, and resets its scale to 1, whatever layout it had before.
    /// </summary>
    public Action<int> OpenAction(Transform form)
    {
        return (id) =>
        {
            OpenUI(form, id);      
            RectTransform rect = thisTransform.GetComponent<RectTransform>();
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
    protected override void OnLoad()
    {
        base.OnLoad();
        bgImage = GetUIObject("BgBottom/Image").GetComponent<RawImage>();
        activityTime = GetUIObject("Text").GetComponent<Text>();
        font_Time = DataCenter.Instance.GetConfigData<TranslationConfig>(78385);
        PointerEventTrigger.Get(GetUIObject("Button").gameObject).onClick = OnClickGo;
    }
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        bgImage = null;
        font_Time = null;
    }
    protected override void OnVisible()
    {
        // Rebinding both controller hooks on every show points the controller's refreshes and
        // replies at this panel.
        controller.receiveActivityInfo = RefreshUIReceive;
        controller.RefreshActivity = RefreshUIRequest;
        RefreshUIRequest();  //初始化请求和回调
        // A timeBound holding the literal text "null" hides the date label. Otherwise the first
        // ActiveDataItemList entry supplies start and end, each formatted with the current
        // culture's short date pattern.
        if (config.timeBound == "null")
        {
            activityTime.gameObject.SetActive(false);
        }
        else {
            activityTime.gameObject.SetActive(true);
            string time1 = config.ActiveDataItemList[0].startTime.ToShortDateString();
            string time2 = config.ActiveDataItemList[0].endTime.ToShortDateString();
            font_Time.SetText(activityTime, time1, time2);
        }
        bgImage.texture = Summoner.AssetManager.LoadTextureSync(config.activityBg);
    }
    protected override void OnDisVisible()
    {
    }
    private void RefreshUIRequest() {
        controller.NET_GetActivityInfo(Convert.ToInt32(config.id));
    }
    private void RefreshUIReceive(activity serverData) {
        serverdata = serverData;
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot((int)config.id);
    }
    public void OnClickGo(UnityEngine.EventSystems.PointerEventData data) {
        UIBase<DockUI>.Instance.CurBtnIndex = 1;
        UIManager.Instance.Forward(UIBase<DockUI>.Instance);
    }

}
