/*
 * Runs the accessory dismantle screen: it lists the selected accessories in a recycled scroll
 * view, totals the resources they would yield and sends one dismantle request for the whole
 * selection. OnLoad must run first, because every other method reads the nodes it caches in
 * uiNodeDic and the UIWarpContent it finds. OnVisible registers the reply handlers, takes the
 * controller's SelectedList and draws the list and totals. Cells are drawn through
 * OnInitializeItem, with cell 0 opening the accessory picker and each later cell removing its
 * accessory when clicked. After a successful dismantle, the selection is removed from UserManager,
 * cleared and redrawn.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ResearchDismantle : UIBase<ResearchDismantle>
{
    /// <summary>
    /// Only groups widget references for one cell; it has no behaviour of its own.
    /// </summary>
    public class DismantleItemComponent
    {
        public GameObject rootObj;
        public GameObject kapai_button_item;
        public GameObject kapaiview1_diban;

        public UnityEngine.UI.Image icon;
        public UnityEngine.UI.Text nameText;
        public UnityEngine.UI.Image shipBG;

        public GameObject maxLvObj;
        public UnityEngine.UI.Text enhanceLvText;
        public GameObject cancelBtnObj;

        public UnityEngine.UI.Text icon_jianzhong1Text;
        public UnityEngine.UI.Text icon_jianzhong2Text;
    }

    private ResearchController controller;

    /// <summary>
    /// Filled once in OnLoad; other methods index it directly, so a key not added there throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> uiNodeDic = new Dictionary<string, GameObject>();

    private GameObject cachePrefabPlus;
    private GameObject cachePrefab;
    private int isCurAccessoriesState;

    /// <summary>
    /// Cell wrappers keyed by the warp cell's real index plus one, so keys start at 1.
    /// </summary>
    private Dictionary<int, AccessorItem> dismantleList = new Dictionary<int, AccessorItem>();

    private UIWarpContent uiWarpContent;

    /// <summary>
    /// Cell dataIndex n above zero shows selectedList[n - 1].
    /// </summary>
    private List<AccessoriesProfile> selectedList = new List<AccessoriesProfile>();
    public override string ComponentName { get { return "ResearchDismantle"; } }
    protected override string ComponentPath { get { return "ResearchDismantle"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

    public override void SetController(Controller c)
    {
        // The as cast leaves controller null for any other controller type, and OnVisible would
        // then fail on its first use.
        this.controller = c as ResearchController;
    }

    protected override void OnVisible() {
        // The dismantle's replies are the research controller's while this screen shows (the
        // warehouse's handler of the same replies reads them only while the warehouse shows).
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_disintegration_success_ack, controller.GetAccessoriesDismantleSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_disintegration_failed_ack, controller.GetAccessoriesDismantleFailed);
        selectedList = controller.SelectedList;
        ShowAccessoriesDismantleUI();
    }

    /// <summary>
    /// Removes the same two delegates OnVisible registered and empties the selection when the
    /// screen hides.
    /// </summary>
    protected override void OnDisVisible() {
        NetCore.Instance.UnRegisterHandler(ENetMsgId.accessories_disintegration_success_ack, controller.GetAccessoriesDismantleSucceed);
        NetCore.Instance.UnRegisterHandler(ENetMsgId.accessories_disintegration_failed_ack, controller.GetAccessoriesDismantleFailed);
        RecycleItemUI();
        selectedList.Clear();
    }

    protected override void OnLoad() {
        // Clearing first lets OnLoad run again, since Dictionary.Add throws on a key that is
        // already present.
        uiNodeDic.Clear();
        Transform thisT = thisGameObject.transform;
        uiNodeDic.Add("help_but", GetUIObject(thisT, "banmian1_dismantle/help_but/help_but"));
        uiNodeDic.Add("Button_build", GetUIObject(thisT, "banmian1_dismantle/diban2/Button_build"));
        uiNodeDic.Add("ScrollView", GetUIObject(thisT, "banmian1_dismantle/diban2/ScrollView"));
        uiNodeDic.Add("ItemParent", GetUIObject(thisT, "banmian1_dismantle/diban2/ScrollView/ScrollRect/ItemParent"));

        uiNodeDic.Add("icon2", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource2/icon"));
        uiNodeDic.Add("resNum2", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource2/resNum2"));
        uiNodeDic.Add("unknow2", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource2/unknow"));

        uiNodeDic.Add("icon3", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource3/icon"));
        uiNodeDic.Add("resNum3", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource3/resNum3"));
        uiNodeDic.Add("unknow3", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource3/unknow"));

        uiNodeDic.Add("icon4", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource4/icon"));
        uiNodeDic.Add("resNum4", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource4/resNum4"));
        uiNodeDic.Add("unknow4", GetUIObject(thisT, "banmian1_dismantle/diban2/CostRes/icon_resource4/unknow"));

        uiNodeDic.Add("banmian1_dismantle", GetUIObject(thisT, "banmian1_dismantle"));   //banmian1_dismantle
        uiNodeDic.Add("banmian2_Editing", GetUIObject(thisT, "banmian2_Editing"));   //banmian2_Editing

        uiWarpContent = uiNodeDic["ScrollView"].GetComponent<UIWarpContent>();


        // Assigning onClick with = replaces any handler set earlier rather than adding one.
        PointerEventTrigger.Get(uiNodeDic["Button_build"]).onClick = OnClickDismantle;
        PointerEventTrigger.Get(uiNodeDic["help_but"]).onClick = OnClickHelpBtn;
    }

    protected override void OnUnLoad()
    {
        dismantleList.Clear();
    }

    public void OpenUI(Transform parent)
    {
        SetVisible(true, 0);
        // Setting Transform.parent keeps the world position; ChangeToAccessorSelelct later relies
        // on this parent having its own parent.
        this.thisGameObject.transform.parent = parent;
    }

    public void CloseUI()
    {
        SetVisible(false, 0);
    }

    /// <summary>
    /// Hides this screen's grandparent while the picker is open; the picker's sure button calls
    /// OnClickSureBtn_AccessoriesDismantleView, which activates the same object again.
    /// </summary>
    public void ChangeToAccessorSelelct(PointerEventData data) {
        UIBase<ResearchShowAllAccessoriesUI>.Instance.OpenUI(true, 0);
        UIBase<ResearchShowAllAccessoriesUI>.Instance.OnClickSureBtnFun = OnClickSureBtn_AccessoriesDismantleView;

        this.thisGameObject.transform.parent.parent.gameObject.SetActive(false);
    }

    public void OnClickDismantle(PointerEventData data)
    {
        List<ulong> curDryIDList = new List<ulong>();
        curDryIDList.Clear();
        // One fitted accessory aborts the whole request with tip 50146, so nothing is sent: with
        // three selected and the second fitted to a ship, no ids go out.
        for (int i = 0; i < selectedList.Count; i++) {
            if (selectedList[i].FittedShipInstanceID != 0) {
                string text = DataCenter.Instance.GetConfigData<TranslationConfig>(50146).text;
                UIBase<ShowTipsUI>.Instance.ShowTips(text, 1);
                return;
            }
            curDryIDList.Add(selectedList[i].InstanceID);
        }

        // The voice event goes out before the request; an empty selection only shows tip 1211.
        if (curDryIDList.Count > 0) {
            NewVersionVoiceInfo info = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchDismissClickBtnVoice);
            EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, info);

            controller.SendAccessoriesDismantleReq(curDryIDList.ToArray());
        }
        else {
            TextConfig config = DataCenter.Instance.GetConfigData<TextConfig>(1211);
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        }
    }

    //删除已选择的配件
    public void OnClickBtnClose(PointerEventData data)
    {
        GameObject pressed = data.pointerPress;
        // Relies on the cell's parent being named with its 1-based position: a parent named "2"
        // removes selectedList[1]. A non-numeric name makes int.Parse throw, and a number outside
        // 1..Count makes the indexer throw.
        int id = int.Parse(pressed.transform.parent.name);
        AccessoriesProfile item = selectedList[id - 1];
        // The indexer has already thrown for a bad position, so this only skips a null entry
        // stored in the list.
        if (item != null)
        {
            selectedList.Remove(item);
        }
        // The reward totals are recomputed here so they match the remaining selection.
        RefreshScrollView();
        ShowDismantleRewardRes();
    }

    /// <summary>
    /// 帮助按钮事件
    /// </summary>
    public void OnClickHelpBtn(PointerEventData data) {
        // Shows help text 1159 anchored to this screen's transform.
        string helpInfo = DataCenter.Instance.GetConfigData<TextConfig>(1159).text;
        UIBase<HelpTipsUI>.Instance.ShowUI(this.thisTransform, helpInfo);
    }

    //分解界面
    public void ShowAccessoriesDismantleUI() {

        uiNodeDic["banmian1_dismantle"].SetActive(true);
        this.isCurAccessoriesState = 0;

        InitScrollView();
        ShowDismantleRewardRes();

    }

    public void InitScrollView() {
        // The prefab name and callback are set before RefreshScrollView calls Init.
        uiWarpContent.goItemPrefab = "ItemFittingAccessor";
        uiWarpContent.onInitializeItem = OnInitializeItem;

        RefreshScrollView();
    }

    public void RefreshScrollView() {
        RecycleShipItem();
        // One extra leading cell holds the picker: with 2 selected, Init gets 3, and dataIndex 1
        // and 2 show selectedList[0] and [1].
        int count = selectedList.Count + 1;
        uiWarpContent.Init(count);
    }


    private void RecycleShipItem()
    {
        uiWarpContent.Recycle();
    }

    public void OnInitializeItem(GameObject objItem, int nDataIndex, int nRealIndex)
    {
        // The key is shifted by one to match the 1-based keys in dismantleList; the cell is
        // wrapped first and then fetched.
        int index = nRealIndex + 1;
        CacheItemComponent(objItem, index, nDataIndex);
        AccessorItem cellItem = GetCacheAccessorItem(index);
        InitItemUI(cellItem, nDataIndex, nRealIndex);
    }

    public void InitItemUI(AccessorItem cellItem, int dataIndex, int realIndex) {
        // Cell 0 is always the picker cell, whatever the selection holds.
        if (dataIndex == 0) {
            cellItem.state01.SetActive(false);  //未选中舰船
            cellItem.state03.SetActive(true);  //选择配件
            PointerEventTrigger.Get(cellItem.state03).onClick = ChangeToAccessorSelelct;
        }
        else {
            cellItem.state01.SetActive(true);
            cellItem.state03.SetActive(false);
            PointerEventTrigger.Get(cellItem.state01.gameObject).onClick = OnClickBtnClose;
            int key = dataIndex - 1;
            AccessoriesProfile shipProfile = selectedList[key];

            // Six star slots are shown for i below AccessorStar, so 4 stars lights slots 0 to 3;
            // startList must hold at least six entries.
            for (int i = 0; i < 6; i++) {
                cellItem.startList[i].gameObject.SetActive(i < shipProfile.AccessorStar);
            }
            cellItem.icon.sprite = Summoner.AssetManager.LoadSpriteSync(shipProfile.AccessorIcon);
            cellItem.name.text = shipProfile.AccessorName;
            controller.Mediator.GetShipBGSpriteNameByStarts(cellItem.iconBg, shipProfile.AccessorStar);
            cellItem.noDes.text = shipProfile.LimitDes;
            //未解锁
            cellItem.imageLock.gameObject.SetActive(false);

            int attriCount = shipProfile.AttriList.Count;
            // Walks the cell's slots, not the profile's attributes: with 2 attributes and 4 slots,
            // slots 2 and 3 are hidden, and attributes beyond the slot count are not shown.
            for (int i = 0; i < cellItem.attriList.Count; i++) {
                if (i < attriCount) {
                    cellItem.attriList[i].attriName.gameObject.SetActive(true);
                    int suitId = shipProfile.AttriList[i].suitId;
                    cellItem.attriList[i].attriName.text = controller.Mediator.GetShipAttriNameBySuitId(suitId);
                    // Type 1 values are floored and shown flat (12.7 gives "+12"); every other
                    // type is shown unrounded with a percent sign.
                    if (shipProfile.AttriList[i].type == 1) {
                        cellItem.attriList[i].attriValue.text = "+" + Math.Floor(shipProfile.CalculateAttriByID(shipProfile.AttriList[i].type, suitId));
                    }
                    else {
                        cellItem.attriList[i].attriValue.text = "+" + shipProfile.CalculateAttriByID(shipProfile.AttriList[i].type, suitId) + "%";
                    }
                }
                else {
                    cellItem.attriList[i].attriName.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Each award line adds floor(star * itemcnt) on its own, so flooring happens per line: two
    /// 3-star accessories with itemcnt 2.5 give 7 + 7 = 14, not 15. Profiles are re-read from
    /// UserManager by InstanceID, so a missing profile makes the loop throw.
    /// </summary>
    public void ShowDismantleRewardRes() {
        int selectCount = selectedList.Count;
        int curStone = 0;
        int curMineral = 0;
        int curElectric = 0;
        ItemConfig electricConfig = DataCenter.Instance.GetConfigData<ItemConfig>(3); //获得电子配置
        ItemConfig mineralConfig = DataCenter.Instance.GetConfigData<ItemConfig>(15); //获得晶格配置
        ItemConfig stoneConfig = DataCenter.Instance.GetConfigData<ItemConfig>(9); //获得源石配置

        string electric_icon = electricConfig.icon;
        string mineral_icon = mineralConfig.icon;
        string stone_icon = stoneConfig.icon;

        // Real icons and counts are shown only when something is selected; otherwise the
        // placeholder nodes are shown.
        uiNodeDic["icon2"].SetActive(selectCount > 0);
        uiNodeDic["icon3"].SetActive(selectCount > 0);
        uiNodeDic["icon4"].SetActive(selectCount > 0);
        uiNodeDic["unknow2"].SetActive(selectCount <= 0);
        uiNodeDic["unknow3"].SetActive(selectCount <= 0);
        uiNodeDic["unknow4"].SetActive(selectCount <= 0);

        if (selectCount > 0) {
            // Slot 2 shows item 15, slot 3 item 9 and slot 4 item 3, matching the sums written to
            // resNum2 to resNum4 below.
            uiNodeDic["icon2"].GetComponent<UnityEngine.UI.Image>().sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", mineral_icon);
            uiNodeDic["icon3"].GetComponent<UnityEngine.UI.Image>().sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", stone_icon);
            uiNodeDic["icon4"].GetComponent<UnityEngine.UI.Image>().sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", electric_icon);

            for (int i = 0; i < selectCount; i++) {
                AccessoriesProfile curProfile = Singleton<UserManager>.Instance.GetAccesoriesProfile(selectedList[i].InstanceID);
                float curStar = curProfile.AccessorStar;
                // Award lines with any other item id are ignored, and several lines with the same
                // id add up.
                for (int j = 0; j < curProfile.AwardList.Count; j++) {
                    if (curProfile.AwardList[j].itemid == 9) {
                        //石油核心
                        curStone += (int)System.Math.Floor(curStar*curProfile.AwardList[j].itemcnt);
                    }
                    if (curProfile.AwardList[j].itemid == 3) {
                       //电子核心
                       curElectric += (int)System.Math.Floor(curStar * curProfile.AwardList[j].itemcnt);
                    }
                    if (curProfile.AwardList[j].itemid == 15) {
                        //高分子材料
                        curMineral += (int)System.Math.Floor(curStar * curProfile.AwardList[j].itemcnt);
                    }
                }
            }

            uiNodeDic["resNum2"].GetComponent<UnityEngine.UI.Text>().text = curMineral.ToString();
            uiNodeDic["resNum3"].GetComponent<UnityEngine.UI.Text>().text = curStone.ToString();
            uiNodeDic["resNum4"].GetComponent<UnityEngine.UI.Text>().text = curElectric.ToString();
        }
        else {
            uiNodeDic["resNum2"].GetComponent<UnityEngine.UI.Text>().text = "_ _";
            uiNodeDic["resNum3"].GetComponent<UnityEngine.UI.Text>().text = "_ _";
            uiNodeDic["resNum4"].GetComponent<UnityEngine.UI.Text>().text = "_ _";
        }
    }

    public void CacheItemComponent(GameObject obj, int nRealIndex, int nDataIndex) {
        // Adds a wrapper only when the key is above the current count, which works while keys
        // arrive in order (1, 2, 3). If key 3 arrives first, then 2, then 1, key 1 fails the check
        // (1 > 2 is false), is only logged, and the following lookup misses.
        if (nRealIndex > dismantleList.Count) {
            AccessorItem comp = new AccessorItem(obj, nRealIndex, nDataIndex);
            dismantleList.Add(nRealIndex, comp);
        } else {
            UDebug.Log("item2 =" + nRealIndex+":"+ dismantleList.Count);
        }
    }

    private AccessorItem GetCacheAccessorItem(int key)
    {
        AccessorItem res;
        if (!dismantleList.TryGetValue(key, out res))
        {
            // Returns an empty item (all fields null) on a miss, and InitItemUI would then throw
            // on the first field it touches.
            UDebug.LogError("GetBuildItemComponent failed ,key: " + key);
        }
        return res;
    }


    public void RecycleItemUI() {
        for (int i = 0; i < dismantleList.Count; i++)
        {
        }
    }


    /// <summary>
    /// Reactivates the grandparent hidden in ChangeToAccessorSelelct and makes this screen visible
    /// again.
    /// </summary>
    public void OnClickSureBtn_AccessoriesDismantleView() {
        this.thisGameObject.transform.parent.parent.gameObject.SetActive(true);
        SetVisible(true, 0);
    }

    public void OnGetAccesDismantleSucceed(item_change_info itemChange)
    {
        List<PropData> listData = PropIconHandle.Instance.GetItemDataList(itemChange);
        List<int> listNewItemId = PropIconHandle.Instance.NewItemList;
        // The reward dialog opens only when the change yields at least one item.
        if (listData.Count > 0)
        {
            UIBase<ShowRewardDialogUI>.Instance.ShowUI(listData, listNewItemId, null, EnumShowRewardTitle.GXHD);
        }

        // Removal runs before selectedList.Clear because it needs the ids; the redraw then shows
        // only the picker cell and placeholder totals.
        for (int i = 0; i < selectedList.Count; i++) {
            Singleton<UserManager>.Instance.RemoveAccessoriesProfile(selectedList[i].InstanceID);
        }

        selectedList.Clear();
        ShowAccessoriesDismantleUI();
    }

    public void OnGetAccesDismantleFailed() {
    }


}
