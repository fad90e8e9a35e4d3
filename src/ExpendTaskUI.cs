/*
 * Shows spending tasks as rows, one per distinct ParamId, each row showing only the current step
 * of its chain. OpenUI stores the activity config, and OnVisible hooks the controller callbacks,
 * fills the date bar and background, and requests server data. RefreshUIReceive stores the
 * snapshot, groups the config tiers into contentList and sizes the scroll view. The scroll view
 * then calls InitPrefab per row, which picks a step and fills an ExpendTaskItem. Pressing a row's
 * claim button sends that step's flat tier index back to the controller through CardClick.
 */
using Game.Config;
using Game.UI;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Page of spending tasks grouped by parameter id, each row showing the current step of its chain
/// plus the event's dates.
/// </summary>
public class ExpendTaskUI : UIBase<ExpendTaskUI>
{
    /// <summary>
    /// Filled once in OnLoad and passed by ref to every row, so all rows share the same two
    /// translation entries.
    /// </summary>
    public struct TaskTranslation
    {
        public TranslationConfig progess;

        public TranslationConfig rewardNum;
    }

    /// <summary>
    /// Binds one pooled row prefab. SetConfig must run before SetServerInfo, because SetServerInfo
    /// reads the target from data.condition.
    /// </summary>
    public class ExpendTaskItem
    {
        private Transform root;

        /// <summary>
        /// Holds the config lists of the chosen step; the row reads only condition[0] and
        /// rewardDisplay[0], so both must be non-empty.
        /// </summary>
        private ActivityFramUIController.ItemData data;

        private TaskTranslation trans;

        private Image Icon;

        private Image progressBar;

        /// <summary>
        /// Shows "current/target", while progressNum below shows the floored percentage.
        /// </summary>
        private Text progreeNum;

        private Text title;

        private Text progressNum;

        private Transform rewardContent;

        private Transform state_Over;

        private Transform state_Button;

        private Transform state_None;

        /// <summary>
        /// Set by the owner after SetServerInfo; it receives receiveID, the flat tier index as a
        /// string.
        /// </summary>
        public Action<string> onClickBack;

        private string receiveID;

        public GameObject ButtonGo => state_Button.gameObject;

        public ExpendTaskItem(Transform trans)
        {
            root = trans;
            Icon = root.Find("TaskDescription/TaskDescription/ConsumptionFigure").GetComponent<Image>();
            progressBar = root.Find("BottomImg/UPImg").GetComponent<Image>();
            progreeNum = root.Find("BottomImg/num").GetComponent<Text>();
            title = root.Find("TaskDescription/TaskDescription/Text1").GetComponent<Text>();
            progressNum = root.Find("Text").GetComponent<Text>();
            rewardContent = root.Find("Reward");
            // These paths contain a trailing space before the slash and must match the prefab
            // names exactly.
            state_Over = root.Find("GetJudget /accomplish");
            state_Button = root.Find("GetJudget /button_linqu");
            state_None = root.Find("GetJudget /not_reach");
            PointerEventTrigger.Get(state_Button.gameObject).onClick = onClickReceive;
        }

        /// <summary>
        /// The reward slots are the children of the "Reward" object, the same one held in
        /// rewardContent.
        /// </summary>
        public void SetConfig(ref ActivityFramUIController.ItemData _task, ref TaskTranslation _trans)
        {
            data = _task;
            trans = _trans;
            // The out value from the icon lookup is overwritten in the loop, where active instead
            // means the slot has no item.
            bool active = false;
            // The reward display's Icon field holds an item id here, not a sprite path, so it must
            // parse as an int.
            Icon.sprite = CommonFunction.GetItemSmallIcon(int.Parse(data.rewardDisplay[0].Icon), out active);
            // The title's translation id comes from the reward display's Title, and its text is
            // formatted with the first condition's target.
            Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(data.rewardDisplay[0].Title).SetText(title, data.condition[0].ParamNum);
            Transform transform = root.Find("Reward");
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // A slot is hidden when its index is past the item list. For example, 4 slots and
                // 2 items hide slots 2 and 3.
                active = i >= data.itemList.Count;
                child.gameObject.SetActive(!active);
                if (!active)
                {
                    Text component = child.Find("num").GetComponent<Text>();
                    CommonFunction.SetItemTransform(child, data.itemList[i].itemid);
                    trans.rewardNum.SetText(component, data.itemList[i].itemQuantity);
                    // The slot is renamed to the item id so ShowTips can parse it back from the
                    // pressed object's name.
                    child.name = data.itemList[i].itemid.ToString();
                    EventTriggerListener.Get(child.gameObject).onDown = ShowTips;
                    EventTriggerListener.Get(child.gameObject).onUp = HideTips;
                }
            }
        }

        /// <summary>
        /// state is the completion record index of the chosen step, and -1 means it is not yet
        /// claimed.
        /// </summary>
        public void SetServerInfo(string receiveID, params_info param, int state)
        {
            this.receiveID = receiveID;
            float progress = param.paraminfo[0].paramNum * 1f / (data.condition[0].ParamNum * 1f);
            progreeNum.text = param.paraminfo[0].paramNum + "/" + data.condition[0].ParamNum;
            progressBar.fillAmount = progress;
            // A ratio of at least 1 means the target is reached. For example, 60 out of 60 gives
            // 1.
            if (progress >= 1f)
            {
                // A state of -1 means reached but not yet claimed, so the claim button is shown.
                // Any record index shows the accomplished marker.
                if (state == -1)
                {
                    state_Button.gameObject.SetActive(value: true);
                    state_None.gameObject.SetActive(value: false);
                    state_Over.gameObject.SetActive(value: false);
                }
                else
                {
                    state_Over.gameObject.SetActive(value: true);
                    state_None.gameObject.SetActive(value: false);
                    state_Button.gameObject.SetActive(value: false);
                }
            }
            else
            {
                // Below the target, only the not-reached marker is visible.
                state_None.gameObject.SetActive(value: true);
                state_Over.gameObject.SetActive(value: false);
                state_Button.gameObject.SetActive(value: false);
            }
            // The percentage is floored and capped at 100. For example, 45 out of 60 shows 75 and
            // 90 out of 60 shows 100.
            trans.progess.SetText(progressNum, Math.Floor((double)((!(progress > 1f)) ? (progress * 100f) : 100f)));
        }

        public void ShowTips(PointerEventData data)
        {
            Vector3 pos = new Vector3(-150f, 50f, 0f);
            // The tip is placed relative to the row root at the offset above.
            AccessoriesTipsUI.Instance.ShowTipsInfo(int.Parse(data.pointerPressRaycast.gameObject.name), root.transform, pos, false);
        }

        public void HideTips(PointerEventData data)
        {
            AccessoriesTipsUI.Instance.HideTipsInfo();
        }

        public void onClickReceive(PointerEventData data)
        {
            if (onClickBack != null)
            {
                onClickBack(receiveID);
            }
        }
    }

    private ActivityFramUIController controller;

    /// <summary>
    /// OpenUI assigns this before calling SetVisible; OnVisible, InitPrefab and the refresh methods
    /// all read it.
    /// </summary>
    private ActivityTypeConfig config;

    /// <summary>
    /// The latest server snapshot. InitPrefab reads its completion record and per-tier parameters.
    /// </summary>
    private activity serverdata;

    private Text activityTime;

    private UIWarpContent content;

    private TaskTranslation taskTrans;

    private TranslationConfig font_Time;

    private List<ExpendTaskItem> taskList;

    private RawImage bgImage;

    /// <summary>
    /// One list per distinct ParamId, rebuilt on every reply. Its count sets the number of rows,
    /// and each list's Count is the group size used in InitPrefab's index arithmetic.
    /// </summary>
    private List<List<ActivityTypeConfig.QItem3>> contentList = new List<List<ActivityTypeConfig.QItem3>>();

    private string prefabName = "ExpendTaskItem";

    public override string ComponentName => "ExpendTaskUI";

    public override EnumUIType ComponentType => EnumUIType.Camp;

    protected override string ComponentPath => "ExpendTaskUI";

    public override void SetController(Controller c)
    {
        base.SetController(c);
        controller = (c as ActivityFramUIController);
    }

    public void OpenUI(Transform form, int activityid)
    {
        config = Singleton<DataCenter>.Instance.GetConfigData<ActivityTypeConfig>(activityid);
        SetVisible(true);
        thisTransform.SetParent(form);
    }

    public Action<int> OpenAction(Transform form)
    {
        // The delegate takes the activity id; zeroing both offsets stretches the page to its new
        // parent's bounds.
        return delegate (int id)
        {
            OpenUI(form, id);
            RectTransform component = thisTransform.GetComponent<RectTransform>();
            component.offsetMax = Vector3.zero;
            component.offsetMin = Vector3.zero;
            thisTransform.localScale = new Vector3(1f, 1f, 1f);
        };
    }

    public Action CloseAction(Transform form)
    {
        return delegate
        {
            SetVisible(false);
            thisTransform.SetParent(form);
        };
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        taskList = new List<ExpendTaskItem>();
        taskTrans = default(TaskTranslation);
        activityTime = GetUIObject("TimeBar/Text").GetComponent<Text>();
        content = GetUIObject("ActivityTaskbar").GetComponent<UIWarpContent>();
        bgImage = GetUIObject("RawImage").GetComponent<RawImage>();
        // Loaded once per load and shared with every row through taskTrans.
        taskTrans.rewardNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022077);
        taskTrans.progess = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022078);
        font_Time = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022079);
        // The scroll view creates rows from this prefab name and calls InitPrefab for each data
        // index it shows.
        content.goItemPrefab = prefabName;
        content.onInitializeItem = InitPrefab;
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        config = null;
        serverdata = null;
        activityTime = null;
        font_Time = null;
        taskList.Clear();
        content.Recycle();
        taskList = null;
        content = null;
    }

    protected override void OnVisible()
    {
        // Hooked only while visible, so server replies arriving for a hidden page are not applied.
        controller.receiveActivityInfo = RefreshUIReceive;
        controller.RefreshActivity = RefreshUIRequest;
        // A timeBound of the literal string "null" means the event has no dates, so the date bar
        // is hidden.
        activityTime.gameObject.SetActive(config.timeBound != "null");
        if (config.timeBound != "null")
        {
            // The dates come from the first active data item, formatted with the current culture's
            // short date pattern.
            string p = config.ActiveDataItemList[0].startTime.ToShortDateString();
            string p2 = config.ActiveDataItemList[0].endTime.ToShortDateString();
            font_Time.SetText(activityTime, p, p2);
        }
        bgImage.texture = Summoner.AssetManager.LoadTextureSync(config.activityBg);
        // No rows are built here; they are built once the reply reaches RefreshUIReceive.
        RefreshUIRequest();
    }

    protected override void OnDisVisible()
    {
        controller.receiveActivityInfo = null;
        controller.RefreshActivity = null;
    }

    /// <summary>
    /// Shows the first unclaimed step in this group, or the last step once all are claimed.
    /// </summary>
    private void InitPrefab(GameObject go, int dataIndex, int realIndex)
    {
        ExpendTaskItem expendTaskItem = new ExpendTaskItem(go.transform);
        ActivityFramUIController.ItemData data = default(ActivityFramUIController.ItemData);
        // The group of tiers that share this row's ParamId.
        List<ActivityTypeConfig.QItem3> list = contentList[dataIndex];
        int step = 0;
        int recordIndex = -1;
        for (int i = 0; i < list.Count; i++)
        {
            // The flat tier index is computed as dataIndex * list.Count + i, so it assumes every
            // group has the same size and its tiers are stored next to each other in config order.
            recordIndex = Array.IndexOf(serverdata.activityCompleteRecord, dataIndex * list.Count + i);
            // The first unclaimed step is chosen, and recordIndex stays -1 so the row offers the
            // claim button.
            if (recordIndex == -1)
            {
                step = i;
                break;
            }
            // When every step is claimed, the last step is shown and recordIndex holds its record
            // index, so the row shows as accomplished. For example, with groups of 3, row 1 checks
            // tiers 3, 4 and 5, and if 3 is claimed but 4 is not, it shows tier 4.
            if (list.Count == i + 1)
            {
                step = i;
            }
        }
        data.itemList = config.ItemList[dataIndex * list.Count + step];
        data.condition = config.RewardInfoList[dataIndex * list.Count + step];
        data.rewardDisplay = config.RewardDisPlayList[dataIndex * list.Count + step];
        expendTaskItem.SetConfig(ref data, ref taskTrans);
        // The flat tier index is passed as receiveID, and CardClick parses it to a byte, so it
        // must stay below 256.
        expendTaskItem.SetServerInfo((dataIndex * list.Count + step).ToString(), serverdata.activityParams[dataIndex * list.Count + step], recordIndex);
        expendTaskItem.onClickBack = CardClick;
        taskList.Add(expendTaskItem);
    }

    private void CardClick(string activityID)
    {
        // byte.Parse throws for any index outside 0..255.
        controller.NET_OverActivityTask(config.id, byte.Parse(activityID));
    }

    private void RefreshUIRequest()
    {
        controller.NET_GetActivityInfo(Convert.ToInt32(config.id));
    }

    /// <summary>
    /// Groups tiers by ParamId in order of first appearance, giving one row per distinct parameter.
    /// </summary>
    private void RefreshUIReceive(activity serverData)
    {
        serverdata = serverData;
        // The old rows are dropped before regrouping so the scroll view rebuilds from the new
        // snapshot.
        taskList.Clear();
        content.Recycle();
        contentList.Clear();
        List<string> list = new List<string>();
        for (int i = 0; i < config.RewardInfoList.Count; i++)
        {
            for (int j = 0; j < config.RewardInfoList[i].Count; j++)
            {
                // Every condition of every tier is grouped, so a tier with two conditions adds an
                // entry to each matching group. For example, ParamIds A, A, B, B give two groups
                // of two.
                int groupIndex = list.IndexOf(config.RewardInfoList[i][j].ParamId);
                if (groupIndex == -1)
                {
                    list.Add(config.RewardInfoList[i][j].ParamId);
                    contentList.Add(new List<ActivityTypeConfig.QItem3>());
                    groupIndex = list.IndexOf(config.RewardInfoList[i][j].ParamId);
                }
                contentList[groupIndex].Add(config.RewardInfoList[i][j]);
            }
        }
        // The id list only serves the lookup above and is not kept.
        list = null;
        // Rows are built only here, after serverdata is set, because InitPrefab reads it.
        content.Init(contentList.Count);
        // Refreshes the red-dot badge on the frame's tab for this activity.
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot((int)config.id);
    }
}
