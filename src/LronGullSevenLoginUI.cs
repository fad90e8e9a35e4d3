/*
 * Shows a per-day reward list for one activity. OnLoad wraps each grid child in a SevenRewardItem,
 * and OnVisible loads the activity config and hooks the frame controller. InitUI fills each row
 * from the config's item list, the server's day count and the draw statuses. A row's button runs
 * DrawReward, which checks resource limits and progress before PS_NET_DrawReward sends the claim
 * with drawPending raised. RefreshActivity re-requests activity info, and RefreshUIReceive marks
 * the pending row claimed, updates the frame's red dot and redraws. Holding an icon shows an item
 * tip until release.
 */
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LronGullSevenLoginUI : UIBase<LronGullSevenLoginUI>
{
    private ActivityFramUIController controller;
    public override string ComponentName { get { return "LronGullSevenLoginUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }
    protected override string ComponentPath { get { return "IronGullsLoginUI"; } }
    private GameObject contentGrid;
    private Text caculateDay;
    private Text startTimeText;
    /// <summary>
    /// Built in OnLoad with one entry per child of Table/ContentGrid. Position i stands for day
    /// i+1, for mConfig.ItemList[i] and for draw-status entry i.
    /// </summary>
    private List<SevenRewardItem> SevenItemList = new List<SevenRewardItem>();
    /// <summary>
    /// Row of the claim in flight. DrawReward sets it before PS_NET_DrawReward reads it, and
    /// RefreshUIReceive uses it to mark that row claimed.
    /// </summary>
    private byte curSelectIndex = 0;
    private bool drawPending = false;
    /// <summary>
    /// Used until OpenUI supplies another id. OnVisible reloads mConfig from it on every show.
    /// </summary>
    private int activityId = 3;
    private List<uint> shipIdList = new List<uint>();
    ActivityTypeConfig mConfig;

    protected override void OnVisible()
    {
        // Reloading config and rebinding both hooks on each show lets a new activityId from OpenUI
        // take effect.
        mConfig = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
        controller.RefreshActivity = ChangeRewardDrawStatus;
        controller.receiveActivityInfo = RefreshUIReceive;
        InitUI();
    }
    protected override void OnDisVisible()
    {
        // Unhooks both callbacks so replies that arrive while hidden do not redraw this panel.
        controller.RefreshActivity = null;
        controller.receiveActivityInfo = null;
    }

    public override void SetController(Controller c)
    {
        controller = c as ActivityFramUIController;
    }
    protected override void OnLoad()
    {
        Transform trans = thisTransform;
        contentGrid = GetUIObject(trans, "Table/ContentGrid");
        caculateDay = GetUIObject(trans, "CaculateDay/Image/Days").GetComponent<Text>();
        startTimeText = GetUIObject(trans, "BgBottom/Time/Text").GetComponent<Text>();

        // Clears first so a reload does not append a second set of rows. Grid child order decides
        // which day each row shows.
        SevenItemList.Clear();
        for (int i = 0; i < contentGrid.transform.childCount; i++)
        {
            Transform go = contentGrid.transform.GetChild(i);
            SevenRewardItem item = new SevenRewardItem(go);
            SevenItemList.Add(item);
        }
    }
    protected override void OnUnLoad()
    {
        SevenItemList.Clear();
        curSelectIndex = 0;
        shipIdList.Clear();
    }

    public void InitUI()
    {
        Debug.Log("activityId:::" + activityId);
        // day stays 0 when the last params entry is missing or empty, and then no unclaimed row
        // shows its button.
        int day = 0;
        TranslationConfig font_Time = DataCenter.Instance.GetConfigData<TranslationConfig>(66106);
        if (null != font_Time)
        {
            // Builds year/month/day~year/month/day from the first ActiveDataItemList entry, with
            // month and day unpadded.
            font_Time.SetText(startTimeText, mConfig.ActiveDataItemList[0].startTime.Year + "/" + mConfig.ActiveDataItemList[0].startTime.Month + "/" + mConfig.ActiveDataItemList[0].startTime.Day
                + "~" + mConfig.ActiveDataItemList[0].endTime.Year + "/" + mConfig.ActiveDataItemList[0].endTime.Month + "/" + mConfig.ActiveDataItemList[0].endTime.Day);
        }
        activity drawList = ActivityFramUIController.GetActivityInfo(activityId);
        TranslationConfig font_Day = DataCenter.Instance.GetConfigData<TranslationConfig>(78023);
        if (null != font_Day && null != drawList)
        {
            // Reads the day count from the first paraminfo of the last activityParams entry. Both
            // length checks keep an empty reply from indexing out of range.
            if (drawList.activityParams.Length > 0 && drawList.activityParams[drawList.activityParams.Length - 1].paraminfo.Length > 0)
            {
                day = drawList.activityParams[drawList.activityParams.Length - 1].paraminfo[0].paramNum;
            }

            font_Day.SetText(caculateDay, (day).ToString());
        }
        List<ActivityFramUIController.DrawStatus> drawStatus = ActivityFramUIController.GetActivityDrawStatusList(activityId);
        TranslationConfig font_DayReceive = DataCenter.Instance.GetConfigData<TranslationConfig>(78024);
        TranslationConfig font_ItemNum = DataCenter.Instance.GetConfigData<TranslationConfig>(78025);

        // Rows are filled only when both config and server data exist. Rows at or past
        // mConfig.ItemList.Count keep what they showed before.
        if (null != mConfig && drawList != null)
        {
            for (int i = 0; i < SevenItemList.Count; i++)
            {
                if (i < mConfig.ItemList.Count)
                {
                    if (null != font_DayReceive)
                    {
                        font_DayReceive.SetText(SevenItemList[i].Day, (i + 1).ToString());
                    }
                    if (null != font_ItemNum)
                    {
                        // Each day's display uses only the first item of that day's list,
                        // ItemList[i][0].
                        font_ItemNum.SetText(SevenItemList[i].num, mConfig.ItemList[i][0].itemQuantity.ToString());
                    }
                    ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(mConfig.ItemList[i][0].itemid);
                    CommonFunction.SetItemTransform(SevenItemList[i].IconBgInfo.transform, mConfig.ItemList[i][0].itemid);
                    int stars = CommonFunction.GetItemStars(mConfig.ItemList[i][0].itemid);

                    UIBase<SignInUI>.Instance.SetIconBgByStar(SevenItemList[i].iconBg, stars);
                    TranslationConfig font_ReceiveTime = DataCenter.Instance.GetConfigData<TranslationConfig>(78020);
                    // Each row takes one of three states. Unclaimed rows whose day number i+1 is
                    // at most day get an enabled claim button, and other unclaimed rows hide the
                    // button. Claimed rows show the drawn marker, disable the button effect and
                    // fade to half alpha. Example: with day 3, rows 0 to 2 can be claimed and rows
                    // 3 onward are hidden.
                    if (!drawStatus[i].status)
                    {
                        if ((i + 1) <= day)
                        {
                            SevenItemList[i].Button.GetComponent<UIButtonScaleOrColor>().enabled = true;
                            TranslationConfig font_ReceiveText = DataCenter.Instance.GetConfigData<TranslationConfig>(66101);
                            if (null != font_ReceiveTime && null != font_ReceiveText)
                            {
                                font_ReceiveTime.SetText(SevenItemList[i].text, font_ReceiveText.text);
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

                        TranslationConfig font_ReceiveText = DataCenter.Instance.GetConfigData<TranslationConfig>(66100);
                        if (null != font_ReceiveTime && null != font_ReceiveText)
                        {
                            font_ReceiveTime.SetText(SevenItemList[i].text, font_ReceiveText.text);
                        }
                        SevenItemList[i].Button.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_h");
                        SevenItemList[i].DrawedStatus.gameObject.SetActive(true);
                        SevenItemList[i].Button.gameObject.SetActive(true);
                        SetAlpha(SevenItemList[i], 0.5f);
                    }
                    // Res and Item types show no stars; other types show one star per level from
                    // GetItemStars.
                    if (itemConfig.itemType == "Res" || itemConfig.itemType == "Item")
                    {
                        SevenItemList[i].stars.SetActive(false);
                    }
                    else
                    {
                        SevenItemList[i].stars.SetActive(true);
                    }
                    int star;
                    // Walks six star slots, so each row's stars object needs at least six Image
                    // children. Slots at or above the star count are turned off.
                    for (star = 0; star < 6; star++)
                    {
                        if (star < stars && itemConfig.itemType != "Res" && itemConfig.itemType != "Item")
                        {
                            SevenItemList[i].starList[star].gameObject.SetActive(true);
                        }
                        else
                        {
                            SevenItemList[i].starList[star].gameObject.SetActive(false);
                        }
                    }
                    // Press and release on the icon show and hide the tip, and the row's button
                    // triggers a claim.
                    PointerEventTrigger.Get(SevenItemList[i].IconBgInfo).onDown = OnClickShowTips;
                    PointerEventTrigger.Get(SevenItemList[i].IconBgInfo).onUp = OnClickCloseTips;
                    PointerEventTrigger.Get(SevenItemList[i].Button.gameObject).onClick = DrawReward;
                    // Weapon tag and hull type sprites are optional, and each marker is hidden
                    // when its sprite is null.
                    Sprite hullTag = CommonFunction.GetAirTypeSprite(mConfig.ItemList[i][0].itemid);
                    Sprite guntag = CommonFunction.GetWeaponTagSprite(mConfig.ItemList[i][0].itemid);
                    SevenItemList[i].typeGO.SetActive(guntag != null);
                    SevenItemList[i].typeImage.sprite = guntag;
                    SevenItemList[i].airTypeImage.gameObject.SetActive(hullTag != null);
                    SevenItemList[i].airTypeImage.sprite = hullTag;
                }
            }
        }
    }

    public void OpenUI(Transform form, int id)
    {
        Debug.Log("activityId = id:::" + id);

        activityId = id;
        SetVisible(true);
        thisTransform.SetParent(form);

    }
    /// <summary>
    /// Closure for the frame: opens with the given id, then zeroes the offsets so the panel fills
    /// form and resets its scale to 1.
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

    public void OnClickShowTips(UnityEngine.EventSystems.PointerEventData data)
    {
        OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);

        // The row index is the 12th character of the grid row's name (the icon's grandparent),
        // read as one digit, so only rows 0 to 9 resolve. A row name with '4' at index 11 shows
        // the tip for ItemList[4].
        GameObject icon = data.selectedObject;
        string name = icon.transform.parent.parent.name;
        int index = int.Parse(name.Substring(11, 1));
        Vector3 pos;
        // Places the tip 170 units above the icon in the parent's local space: an icon at (0, 20)
        // gives (0, 190, 0).
        pos = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y + 170, 0);
        UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(mConfig.ItemList[index][0].itemid, icon.transform.parent, pos);
    }
    public void OnClickCloseTips(UnityEngine.EventSystems.PointerEventData data)
    {
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
    }


    /// <summary>
    /// Guards run in order. First comes the resource-limit check on that day's items, then the
    /// index must fall within both the server params and RewardInfoList. Last, that day's server
    /// paramNum must reach the configured ParamNum: progress 1 against a requirement of 1 sends the
    /// claim, and 0 does not.
    /// </summary>
    public void DrawReward(UnityEngine.EventSystems.PointerEventData data)
    {
        GameObject pressed = data.pointerPress;
        string name = pressed.transform.parent.parent.name;
        // Same name-digit rule as OnClickShowTips; the pressed button's grandparent is the grid
        // row.
        byte index = byte.Parse(name.Substring(11, 1));
        activity drawList = ActivityFramUIController.GetActivityInfo(activityId);
        if (controller.CheckIsResLimit(mConfig.ItemList[index]))
        {
            return;
        }
        if ((index < drawList.activityParams.Length) && index < mConfig.RewardInfoList.Count)
        {
            if (drawList.activityParams[index].paraminfo[0].paramNum >= mConfig.RewardInfoList[index][0].ParamNum)
            {
                // Must be set before PS_NET_DrawReward, which checks the draw status at
                // curSelectIndex rather than at its argument.
                curSelectIndex = index;
                PS_NET_DrawReward(index);
            }
        }

    }

    /// <summary>
    /// Keeps each color's RGB and replaces only alpha on the background, role image, icon and
    /// button text. boxBgImg, boxImg and num are left as they are.
    /// </summary>
    private void SetAlpha(SevenRewardItem items, float alpha)
    {
        items.iconBg.color = new Color(items.iconBg.color.r, items.iconBg.color.g, items.iconBg.color.b, alpha);
        items.iconRole.color = new Color(items.iconRole.color.r, items.iconRole.color.g, items.iconRole.color.b, alpha);
        items.icon.color = new Color(items.icon.color.r, items.icon.color.g, items.icon.color.b, alpha);
        items.text.color = new Color(items.text.color.r, items.text.color.g, items.text.color.b, alpha);
    }

    public void PS_NET_DrawReward(byte index)
    {
        List<ActivityFramUIController.DrawStatus> drawList2 = ActivityFramUIController.GetActivityDrawStatusList(activityId);
        if (drawList2[curSelectIndex].status)
        {
            return;
        }
        // Raised before the request so that the next RefreshUIReceive marks curSelectIndex as
        // claimed.
        drawPending = true;
        controller.NET_OverActivityTask(Convert.ToUInt32(activityId), index);
    }
    /// <summary>
    /// Registered in OnVisible as the controller's RefreshActivity hook, and only requests this
    /// activity's info again.
    /// </summary>
    public void ChangeRewardDrawStatus()
    {
        controller.NET_GetActivityInfo(Convert.ToInt32(activityId));
    }
    /// <summary>
    /// An activity reply that follows a sent claim marks the last selected day as claimed on the
    /// client, then updates the red dot and redraws.
    /// </summary>
    public void RefreshUIReceive(activity _serverdata)
    {
        List<ActivityFramUIController.DrawStatus> drawList = ActivityFramUIController.GetActivityDrawStatusList(activityId);
        if (drawPending)
        {
            drawList[curSelectIndex].status = true;
            drawPending = false;
        }
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot(activityId);
        InitUI();
    }

    /// <summary>
    /// Looks up one grid row's widgets by fixed child paths under CellBg. Find returns null for a
    /// missing path, and the GetComponent or gameObject access that follows then throws, so the
    /// prefab must have every path.
    /// </summary>
    public class SevenRewardItem
    {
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
        public GameObject typeGO;
        public Image typeImage;
        public Image airTypeImage;
        public List<Image> starList = new List<Image>();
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
            // starList keeps the children's order, and InitUI treats that order as stars 1 to 6.
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                Image im = stars.transform.GetChild(i).GetComponent<Image>();
                starList.Add(im);
            }
        }
    }


}
