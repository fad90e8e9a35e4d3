/*
 * Runs the dormitory screen's panel. It builds one dropdown entry and one default-dorm entry per
 * dormitory, and it mirrors the controller's camera mode, bullet-screen flag and current dorm.
 * OnLoad finds the widgets, wires the click handlers and builds the items; Show must run after it
 * to refresh lock icons, highlights and toggle icons, and to restart the entrance tweens. Clicking
 * a locked entry in either list opens a diamond-cost prompt whose confirm path asks the controller
 * to unlock a room. An unlocked dropdown entry switches the controller's current dorm, while an
 * unlocked default entry only marks a pending choice in currentDefaultDormId, which the confirm
 * button later sends and stores.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

public class DormitoryMYUI : UIBase<DormitoryMYUI>
{
    private DormitoryMYUIController controller;

    private GameObject selectDormIemGroup;
    private GameObject selectDormItemContent;

    private GameObject setDefaultDormPanel;

    private Text myPanel_ButtonCurrentSelectDormText;

    private Text myPanel_TitleCurrentSelectDormText;

    private Image myPanel_ArrowDownImage;

    private Image myPanel_ArrowUpImage;

    private Text myPanel_CurrentDefaultDormText;

    private GameObject grayCameraGO;

    private GameObject dragCameraGO;

    private GameObject showBulletScreenGO;

    private GameObject hideBulletScreenGO;

    private List<DormItem> selectDormItemList = new List<DormItem>();

    private List<DormItem> defaultDormItemList = new List<DormItem>();

    /// <summary>
    /// Entrance tweens collected in OnLoad and restarted on every Show.
    /// </summary>
    private List<DOTweenAnimation> animations;

    /// <summary>
    /// Pending default-dorm choice: written only by ShowDefaultDormItemSelect and read by the
    /// confirm button handler.
    /// </summary>
    private int currentDefaultDormId;

    /// <summary>
    /// Wraps one dorm entry: a normal and a chosen variant, each with two number labels, a lock
    /// overlay and a click target.
    /// </summary>
    public class DormItem
    {
        public GameObject root;

        public GameObject normalGO;

        public GameObject chooseGO;

        public Text arabNormalNunText;

        public Text arbaChooseNumText;

        public GameObject lockGO;

        public Text enNormalNumText;

        public Text enChooseNumText;

        public Button button;

        private int dormId;

        /// <summary>
        /// Children are found under the optional prefix, so with "Button/" the lookups become
        /// "Button/normal/num" and so on. A missing child makes Find return null, and the following
        /// GetComponent or gameObject access then throws.
        /// </summary>
        public DormItem(GameObject root, string parent = "")
        {
            this.root = root;
            arabNormalNunText = root.transform.Find(parent + "normal/num").GetComponent<Text>();
            arbaChooseNumText = root.transform.Find(parent + "choose/num").GetComponent<Text>();
            lockGO = root.transform.Find(parent + "lock").gameObject;
            normalGO = root.transform.Find(parent + "normal").gameObject;
            chooseGO = root.transform.Find(parent + "choose").gameObject;
            enNormalNumText = root.transform.Find(parent + "normal/numE").GetComponent<Text>();
            enChooseNumText = root.transform.Find(parent + "choose/numE").GetComponent<Text>();
            // With a prefix the click target is that child, otherwise the root itself. Assigning
            // ButtonGO is what creates button, so onClick can only be set after this line.
            ButtonGO = !string.IsNullOrEmpty(parent) ? root.transform.Find(parent).gameObject : root;
        }
        
        /// <summary>
        /// Write-only, and it removes every existing listener first, so assigning it again replaces
        /// the handler instead of stacking another one.
        /// </summary>
        public UnityEngine.Events.UnityAction onClick
        {
            set
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(value);
            }
        }

        public int DormId
        {
            get
            {
                return dormId;
            }
            set
            {
                dormId = value;
            }
        }

        /// <summary>
        /// Makes sure the target has an Image and a Button, adding either one when it is absent.
        /// The Image is tinted fully transparent so it gives the button a hit area without drawing
        /// anything.
        /// </summary>
        public GameObject ButtonGO
        {
            set
            {
                Image image = value.GetComponent<Image>();
                if (image == null)
                {
                    image = value.AddComponent<Image>();
                }
                image.color = new Color(0, 0, 0, 0);
                button = value.GetComponent<Button>();
                if (button == null)
                {
                    button = value.AddComponent<Button>();
                }
            }
        }
    }

    public override string ComponentName
    {
        get
        {
            return "DormitoryMYUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "DormitoryMYUI";
        }
    }

    /// <summary>
    /// Any other controller type casts to null, and every handler below dereferences controller.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as DormitoryMYUIController;
    }

    protected override void OnLoad()
    {
        animations = new List<DOTweenAnimation>
        {
            GetUIObject("LeftButtons").GetComponent<DOTweenAnimation>(),
            GetUIObject("SelectDormButton").GetComponent<DOTweenAnimation>()
        };

        // 关闭按钮
        EventTriggerListener.Get(GetUIObject("Title/CloseButton")).onClick = delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            controller.SwitchToCampUI();
        };
        
        // 选择宿舍下拉列表
        selectDormIemGroup = GetUIObject("DromDropList");
        selectDormItemContent = GetUIObject("DromDropList/Scroll View/Viewport/Content");

        // 默认宿舍选择
        setDefaultDormPanel = GetUIObject("SetDefaultDormPanel");

        myPanel_TitleCurrentSelectDormText = GetUIObject("Title/num").GetComponent<Text>();
        myPanel_ButtonCurrentSelectDormText = GetUIObject("SelectDormButton/Label").GetComponent<Text>();
        myPanel_ArrowDownImage = GetUIObject("SelectDormButton/arrowdown").GetComponent<Image>();
        myPanel_ArrowUpImage = GetUIObject("SelectDormButton/arrowup").GetComponent<Image>();

        myPanel_CurrentDefaultDormText = GetUIObject("SetDefaultDormPanel/frame/tips/num").GetComponent<Text>();

        showBulletScreenGO = GetUIObject("LeftButtons/BulletScreenToggle/Show");
        hideBulletScreenGO = GetUIObject("LeftButtons/BulletScreenToggle/Hide");
        grayCameraGO = GetUIObject("LeftButtons/CameraButton/Gray");
        dragCameraGO = GetUIObject("LeftButtons/CameraButton/Drag");

        EventTriggerListener.Get(GetUIObject("LeftButtons/CameraButton")).onClick = (go) =>
        {
            // Flips between the two known modes; any other current mode falls through to Drag. The
            // event asks for the choice to be saved, and ShowCameraButtonState then reads
            // controller.CameraMode, not this local value.
            ECameraMode currentCameraMode = ECameraMode.Drag;

            if (controller.CameraMode == ECameraMode.Drag)
            {
                currentCameraMode = ECameraMode.Groy;
            }
            else if (controller.CameraMode == ECameraMode.Groy)
            {
                currentCameraMode = ECameraMode.Drag;
            }
            
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeDormitoryCameraMode,
                new GameEvent { Param = new ChangeCameraModeParam { cameraMode = currentCameraMode, save = true } });
            ShowCameraButtonState();
        };

        EventTriggerListener.Get(GetUIObject("LeftButtons/BulletScreenToggle")).onClick = (go) =>
        {
            // The flag is flipped before the refresh, which shows or hides the bullet-screen
            // overlay to match the new value.
            controller.BulletScreenFlag = !controller.BulletScreenFlag;
            ShowBulletScreenState();
        };
        
        EventTriggerListener.Get(GetUIObject("LeftButtons/VisitButton")).onClick = (go) =>
        {
            DormitoryVisitUI.Instance.Show();
        };
        
        EventTriggerListener.Get(GetUIObject("LeftButtons/SetDefaultDormButton")).onClick = (go) => 
        {
            // 进入设定默认宿舍UI
            setDefaultDormPanel.SetActive(true);
            // Highlights the stored default and resets currentDefaultDormId to it, so confirming
            // without another pick resends the same id.
            ShowDefaultDormItemSelect(Singleton<UserManager>.Instance.SelfDefaultDormId);
        };

        EventTriggerListener.Get(GetUIObject("SelectDormButton")).onClick = (go) =>
        {
            // Toggles the dropdown; ShowSelectDormItemSelect closes it again after a dorm switch.
            selectDormIemGroup.SetActive(!selectDormIemGroup.activeSelf);
        };

        EventTriggerListener.Get(GetUIObject("SetDefaultDormPanel/frame/confirmButton")).onClick = (go) =>
        {
            // Sends the pending id and copies it into UserManager before the panel hides.
            controller.Send_SetupDefaultDorm(currentDefaultDormId);
            Singleton<UserManager>.Instance.SelfDefaultDormId = currentDefaultDormId;
            setDefaultDormPanel.SetActive(false);
        };
        

        GameObject preSetDefaultDormItemGroup = GetUIObject("SetDefaultDormPanel/frame/select");
        
        // 默认宿舍关联表初始化
        defaultDormItemList.Clear();
        
        
        // Removes dropdown entries left from an earlier load before rebuilding them; Destroy only
        // takes effect at the end of the frame.
        for (int i = 0; i < selectDormItemList.Count; i++)
        {
            UnityEngine.Object.Destroy(selectDormItemList[i].root);
        }

        selectDormItemList.Clear();
        // itemId of miscellaneous config 16 is read as the dormitory count. Dorm ids are 1-based,
        // so index 0 becomes id 1.
        MiscellaneousConfig miscellaneousConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(16);
        // 宿舍数量
        int dormitoryCount = miscellaneousConfig.itemId;
        
        // These four translation entries format the number labels of both the normal and chosen
        // variants on every item.
        TranslationConfig arabNormalNumText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014081);
        TranslationConfig arbaChooseNumText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014082);
        TranslationConfig enNormalNumText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014091);
        TranslationConfig enChooseNumText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014083);

        for (int i = 0; i < dormitoryCount; i++)
        {
            int dormId = i + 1;

            // 创建选择宿舍下拉列表项
            GameObject selectDormItemGO = Summoner.AssetManager.LoadGameObjectSync("DormItem");
            selectDormItemGO.name = i.ToString();
            selectDormItemGO.transform.parent = selectDormItemContent.transform;
            selectDormItemGO.transform.localScale = Vector3.one;
            
            // The wrapper is built from the content's child at index i, not from selectDormItemGO.
            // This depends on the content holding exactly the new items, in order, at these
            // indices.
            DormItem selectDormItem = new DormItem(selectDormItemContent.transform.GetChild(i).gameObject, "Button/");
            selectDormItem.DormId = dormId;
            arabNormalNumText.SetText(selectDormItem.arabNormalNunText, dormId);
            arbaChooseNumText.SetText(selectDormItem.arabNormalNunText, dormId);
            enNormalNumText.SetText(selectDormItem.enNormalNumText, controller.GetFormatNum(dormId).text);
            enChooseNumText.SetText(selectDormItem.enChooseNumText, controller.GetFormatNum(dormId).text);
         
            selectDormItem.onClick = () =>
            {
                // The unlock dictionary is indexed directly by dorm id, so an id missing from it
                // throws KeyNotFoundException.
                bool unLockState = Singleton<UserManager>.Instance.GetDormUnLockDictionary(Singleton<UserManager>.Instance.UserId)[selectDormItem.DormId];
                // 需要判断是否解锁
                if (!unLockState)
                {
                    // 需要解锁花费
                    int needDiamond = 0;
                    // Config 37's item list is a price table keyed by unlock ordinal. With 2 rooms
                    // already unlocked, the entry whose itemid is 3 gives the diamond price; if no
                    // entry matches, the price stays 0.
                    List<Item> lockStateDataList = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(37).itemList;
                    for (int skin = 0; skin < lockStateDataList.Count; skin++)
                    {
                        Item skinItem = lockStateDataList[skin];
                        // 当前解锁花费钻石
                        if (skinItem.itemid == Singleton<UserManager>.Instance.GetDormUnLockCount(Singleton<UserManager>.Instance.UserId) + 1)
                        {
                            needDiamond = lockStateDataList[skin].itemcnt;
                            break;
                        }
                    }
                    // The balance is captured when the prompt opens, so the confirm check compares
                    // against that snapshot and not the balance at click time.
                    int currentDiamond = Singleton<UserManager>.Instance.GetAllDiamond();
                    // Two-button prompt filled with the price and the unlock ordinal. The first
                    // callback does nothing; the second checks the snapshot against the price.
                    UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, String.Format(Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100009).text, needDiamond, Singleton<UserManager>.Instance.GetDormUnLockCount(Singleton<UserManager>.Instance.UserId) + 1), 
                        String.Empty,
                        Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text,
                        Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text,
                        () =>
                        {
                        }, () =>
                        {
                            if (currentDiamond >= needDiamond)
                            {
                                // Only the unlock request is sent here; the lock icons change only
                                // when ShowSelectDormItemUnLock or ShowDefaultDormItemUnLock runs
                                // again.
                                controller.Send_UnLockRoom();
                            }
                            else
                            {
                                TextConfig tips = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1014);
                                // Shows config text 1014 as a short tip instead of sending any
                                // request.
                                UIBase<ShowTipsUI>.Instance.ShowTips(tips.text, 1);
                            }
                        }, false, false, String.Empty, (int)EnumItemType.NormalDiamond);
                } else
                {
                    // 请求换宿舍
                    controller.CurrentUserId = Singleton<UserManager>.Instance.UserId;
                    // Points the controller at the player's own dorm with this id, fires the
                    // refresh event with true, then redraws the highlight, which also closes the
                    // dropdown.
                    controller.CurrentDormId = selectDormItem.DormId;
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeDormitoryLive2DList, new GameEvent { Param = true });
                    ShowSelectDormItemSelect();
                }
            };
            
            selectDormItemList.Add(selectDormItem);
            
            // 创建默认宿舍道具
            GameObject preSelectGameOject = preSetDefaultDormItemGroup.transform.GetChild(i).gameObject;
            preSelectGameOject.name = i.ToString();
            DormItem defaultDormItem = new DormItem(preSelectGameOject, string.Empty);
            defaultDormItem.DormId = dormId;
            
            // The dropdown item's labels are written again here, after its click handler is set.
            arabNormalNumText.SetText(selectDormItem.arabNormalNunText, dormId);
            arbaChooseNumText.SetText(selectDormItem.arbaChooseNumText, dormId);
            arabNormalNumText.SetText(defaultDormItem.arabNormalNunText, dormId);
            arbaChooseNumText.SetText(defaultDormItem.arbaChooseNumText, dormId);
            enNormalNumText.SetText(defaultDormItem.enNormalNumText, controller.GetFormatNum(dormId).text);
            enChooseNumText.SetText(defaultDormItem.enChooseNumText, controller.GetFormatNum(dormId).text);
            
            defaultDormItem.onClick = () =>
            {
                // Same unlock lookup, price table and prompt as for the dropdown entries, keyed by
                // this entry's dorm id.
                bool unLockState = Singleton<UserManager>.Instance.GetDormUnLockDictionary(Singleton<UserManager>.Instance.UserId)[defaultDormItem.DormId];
                // 需要判断是否解锁
                if (!unLockState)
                {
                    // 需要解锁花费
                    int needDiamond = 0;
                    List<Item> lockStateDataList = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(37).itemList;
                    for (int skin = 0; skin < lockStateDataList.Count; skin++)
                    {
                        Item skinItem = lockStateDataList[skin];
                        // 当前解锁花费钻石
                        if (skinItem.itemid == Singleton<UserManager>.Instance.GetDormUnLockCount(Singleton<UserManager>.Instance.UserId) + 1)
                        {
                            needDiamond = lockStateDataList[skin].itemcnt;
                            break;
                        }
                    }
                    int currentDiamond = Singleton<UserManager>.Instance.GetAllDiamond();
                    UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, String.Format(Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100009).text, needDiamond, Singleton<UserManager>.Instance.GetDormUnLockCount(Singleton<UserManager>.Instance.UserId) + 1), 
                        String.Empty,
                        Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text,
                        Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text,
                        () =>
                        {
                        }, () =>
                        {
                            if (currentDiamond >= needDiamond)
                            {
                                controller.Send_UnLockRoom();
                            }
                            else
                            {
                                TextConfig tips = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1014);
                                UIBase<ShowTipsUI>.Instance.ShowTips(tips.text, 1);
                            }
                        }, false, false, String.Empty, (int)EnumItemType.NormalDiamond);
                }
                else
                {
                    // Only changes the highlight and the pending id; nothing is sent until the
                    // confirm button is pressed.
                    ShowDefaultDormItemSelect(defaultDormItem.DormId);
                }
            
                
            };
            
            defaultDormItemList.Add(defaultDormItem);
        }
    }

    protected override void OnVisible()
    {
    }

    protected override void OnDisVisible()
    {
        // The bullet-screen overlay is hidden together with this panel, whatever the flag's value.
        DormitoryBulletScreenUI.Instance.SetVisible(false, 0);
    }
    
    protected override void OnUnLoad()
    {
    }

    /// <summary>
    /// Uses fields set in OnLoad, so it must run after loading. It redraws locks first, then
    /// selection and toggles, closes the default panel and replays the tweens.
    /// </summary>
    public void Show()
    {
        SetVisible(true, 0);

        ShowSelectDormItemUnLock();
        ShowDefaultDormItemUnLock();

        ShowSelectDormItemSelect();
        ShowCameraButtonState();
        ShowBulletScreenState();
        setDefaultDormPanel.SetActive(false);
        
        for (int i = 0; i < animations.Count; i++)
        {
            animations[i].DORestart();
        }
    }

    public void ShowCameraButtonState()
    {
        // A mode other than these two leaves both icons unchanged.
        switch (controller.CameraMode)
        {
            case ECameraMode.Drag:
                dragCameraGO.SetActive(true);
                grayCameraGO.SetActive(false);
                break;

            case ECameraMode.Groy:
                dragCameraGO.SetActive(false);
                grayCameraGO.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Shows the lock overlay on every dropdown entry whose dorm id maps to false in the player's
    /// unlock dictionary.
    /// </summary>
    public void ShowSelectDormItemUnLock()
    {
        for (int i = 0; i < selectDormItemList.Count; i++)
        {
            bool unLockState = Singleton<UserManager>.Instance.GetDormUnLockDictionary(Singleton<UserManager>.Instance.UserId)[selectDormItemList[i].DormId];
            selectDormItemList[i].lockGO.SetActive(!unLockState);
        }
    }

    /// <summary>
    /// For example, with CurrentDormId 2 only the entry with id 2 shows its chosen variant. Both
    /// header labels are then written from the same id, and the dropdown is closed.
    /// </summary>
    public void ShowSelectDormItemSelect()
    {
        for (int i = 0; i < selectDormItemList.Count; i++)
        {
            selectDormItemList[i].normalGO.SetActive(selectDormItemList[i].DormId != controller.CurrentDormId);
            selectDormItemList[i].chooseGO.SetActive(selectDormItemList[i].DormId == controller.CurrentDormId);
        }
        
        TranslationConfig config1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014081);
        config1.SetText(myPanel_ButtonCurrentSelectDormText, controller.CurrentDormId);

        TranslationConfig config2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014082);
        config2.SetText(myPanel_TitleCurrentSelectDormText, controller.CurrentDormId);

        selectDormIemGroup.SetActive(false);
    }

    /// <summary>
    /// Same lock refresh as ShowSelectDormItemUnLock, applied to the default-panel entries.
    /// </summary>
    public void ShowDefaultDormItemUnLock()
    {
        for (int i = 0; i < defaultDormItemList.Count; i++)
        {
            bool unLockState = Singleton<UserManager>.Instance.GetDormUnLockDictionary(Singleton<UserManager>.Instance.UserId)[defaultDormItemList[i].DormId];
            defaultDormItemList[i].lockGO.SetActive(!unLockState);
        }
    }

    /// <summary>
    /// For example, dormId 3 shows the chosen variant on the third entry and the normal one on the
    /// rest. The tips label is updated and 3 becomes the pending default.
    /// </summary>
    public void ShowDefaultDormItemSelect(int dormId)
    {
        for (int i = 0; i < defaultDormItemList.Count; i++)
        {
            defaultDormItemList[i].normalGO.SetActive(defaultDormItemList[i].DormId != dormId);
            defaultDormItemList[i].chooseGO.SetActive(defaultDormItemList[i].DormId == dormId);
        }

        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014080);
        config.SetText(myPanel_CurrentDefaultDormText, dormId);

        currentDefaultDormId = dormId;
    }

    /// <summary>
    /// Keeps the toggle icons and the overlay's visibility in line with
    /// controller.BulletScreenFlag.
    /// </summary>
    public void ShowBulletScreenState()
    {
        if (controller.BulletScreenFlag)
        {
            showBulletScreenGO.SetActive(true);
            hideBulletScreenGO.SetActive(false);
            DormitoryBulletScreenUI.Instance.Show();
        }
        else
        {
            showBulletScreenGO.SetActive(false);
            hideBulletScreenGO.SetActive(true);
            DormitoryBulletScreenUI.Instance.SetVisible(false, 0);
        }
    }
    
    /// <summary>
    /// Both getting and setting first make the panel visible if it is hidden, so even reading this
    /// has that side effect.
    /// </summary>
    public int SiblingIndex
    {
        get
        {
            if (!isVisible)
            {
                SetVisible(true, 0);
            }

            return thisTransform.GetSiblingIndex();
        }
        set
        {
            if (!isVisible)
            {
                SetVisible(true, 0);
            }
            thisTransform.SetSiblingIndex(value);
        }
    }
}
