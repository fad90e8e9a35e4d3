/*
 * Shows the attack and defence battle records held by the controller as two tabs over a recycling
 * scroll view. A tab click goes through SetBtnState, which locks input, plays the tab animations,
 * hides the rows and calls ShowLog. ShowLog picks the record list and sizes the scroll view, which
 * is given OnInitializeItem and OnFirstInitializeItem as callbacks. Each row slot's widgets are
 * looked up once in InitItemData, cached in logItemDataDic and filled by ShowItemDataInfo. The
 * canClick flag is shared by the tab switch, the close button and the tab animation callback.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto.Proto;
using System;
using System.Collections;
using System.Collections.Generic;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleLogUI : UIBase<BattleLogUI>
{
    /// <summary>
    /// Cached widget references for one row slot of the scroll view, built once by InitItemData and
    /// reused whenever that slot shows another record.
    /// </summary>
    public class LogItemData
    {
        public GameObject itemObj;
        public Text nameText;
        public Text timeText;
        /// <summary>
        /// Always six entries after InitItemData, one pooled card per possible ship; slots beyond
        /// the record's ship count are hidden.
        /// </summary>
        public List<ShipData> shipDataList;
        public Text destroyRateText;
        public Text destroyRateText2;
        public List<ResourceItem> rewardResList;
        /// <summary>
        /// 1-based index into the current record list that this slot last showed.
        /// </summary>
        public int dataIndex;
        public CanvasGroup canvasGroup;
        public Animation anim;
        public Image battleResultImg;
    }

    public struct ResourceItem
    {
        public Image resourceImg;
        public Text resourceText;
    }

    /// <summary>
    /// A struct, so reading it from the list gives a copy, but its fields are references, so
    /// changing the widgets through the copy still affects the shown card.
    /// </summary>
    public struct ShipData
    {
        public GameObject itemObj;
        public Image shipImg;
        public Image shadowImg;
        /// <summary>
        /// Six star objects in order, star1 to star6; ShowItemDataInfo turns on the first
        /// warshipConfig.star of them.
        /// </summary>
        public List<GameObject> startList;
        public Text levelText;
        public Image shipType;
        public Image bgImg;
    }

    private BattleLogController controller;

    /// <summary>
    /// Tab key, 1 for attack and 2 for defence; starts at 1 in OnLoad and survives hide and show,
    /// so the last tab is reopened.
    /// </summary>
    private int curBtnIndex;
    /// <summary>
    /// False while a tab animation plays; blocks the close button and further tab switches until
    /// PlayLeftBtnAnim sets it back.
    /// </summary>
    private bool canClick = false;
    /// <summary> 当前显示的按钮面板的数据 </summary>
    private BtnChildObjData curBtnData = null;
    /// <summary> 不同按钮面板的数据 </summary>
    private Dictionary<int, BtnChildObjData> btnGroupDataDic = new Dictionary<int, BtnChildObjData>();
    /// <summary>
    /// Keyed by 1-based row slot index, so keys run 1..Count with no gaps as long as slots are
    /// added in order; RecycleItem relies on this.
    /// </summary>
    private Dictionary<int, LogItemData> logItemDataDic = new Dictionary<int, LogItemData>();
    /// <summary>
    /// Points at either attackLogInfoList or defenceLogInfoList, chosen in ShowLog.
    /// </summary>
    private List<npvp_record> curLogInfoList;
    private List<npvp_record> attackLogInfoList;
    private List<npvp_record> defenceLogInfoList;
    /// <summary>
    /// Copy of the tab index; ShowLog switches on it, so values other than 1 or 2 leave
    /// curLogInfoList unchanged.
    /// </summary>
    private byte logType = 0;
    private bool isAttackLog;

    private UIWarpContent uiWarpContent;
    private GameObject maskObj;
    private Transform itemParent;
    /// <summary>
    /// Set true when the entry animation starts; clicking the mask clears it, and the remaining
    /// rows are then shown at full alpha without animation.
    /// </summary>
    private bool isPlayAnim;

    public override string ComponentName { get { return "BattleLogUI"; } }
    protected override string ComponentPath { get { return "BattleLogUI"; } }

    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

    public override void SetController(Controller c)
    {
        controller = c as BattleLogController;
    }

    protected override void OnLoad()      //只调用一次
    {
        curBtnData = null;
        curBtnIndex = 1;

        itemParent = GetUIObject("AttackLogPanel/ScrollView/Viewport/Content").transform;
        uiWarpContent = GetUIObject("AttackLogPanel/ScrollView").GetComponent<UIWarpContent>();
        uiWarpContent.goItemPrefab = "AttackLogItem";
        uiWarpContent.maxPerLine = 1;
        // One column and five visible rows, so the entry animation covers at most 5 * 1 = 5 rows.
        uiWarpContent.viewCount = 5;
        uiWarpContent.onInitializeItem = OnInitializeItem;
        uiWarpContent.onFirstInitializeItem = OnFirstInitializeItem;
        maskObj = GetUIObject("AttackLogPanel/Mask");
        RegisterBtn();

        EventCenter.Instance.RegisterListener(EnumEventType.BattleLogReceived, OnShowLog);
    }

    protected override void OnUnLoad()
    {
        btnGroupDataDic.Clear();
        logItemDataDic.Clear();

        EventCenter.Instance.UnRegisterListener(EnumEventType.BattleLogReceived, OnShowLog);
    }

    protected override void OnVisible()
    {
        canClick = true;
        // The lists are re-read on every show, so records the controller loaded while the UI was
        // hidden appear.
        attackLogInfoList = controller.AttackLogInfoList;
        defenceLogInfoList = controller.DefenceLogInfoList;
        // canClick must be true before this call, or SetBtnState returns without showing any
        // records.
        SetBtnState(curBtnIndex);
        if (DormitoryController.DormitoryRoot)
        {
            DormitoryController.DormitoryRoot.SetActive(false);
        }

    }

    private void RegisterBtn()
    {
        btnGroupDataDic.Clear();

        Transform btnGroups = GetUIObject("BtnGroups").transform;
        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = ReturnBtnClick;
        EventTriggerListener.Get(maskObj).onClick = MaskBtnClick;

        // Tab buttons are the children named "1" and "2" under BtnGroups; those names become the
        // dictionary keys and the tab index.
        for (int i = 1; i <= 2; i++)
        {
            Transform btnTransform = GetUIObject(btnGroups, i.ToString()).transform;
            AnimationCallUI animCallUI = btnTransform.GetComponent<AnimationCallUI>();
            Animation anim = btnTransform.GetComponent<Animation>();

            BtnChildObjData btnData = new BtnChildObjData(null, null, animCallUI, anim);
            btnGroupDataDic.Add(i, btnData);

            EventTriggerListener.Get(GetUIObject("BtnGroups/" + i + "/Button_group")).onClick = SwitchTabBtnClick;
        }
    }

    public void OnFirstInitializeItem()
    {
        // Started on the shared coroutine manager, so it keeps running independently of this
        // component's own coroutines.
        Singleton<CoroutineManager>.Instance.StartCoroutine(ShowItemInfoPlayAnim(curLogInfoList));
    }

    private void OnInitializeItem(GameObject go, int dataIndex, int realIndex)
    {
        // The scroll view passes 0-based indices; both are shifted to 1-based here, so data index
        // 0 reads record 0 through dataIndex - 1 in ShowItemDataInfo.
        dataIndex += 1;
        realIndex += 1;
        InitItemData(go, dataIndex, realIndex);

        ShowItemDataInfo(logItemDataDic[realIndex], curLogInfoList, dataIndex);
    }

    private void MaskBtnClick(PointerEventData data)
    {
        isPlayAnim = false;
        maskObj.SetActive(false);
    }

    private void PlayBackBtnClick(PointerEventData data)
    {
        // The row slot is found from the button's grandparent, whose name is the slot number, and
        // that number is used as the record index.
        int index = int.Parse(data.pointerPress.transform.parent.parent.transform.name);
        long time = curLogInfoList[index].id;

        controller.SendPlayBackRecordReq(time);
    }

    private void ReturnBtnClick(PointerEventData data)
    {
        // Ignored while a tab animation is running.
        if (!canClick)
            return;

        UIManager.Instance.Backward(true);
    }


    /// <summary> 切换Tab </summary>
    private void SwitchTabBtnClick(PointerEventData data)
    {
        string dataIndex = data.pointerPress.transform.parent.name;
        // The clicked button's parent name is "1" or "2", which selects the tab.
        curBtnIndex = int.Parse(dataIndex);
        SetBtnState(curBtnIndex);
    }

    private void SetBtnState(int index)
    {
        logType = (byte)index;
        BtnChildObjData nextData = null;

        // Looks up curBtnIndex rather than index; the two are equal for every caller shown.
        if (!btnGroupDataDic.TryGetValue(curBtnIndex, out nextData))
        {
            return;
        }
        
        // A switch requested while a tab animation plays is dropped, though logType has already
        // been updated.
        if (!canClick)
            return;

        canClick = false;
        
        // The tab's animation callback re-enables clicking once its animation finishes.
        nextData.AnimCallUI.onItemPlayAnimationComplete = PlayLeftBtnAnim;
        OldVersionVoiceInfo oldVoice = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship", null, null, null, false, false, 1); //播放按钮点击声音
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVoice);
        Util.PlayStartOrBackAnimation(nextData.Anim, "Label_item", false);

        // The previous tab is animated back only when another tab is chosen; re-selecting the same
        // tab just replays its forward animation.
        if (curBtnData != null && curBtnData != nextData)
        {
            Util.PlayStartOrBackAnimation(curBtnData.Anim, "Label_item", true);
        }

        curBtnData = nextData;
        // Rows are hidden before the scroll view is re-initialised, so stale data does not flash
        // before the entry animation.
        RecycleItem();
        ShowLog();
    }

    private void ShowLog()
    {
        switch (logType)
        {
            case 1:
                curLogInfoList = attackLogInfoList;
                isAttackLog = true;
                break;
            case 2:
                curLogInfoList = defenceLogInfoList;
                isAttackLog = false;
                break;
        }

        // Rebuilds the scroll view for the record count; an empty list gives zero rows.
        uiWarpContent.Init(curLogInfoList.Count);
    }

    private void OnShowLog(GameEvent ev)
    {
    }

    /// <summary> 播放左侧按钮动画，可以再次点击 </summary>
    private void PlayLeftBtnAnim(GameObject obj)
    {
        // Called by the tab animation's completion callback set in SetBtnState.
        canClick = true;
    }

    private void PlayAnimFinish(GameObject go)
    {
        // Reuses the mask handler to stop the animation flag and hide the mask.
        MaskBtnClick(null);
    }

    /// <summary> 回收List中的物体 </summary>
    private void RecycleItem()
    {
        // Walks keys 1..Count, matching how InitItemData fills the dictionary.
        for (int i = 1; i <= logItemDataDic.Count; i++)
        {
            logItemDataDic[i].canvasGroup.alpha = 0;
        }
        uiWarpContent.Recycle();
    }

    /// <summary> 播放战斗记录列表动画 </summary>
    IEnumerator ShowItemInfoPlayAnim(List<npvp_record> curLogInfoList)
    {
        maskObj.SetActive(true);
        isPlayAnim = true;
        {
            int maxView = uiWarpContent.viewCount * uiWarpContent.maxPerLine;
            // Last row index to animate: with 3 records and 5 visible, 5 > 3 gives 2; with 8
            // records it gives 5 - 1 = 4; with none it gives -1 and the loop is skipped.
            int maxIndex = maxView > curLogInfoList.Count ? curLogInfoList.Count - 1 : maxView - 1;

            // The last animated row reports when its animation ends, which hides the mask through
            // PlayAnimFinish.
            if (curLogInfoList.Count > 0)
            {
                AnimationCallUI animationCallUI = GetUIObject(itemParent, maxIndex + "/AttackLogItem").GetComponent<AnimationCallUI>();
                animationCallUI.onItemPlayAnimationComplete = PlayAnimFinish;
            }
            else
            {
                // Nothing to animate, so the mask is removed at once.
                maskObj.SetActive(false);
            }

            for (int i = 0; i <= maxIndex; i++)
            {
                GameObject itemObj = GetUIObject(itemParent, i.ToString());
                // Rows start 0.02 seconds apart, giving a staggered entry.
                yield return StaticCoroutine.WaitForSecond(0.02f);
                // Checked per row, so a mask click midway shows the remaining rows instantly at
                // alpha 1.
                if (isPlayAnim)
                {
                    Animation anim = GetUIObject(itemObj.transform, "AttackLogItem").GetComponent<Animation>();
                    anim.Play("AttackLogItemAnim");
                }
                else
                {
                    GetUIObject(itemObj.transform, "AttackLogItem").GetComponent<CanvasGroup>().alpha = 1;
                }
            }
        }

        // If the animation was skipped, the last row's completion callback may never fire, so the
        // mask is cleared here.
        if (!isPlayAnim)
        {
            PlayAnimFinish(null);
        }
    }

    /// <summary> 展示item信息 </summary>
    private void ShowItemDataInfo(LogItemData data, List<npvp_record> battleLogInfoList, int dataIndex)
    {
        if(battleLogInfoList.Count == 0)
        {
            return;
        }

        // dataIndex is 1-based, hence the - 1.
        npvp_record battleLogInfo = battleLogInfoList[dataIndex - 1];

        //对手名字
        data.nameText.text = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<TextConfig>(2054).text;

        // The rate is a fraction shown as a truncated percent: 0.756 * 100 = 75.6, cast to 75,
        // shown as "75%".
        data.destroyRateText.text = ((int)(battleLogInfo.destroy_rate * 100)).ToString() + "%";
        data.destroyRateText2.text = ((int)(battleLogInfo.destroy_rate1 * 100)).ToString() + "%";

        //战斗时间
        data.timeText.text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", TimeManager.Instance.ToLocalTime(battleLogInfo.time));

        //头像等级信息
        for (int i = 0; i < data.shipDataList.Count; i++)
        {
            // A record with 4 ships fills card slots 0 to 3 and hides slots 4 and 5.
            if (i < battleLogInfo.ships.Length)
            {
                ShipData data1 = data.shipDataList[i];
                data1.itemObj.SetActive(true);
                WarshipConfig warshipConfig = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<WarshipConfig>(battleLogInfo.ships[i].tid);
                ShipFigureConfig shipFigureData = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
                Sprite iconSprite = AssetManager.LoadSpriteSync(shipFigureData.iconMax);
                data1.shadowImg.sprite = iconSprite;
                data1.shipImg.sprite = iconSprite;
                CommonFunction.GetShipTypeIconNameByType(data1.shipType, warshipConfig.Class);
                data1.levelText.text = battleLogInfo.ships[i].level.ToString();
                controller.GetShipBGSpriteNameByStarts(data1.bgImg, warshipConfig.star);

                // With star 3, star objects 0 to 2 are turned on and 3 to 5 off.
                for (int j = 0; j < 6; j++)
                {
                    if(j < warshipConfig.star)
                    {
                        data1.startList[j].SetActive(true);
                    }
                    else
                    {
                        data1.startList[j].SetActive(false);
                    }
                }
            }
            else
            {
                data.shipDataList[i].itemObj.SetActive(false);
            }          
        }

        //物资奖励
        for (int i = 0; i < data.rewardResList.Count; i++)
        {
            // Up to four reward slots; slots beyond the record's reward count are hidden.
            if (i < battleLogInfo.res.Length)
            {
                ResourceItem item = data.rewardResList[i];
                item.resourceImg.gameObject.SetActive(true);
                bool isUp = false;
                data.rewardResList[i].resourceImg.sprite = CommonFunction.GetItemSmallIcon((int)battleLogInfo.res[i].tid, out isUp);
                data.rewardResList[i].resourceText.text = battleLogInfo.res[i].quanity.ToString();
            }
            else
            {
                data.rewardResList[i].resourceImg.gameObject.SetActive(false);
            }
        }

        //战斗结果
        if (isAttackLog)
        {
            // The same two sprites are used for both tabs with the star test reversed: on the
            // attack tab star > 0 picks the first sprite, and on the defence tab star <= 0 does.
            if(battleLogInfo.star > 0)
            {
                data.battleResultImg.sprite = AssetManager.FetchSpriteSync("portUi", "BattleBlog_txtv");
            }
            else
            {
                data.battleResultImg.sprite = AssetManager.FetchSpriteSync("portUi", "BattleBlog_txtF");
            }
        }
        else
        {
            if (battleLogInfo.star <= 0)
            {
                data.battleResultImg.sprite = AssetManager.FetchSpriteSync("portUi", "BattleBlog_txtv");
            }
            else
            {
                data.battleResultImg.sprite = AssetManager.FetchSpriteSync("portUi", "BattleBlog_txtF");
            }
        }
    }


    /// <summary>
    ///  初始化LogItem数据
    /// </summary>
    private void InitItemData(GameObject go, int dataIndex, int realIndex)
    {
        // A new slot index only appears once the dictionary holds every lower index, so realIndex
        // > Count means this slot has not been set up yet.
        if (realIndex > logItemDataDic.Count)
        {
            LogItemData data = new LogItemData();
            data.itemObj = GetUIObject(go.transform, "AttackLogItem");
            data.nameText = GetUIObject(data.itemObj.transform, "NameText").GetComponent<Text>();
            data.timeText = GetUIObject(data.itemObj.transform, "timeNum").GetComponent<Text>();
            data.destroyRateText = GetUIObject(data.itemObj.transform, "DestroyRate").GetComponent<Text>();
            data.destroyRateText2 = GetUIObject(data.itemObj.transform, "DestroyRate2").GetComponent<Text>();
            data.battleResultImg = GetUIObject(data.itemObj.transform, "battleend").GetComponent<Image>();

            data.canvasGroup = data.itemObj.GetComponent<CanvasGroup>();
            data.anim = data.itemObj.GetComponent<Animation>();


            GridLayoutGroup parent =GetUIObject(data.itemObj.transform, "HeadIconParent").GetComponent<GridLayoutGroup>();
            if(data.shipDataList == null)
            {
                data.shipDataList = new List<ShipData>();
            }

            // The list was just created above, so this cleanup loop finds nothing to remove on
            // this path.
            for (int i = 0; i < data.shipDataList.Count; i++)
            {
                ShipData data1 = data.shipDataList[i];
                if (data1.itemObj == null)
                    continue;

                data1.itemObj.name = "AttackLogCardItem";
                AssetManager.DeleteAsset(data1.itemObj);
                data1.itemObj = null;
            }
            data.shipDataList.Clear();

            // Six pooled card objects are parented under the row's grid, one per possible ship.
            for (int i = 1; i <= 6; i++)
            {
                ShipData data1 = new ShipData();
                data1.itemObj = AssetManager.LoadGameObjectPooledSync("AttackLogCardItem", true);
                data1.itemObj.transform.SetParent(parent.transform, false);
                data1.shipType = GetUIObject(data1.itemObj.transform, "TypeImg").GetComponent<Image>();
                data1.shadowImg = GetUIObject(data1.itemObj.transform, "ShadowImg").GetComponent<Image>();
                data1.shipImg = GetUIObject(data1.itemObj.transform, "shipImg").GetComponent<Image>();
                data1.levelText = GetUIObject(data1.itemObj.transform, "LevelText/LevelText").GetComponent<Text>();
                data1.bgImg = GetUIObject(data1.itemObj.transform, "BG").GetComponent<Image>();
                data1.startList = new List<GameObject>();
                for (int j = 1; j <= 6; j++)
                {
                    GameObject star = GetUIObject(data1.itemObj.transform, "StarGroup/star" + j);
                    data1.startList.Add(star);
                }

                data.shipDataList.Add(data1);
            }

            data.rewardResList = new List<ResourceItem>();
            for (int i = 1; i <= 4; i++)
            {
                ResourceItem item = new ResourceItem();
                item.resourceImg = GetUIObject(data.itemObj.transform, "RewardParent/" + i).GetComponent<Image>();
                item.resourceText = GetUIObject(item.resourceImg.transform, "NumText").GetComponent<Text>();
                data.rewardResList.Add(item);
            }

            // Each row's playback button sends the replay request for the record its slot shows.
            EventTriggerListener.Get(GetUIObject(data.itemObj.transform, "PlayBackBtn")).onClick = PlayBackBtnClick;

            logItemDataDic.Add(realIndex, data);
        }

        // Runs for new and reused slots alike, recording which record the slot now holds.
        logItemDataDic[realIndex].dataIndex = dataIndex;

    }
}
