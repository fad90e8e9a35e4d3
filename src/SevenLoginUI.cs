/*
 * Shows a seven-day login reward panel for one activity. OnLoad wraps each child cell of the
 * content grid in a SevenRewardItem, and InitUI fills every cell from the activity config, the
 * server activity info and the draw-status list. OnVisible loads the config for activityId and
 * hooks two controller callbacks, which OnDisVisible clears. Pressing a cell's button sends a
 * claim through the controller and sets drawPending. When activity info arrives, RefreshUIReceive
 * marks that day as drawn, updates the red dot and redraws the cells. Both click handlers read the
 * day index from a character of the cell's name, so they depend on how the cells are named.
 */
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Game;
using Log = UnityEngine.Debug;
using Game.Config;
using Game.Event;
using NetProto.Proto;
public class SevenLoginUI : UIBase<SevenLoginUI>
{
    /************************ UIObject ************************/
    private GameObject contentGrid;
    /// <summary>
    /// Shows drawedDays as InitUI reads it from the activity info.
    /// </summary>
    private Text caculateDay;

    /******************DataDefine*********************/
    private ActivityFramUIController controller;
    /// <summary>
    /// Stays 3 until OpenUI replaces it; it selects the config, the server info and the draw list.
    /// </summary>
    private int activityId = 3;
    private List<SevenRewardItem> SevenItemList = new List<SevenRewardItem>();
    ActivityTypeConfig mConfig;
    /// <summary>
    /// Holds the day index most recently sent as a claim; RefreshUIReceive marks that day as drawn.
    /// </summary>
    private byte curSelectIndex;
    /// <summary>
    /// Set when a claim is sent and cleared by the next activity info reply, so only that reply
    /// marks curSelectIndex as drawn.
    /// </summary>
    private bool drawPending = false;
    private List<uint> shipIdList = new List<uint>();

    /// <summary>
    /// Holds the widgets of one reward cell, each found by a fixed child path under the cell
    /// transform.
    /// </summary>
    public class SevenRewardItem
    {
        public List<Image> starList = new List<Image>();
        public GameObject CellBg;
        public Image iconBg;
        public Image boxBgImg;
        public Image boxImg;
        public Image icon;
        public Image iconRole;
        public Text num;
        public GameObject stars;
        public Text Day;
        public Image Button;
        public Text text;
        public Image DrawedStatus;
        public GameObject IconBgInfo;
        //上阵类型相关
        public GameObject typeGO;
        public Image typeImage;
        public Image airTypeImage;

        /// <summary>
        /// Every Find path must exist under the cell. Star images are collected in child order, so
        /// starList[j] is star j+1.
        /// </summary>
        public SevenRewardItem(Transform obj)
        {
            CellBg = obj.Find("CellBg").gameObject;
            IconBgInfo = obj.Find("CellBg/IconBgInfo").gameObject;
            boxBgImg = obj.Find("CellBg/IconBgInfo/ICONBag").GetComponent<Image>();
            boxImg = obj.Find("CellBg/IconBgInfo/ICONBag/img").GetComponent<Image>();
            iconBg = obj.Find("CellBg/IconBgInfo/iconBg").GetComponent<Image>();
            icon = obj.Find("CellBg/IconBgInfo/fittingIcon").GetComponent<Image>();
            iconRole = obj.Find("CellBg/IconBgInfo/iconRoleMask/iconRole").GetComponent<Image>();
            num = obj.Find("CellBg/IconBgInfo/num").GetComponent<Text>();
            Day = obj.Find("CellBg/Day_Text/Day").GetComponent<Text>();
            Button = obj.Find("CellBg/Button").GetComponent<Image>();
            text = obj.Find("CellBg/Button/Text").GetComponent<Text>();
            DrawedStatus = obj.Find("CellBg/DrawedStatus").GetComponent<Image>();
            stars = obj.Find("CellBg/IconBgInfo/stars").gameObject;
            typeGO = obj.transform.Find("CellBg/IconBgInfo/T").gameObject;
            typeImage = obj.transform.Find("CellBg/IconBgInfo/T/num").GetComponent<Image>();
            airTypeImage = obj.transform.Find("CellBg/IconBgInfo/airtypeBg/airtype").GetComponent<Image>();
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                Image star = stars.transform.GetChild(i).GetComponent<Image>();
                starList.Add(star);
            }
        }
    }

    #region UI Methods
    public override string ComponentName
    {
        get { return "SevenLoginUI"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.Camp; }
    }

    protected override string ComponentPath
    {
        get { return "SevenLoginUI"; }
    }

    /// <summary>
    /// The config is reloaded each time the panel becomes visible, so an activityId set by OpenUI
    /// takes effect before InitUI reads mConfig. SetController must have run first.
    /// </summary>
    protected override void OnVisible()
    {
        mConfig = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
        controller.RefreshActivity = ChangeRewardDrawStatus;
        controller.receiveActivityInfo = RefreshUIReceive;
        InitUI();
    }

    /// <summary>
    /// Unhooking the callbacks keeps controller replies from redrawing the panel while it is
    /// hidden.
    /// </summary>
    protected override void OnDisVisible()
    {
        controller.RefreshActivity = null;
        controller.receiveActivityInfo = null;
    }

    public override void SetController(Controller c)
    {
        // The "as" cast leaves controller null if c is another controller type.
        controller = c as ActivityFramUIController;
    }

    /// <summary>
    /// Cells are kept in grid child order, so SevenItemList[i] shows day i+1.
    /// </summary>
    protected override void OnLoad()
    {
        Transform tsf = thisTransform;
        contentGrid = GetUIObject(tsf, "Table/ContentGrid");
        caculateDay = GetUIObject(tsf, "CaculateDay/Image/Days").GetComponent<Text>();
        //初始化
        SevenItemList.Clear();
        for (int i = 0; i < contentGrid.transform.childCount; i++)
        {
            Transform cell = contentGrid.transform.GetChild(i);
            SevenRewardItem item = new SevenRewardItem(cell);
            SevenItemList.Add(item);
        }
    }

    protected override void OnUnLoad()
    {
        SevenItemList.Clear();
        curSelectIndex = 0;
        shipIdList.Clear();
    }
    #endregion

    public void InitUI()
    {
        Log.Log("activityId:::" + activityId);
        int drawedDays = 0;
        // Both blocks below need info; without it the day counter is left as it was and no cell is
        // filled.
        activity info = ActivityFramUIController.GetActivityInfo(activityId);
        TranslationConfig textDay = DataCenter.Instance.GetConfigData<TranslationConfig>(78023);
        if (textDay != null && info != null)
        {
            // drawedDays comes from the first entry of the last activity parameter. It stays 0
            // when there are no parameters or the last one is empty.
            if (info.activityParams.Length > 0 && info.activityParams[info.activityParams.Length - 1].paraminfo.Length > 0)
            {
                drawedDays = info.activityParams[info.activityParams.Length - 1].paraminfo[0].paramNum;
            }
            textDay.SetText(caculateDay, drawedDays.ToString());
        }
        List<ActivityFramUIController.DrawStatus> drawList = ActivityFramUIController.GetActivityDrawStatusList(activityId);
        TranslationConfig textDayString = DataCenter.Instance.GetConfigData<TranslationConfig>(78024);
        TranslationConfig textItemNum = DataCenter.Instance.GetConfigData<TranslationConfig>(78025);
        if (mConfig != null && info != null)
        {
            // Cells beyond the configured item count are left untouched, and only the first item
            // in each day's list is shown.
            for (int i = 0; i < SevenItemList.Count; i++)
            {
                if (i < mConfig.ItemList.Count)
                {
                    if (textDayString != null)
                    {
                        textDayString.SetText(SevenItemList[i].Day, (i + 1).ToString());
                    }
                    if (textItemNum != null)
                    {
                        textItemNum.SetText(SevenItemList[i].num, mConfig.ItemList[i][0].itemQuantity.ToString());
                    }
                    ItemConfig item = DataCenter.Instance.GetConfigData<ItemConfig>(mConfig.ItemList[i][0].itemid);
                    CommonFunction.SetItemTransform(SevenItemList[i].IconBgInfo.transform, mConfig.ItemList[i][0].itemid);
                    int star = CommonFunction.GetItemStars(mConfig.ItemList[i][0].itemid);
                    SignInUI.Instance.SetIconBgByStar(SevenItemList[i].iconBg, star);
                    TranslationConfig txtConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78020);
                    // There are three states, and drawList needs an entry for each configured day.
                    // An undrawn day that has been reached (i+1 <= drawedDays) gets an active
                    // claim button, an undrawn day not yet reached has its button hidden, and a
                    // drawn day shows the drawn mark, a disabled button and half-transparent icons
                    // and text. Example: with drawedDays 2, days 1 and 2 can be claimed unless
                    // already drawn, and day 3 has no button.
                    if (!drawList[i].status)
                    {
                        if ((i + 1) <= drawedDays)
                        {
                            SevenItemList[i].Button.GetComponent<UIButtonScaleOrColor>().enabled = true;
                            TranslationConfig getText = DataCenter.Instance.GetConfigData<TranslationConfig>(66101);
                            if (txtConfig != null && getText != null)
                            {
                                txtConfig.SetText(SevenItemList[i].text, new object[] { getText.text });
                            }
                            SevenItemList[i].Button.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_g");
                            SevenItemList[i].Button.gameObject.SetActive(true);
                        }
                        else
                        {
                            SevenItemList[i].Button.gameObject.SetActive(false);
                        }
                        SevenItemList[i].DrawedStatus.gameObject.SetActive(false);
                    }
                    else
                    {
                        SevenItemList[i].Button.GetComponent<UIButtonScaleOrColor>().enabled = false;
                        TranslationConfig getText = DataCenter.Instance.GetConfigData<TranslationConfig>(66100);
                        if (txtConfig != null && getText != null)
                        {
                            txtConfig.SetText(SevenItemList[i].text, new object[] { getText.text });
                        }
                        SevenItemList[i].Button.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_h");
                        SevenItemList[i].DrawedStatus.gameObject.SetActive(true);
                        SevenItemList[i].Button.gameObject.SetActive(true);
                        SetAlpha(SevenItemList[i], 0.5f);
                    }
                    // Resources and plain items show no stars; every other item type shows its
                    // star row.
                    switch (item.itemType)
                    {
                        case "Res":
                        case "Item":
                            SevenItemList[i].stars.SetActive(false);
                            break;
                        default:
                            SevenItemList[i].stars.SetActive(true);
                            break;
                    }
                    // Each cell must have at least six star images; star j is shown only when j <
                    // star and the item is not a resource or plain item.
                    for (int j = 0; j < 6; j++)
                    {
                        if (j < star && item.itemType != "Res" && item.itemType != "Item")
                        {
                            SevenItemList[i].starList[j].gameObject.SetActive(true);
                        }
                        else
                        {
                            SevenItemList[i].starList[j].gameObject.SetActive(false);
                        }
                    }
                    //注册点击事件
                    PointerEventTrigger.Get(SevenItemList[i].IconBgInfo).onDown = OnClickShowTips;
                    PointerEventTrigger.Get(SevenItemList[i].IconBgInfo).onUp = OnClickCloseTips;
                    PointerEventTrigger.Get(SevenItemList[i].Button.gameObject).onClick = DrawReward;

                    //初始化舰船种类和类型
                    var airType = CommonFunction.GetAirTypeSprite(mConfig.ItemList[i][0].itemid);
                    var weaponSprite = CommonFunction.GetWeaponTagSprite(mConfig.ItemList[i][0].itemid);
                    SevenItemList[i].typeGO.SetActive(weaponSprite != null);
                    SevenItemList[i].typeImage.sprite = weaponSprite;
                    SevenItemList[i].airTypeImage.gameObject.SetActive(airType != null);
                    SevenItemList[i].airTypeImage.sprite = airType;
                }
            }
        }
    }

    /// <summary>
    /// activityId changes before the panel is shown, so OnVisible loads this activity's config; the
    /// panel is then reparented under form.
    /// </summary>
    public void OpenUI(Transform form, int id)
    {
        Log.Log("activityId = id:::"+ id);
        activityId = id;
        SetVisible(true, 0);
        thisTransform.SetParent(form);
    }

    /// <summary>
    /// Returns a callback that opens the panel for a given id under form, then stretches it to fill
    /// its parent at unit scale by zeroing both offsets.
    /// </summary>
    public Action<int> OpenAction(Transform form)
    {
        return (id) =>
        {
            OpenUI(form, id);
            RectTransform rectTransform = thisTransform.GetComponent<RectTransform>();
            rectTransform.offsetMax = Vector3.zero;
            rectTransform.offsetMin = Vector3.zero;
            thisTransform.localScale = new Vector3(1, 1, 1);
        };
    }

    /// <summary>
    /// Returns a callback that hides the panel and moves it under form.
    /// </summary>
    public Action CloseAction(Transform form)
    {
        return () =>
        {
            SetVisible(false, 0);
            thisTransform.SetParent(form);
        };
    }
    #region OnClick

    /// <summary>
    /// Plays a click voice, then shows the tip for the day's first reward item, placed 170 units
    /// above the pressed icon.
    /// </summary>
    public void OnClickShowTips(PointerEventData data)
    {
        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info, 0f);
        GameObject go = data.selectedObject;
        string name = go.transform.parent.parent.name;
        // The index is the single character at position 11 of the cell name (the icon's
        // grandparent), so it must be a digit, which limits it to 0 through 9.
        int index = int.Parse(name.Substring(11, 1));
        Vector3 posOffset = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 170, 0);
        UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(mConfig.ItemList[index][0].itemid, go.transform.parent, posOffset, false);
    }

    public void OnClickCloseTips(PointerEventData data)
    {
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
    }

    public void DrawReward(PointerEventData data)
    {
        // The pressed object is the cell's button, and its grandparent is the cell whose name
        // holds the index, read as in OnClickShowTips.
        GameObject pressed = data.pointerPress;
        string objName = pressed.transform.parent.parent.name;
        byte index = byte.Parse(objName.Substring(11, 1));
        activity info = ActivityFramUIController.GetActivityInfo(activityId);
        // A claim is sent only when the controller's resource-limit check passes for that day's
        // items and the index is within both the server parameters and the reward list. The day's
        // progress value must also have reached the configured threshold.
        if (!controller.CheckIsResLimit(mConfig.ItemList[index]) && index < info.activityParams.Length && index < mConfig.RewardInfoList.Count)
        {
            if (info.activityParams[index].paraminfo[0].paramNum >= mConfig.RewardInfoList[index][0].ParamNum)
            {
                curSelectIndex = index;
                PS_NET_DrawReward(index);
            }
        }
    }

    /// <summary>
    /// Keeps each colour's RGB and replaces only its alpha, for the background, the role image, the
    /// icon and the button text.
    /// </summary>
    void SetAlpha(SevenRewardItem items, float alpha)
    {
        items.iconBg.color = new Color(items.iconBg.color.r, items.iconBg.color.g, items.iconBg.color.b, alpha);
        items.iconRole.color = new Color(items.iconRole.color.r, items.iconRole.color.g, items.iconRole.color.b, alpha);
        items.icon.color = new Color(items.icon.color.r, items.icon.color.g, items.icon.color.b, alpha);
        items.text.color = new Color(items.text.color.r, items.text.color.g, items.text.color.b, alpha);
    }

    /// <summary>
    /// The check reads curSelectIndex, which DrawReward sets to index just before. A day already
    /// drawn is not sent again, and drawPending lets the next info reply mark it.
    /// </summary>
    public void PS_NET_DrawReward(byte index)
    {
        List<ActivityFramUIController.DrawStatus> drawList = ActivityFramUIController.GetActivityDrawStatusList(activityId);
        if (drawList[curSelectIndex].status) return;
        drawPending = true;
        controller.NET_OverActivityTask(Convert.ToUInt32(activityId), index);
    }

    /// <summary>
    /// Asks the server for fresh activity info; the reply reaches RefreshUIReceive through the
    /// controller callback.
    /// </summary>
    public void ChangeRewardDrawStatus()
    {
        controller.NET_GetActivityInfo(Convert.ToInt32(activityId));
    }
    public void RefreshUIReceive(activity _serverdata)
    {
        List<ActivityFramUIController.DrawStatus> drawList = ActivityFramUIController.GetActivityDrawStatusList(activityId);
        // A reply that follows a sent claim marks the day locally from curSelectIndex instead of
        // reading it from the server data.
        if (drawPending)
        {
            drawList[curSelectIndex].status = true;
            drawPending = false;
        }
        // The red dot is updated before the redraw, so both reflect the same draw list.
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot(activityId);
        InitUI();
    }
    #endregion
}
