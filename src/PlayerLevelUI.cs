/*
 * Shows a player-level activity: one row per reward tier, each with its required level, reward
 * items and a claim state, listed with unclaimed tiers first. OpenUI picks the activity config,
 * and showing the panel hooks the shared controller so that requests through RefreshUIRequest come
 * back to RefreshUIReceive. RefreshUIReceive stores the server record and rebuilds the list, and
 * each row is built by InitPrefab. A claim click sends the tier index back through the controller,
 * and the panel unhooks when hidden.
 */
using System;
using UnityEngine;
using Game.UI;
using Game.Config;
using System.Collections.Generic;
using NetProto.Proto;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Summoner;

/// <summary>
/// 功能描述：玩家等级次数限定活动
/// </summary>
internal class PlayerLevelUI : UIBase<PlayerLevelUI>
{

    #region property

	public override string ComponentName
	{
		get
		{
			return "PlayerLevelUI";
		}
	}
	public override EnumUIType ComponentType{
		get
		{
			return EnumUIType.Camp;
		}
	}	
	
	protected override string ComponentPath
	{
		get{
			return "LvUpUI";
		}
	}

    #endregion

    private string prefabName = "lvUpItem";
    /// <summary>
    /// Tier indexes that appear in the server's completion record; rebuilt on every InitPrefab
    /// call.
    /// </summary>
    private List<int> received = new List<int>();
    /// <summary>
    /// Tier indexes not in the completion record; after InitPrefab it also holds the claimed ones
    /// at its end, giving the display order.
    /// </summary>
    private List<int> unaccalimed = new List<int>();
    private activity serverdata;
    private UIWarpContent content;
    private PlayerLevelTaskTranslation taskTrans;
    private List<PlayerLevelItem> taskList;
    private ActivityFramUIController controller;
    private TranslationConfig font_Time;
    private TranslationConfig font_TimeFormate;
    private ActivityTypeConfig  config;
    public override void SetController(Controller c)
    {
        base.SetController(c);
        this.controller = c as ActivityFramUIController;
    }

    #region UI操作
    /// <summary>
    /// The activity config must be set before the panel is shown, because the request made on
    /// showing reads config.id and InitPrefab reads its lists.
    /// </summary>
    public void OpenUI(Transform form,int activityid)
    {
        this.config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityid);
        SetVisible(true, 0);
        thisTransform.SetParent(form);
    }

    public System.Action<int> OpenAction(Transform form)
    {
        return (int id) =>
        {
            OpenUI(form,id);
            RectTransform rect = thisTransform.GetComponent<RectTransform>();
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
            thisTransform.localScale = new Vector3(1f, 1f, 1f);
        };
    }

    public System.Action CloseAction(Transform form)
    {
        return () =>
        {
            SetVisible(false, 0);
            thisTransform.SetParent(form);
        };
    }
    #endregion

    /// <summary>
    /// Caches the translation configs for reward counts, progress and time, and tells the warp
    /// content to build lvUpItem rows through InitPrefab.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        taskList = new List<PlayerLevelItem>();
        taskTrans = new PlayerLevelTaskTranslation();
        content = this.GetUIObject("ActivityTaskbar").GetComponent<UIWarpContent>();
        taskTrans.rewardNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11022077);
        taskTrans.progess = DataCenter.Instance.GetConfigData<TranslationConfig>(11022078);
        font_Time = DataCenter.Instance.GetConfigData<TranslationConfig>(11022079);
        font_TimeFormate = DataCenter.Instance.GetConfigData<TranslationConfig>(11022080);
        content.goItemPrefab = prefabName;
        content.onInitializeItem = InitPrefab;
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        config = null;
        serverdata = null;
        font_Time = null;
        font_TimeFormate = null;
        taskList.Clear();
        content.Recycle();
        taskList = null;
        content = null;
    }

    /// <summary>
    /// Installs this panel's reply and refresh handlers on the shared controller and asks for fresh
    /// data at once.
    /// </summary>
    protected override void OnVisible()
    {
        controller.receiveActivityInfo = RefreshUIReceive;
        controller.RefreshActivity = RefreshUIRequest;
        RefreshUIRequest();
    }

    /// <summary>
    /// Removes the hooks so replies for other panels do not reach this one.
    /// </summary>
    protected override void OnDisVisible()
    {
        controller.receiveActivityInfo = null;
        controller.RefreshActivity = null;
    }

    /// <summary>
    /// The two text formats every row uses, filled once in OnLoad and passed to each row by
    /// reference.
    /// </summary>
    public struct PlayerLevelTaskTranslation
    {
        public TranslationConfig progess;
        public TranslationConfig rewardNum;
    }

    /// <summary>
    /// Wraps one row prefab, finding its icon, texts, reward slots and three state objects by path,
    /// and reports claim clicks through onClickBack.
    /// </summary>
    public class PlayerLevelItem
    {
        private Transform root;
        private ActivityFramUIController.ItemData data;
        private PlayerLevelTaskTranslation trans;
        private Image Icon;
        private Text title;
        private Text playerLevel;
        private Transform rewardContent;
        private Transform state_Over;
        private Transform state_Button;
        private Transform state_None;
        public Action<string> onClickBack;
        private string receiveID;
        public PlayerLevelItem(Transform trans)
        {
            root = trans;
            Icon = root.Find("TaskDescription/TaskDescription/ConsumptionFigure").GetComponent<Image>();
            title = root.Find("TaskDescription/TaskDescription/Text1").GetComponent<Text>();
            playerLevel = root.Find("Text").GetComponent<Text>();
            rewardContent = root.Find("Reward");
            state_Over = root.Find("GetJudget /accomplish");
            state_Button = root.Find("GetJudget /button_linqu");
            state_None = root.Find("GetJudget /not_reach");
            PointerEventTrigger.Get(state_Button.gameObject).onClick = onClickReceive;
        }

        /// <summary>
        /// Title and icon come from the first reward display and the first condition. Reward slots
        /// beyond the item count are hidden; for example 4 slots with 2 items hides slots 2 and 3.
        /// Each shown slot is renamed to its item id so ShowTips can read it back.
        /// </summary>
        public void SetConfig(ref ActivityFramUIController.ItemData _task, ref PlayerLevelTaskTranslation _trans)
        {
            this.data = _task;
            this.trans = _trans;
            bool bHide = false;
            Icon.sprite = AssetManager.FetchSpriteSync("activeUI", data.rewardDisplay[0].Icon);
            TranslationConfig titleConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(data.rewardDisplay[0].Title);
            titleConfig.SetText(title, data.condition[0].ParamNum);
            {
                Transform rewardParent = this.root.Find("Reward");
                for (int i = 0; i < rewardParent.childCount; i++)
                {
                    Transform iconTrans = rewardParent.GetChild(i);
                    bHide = i >= data.itemList.Count;
                    iconTrans.gameObject.SetActive(!bHide);
                    if (bHide)
                    {
                        continue;
                    }
                    Text countText = iconTrans.Find("num").GetComponent<Text>();
                    CommonFunction.SetItemTransform(iconTrans, data.itemList[i].itemid);
                    trans.rewardNum.SetText(countText, data.itemList[i].itemQuantity);
                    iconTrans.name = data.itemList[i].itemid.ToString();
                    EventTriggerListener.Get(iconTrans.gameObject).onDown = ShowTips;
                    EventTriggerListener.Get(iconTrans.gameObject).onUp = HideTips;
                }
            }
        }

        /// <summary>
        /// state is the tier's position in the completion record, -1 when absent. When the player
        /// level meets the required level, the claim button shows for -1 and the done mark
        /// otherwise; below that level the not-reached mark shows. Exactly one of the three states
        /// is active.
        /// </summary>
        public void SetServerInfo(string receiveID, params_info param, int state)
        {
            this.receiveID = receiveID;

            float progess = Singleton<UserManager>.Instance.PlayerLevel / data.condition[0].ParamNum * 1f;
            playerLevel.text = Singleton<UserManager>.Instance.PlayerLevel + "/" + data.condition[0].ParamNum;
            if (progess >= 1)
            {
                if (state == -1)
                {
                    this.state_Button.gameObject.SetActive(true);
                    this.state_None.gameObject.SetActive(false);
                    this.state_Over.gameObject.SetActive(false);
                }
                else
                {
                    this.state_Over.gameObject.SetActive(true);
                    this.state_None.gameObject.SetActive(false);
                    this.state_Button.gameObject.SetActive(false);
                }
            }
            else
            {
                this.state_None.gameObject.SetActive(true);
                this.state_Over.gameObject.SetActive(false);
                this.state_Button.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Parses the item id from the pressed slot's name, set in SetConfig, and shows its tip
        /// offset from the row.
        /// </summary>
        public void ShowTips(UnityEngine.EventSystems.PointerEventData data)
        {
            Vector3 offset = new Vector3(-150, 50, 0);
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(int.Parse(data.pointerPressRaycast.gameObject.name), root.transform, offset, false);
        }

        public void HideTips(UnityEngine.EventSystems.PointerEventData data)
        {
            UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
        }

        public GameObject ButtonGo
        {
            get
            {
                return this.state_Button.gameObject;
            }
        }

        /// <summary>
        /// Passes this row's tier index, kept as a string, to the handler; does nothing if none is
        /// set.
        /// </summary>
        public void onClickReceive(UnityEngine.EventSystems.PointerEventData data)
        {
            if (this.onClickBack != null)
            {
                this.onClickBack(this.receiveID);
            }
        }
    }

    /// <summary>
    /// Rebuilds the display order on each call: unclaimed tier indexes first, then claimed ones,
    /// each ascending. For example with 3 tiers and record [1], the order is 0, 2, 1, so dataIndex
    /// 2 maps to tier 1 with recordIndex 0 and shows as done once the level is reached.
    /// </summary>
    private void InitPrefab(GameObject go, int dataIndex, int realIndex)
    {
        PlayerLevelItem task = new PlayerLevelItem(go.transform);
        received.Clear();
        unaccalimed.Clear();
        for (int i = 0; i < serverdata.activityParams.Length; i++)
        {
            if (Array.IndexOf(serverdata.activityCompleteRecord, i) == -1)
            {
                unaccalimed.Add( i);
            }
            else
            {
                received.Add( i);
            }
        }

        unaccalimed.AddRange(received);
        ActivityFramUIController.ItemData taskData = new ActivityFramUIController.ItemData();
        int recordIndex = Array.IndexOf(serverdata.activityCompleteRecord, unaccalimed[dataIndex]);
        taskData.itemList = config.ItemList[unaccalimed[dataIndex]];
        taskData.condition = config.RewardInfoList[unaccalimed[dataIndex]];
        taskData.rewardDisplay = config.RewardDisPlayList[unaccalimed[dataIndex]];
        task.SetConfig(ref taskData, ref taskTrans);
        task.SetServerInfo(unaccalimed[dataIndex].ToString(), serverdata.activityParams[unaccalimed[dataIndex]], recordIndex);
        task.onClickBack = CardClick;
        taskList.Add(task);
    }

    /// <summary>
    /// The tier index goes to the server as a byte, so it must lie between 0 and 255.
    /// </summary>
    private void CardClick(string activityID)
    {
        controller.NET_OverActivityTask(config.id, byte.Parse(activityID));
    }

    private void RefreshUIRequest()
    {
        controller.NET_GetActivityInfo(System.Convert.ToInt32(this.config.id));
    }

    /// <summary>
    /// Stores the new server record, recycles the rows and builds one row per reward tier, then
    /// updates the activity frame's red dot for this activity.
    /// </summary>
    private void RefreshUIReceive(activity serverData)
    {
        this.serverdata = serverData;
        taskList.Clear();
        content.Recycle();
        this.serverdata = serverData;
        taskList.Clear();
        content.Recycle();
        content.Init(config.RewardInfoList.Count);
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot((int)config.id);
    }
}
