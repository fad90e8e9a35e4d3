/*
 * Shows the reward tiers of an activity in which the player gathers or spends one resource, where
 * each tier grants items once a tracked amount reaches its threshold. OpenUI, or the delegate from
 * OpenAction, loads the activity config, stores the resource id and mode, and makes the panel
 * visible. OnVisible then picks the background and translation texts, hooks the controller
 * callbacks and requests progress from the server. RefreshUIReceive stores the reply in serverData
 * and re-initializes the scroll list, whose InitPrefab builds one TaskCard per item. A card's
 * claim click hands its tier index back through CardClick to the controller.
 */
using Game.Config;
using Game.UI;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CumulateResourceUI : UIBase<CumulateResourceUI>
{
    /// <summary>
    /// Selects which translation ids and which background check OnVisible uses.
    /// </summary>
    public enum ResourceHandle
    {
        AcquireResource = 0,
        ConsumeResource = 1
    }

    /// <summary>
    /// Texts and icon shared by every card: a title formatted with the tier threshold, a
    /// description formatted with the remaining amount, and a reward-count format.
    /// </summary>
    public struct ActivityTranslation
    {
        public TranslationConfig cardTitle;

        public TranslationConfig cardDes;

        public TranslationConfig cardRewardNum;

        public Sprite resIcon;
    }

    /// <summary>
    /// Binds one scroll-list item to one tier; the constructor finds child widgets by fixed paths,
    /// so the prefab must contain every one of them.
    /// </summary>
    public class TaskCard
    {
        private Transform root;

        private ActivityTypeConfig config;

        private ActivityTranslation cardTrans;

        private ActivityFramUIController.ItemData cardInfo;

        private Text cardTitle;

        private Text cardDes;

        private Transform button;

        private Transform slider;

        private Transform over;

        private Image progess;

        private Image titleIcon;

        private Image desIcon;

        private Image bigIcon;

        private Transform content;

        /// <summary>
        /// Assigned by the owning panel after construction and called with the tier index string
        /// when the claim button is clicked.
        /// </summary>
        public Action<string> onClickBack;

        /// <summary>
        /// Tier index as a string, set in SetServerInfo and passed back on click.
        /// </summary>
        private string receiveID;

        public GameObject ButtonGo => button.gameObject;

        public TaskCard(Transform trans)
        {
            root = trans;
            cardTitle = root.Find("1/name/Text_name").GetComponent<Text>();
            cardDes = root.Find("price_2/info/Text").GetComponent<Text>();
            button = root.Find("price");
            slider = root.Find("price_2");
            over = root.Find("soldout");
            progess = root.Find("price_2/progress/UPImg").GetComponent<Image>();
            titleIcon = root.Find("1/name/Image").GetComponent<Image>();
            desIcon = root.Find("price_2/info/Image").GetComponent<Image>();
            bigIcon = root.Find("1/ICON").GetComponent<Image>();
            content = root.Find("1/message");
            // The handler reads onClickBack and receiveID at click time, so both can be assigned
            // after construction.
            PointerEventTrigger.Get(button.gameObject).onClick = onClickReceive;
        }

        /// <summary>
        /// Shows one reward slot per entry of itemList, up to the number of slots in content. Each
        /// shown slot is renamed to its item id so ShowTips can read the id back from the pressed
        /// object. Only the first condition and the first reward display entry are used.
        /// </summary>
        public void SetConfig(ref ActivityFramUIController.ItemData _cardInfo, ref ActivityTranslation _ctrans)
        {
            cardInfo = _cardInfo;
            cardTrans = _ctrans;
            for (int i = 0; i < content.childCount; i++)
            {
                Transform child = content.GetChild(i);
                // With 4 slots and 2 items, slots 2 and 3 are hidden.
                bool empty = i >= cardInfo.itemList.Count;
                child.gameObject.SetActive(!empty);
                if (!empty)
                {
                    CommonFunction.SetItemTransform(child, cardInfo.itemList[i].itemid);
                    Text numText = child.Find("num").GetComponent<Text>();
                    cardTrans.cardRewardNum.SetText(numText, cardInfo.itemList[i].itemQuantity);
                    child.name = cardInfo.itemList[i].itemid.ToString();
                    EventTriggerListener.Get(child.gameObject).onDown = ShowTips;
                    EventTriggerListener.Get(child.gameObject).onUp = HideTips;
                }
            }
            titleIcon.sprite = cardTrans.resIcon;
            desIcon.sprite = cardTrans.resIcon;
            cardTrans.cardTitle.SetText(cardTitle, cardInfo.condition[0].ParamNum);
            bigIcon.sprite = Summoner.AssetManager.LoadSpriteSync(cardInfo.rewardDisplay[0].Icon);
        }

        /// <summary>
        /// Compares the first server param with the first threshold; must run after SetConfig,
        /// which fills cardInfo and cardTrans. state is the tier's position in the complete record,
        /// or -1 when absent: a reached, unclaimed tier shows the claim button; a reached, claimed
        /// tier shows the sold-out mark with a remaining amount of 0; an unreached tier shows the
        /// progress bar and the shortfall.
        /// </summary>
        public void SetServerInfo(string receiveID, params_info param, int state)
        {
            this.receiveID = receiveID;
            int difference = param.paraminfo[0].paramNum - cardInfo.condition[0].ParamNum;
            // For 300 collected of 1000 needed, the bar is 0.3 full.
            progess.fillAmount = param.paraminfo[0].paramNum * 1f / (cardInfo.condition[0].ParamNum * 1f);
            if (difference >= 0)
            {
                if (state == -1)
                {
                    button.gameObject.SetActive(value: true);
                    slider.gameObject.SetActive(value: false);
                    over.gameObject.SetActive(value: false);
                    content.gameObject.SetActive(value: true);
                }
                else
                {
                    over.gameObject.SetActive(value: true);
                    slider.gameObject.SetActive(value: true);
                    button.gameObject.SetActive(value: false);
                    content.gameObject.SetActive(value: true);
                    cardTrans.cardDes.SetText(cardDes, "0");
                }
            }
            else
            {
                slider.gameObject.SetActive(value: true);
                over.gameObject.SetActive(value: false);
                button.gameObject.SetActive(value: false);
                content.gameObject.SetActive(value: true);
                // Shortfalls of 10000 or more are shown in thousands rounded to two decimals, so
                // 25600 becomes "25.6K"; smaller ones are printed whole, so 9500 stays "9500".
                string paramString = ((Math.Abs(difference) >= 10000) ? (Math.Round((double)(Math.Abs(difference * 1f) * 0.001f), 2) + "K") : Math.Abs(difference).ToString());
                cardTrans.cardDes.SetText(cardDes, paramString);
            }
        }

        /// <summary>
        /// The item id is parsed from the pressed object's name, set in SetConfig, and the tip is
        /// placed at a fixed offset within this card.
        /// </summary>
        public void ShowTips(PointerEventData data)
        {
            Vector3 pos = new Vector3(-100f, 50f, 0f);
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

    /// <summary>
    /// Set through SetController; also carries the refresh and reply callbacks while the panel is
    /// visible.
    /// </summary>
    private ActivityFramUIController controller;

    private int resourceID;

    private ResourceHandle UIType;

    private ActivityTypeConfig activityConfig;

    private ActivityTranslation cardTrans;

    private TranslationConfig font_HandleResNum;

    private Text handleResNum;

    private UIWarpContent content;

    private List<TaskCard> cardList;

    /// <summary>
    /// Last activity reply; InitPrefab and RefreshTitleNum read it.
    /// </summary>
    private activity serverData;

    private string prefabName = "CumulateTaskItem";

    private RawImage bgImage;

    private int activitySuccessIndex = -1;

    /// <summary>
    /// Scratch lists rebuilt in InitPrefab to order tiers for display.
    /// </summary>
    private List<int> received = new List<int>();

    private List<int> unaccalimed = new List<int>();

    public override string ComponentName => "CumulateResourceUI";

    public override EnumUIType ComponentType => EnumUIType.Camp;

    protected override string ComponentPath => "CumulateResourceUI";

    /// <summary>
    /// Hooks the refresh and reply callbacks onto the controller, which OnDisVisible clears again,
    /// then loads texts and icon for the current mode and requests fresh data.
    /// </summary>
    protected override void OnVisible()
    {
        controller.RefreshActivity = RefreshUIRequest;
        controller.receiveActivityInfo = RefreshUIReceive;
        int activityName = 0;
        int activityDes = 0;
        int activityCardTitle = 0;
        string bgName = string.Empty;
        // Cleared so that no field from an earlier opening survives.
        cardTrans = default(ActivityTranslation);
        if (UIType == ResourceHandle.AcquireResource)
        {
            // Only resource 6 (gather) or resource 5 (spend) has a matching background child; any
            // other id leaves bgName empty and hides every child except "Word".
            if (resourceID == 6)
            {
                bgName = "1";
            }
            activityName = 11022074;
            activityCardTitle = 11022070;
            activityDes = 11022073;
        }
        else if (UIType == ResourceHandle.ConsumeResource)
        {
            if (resourceID == 5)
            {
                bgName = "2";
            }
            activityName = 11022067;
            activityCardTitle = 11022065;
            activityDes = 11022063;
        }
        // Every child except "Word" is shown only when its name equals bgName.
        Transform bottom = GetUIObject("BgBottom").transform;
        for (int i = 0; i < bottom.childCount; i++)
        {
            if (!bottom.GetChild(i).name.Equals("Word"))
            {
                GameObject child = bottom.GetChild(i).gameObject;
                child.SetActive(child.name.Equals(bgName));
            }
        }
        // The icon comes from the resource's item config, so resourceID must be a valid item id.
        cardTrans.resIcon = Summoner.AssetManager.FetchSpriteSync("material", Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(resourceID).icon);
        cardTrans.cardDes = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(activityDes);
        cardTrans.cardTitle = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(activityCardTitle);
        cardTrans.cardRewardNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022064);
        Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(activityName).SetText(GetUIObject("BgBottom/Word/Text 1").GetComponent<Text>());
        font_HandleResNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022066);
        bgImage.texture = Summoner.AssetManager.LoadTextureSync(activityConfig.activityBg);
        // No cards are built here; the list is filled only after data arrives in RefreshUIReceive,
        // since InitPrefab reads serverData.
        RefreshUIRequest();
    }

    protected override void OnDisVisible()
    {
        controller.RefreshActivity = null;
        controller.receiveActivityInfo = null;
    }

    /// <summary>
    /// Caches widgets and sets the scroll list to spawn the named prefab and call InitPrefab for
    /// each item.
    /// </summary>
    protected override void OnLoad()
    {
        Debug.Log("<color=#FF4400>加载</color>" + UIType);
        cardList = new List<TaskCard>();
        handleResNum = GetUIObject("BgBottom/Word/Text 2").GetComponent<Text>();
        content = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        bgImage = GetUIObject("BgBottom/1").GetComponent<RawImage>();
        content.goItemPrefab = prefabName;
        content.onInitializeItem = InitPrefab;
        base.OnLoad();
    }

    protected override void OnUnLoad()
    {
        Debug.Log("<color=#FF4400>卸载</color>" + UIType);
        base.OnUnLoad();
        activityConfig = null;
        font_HandleResNum = null;
        cardList.Clear();
        content.Recycle();
        cardList = null;
    }

    public override void SetController(Controller c)
    {
        controller = (c as ActivityFramUIController);
    }

    /// <summary>
    /// Config, resource and mode are stored before SetVisible because OnVisible reads them.
    /// </summary>
    public void OpenUI(Transform form, int activityid, ResourceHandle handle, int resID)
    {
        activityConfig = Singleton<DataCenter>.Instance.GetConfigData<ActivityTypeConfig>(activityid);
        resourceID = resID;
        UIType = handle;
        SetVisible(true);
        thisTransform.SetParent(form);
    }

    /// <summary>
    /// The returned delegate opens the panel for the activity id given at call time, zeroes the
    /// RectTransform offsets so the panel stretches over its new parent, and resets the scale.
    /// </summary>
    public Action<int> OpenAction(Transform form, ResourceHandle handle, int resID)
    {
        return delegate (int id)
        {
            OpenUI(form, id, handle, resID);
            RectTransform rect = thisTransform.GetComponent<RectTransform>();
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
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

    /// <summary>
    /// Shows the last param of the last tier as the running total; with 3 tiers of 2 params it
    /// reads activityParams[2].paraminfo[1]. Needs at least one tier holding one param.
    /// </summary>
    private void RefreshTitleNum()
    {
        int lastTier = serverData.activityParams.Length - 1;
        int lastParam = serverData.activityParams[lastTier].paraminfo.Length - 1;
        font_HandleResNum.SetText(handleResNum, serverData.activityParams[lastTier].paraminfo[lastParam].paramNum);
    }

    /// <summary>
    /// dataIndex is a position in a display order rebuilt on every call: tiers not reached, or
    /// reached but unclaimed, keep config order, and claimed tiers follow. With tier 0 claimed,
    /// tier 1 reached but unclaimed and tier 2 not reached, the order is 1, 2, 0, so dataIndex 2
    /// shows tier 0.
    /// </summary>
    private void InitPrefab(GameObject go, int dataIndex, int realIndex)
    {
        TaskCard taskCard = new TaskCard(go.transform);
        received.Clear();
        unaccalimed.Clear();
        for (int i = 0; i < serverData.activityParams.Length; i++)
        {
            int paramNum = serverData.activityParams[i].paraminfo[0].paramNum;
            // serverData.activityParams and RewardInfoList are matched by tier index.
            ActivityTypeConfig.QItem3 qItem = activityConfig.RewardInfoList[i][0];
            if (paramNum - qItem.ParamNum >= 0)
            {
                if (Array.IndexOf(serverData.activityCompleteRecord, i) == -1)
                {
                    unaccalimed.Add(i);
                }
                else
                {
                    received.Add(i);
                }
            }
            else
            {
                unaccalimed.Add(i);
            }
        }
        unaccalimed.AddRange(received);
        ActivityFramUIController.ItemData cardInfo = default(ActivityFramUIController.ItemData);
        // Stays -1 unless the tier appears in the complete record, which SetServerInfo treats as
        // unclaimed.
        int state = Array.IndexOf(serverData.activityCompleteRecord, unaccalimed[dataIndex]);
        cardInfo.itemList = activityConfig.ItemList[unaccalimed[dataIndex]];
        cardInfo.condition = activityConfig.RewardInfoList[unaccalimed[dataIndex]];
        cardInfo.rewardDisplay = activityConfig.RewardDisPlayList[unaccalimed[dataIndex]];
        taskCard.SetConfig(ref cardInfo, ref cardTrans);
        taskCard.SetServerInfo(unaccalimed[dataIndex].ToString(), serverData.activityParams[unaccalimed[dataIndex]], state);
        taskCard.onClickBack = CardClick;
        cardList.Add(taskCard);
    }

    /// <summary>
    /// The tier index string is parsed as a byte, so it must lie between 0 and 255.
    /// </summary>
    private void CardClick(string activityID)
    {
        controller.NET_OverActivityTask(activityConfig.id, byte.Parse(activityID));
    }

    public void RefreshUIRequest()
    {
        controller.NET_GetActivityInfo(Convert.ToInt32(activityConfig.id));
    }

    /// <summary>
    /// Drops the old cards, then sizes the list to one entry per tier; items are built through
    /// InitPrefab, set as onInitializeItem in OnLoad. Afterwards the frame's red dot for this
    /// activity is updated.
    /// </summary>
    public void RefreshUIReceive(activity _serverdata)
    {
        serverData = _serverdata;
        RefreshTitleNum();
        cardList.Clear();
        content.Recycle();
        content.Init(activityConfig.RewardInfoList.Count);
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot((int)activityConfig.id);
    }
}
