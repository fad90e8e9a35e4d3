/*
 * Builds a screen that lists war zones as toggle buttons and shows the selected zone's map, with
 * one icon per zone task. Choosing a zone goes through SwitchWarZone: for an unlocked zone it asks
 * the controller for task infos, and for a locked zone it shows a tip. OnSwitchWarZone then
 * highlights the matching button and hands the zone and its task list to
 * WarZoneTaskCollectionPanel. That panel loads the map, spawns icons that follow star anchors, and
 * picks a task for the detail cell. The nested helpers mostly follow Create, then SetData, then
 * ResetData, then Destroy, and SetData clears leftover state by calling ResetData first. Shared
 * state lives in CurrentWarZoneId here and in UserManager's CurrentWarZoneId,
 * CurrentWarZoneTaskPos and LastWarZoneTaskPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommissionUI : UIBase<CommissionUI>    
{
    public override string ComponentName
    {
        get { return "CommissionUI"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get
        {
            return Game.UI.EnumUIType.Camp;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "CommissionUI";
        }
    }

    /// <summary>
    /// The 'as' cast leaves the field null when c is not a CommissionController. OnLoad passes
    /// whatever this field holds to the task panel, and the panel's cells keep that reference.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as CommissionController;
    }

    #region data
    private CommissionController controller;

    /// <summary>
    /// The shared ResourceItemUI is placed under this transform each time the screen becomes
    /// visible.
    /// </summary>
    private Transform resourcesParent;
    /// <summary>
    /// OnVisible fills this with the player's total diamonds, formatted through font_DiamondNum.
    /// </summary>
    private Text diamondText;
    private Game.Config.TranslationConfig font_DiamondNum;

    #endregion

    #region data warzone

    /// <summary>
    /// Created once in OnLoad and destroyed only in OnUnLoad. Between those it is cleared on every
    /// show and hide, while the loaded map stays.
    /// </summary>
    private WarZoneTaskCollectionPanel warZoneTaskCollectionPanel;

    /// <summary>
    /// Rebuilt on every OnVisible and emptied in OnDisVisible, so while the screen is visible it
    /// holds one entry per war zone.
    /// </summary>
    private List<WarZoneButton> warZoneButtons = new List<WarZoneButton>();

    /// <summary>
    /// When true, OnVisible opens the lowest unlocked zone instead of restoring
    /// UserManager.CurrentWarZoneId. OnClose and OnUnLoad set it back to false.
    /// </summary>
    public bool First = false;

    private GameObject warZoneTaskIconGroup;
    private GameObject warZoneButtonParent;
    private RectTransform warZoneButtonParentTransform;
    private VerticalLayoutGroup warZoneButtonParentLayoutGroup;
    /// <summary>
    /// Zone whose tasks are on display, or -1 for none. OnSwitchWarZone sets it, and
    /// ExecuteWarZoneTask, CancelWarZoneTask and RefeshWarZoneTaskInfo read it.
    /// </summary>
    private int CurrentWarZoneId = -1;

    #endregion

    /// <summary>
    /// Resolves child objects once by their paths. It then creates the task panel with three
    /// callbacks, so the detail cell's execute and cancel buttons, and the icons' refresh requests,
    /// all come back to this screen.
    /// </summary>
    protected override void OnLoad()
    {
        #region warzone
        font_DiamondNum = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012356);
        // Scroll view content. OnVisible parents the zone buttons here and resizes its height to
        // fit them.
        warZoneButtonParent = GetUIObject("WarZoneToggleGroup/Scroll View/Viewport/Content").gameObject;
        warZoneButtonParentTransform = warZoneButtonParent.GetComponent<RectTransform>();
        warZoneButtonParentLayoutGroup = warZoneButtonParent.GetComponent<VerticalLayoutGroup>();
        warZoneTaskIconGroup = GetUIObject("WarZoneTaskIconGroup");
        #endregion

        #region 资源条
        resourcesParent = GetUIObject("R_resource/Res").transform;
        diamondText = GetUIObject("R_resource/floor_Diamonds/Text_in").GetComponent<Text>();
        #endregion

        #region txt
        warZoneTaskCollectionPanel = new WarZoneTaskCollectionPanel();
        // SwitchWarZone is passed as the panel's refresh callback, so task icons can trigger a new
        // request for zone data.
        warZoneTaskCollectionPanel.Create(controller, warZoneTaskIconGroup, ExecuteWarZoneTask, CancelWarZoneTask, SwitchWarZone);
        #endregion

        #region click
        // Closing goes through OnClose, which also clears First before returning to the camp
        // screen.
        EventTriggerListener.Get(GetUIObject("Title_Group/CloseBtn")).onClick = OnClose;
        EventTriggerListener.Get(GetUIObject("HelpBtn")).onClick = HelpBtn;
        #endregion
    }

    /// <summary>
    /// The steps run in this order: show the resource bar, build the buttons, size the content,
    /// clear the panel, reset the camera, select a zone, and finally request reward info. Selection
    /// comes after the buttons exist so that OnSwitchWarZone has buttons to highlight.
    /// </summary>
    protected override void OnVisible()
    {
       
        ResourceItemUI.Instance.ShowUI(resourcesParent, false);
        UpdateResource();

        // One button is made per entry, in the order the list is returned.
        List<WarZoneData> warZoneDatas = UserManager.Instance.GetAllWarZoneData();

        font_DiamondNum.SetText(diamondText, UserManager.Instance.GetAllDiamond());

        for (int i = 0; i < warZoneDatas.Count; i++)
        {
            WarZoneButton warZoneButton = new WarZoneButton();
            // Create must come before SetData, because SetData looks up children of the root
            // object that Create loads.
            GameObject warZoneButtonGO = warZoneButton.Create(controller, SwitchWarZone);
            // Assigning transform.parent keeps the world transform, so the local scale is reset to
            // one right after.
            warZoneButtonGO.transform.parent = warZoneButtonParent.transform;
            warZoneButtonGO.transform.localScale = Vector3.one;
            warZoneButton.SetData(warZoneDatas[i]);
            warZoneButtons.Add(warZoneButton);
        }

        // Content height is spacing times the zone count plus one button's height. For example,
        // spacing 10, four zones and a button height of 80 give 10*4+80 = 120. The count check
        // stops warZoneButtons[0] from being read on an empty list; with no zones the height stays
        // 0.
        float ContentHight = 0;

        if (warZoneDatas.Count > 0)
        {
            ContentHight = (warZoneButtonParentLayoutGroup.spacing * warZoneDatas.Count) + (warZoneButtons[0].Transform.sizeDelta.y);
        }

        warZoneButtonParentTransform.sizeDelta = new Vector2(warZoneButtonParentTransform.sizeDelta.x, ContentHight);


        // Removes task icons left over from the previous visit before a zone is chosen.
        warZoneTaskCollectionPanel.ResetData();

        CameraController.Instance.ResetCommissionCameraPos();


        if (First)
        {
            // Returns -1 when no zone is unlocked, and in that case no zone is selected.
            int warZoneId = UserManager.Instance.GetMinUnLockWarZoneId();
            if (warZoneId != -1)
                SwitchWarZone(warZoneId);
        }
        else
        {
            // Restores the zone that ExecuteWarZoneTask stored before moving to the team screen. A
            // value of -1 leaves nothing selected.
            if (UserManager.Instance.CurrentWarZoneId != -1)
                SwitchWarZone(UserManager.Instance.CurrentWarZoneId);
        }

        EventCenter.Instance.SendEvent(EnumEventType.GetWarZoneTaskRewardInfo);
    }

    /// <summary>
    /// Destroys the button objects so the next OnVisible can rebuild them without duplicates. The
    /// panel's icons are cleared, but its map object stays until a different zone is shown or the
    /// screen unloads.
    /// </summary>
    protected override void OnDisVisible()
    {
        for (int i = 0; i < warZoneButtons.Count; i++)
        {
            warZoneButtons[i].Destroy();
        }
        warZoneButtons.Clear();
        warZoneTaskCollectionPanel.ResetData();
    }

    /// <summary>
    /// Hides and unloads the resource bar if it was loaded, destroys the panel, and unloads the two
    /// prefabs by the names WarZoneButton and WarZoneTaskIcon use to load them. It also resets
    /// CurrentWarZoneId and First, so the next load starts with no zone.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (ResourceItemUI.Instance.IsLoad)
        {
            ResourceItemUI.Instance.SetVisible(false);
            ResourceItemUI.Instance.UnLoad();
        }

        warZoneTaskCollectionPanel.Destroy();
        Summoner.AssetManager.Unload("WarZoneToggle");
        Summoner.AssetManager.Unload("WarZoneTaskIcon");

        CurrentWarZoneId = -1;

        First = false;
    }

    public void UpdateResource()
    {
    }

    void HelpBtn(PointerEventData eventData)
    {
        // Opens the guide tip for the commission plane, with no callback.
        GuideTipUI.Instance.OpenUI(EnumTipPlane.Commission, null);
    }

    #region UIEvent
    private void OnClose(PointerEventData eventData)
    {
        First = false;
        // Clearing First means a later reopen restores the stored zone unless a caller sets First
        // again.
        UIManager.Instance.Backward(true, CampUI.Instance);
    }
    #endregion

    #region WarZone

    /// <summary>
    /// Highlights only the button whose Id equals warZoneId, so exactly one button is selected when
    /// that zone has a button. It then pulls the zone and its task list from UserManager into the
    /// panel. CurrentWarZoneId is recorded last.
    /// </summary>
    public void OnSwitchWarZone(int warZoneId)
    {
        for (int i = 0; i < warZoneButtons.Count; i++)
        {
            warZoneButtons[i].SetState(warZoneButtons[i].Id == warZoneId);
        }

        WarZoneData warZoneData = UserManager.Instance.GetWarZoneDataById(warZoneId);
        List<WarZoneTaskDate> warZoneTaskDatas = UserManager.Instance.GetAllWarZoneTaskData(warZoneId);
        warZoneTaskCollectionPanel.SetData(warZoneData, warZoneTaskDatas);
        CurrentWarZoneId = warZoneId;
    }

    /// <summary>
    /// For an unlocked zone this only sends a request and changes nothing on screen here. For a
    /// locked zone it shows a tip naming the first unmet condition: the level rate is checked
    /// before the player level, and no tip appears when both are met.
    /// </summary>
    public void SwitchWarZone(int warZoneId)
    {
        if (UserManager.Instance.IsWarZoneIdUnLocked(warZoneId))
        {
            controller.SendGetWarZoneTaskInfos(warZoneId);
        }
        else
        {
            CommissionConfig config = DataCenter.Instance.GetConfigData<CommissionConfig>(warZoneId);

            string forballidys1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(67996).text;
            string forballidys2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(67997).text;

            // The rate is scaled by 100 before comparison. For example, a rate of 0.85 becomes 85,
            // which passes a configured rate of 80.
            float levelRate = UserManager.Instance.GetLevelRate(config.LevelRate.id) * 100;
            bool isLevelRateEnough = levelRate >= config.LevelRate.rate;
            // Formats the hundreds digit and the units digit of the level id. For example, id
            // 10203 gives (10203/100)%10 = 2 and 10203%10 = 3, which produces "2-3" for the first
            // tip.
            int Id1 = (config.LevelRate.id / 100) % 10;
            int Id2 = (config.LevelRate.id) % 10;
            string Id = Id1 + "-" + Id2;
            bool isPlayerLevelEnough = UserManager.Instance.PlayerLevel >= config.PlayerLevel;

            // At most one tip is shown per click.
            if (!isLevelRateEnough)
                UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(forballidys1, Id));
            else if (!isPlayerLevelEnough)
                UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(forballidys2, config.unlockCondition2));
        }
    }

    /// <summary>
    /// Stores the zone and task position in UserManager before moving forward to the team screen.
    /// On return, OnVisible restores the zone from CurrentWarZoneId, and the panel's SetData can
    /// reselect the task from CurrentWarZoneTaskPos.
    /// </summary>
    public void ExecuteWarZoneTask(int warZoneTaskPos)
    {
        UserManager.Instance.CurrentWarZoneId = CurrentWarZoneId;
        UserManager.Instance.CurrentWarZoneTaskPos = warZoneTaskPos;
        UIManager.Instance.Forward(CommissionTeamUI.Instance);
    }

    public void CancelWarZoneTask(int warZoneTaskPos, int teamId)
    {
        // Cancels within the zone currently on display, so CurrentWarZoneId must not be -1 when
        // the cancel button is used.
        controller.SendCancelWarZoneTask(CurrentWarZoneId, warZoneTaskPos, teamId);
    }

    /// <summary>
    /// Requests the displayed zone's task data again, and does nothing when no zone is on display.
    /// </summary>
    public void RefeshWarZoneTaskInfo()
    {
        if (CurrentWarZoneId!=-1)
        {
            SwitchWarZone(CurrentWarZoneId);
        }
    }

    /// <summary>
    /// Owns the zone map, the task icons, the detail cell and the crosshair marker. It is built
    /// once by Create, and each SetData replaces the icons and selects a task.
    /// </summary>
    public class WarZoneTaskCollectionPanel
    {
        private CommissionController controller;
        private WarZoneData warZoneData;
        private GameObject mapParent;
        private Transform mapContent;
        private Transform iconContent;
        private Transform starsContent;
        private GameObject warZoneTaskInfoPanel;
        private GameObject warZoneTaskSelect;

        private Action<int> executeAction;
        private Action<int, int> cancelAction;
        private Action<int> refeshAction;

        /// <summary>
        /// SetData replaces this with the caller's list, and each entry in it gets the follower of
        /// its icon.
        /// </summary>
        private List<WarZoneTaskDate> warZoneTaskDatas = new List<WarZoneTaskDate>();
        private List<WarZoneTaskIcon> warZoneTaskIcons = new List<WarZoneTaskIcon>();

        private WarZoneTaskInfoCell warZoneTaskInfoCell = new WarZoneTaskInfoCell();
        private WarZoneTaskIconSelect warZoneTaskSelectIcon = new WarZoneTaskIconSelect();

        /// <summary>
        /// PosId of the selected task, or -1 for none. SwitchWarZoneTask sets it and Destroy resets
        /// it.
        /// </summary>
        private int CurrentWarZoneTaskPos = -1;

        /// <summary>
        /// ResetData runs first against empty lists and unset fields, so each of its steps either
        /// skips or does nothing. The children MapContent, IconContent, WarZoneTaskInfoItem and
        /// Select must exist under mapParent.
        /// </summary>
        public void Create(CommissionController controller, GameObject mapParent,Action<int> executeAction, Action<int, int> cancelAction, Action<int> refeshAction)
        {
            ResetData();
            this.controller = controller;
            this.mapParent = mapParent;
            this.executeAction = executeAction;
            this.cancelAction = cancelAction;
            this.refeshAction = refeshAction;

            mapContent = mapParent.transform.Find("MapContent");
            iconContent = mapParent.transform.Find("IconContent");

            warZoneTaskInfoPanel = mapParent.transform.Find("WarZoneTaskInfoItem").gameObject;
            warZoneTaskInfoCell.Create(controller,warZoneTaskInfoPanel, executeAction, cancelAction);

            warZoneTaskSelect = mapParent.transform.Find("Select").gameObject;
            warZoneTaskSelectIcon.Create(controller,warZoneTaskSelect);
        }

        /// <summary>
        /// The loaded map is reused when the first child's name contains warZoneData.Map as a
        /// substring. Otherwise the old map is destroyed and a new one is loaded. starsContent is
        /// only looked up again when a new map is loaded, so a reused map keeps its earlier anchor
        /// lookup.
        /// </summary>
        public void SetData(WarZoneData warZoneData, List<WarZoneTaskDate> warZoneTaskDatas)
        {
            ResetData();
            this.warZoneData = warZoneData;
            this.warZoneTaskDatas = warZoneTaskDatas;

            GameObject map = null;
            if (mapContent.childCount > 0 && mapContent.GetChild(0).gameObject.name.Contains(warZoneData.Map))
            {
                //exist
            }
            else
            {
                DestroyMap();
                map = Summoner.AssetManager.LoadGameObjectSync(warZoneData.Map);
                map.transform.SetParent(mapContent, false);
                // The map is parented with worldPositionStays false and then scaled to 50 on every
                // axis.
                map.transform.localScale = new Vector3(50, 50, 50);
                starsContent = map.transform.Find("map_p/starsContent");
            }

            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                WarZoneTaskIcon warZoneTaskIcon = new WarZoneTaskIcon();
                GameObject warZoneTaskIconGO = warZoneTaskIcon.Create(controller,SwitchWarZoneTask, refeshAction);
                warZoneTaskIconGO.transform.parent = iconContent;
                warZoneTaskIconGO.transform.localScale = Vector3.one;

                // The star child named after the task's Pos becomes the anchor for the icon, so
                // every Pos must match a child name under starsContent.
                GameObject indicate = starsContent.Find(warZoneTaskDatas[i].Pos.ToString()).gameObject;
                RectTransform rectTransform = warZoneTaskIconGO.GetComponent<RectTransform>();

                // 定制
                Follow3DObject follow3D = Follow3DObject.Get(warZoneTaskIconGO);
                // The follower is stored in the task data so SwitchWarZoneTask can attach the
                // marker to the selected icon.
                follow3D.offset = Vector3.zero;
                follow3D.SetTarget(indicate.transform, false, false);
                warZoneTaskDatas[i].follow3D = follow3D;

                warZoneTaskIcon.SetData(warZoneData, warZoneTaskDatas[i]);

                warZoneTaskIcons.Add(warZoneTaskIcon);
            }

            iconContent.gameObject.SetActive(true);

            // Task selection falls through these choices in order: UserManager.LastWarZoneTaskPos,
            // then UserManager.CurrentWarZoneTaskPos, then the first task with a team, then the
            // first task in the list. When the list is empty, only a warning is logged.
            int warZoneTaskPos = GetFirstExecuteWarZoneTaskPos();

            if (UserManager.Instance.LastWarZoneTaskPos!=-1)
            {
                SwitchWarZoneTask(UserManager.Instance.LastWarZoneTaskPos);
            }
            else if (UserManager.Instance.CurrentWarZoneTaskPos != -1)
            {
                SwitchWarZoneTask(UserManager.Instance.CurrentWarZoneTaskPos);
            }
            else if (warZoneTaskPos!=-1)
            {
                SwitchWarZoneTask(warZoneTaskPos);
            }
            else if (warZoneTaskDatas.Count > 0)
            {
                SwitchWarZoneTask(warZoneTaskDatas[0].PosId);
            }
            else
            {
                UDebug.LogWarning("战区任务数量为零");
            }
        }

        /// <summary>
        /// Destroys the icon objects, clears the detail cell and hides the marker. It does not
        /// touch the map or warZoneTaskDatas.
        /// </summary>
        public void ResetData()
        {
            for (int i = 0; i < warZoneTaskIcons.Count; i++)
            {
                warZoneTaskIcons[i].Destroy();
            }

            warZoneTaskIcons.Clear();

            warZoneTaskInfoCell.ResetData();
            warZoneTaskSelectIcon.ResetData();

        }

        /// <summary>
        /// Unlike ResetData, this also destroys the map and tears down the detail cell and marker.
        /// After this, Create must run again before further use.
        /// </summary>
        public void Destroy()
        {
            DestroyMap();
            ResetData();

            warZoneTaskInfoCell.Destroy();
            warZoneTaskSelectIcon.Destroy();

            CurrentWarZoneTaskPos = -1;
        }

        /// <summary>
        /// Counts down from the last child so each index still refers to an existing child while
        /// the loop runs.
        /// </summary>
        private void DestroyMap()
        {
            int count = mapContent.childCount;
            for (int i = count - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(mapContent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Scans the whole list for a matching PosId, and the last match wins. The match is then
        /// used directly, so id must be the PosId of a task in the current list. Finally it sets
        /// the selected look on every icon whose Id equals id and clears it on the others.
        /// </summary>
        private void SwitchWarZoneTask(int id)
        {
            int wzPos = -1;
            WarZoneTaskDate warZoneTaskData = null;
            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                if (warZoneTaskDatas[i].PosId == id)
                {
                    warZoneTaskData = warZoneTaskDatas[i];
                    wzPos = i;
                }
            }
            warZoneTaskInfoCell.SetData(warZoneData, warZoneTaskData);
            // Gives the selected icon's follower the marker's SetData, so the crosshair lines are
            // placed from the Vector2 values that follower reports.
            warZoneTaskData.follow3D.SetNoLerpCallBack(warZoneTaskSelectIcon.SetData);

            CurrentWarZoneTaskPos = id;
            for (int i = 0; i < warZoneTaskIcons.Count; i++)
            {
                warZoneTaskIcons[i].SetState(warZoneTaskIcons[i].Id == CurrentWarZoneTaskPos);
            }
        }

        /// <summary>
        /// Returns the PosId of the first task in list order whose TeamId is at least 1, or -1 when
        /// no task has a team.
        /// </summary>
        private int GetFirstExecuteWarZoneTaskPos()
        {
            int warZoneTaskPos = -1;
            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                if (warZoneTaskDatas[i].TeamId >= 1)
                {
                    warZoneTaskPos = warZoneTaskDatas[i].PosId;
                    break;
                }
            }
            return warZoneTaskPos;
        }
    }

    /// <summary>
    /// One toggle per war zone, loaded from the WarZoneToggle prefab. Create must run before
    /// SetData, SetState or Destroy.
    /// </summary>
    public class WarZoneButton
    {
        private CommissionController controller;
        private WarZoneData warZoneData;
        private GameObject parent;
        private GameObject root;
        private RectTransform transform;
        private GameObject llock;
        private GameObject black;
        private Text nameText;
        private Animation anim;
        private Action<int> switchAction;
        /// <summary>
        /// Tracks the highlighted state so the label animation only plays when the state changes.
        /// </summary>
        private bool select;

        /// <summary>
        /// Reads warZoneData, so this is only valid after SetData.
        /// </summary>
        public int Id
        {
            get
            {
                return warZoneData.Id;
            }
        }

        public RectTransform Transform
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// Loads the prefab synchronously and caches its parts. The caller does the parenting and
        /// scaling.
        /// </summary>
        public GameObject Create(CommissionController controller, Action<int> switchAction)
        {
            ResetData();
            this.controller = controller;
            this.switchAction = switchAction;

            root = Summoner.AssetManager.LoadGameObjectSync("WarZoneToggle");
            transform = root.GetComponent<RectTransform>();
            nameText = root.transform.Find("Button_group/Text").GetComponent<Text>();
            llock = root.transform.Find("Button_group/lock").gameObject;
            black = root.transform.Find("Button_group/But_Label_black").gameObject;
            anim = root.GetComponent<Animation>();

            return root;
        }

        /// <summary>
        /// Makes sure Button_group has an Image and a Button, then adds a click listener that calls
        /// switchAction with this zone's Id. Each call adds one more listener, and only Destroy
        /// removes them.
        /// </summary>
        public void SetData(WarZoneData warZoneData)
        {
            ResetData();

            this.warZoneData = warZoneData;

            GameObject buttonGroup = root.transform.Find("Button_group").gameObject;
            Image image = buttonGroup.GetComponent<Image>();
            if (image == null)
            {
                image = buttonGroup.AddComponent<Image>();
            }
            // Zero alpha keeps the image invisible while still giving the button a graphic that
            // can receive pointer clicks.
            image.color = new UnityEngine.Color(0.00f, 0.00f, 0.00f, 0.00f);
            Button button = buttonGroup.GetComponent<Button>();
            if (button == null)
            {
                button = buttonGroup.AddComponent<Button>();
            }
            button.onClick.AddListener(() =>
            {
                switchAction(warZoneData.Id);
            });

            // The displayed name comes from the translation entry keyed by the zone config's name.
            Game.Config.TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(warZoneData.Config.name);
            translationConfig.SetText(nameText);

            // The lock and black overlays show while the zone is locked. The button still reacts
            // to clicks, and SwitchWarZone answers with a tip.
            llock.SetActive(!warZoneData.IsUnLock);
            black.SetActive(!warZoneData.IsUnLock);
        }

        public void ResetData()
        {
            ResetState();
        }

        /// <summary>
        /// Removes the click listeners before destroying the root, then nulls the root so later use
        /// fails instead of touching a destroyed object.
        /// </summary>
        public void Destroy()
        {
            ResetData();

            GameObject buttonGroup = root.transform.Find("Button_group").gameObject;
            Button button = buttonGroup.GetComponent<Button>();
            if (button!=null)
            {
                button.onClick.RemoveAllListeners();
            }

            UnityEngine.Object.Destroy(root);
            root = null;
        }

        /// <summary>
        /// The animation plays only on a change, running backward when deselecting. The switch
        /// sound plays on every call with select true, even for the button that was already
        /// selected.
        /// </summary>
        public void SetState(bool select)
        {
            if (this.select != select)
            {
                Util.PlayStartOrBackAnimation(anim, "Label_item", !select);
                this.select = select;
            }

            if (select == true)
            {
                OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship", null, null, null, false, false, 1);
                EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo, 0f);
            }
        }

        /// <summary>
        /// Plays the label animation backward if the button was selected, then marks it unselected.
        /// </summary>
        public void ResetState()
        {
            if (select)
            {
                Util.PlayStartOrBackAnimation(anim, "Label_item", true);
            }
            select = false;
        }
    }

    /// <summary>
    /// Task icon built from the WarZoneTaskIcon prefab. It shows its Normal child when the task has
    /// no team and its Execute child when TeamId is at least 1.
    /// </summary>
    public class WarZoneTaskIcon
    {
        private CommissionController controller;
        private WarZoneData warZoneData;
        private WarZoneTaskDate warZoneTaskData;
        private GameObject parent;
        private GameObject root;
        private RectTransform transform;
        private Action<int> switchAction;
        private Action<int> refeshAction;

        /// <summary>
        /// Both parts are built together with the icon and configured in the same Create and
        /// SetData calls.
        /// </summary>
        WarZoneTaskIconNormal nromal = new WarZoneTaskIconNormal();
        WarZoneTaskIconExecute execute = new WarZoneTaskIconExecute();

        public int Id
        {
            get
            {
                return warZoneTaskData.PosId;
            }
        }

        public GameObject Create(CommissionController controller, Action<int> switchAction, Action<int> refeshAction)
        {
            ResetData();

            this.controller = controller;
            this.switchAction = switchAction;
            this.refeshAction = refeshAction;

            root = Summoner.AssetManager.LoadGameObjectSync("WarZoneTaskIcon");
            transform = root.GetComponent<RectTransform>();

            // Both parts report clicks through the same switchAction, but only the Execute part
            // receives the refresh callback.
            nromal.Create(controller, root.transform.Find("Normal").gameObject,switchAction);
            execute.Create(controller, root.transform.Find("Execute").gameObject, switchAction, refeshAction);

            return root;
        }

        public void SetData(WarZoneData warZoneData, WarZoneTaskDate warZoneTaskData)
        {
            ResetData();

            this.warZoneData = warZoneData;
            this.warZoneTaskData = warZoneTaskData;
            
            nromal.SetData(warZoneData, warZoneTaskData);
            execute.SetData(warZoneData, warZoneTaskData);

            // At most one of the two parts is visible after SetData, chosen by whether a team is
            // assigned.
            if (warZoneTaskData.TeamId >= 1)
            {
                nromal.Hide();
                execute.Show();
            }
            else
            {
                nromal.Show();
                execute.Hide();
            }
        }

        /// <summary>
        /// Hides both parts. SetData then shows exactly one of them again.
        /// </summary>
        public void ResetData()
        {
            nromal.ResetData();
            execute.ResetData();

            nromal.Hide();
            execute.Hide();
        }

        public void Destroy()
        {
            ResetData();

            nromal.Destroy();
            execute.Destroy();

            UnityEngine.Object.Destroy(root);
            root = null;
        }

        /// <summary>
        /// Only the Normal part has a selected look, so selection is not visible while the Execute
        /// part is shown.
        /// </summary>
        public void SetState(bool select)
        {
            nromal.SetState(select);
        }

        public void ResetState()
        {
            nromal.ResetState();
        }
    }

    //未开始时的图标
    public class WarZoneTaskIconNormal
    {
        private CommissionController controller;
        private WarZoneData warZoneData;
        private WarZoneTaskDate warZoneTaskData;

        private GameObject root;

        private GameObject selectGO;
        private GameObject deSelectGO;

        private Text timeText;
        private Text nameText;

        private Game.Config.TranslationConfig font_IconName;
        private Game.Config.TranslationConfig font_IconTime;

        private Action<int> switchAction;

        /// <summary>
        /// Translation configs are fetched when the object is constructed, so DataCenter must be
        /// ready whenever a WarZoneTaskIcon is created.
        /// </summary>
        public WarZoneTaskIconNormal()
        {
            font_IconName = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012361);
            font_IconTime = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012366);
        }

        public int Id
        {
            get
            {
                return warZoneTaskData.PosId;
            }
        }

        /// <summary>
        /// ResetData runs before the child lookups, and its null checks make that call do nothing
        /// here.
        /// </summary>
        public void Create(CommissionController controller, GameObject root, Action<int> switchAction)
        {
            ResetData();

            this.controller = controller;
            this.switchAction = switchAction;
            this.root = root;

            timeText = root.transform.Find("Time").GetComponent<Text>();
            nameText = root.transform.Find("Name").GetComponent<Text>();
            selectGO = root.transform.Find("Type").gameObject;
            deSelectGO = root.transform.Find("TypeBG").gameObject;
        }

        /// <summary>
        /// The click handler is assigned with '=', so calling SetData again replaces the previous
        /// handler instead of adding another one.
        /// </summary>
        public void SetData(WarZoneData warZoneData, WarZoneTaskDate warZoneTaskData)
        {
            ResetData();
            this.warZoneData = warZoneData;
            this.warZoneTaskData = warZoneTaskData;

            font_IconTime.SetText(timeText, controller.GetTimeString(warZoneTaskData));
            font_IconName.SetText(nameText, controller.GetWarZoneTaskName(warZoneTaskData));

            EventTriggerListener.Get(root).onClick = (eventData) => {
                if (switchAction != null)
                {
                    switchAction(Id);
                }
            };
        }

        public void Show()
        {
            if (root != null)
                root.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (root != null)
                root.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the default look: empty texts, the Type child hidden and TypeBG shown. Each
        /// step is skipped until Create has found its object.
        /// </summary>
        public void ResetData()
        {
            if (timeText != null)
                font_IconTime.SetText(timeText, string.Empty);

            if (nameText != null)
                font_IconName.SetText(nameText, string.Empty);

            if (selectGO != null)
                selectGO.SetActive(false);

            if (deSelectGO != null)
                deSelectGO.SetActive(true);
        }

        /// <summary>
        /// Type and TypeBG are always opposite to each other. This needs Create to have run, since
        /// the objects are used without null checks.
        /// </summary>
        public void SetState(bool select)
        {
            if (select)
            {
                selectGO.SetActive(true);
                deSelectGO.SetActive(false);
            }
            else
            {
                selectGO.SetActive(false);
                deSelectGO.SetActive(true);
            }
        }

        public void ResetState()
        {
        }

        public void Destroy()
        {
            ResetData();
        }
    }

    //执行时的图标
    public class WarZoneTaskIconExecute
    {
        private CommissionController controller;
        private WarZoneData warZoneData;
        private WarZoneTaskDate warZoneTaskData;
        private GameObject root;

        #region piece

        private Text timeText;
        private Text nameText;

        private Text teamText;
        private Image teamLeaderImage;

        #endregion

        private Action<int> switchAction;
        private Action<int> refeshAction;

        /// <summary>
        /// The running countdown is kept so ResetData can stop it. Without this, a second SetData
        /// would leave two countdowns writing to the same text.
        /// </summary>
        private IEnumerator currentCountDownCoroutine;

        private Game.Config.TranslationConfig font_PiecesTimeText;
        private Game.Config.TranslationConfig font_PiecesNameText;
        private Game.Config.TranslationConfig font_PiecesTeamText;

        /// <summary>
        /// Fetches its three translation configs at construction, like the Normal part.
        /// </summary>
        public WarZoneTaskIconExecute()
        {
            font_PiecesTimeText = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012364);
            font_PiecesNameText = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012367);
            font_PiecesTeamText = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012365);
        }

        public int Id
        {
            get
            {
                return warZoneTaskData.PosId;
            }
        }

        /// <summary>
        /// The click handler is registered once here, and it reads Id at click time, so it follows
        /// whichever task the last SetData gave.
        /// </summary>
        public void Create(CommissionController controller, GameObject root, Action<int> switchAction, Action<int> refeshAction)
        {
            ResetData();

            this.controller = controller;
            this.switchAction = switchAction;
            this.refeshAction = refeshAction;
            this.root = root;

            #region piece

            timeText = root.transform.Find("Time").GetComponent<Text>();
            nameText = root.transform.Find("Blood/Name").GetComponent<Text>();
            teamText = root.transform.Find("JianDui/Team").GetComponent<Text>();
            teamLeaderImage = root.transform.Find("Role/role").GetComponent<Image>();

            #endregion

            EventTriggerListener.Get(root).onClick = (eventData) => {
                if (switchAction!=null)
                {
                    switchAction(Id);
                }
            };
        }

        public void SetData(WarZoneData warZoneData, WarZoneTaskDate warZoneTaskData)
        {
            ResetData();

            this.warZoneData = warZoneData;
            this.warZoneTaskData = warZoneTaskData;

            #region piece

            font_PiecesTimeText.SetText(timeText, controller.GetTimeString(warZoneTaskData));
            font_PiecesNameText.SetText(nameText,controller.GetWarZoneTaskName(warZoneTaskData));
            // The team text shows the raw TeamId value.
            font_PiecesTeamText.SetText(teamText, warZoneTaskData.TeamId);
            teamLeaderImage.sprite = controller.GetWarZoneTaskTeamLeaderSprite(warZoneTaskData);

            #endregion

            // A countdown is started only for tasks with a team. It receives timeText as its only
            // target and uses the same formatter as the static time text.
            if (warZoneTaskData.TeamId > 0)
            {
                var timerList = new List<Text>();

                timerList.Add(timeText);

                currentCountDownCoroutine = controller.CountDownCoroutine(warZoneData, warZoneTaskData, timerList, font_PiecesTimeText, true);

                CoroutineManager.Instance.StartCoroutine(currentCountDownCoroutine);
            }
        }

        public void Show()
        {
            if (root != null)
                root.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (root!=null)
                root.gameObject.SetActive(false);
        }

        /// <summary>
        /// Puts the time text back to "00:00:00" and stops any running countdown before a new task
        /// is shown.
        /// </summary>
        public void ResetData()
        {
            if (timeText!=null)
                font_PiecesTimeText.SetText(timeText, "00:00:00");

            if (nameText!=null)
                font_PiecesNameText.SetText(nameText, string.Empty);

            if (teamLeaderImage !=null)
                teamLeaderImage.sprite = null;

            if (teamText!=null)
                font_PiecesTeamText.SetText(teamText, string.Empty);

            #region CountDown
            if (currentCountDownCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(currentCountDownCoroutine);
                currentCountDownCoroutine = null;
            }
            #endregion
        }

        public void Destroy()
        {
            ResetData();
        }

    }

    /// <summary>
    /// Detail panel for the selected task. It shows the reward slots, either the execute or the
    /// cancel button, the remaining time and an item tip.
    /// </summary>
    public class WarZoneTaskInfoCell
    {
        private CommissionController controller;
        private WarZoneData warZoneData;
        private WarZoneTaskDate warZoneTaskData;
        private Action<int> executeAction;
        private Action<int,int> cancelAction;
        private GameObject root;
        private GameObject execute;
        private GameObject cancel;
        private Text timeText;

        private IEnumerator currentCountDownCoroutine;

        private Game.Config.TranslationConfig font_TaskTime;

        /// <summary>
        /// Only ResetData and Destroy iterate this list.
        /// </summary>
        private List<ItemInfoCell> consumeInfoCells = new List<ItemInfoCell>();
        private List<ItemInfoCell> awardInfoCells = new List<ItemInfoCell>();
        private List<ItemInfoCell> probabilityAwardInfoCells = new List<ItemInfoCell>();
        private ItemInfoTip itemInfoTip = new ItemInfoTip();

        public WarZoneTaskInfoCell()
        {
            font_TaskTime = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012355);
        }

        public GameObject Root
        {
            get
            {
                return root;
            }
        }

        public Text TimeText
        {
            get
            {
                return timeText;
            }
        }

        /// <summary>
        /// Unlike the icon classes, this returns the task's Id rather than its PosId.
        /// </summary>
        public int Id
        {
            get
            {
                return warZoneTaskData.Id;
            }
        }

        /// <summary>
        /// Pressing the probability reward cell shows the item tip, and releasing it hides the tip.
        /// </summary>
        void ItemDown(int itemId)
        {
            itemInfoTip.Show(itemId);
        }

        void ItemUp(int itemId)
        {
            itemInfoTip.Hide();
        }

        /// <summary>
        /// Builds exactly four award cells from the first four children of AwardCellGroup, plus one
        /// probability cell from the first child of ProbabilityAwardCellGroup. Those children must
        /// exist, or GetChild fails.
        /// </summary>
        public GameObject Create(CommissionController controller, GameObject root, Action<int> executeAction, Action<int, int> cancelAction)
        {
            ResetData();

            this.controller = controller;
            this.executeAction = executeAction;
            this.cancelAction = cancelAction;
            this.root = root;

            execute = root.transform.Find("BtnGroup/ExecuteBtn").gameObject;
            cancel = root.transform.Find("BtnGroup/CancleBtn").gameObject;
            timeText = root.transform.Find("TimeGroup/Time").GetComponent<Text>();

            GameObject awardCells = root.transform.Find("AwardCellGroup").gameObject;
            for (int i = 0; i < 4; i++)
            {
                ItemInfoCell infoCell = new ItemInfoCell();
                infoCell.Create(awardCells.transform.GetChild(i).gameObject, EItemInfoCellType.Award, null, null);
                awardInfoCells.Add(infoCell);
            }

            GameObject probabilityCells = root.transform.Find("ProbabilityAwardCellGroup").gameObject;
            ItemInfoCell probabilityCell = new ItemInfoCell();
            probabilityCell.Create(probabilityCells.transform.GetChild(0).gameObject, EItemInfoCellType.ProbabilityAward, ItemDown, ItemUp);
            probabilityAwardInfoCells.Add(probabilityCell);

            Image executeImage = execute.GetComponent<Image>();
            if (executeImage == null)
            {
                executeImage = execute.AddComponent<Image>();
            }
            Image cancelImage = cancel.GetComponent<Image>();
            if (cancelImage == null)
            {
                cancelImage = cancel.AddComponent<Image>();
            }
            Button executeButton = execute.GetComponent<Button>();
            if (executeButton == null)
            {
                executeButton = execute.AddComponent<Button>();
            }
            // Plays the click sound, then passes the PosId of whichever task the cell holds at
            // click time.
            executeButton.onClick.AddListener(() => 
            {
                OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
                EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo, 0f);

                if (executeAction != null)
                    executeAction(warZoneTaskData.PosId);
            });
            Button cancelButton = cancel.GetComponent<Button>();
            if (cancelButton == null)
            {
                cancelButton = cancel.AddComponent<Button>();
            }
            // Opens a two-button confirmation box. Literal "\n" sequences in the message are
            // turned into real line breaks. Only the second callback cancels the task, and it also
            // checks that a task is set.
            cancelButton.onClick.AddListener(()=> 
            {
                string forballidys = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(67994).text;
                forballidys = forballidys.Replace("\\n", "\n");
                string forballidys1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(50041).text;
                string forballidys2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(50042).text;
                UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, forballidys, string.Empty, forballidys2, forballidys1,()=> { }, () => {
                    OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
                    EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo, 0f);

                    if (cancelAction != null && warZoneTaskData != null)
                    {
                        cancelAction(warZoneTaskData.PosId, warZoneTaskData.TeamId);
                    }

                }, false);
             });

            GameObject tips = root.transform.Find("Itemtips").gameObject;
            itemInfoTip.Create(tips);

            return root;
        }

        public void SetData(WarZoneData warZoneData, WarZoneTaskDate warZoneTaskData)
        {
            ResetData();
            this.warZoneData = warZoneData;
            this.warZoneTaskData = warZoneTaskData;

            // Fills award slots in order and resets the rest. For example, with two award ids,
            // slots 0 and 1 are filled and slots 2 and 3 are cleared. Awards beyond the fourth are
            // not shown, and AwardNumList is read with the same index as AwardIdList.
            for (int i = 0; i < 4; i++)
            {
                if (i+1 <= warZoneTaskData.Config.AwardIdList.Count)
                {
                    awardInfoCells[i].SetData(warZoneTaskData.Config.AwardIdList[i], warZoneTaskData.Config.AwardNumList[i], controller);
                }
                else
                {
                    awardInfoCells[i].ResetData();
                }
            }

            probabilityAwardInfoCells[0].SetData(warZoneTaskData.Config.awardId2, warZoneTaskData.Config.awardNum2, controller);

            // The execute button shows for a task without a team and the cancel button for a task
            // with one, never both at once.
            if (warZoneTaskData.TeamId >= 1)
            {
                execute.SetActive(false);
                cancel.SetActive(true);
            }
            else
            {
                execute.SetActive(true);
                cancel.SetActive(false);
            }        
           
            font_TaskTime.SetText(timeText, controller.GetTimeString(warZoneTaskData));

            // As with the Execute icon, the countdown is started only when a team is assigned, and
            // ResetData stops it.
            if (warZoneTaskData.TeamId > 0)
            {
                var timerList = new List<Text>();

                timerList.Add(timeText);

                currentCountDownCoroutine = controller.CountDownCoroutine(warZoneData, warZoneTaskData, timerList, font_TaskTime,true);

                CoroutineManager.Instance.StartCoroutine(currentCountDownCoroutine);
            }
        }

        public void Show()
        {
            if (root != null)
                root.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (root != null)
                root.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears every item cell, stops the countdown and hides the tip, but leaves the button
        /// visibility as it was.
        /// </summary>
        public void ResetData()
        {
            for (int i = 0; i < awardInfoCells.Count; i++)
            {
                awardInfoCells[i].ResetData();
            }

            for (int i = 0; i < probabilityAwardInfoCells.Count; i++)
            {
                probabilityAwardInfoCells[i].ResetData();
            }

            for (int i = 0; i < consumeInfoCells.Count; i++)
            {
                consumeInfoCells[i].ResetData();
            }

            #region CountDown

            if (currentCountDownCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(currentCountDownCoroutine);
                currentCountDownCoroutine = null;
            }

            #endregion

            itemInfoTip.Hide();
        }

        /// <summary>
        /// Requires that Create has run, since execute and cancel are used directly here to remove
        /// their listeners.
        /// </summary>
        public void Destroy()
        {
            ResetData();

            for (int i = 0; i < awardInfoCells.Count; i++)
            {
                awardInfoCells[i].Destroy();
            }
            awardInfoCells.Clear();

            for (int i = 0; i < probabilityAwardInfoCells.Count; i++)
            {
                probabilityAwardInfoCells[i].Destroy();
            }
            probabilityAwardInfoCells.Clear();

            for (int i = 0; i < consumeInfoCells.Count; i++)
            {
                consumeInfoCells[i].Destroy();
            }
            consumeInfoCells.Clear();

            Button executeButton = execute.GetComponent<Button>();
            if (executeButton!=null)
            {
                executeButton.onClick.RemoveAllListeners();
            }

            Button cancelButton = cancel.GetComponent<Button>();
            if (cancelButton!=null)
            {
                cancelButton.onClick.RemoveAllListeners();
            }

            itemInfoTip.Destroy();
            root = null;
        }
    }

    /// <summary>
    /// Crosshair marker made of two lines that cross at the selected icon's position.
    /// </summary>
    public class WarZoneTaskIconSelect
    {
        private CommissionController controller;
        private GameObject root;

        private RectTransform horizontal;
        private RectTransform vertical;
        private Image horizontalImage;
        private Image verticalImage;

        public void Create(CommissionController controller, GameObject root)
        {
            ResetData();

            this.controller = controller;
            this.root = root;

            horizontal = root.transform.Find("Horizontal").GetComponent<RectTransform>();
            vertical = root.transform.Find("Vertical").GetComponent<RectTransform>();

            horizontalImage = root.transform.Find("Horizontal").GetComponent<Image>();
            verticalImage = root.transform.Find("Vertical").GetComponent<Image>();
        }

        /// <summary>
        /// Shows the marker and moves the horizontal line to the point's y and the vertical line to
        /// its x. For example, (120, -40) puts the horizontal line at (0, -40) and the vertical
        /// line at (120, 0).
        /// </summary>
        public void SetData(Vector2 pos)
        {
            ResetData();

            root.gameObject.SetActive(true);

            if (horizontal != null)
            {
                horizontal.anchoredPosition = new Vector2(0, pos.y);
            }

            if (vertical != null)
            {
                vertical.anchoredPosition = new Vector2(pos.x, 0);
            }
        }
        
        /// <summary>
        /// Hides the marker and moves both lines back to the origin. Each step is skipped when its
        /// object is not yet set.
        /// </summary>
        public void ResetData()
        {
            if (root != null)
            {
                root.gameObject.SetActive(false);
            }

            if (horizontal != null)
            {
                horizontal.anchoredPosition = Vector2.zero;
            }

            if (vertical != null)
            {
                vertical.anchoredPosition = Vector2.zero;
            }
        }

        public void Destroy()
        {
            ResetData();
        }
    }
    
    /// <summary>
    /// Popup showing an item's name and description while a reward cell is pressed.
    /// </summary>
    public class ItemInfoTip
    {
        private ItemConfig itemConfig;
        private int itemId;
        private GameObject root;
        private Text nameText;
        private Text describeText;

        private Game.Config.TranslationConfig font_TipName;
        private Game.Config.TranslationConfig font_TipDes;

        public ItemInfoTip()
        {
            font_TipName = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012352);
            font_TipDes = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012354);
        }

        public void Create(GameObject root)
        {
            Hide();
            this.root = root;
            nameText = root.transform.Find("diban/name").GetComponent<Text>();
            describeText = root.transform.Find("diban/iteminfo").GetComponent<Text>();
        }

        /// <summary>
        /// Hide clears any earlier text before the new item is shown. If no ItemConfig is found for
        /// the id, the tip still opens, but with empty texts.
        /// </summary>
        public void Show(int id)
        {
            Hide();
            itemId = id;

            root.SetActive(true);

            itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(id);
            if (itemConfig!=null)
            {
                font_TipName.SetText(nameText, itemConfig.itemName);
                font_TipDes.SetText(describeText, itemConfig.itemDes);
            }
        }

        /// <summary>
        /// The null checks let this run from Create before root and the texts have been set.
        /// </summary>
        public void Hide()
        {
        
            if (root != null)
            {
                root.SetActive(false);
            }

            if(nameText != null)
            {
                font_TipName.SetText(nameText, string.Empty);
            }

            if(describeText != null)
            {
                font_TipDes.SetText(describeText, string.Empty);
            }
        }


        /// <summary>
        /// Hides the tip and drops root. Show must not be called after this, since it uses root
        /// directly.
        /// </summary>
        public void Destroy()
        {
            Hide();
            root = null;
        }
    }

    #endregion
}
