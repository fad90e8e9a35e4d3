using System.Collections.Generic;
using Game.Config;
using Game.UI;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build tab of the dock. Panel one lists the build slots: the open slots (slot_info.shipslotnum)
/// hold the ships being built or waiting for confirmation, then come empty slots, then locked
/// slots up to Miscellaneous 18. An empty slot opens ResearchBuild in dock mode on panel two, a
/// ship being built is offered the speed-up, a finished ship is confirmed, a locked slot is bought
/// once its price is confirmed.
/// Panel one also opens the batch build (DockBuildNumUI) and finishes every ship being built at
/// once (batch completion). sendState is 1 while a slot's request (acceptance, a slot bought) waits
/// for its reply, so taps in between are ignored; its replies set it back to 0. A build leaves it
/// alone: its own screen (ResearchBuild, DockBuildNumUI) waits for it, and a refused build is told
/// to those screens only (DockBuildController.GetWarShipBuildFailed).
/// </summary>
public class DockBuildUI : UIBase<DockBuildUI>
{
    /// <summary>
    /// Cell prefab of one build slot, laid out like the dock's other slot cards: "new_item" for
    /// an empty slot, "normal" for a ship (with "time", "speedup" and "confirm"), "lock_item" for
    /// a locked slot.
    /// </summary>
    private const string SlotPrefab = "Bigkapai_group1_build";

    public int sendState = 0;

    private DockBuildController controller;
    private DockUI.ShowFristUIDele showFirstUICall;
    private GameObject panelOneParent;
    private GameObject panelTwoParent;
    private UIWarpContent uiWarpContent;
    private readonly List<WarShipProfile> slotShips = new List<WarShipProfile>();
    private int openSlotNum;
    private int maxSlotNum;
    private ulong speedUpShipId;

    public override string ComponentName
    {
        get { return "DockBuildUI"; }
    }

    protected override string ComponentPath
    {
        get { return "DockBuildUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    public override void SetController(Controller c)
    {
        controller = c as DockBuildController;
    }

    protected override void OnLoad()
    {
        panelOneParent = GetUIObject("PanelOneParent");
        panelTwoParent = GetUIObject("PanelTwoParent");
        if (panelOneParent != null)
        {
            GameObject scroll = GetUIObject(panelOneParent.transform, "ScrollView");
            if (scroll != null)
            {
                uiWarpContent = scroll.GetComponent<UIWarpContent>();
            }
            EventTriggerListener.Get(GetUIObject(panelOneParent.transform, "Button_buildNum")).onClick = OnClickBuildNum;
            EventTriggerListener.Get(GetUIObject(panelOneParent.transform, "Button_complete")).onClick = OnClickComplete;
        }
        if (uiWarpContent != null)
        {
            uiWarpContent.goItemPrefab = SlotPrefab;
            uiWarpContent.onInitializeItem = RefreshSlotItem;
        }
    }

    protected override void OnUnLoad()
    {
        if (uiWarpContent != null)
        {
            uiWarpContent.Recycle();
        }
        slotShips.Clear();
        sendState = 0;
    }

    /// <summary>
    /// Opened by DockUI under its build node; the slot list shows first.
    /// </summary>
    public void ShowUI(DockUI.ShowFristUIDele showFirstUIFunc, Transform mParent)
    {
        showFirstUICall = showFirstUIFunc;
        SetVisible(true);
        thisTransform.SetParent(mParent);
        ShowSlotPanel();
    }

    public void SendWarShipBuildReq(int glodNum, int fuelNum, int materialNum, ushort itemID)
    {
        if (sendState != 0 || controller == null)
        {
            return;
        }
        controller.SendWarShipBuildReq(glodNum, fuelNum, materialNum, itemID);
    }

    public void SendWarShipBuildListReq(ship_build_req_info info)
    {
        if (sendState != 0 || controller == null)
        {
            return;
        }
        controller.SendWarShipBuildListReq(info);
    }

    /// <summary>
    /// A build was accepted (or the resource input was cancelled): back to the slot list, the
    /// batch build's screen closed.
    /// </summary>
    public void BuildSuccess()
    {
        sendState = 0;
        ShowSlotPanel();
        if (UIBase<DockBuildNumUI>.Instance.IsVisible)
        {
            UIBase<DockBuildNumUI>.Instance.BuildSuccess();
        }
    }

    /// <summary>
    /// The server confirmed that build timers ran out; the slots now show finished ships.
    /// </summary>
    public void TimeEndHuidiao()
    {
        RefreshSlots();
    }

    /// <summary>
    /// Batch completion: the finished ships are shown one after another.
    /// </summary>
    public void PiliangCompleteHuidiao(warship_info[] completeWarships)
    {
        sendState = 0;
        RefreshSlots();
        if (completeWarships == null || completeWarships.Length == 0)
        {
            return;
        }
        List<int> ids = new List<int>();
        for (int i = 0; i < completeWarships.Length; i++)
        {
            ids.Add(completeWarships[i].warshipTid);
        }
        ShowNewShips(ids, 0);
    }

    public void BuyPitSuccess()
    {
        sendState = 0;
        RefreshSlots();
    }

    /// <summary>
    /// A finished ship was confirmed: it leaves its slot and the new-ship screen shows it.
    /// </summary>
    public void ShipAcceSuccess(int warshipTid)
    {
        sendState = 0;
        RefreshSlots();
        UIBase<RecruitShipUI>.Instance.OpenUI(warshipTid, false, 1, false);
    }

    public void SpeedUpSuccess()
    {
        sendState = 0;
        RefreshSlots();
    }

    private void ShowNewShips(List<int> ids, int index)
    {
        bool more = index + 1 < ids.Count;
        UIBase<RecruitShipUI>.Instance.OpenUI(ids[index], more, 1, false);
        if (more)
        {
            UIBase<RecruitShipUI>.Instance.CloseDelegate = () => { ShowNewShips(ids, index + 1); };
        }
    }

    private void ShowSlotPanel()
    {
        if (showFirstUICall != null)
        {
            showFirstUICall(true, panelOneParent, panelTwoParent);
        }
        RefreshSlots();
    }

    /// <summary>
    /// Rebuilds the slot data: ships in Building or Confirm state take the open slots in list
    /// order; slots from shipslotnum up to Miscellaneous 18 are locked.
    /// </summary>
    private void RefreshSlots()
    {
        slotShips.Clear();
        List<WarShipProfile> all = UserManager.Instance.GetAllWarShipList();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].CurrentState == EnumWarshipState.Building || all[i].CurrentState == EnumWarshipState.Confirm)
            {
                slotShips.Add(all[i]);
            }
        }
        openSlotNum = UserManager.Instance.SlotInfo == null ? 0 : UserManager.Instance.SlotInfo.shipslotnum;
        MiscellaneousConfig maxConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(18);
        maxSlotNum = Mathf.Max(openSlotNum, maxConfig != null ? maxConfig.itemId : openSlotNum);

        if (isLoaded && uiWarpContent != null)
        {
            uiWarpContent.Init(maxSlotNum);
        }
    }

    private void RefreshSlotItem(GameObject go, int dataIndex, int realIndex)
    {
        WarShipProfile ship = dataIndex < slotShips.Count ? slotShips[dataIndex] : null;
        bool locked = dataIndex >= openSlotNum;

        SetChildActive(go, "lock_item", locked);
        SetChildActive(go, "new_item", !locked && ship == null);
        SetChildActive(go, "normal", !locked && ship != null);

        if (!locked && ship != null)
        {
            GameObject timeObj = FindChild(go, "normal/time");
            Text timeText = timeObj != null ? timeObj.GetComponent<Text>() : null;
            if (timeText != null)
            {
                long seconds = ship.CurrentState == EnumWarshipState.Building ? System.Math.Max(0L, ship.BuildTime) : 0L;
                timeText.text = string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
            }
            SetChildActive(go, "normal/confirm", ship.CurrentState == EnumWarshipState.Confirm);
            SetChildActive(go, "normal/speedup", ship.CurrentState == EnumWarshipState.Building);
        }

        EventTriggerListener.Get(go).onClick = OnClickSlot;
    }

    private void OnClickSlot(PointerEventData data)
    {
        if (sendState != 0 || controller == null)
        {
            return;
        }
        GameObject go = data.pointerPress;
        while (go != null && go.GetComponent<UIWarpContentItem>() == null)
        {
            go = go.transform.parent != null ? go.transform.parent.gameObject : null;
        }
        if (go == null)
        {
            return;
        }
        int index = go.GetComponent<UIWarpContentItem>().Index;
        if (index >= openSlotNum)
        {
            // A locked slot is bought once its price (Miscellaneous 18, the entry at the slots open
            // less two, as the server takes it) is confirmed.
            string ask = string.Format(DataCenter.Instance.GetConfigData<TranslationConfig>(2203211).text,
                DataCenter.Instance.GetConfigData<MiscellaneousConfig>(18).itemList[openSlotNum - 2].itemcnt);
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, ask, string.Empty,
                DataCenter.Instance.GetConfigData<TranslationConfig>(73178).text, DataCenter.Instance.GetConfigData<TranslationConfig>(73177).text, null, SureBuyPit);
            return;
        }
        WarShipProfile ship = index < slotShips.Count ? slotShips[index] : null;
        if (ship == null)
        {
            // An empty slot: resource input in dock mode on the second panel.
            Transform root = panelTwoParent != null ? panelTwoParent.transform : thisTransform;
            UIBase<ResearchBuild>.Instance.ShowUI(root, true, showFirstUICall, panelOneParent, panelTwoParent);
        }
        else if (ship.CurrentState == EnumWarshipState.Confirm)
        {
            sendState = 1;
            controller.SendWarShipAcceptReq(ship.warshipInfo.warshipId);
        }
        else if (ship.CurrentState == EnumWarshipState.Building)
        {
            // The speed-up: one quick-build item finishes the ship, once confirmed.
            speedUpShipId = ship.warshipInfo.warshipId;
            string[] text = DataCenter.Instance.GetConfigData<TranslationConfig>(2203213).text.Split(',');
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.BigCharaImg, EnumBtnTipsType.TwoBtn, text[0], text[1],
                DataCenter.Instance.GetConfigData<TranslationConfig>(73178).text, DataCenter.Instance.GetConfigData<TranslationConfig>(73177).text, null, SureSpeedUp);
            ToolTipBoxUI.Instance.SetIconAndNum(DataCenter.Instance.GetConfigData<ItemConfig>(5004).icon, 1, "material");
        }
    }

    private void SureBuyPit()
    {
        sendState = 1;
        controller.SendBuyPitReq();
    }

    private void SureSpeedUp()
    {
        UIBase<DockUI>.Instance.Controller.SendWarShipClearcdReq(speedUpShipId, (byte)EnumDockSpeedUp.Build);
    }

    private void OnClickBuildNum(PointerEventData data)
    {
        UIManager.Instance.Forward(UIBase<DockBuildNumUI>.Instance);
    }

    /// <summary>
    /// Batch completion: every ship being built, finished at once for the quick-build item.
    /// </summary>
    private void OnClickComplete(PointerEventData data)
    {
        batch_complete_sendinfo info = new batch_complete_sendinfo();
        info.shipids = slotShips.FindAll(s => s.CurrentState == EnumWarshipState.Building).ConvertAll(s => s.warshipInfo.warshipId).ToArray();
        info.completenum = (short)info.shipids.Length;
        controller.PiliangComplete(info);
    }

    private static GameObject FindChild(GameObject go, string path)
    {
        Transform t = go.transform.Find(path);
        return t != null ? t.gameObject : null;
    }

    private static void SetChildActive(GameObject go, string path, bool active)
    {
        GameObject child = FindChild(go, path);
        if (child != null)
        {
            child.SetActive(active);
        }
    }
}
