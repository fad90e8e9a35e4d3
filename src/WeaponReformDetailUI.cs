/*
 * Drives a weapon reform panel. It shows the stats of the weapon a reform recipe produces and lays
 * out a row of numbered material slots for the weapons and items the recipe consumes. The player
 * picks which owned weapon fills each weapon slot, and the panel sends the reform request once
 * every slot is satisfied. DoVisible(true) builds one ExpendMat per child of the slot row, then
 * OpenDetail or OpenDialogue loads the recipe into _currentReform and runs the Set* steps in a
 * fixed order. Picks made in the weapon chooser come back through SetInfo, ReformSuccess finishes
 * a reform, and closing or hiding calls reset, which clears the slots, recipe, slot index and
 * callback.
 */
using Object = UnityEngine.Object;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Config;
using DG.Tweening;
using System.Linq;
using Summoner;
using NetProto.Proto;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class WeaponReformDetailUI : UIBase<WeaponReformDetailUI>
{
    private WeaponReformDetailController controller;

    /// <summary>
    /// Recipe on display, built by SetReform; reset sets it to null, which SetNeedWeapon and
    /// SetNeedItem check before touching the slots.
    /// </summary>
    private WeaponReformUI.ReformWeaponItemData _currentReform;

    /// <summary>
    /// Zero-based index of the slot the player last pressed, taken from the slot object's name
    /// minus one (object "1" gives 0); SetSlot writes the chosen weapon into this slot.
    /// </summary>
    private byte _currentSlot = 0;
    public override string ComponentName => "WeaponReformDetailUI";
    public override EnumUIType ComponentType => EnumUIType.WeaponReform;
    protected override string ComponentPath => "weaponeCreat";

    public override void SetController(Controller c)
    {
        // The as cast leaves controller null when a different controller type is passed, and every
        // later call through it would then throw.
        controller = c as WeaponReformDetailController;
    }


    /// <summary>
    /// Caller's action from OpenDetail or OpenDialogue; it runs only from ReformSuccess.
    /// </summary>
    System.Action callback;
    /// <summary>
    /// One entry per slot, in child order; sized in DoVisible(true), filled by init and emptied by
    /// reset, so every slot method expects init to have run since the last reset.
    /// </summary>
    ExpendMat[] expendMat;

    /// <summary>
    /// _cancelBtn is wired to ReformConfirmButton and acts as the confirm button; _txtLess is the
    /// shortage notice shown in its place.
    /// </summary>
    private Transform _cancelBtn;
    private Transform _txtLess;

    /// <summary>
    /// Header labels filled by SetReformWeaponState; the property rows name1 to name8 map to size,
    /// load, gun power, reload, AA power, torpedo power, hit and aircraft power in that order.
    /// </summary>
    private Text _name;
    private Text _size;
    private Text _loadNum;
    private Text _gunPower;
    private Text _reload;
    private Text _aaPower;
    private Text _torpedoPower;
    private Text _hit;
    private Text _airraftPower;

    private Transform _closeBtn;
    private Transform _weaponItem;
    private Transform _expendMat;

    /// <summary>
    /// Translation entries loaded by id in OnLoad and used as text styles: slot names, header
    /// values, owned and required counts, and the load number format.
    /// </summary>
    private TranslationConfig expendFormate;
    private TranslationConfig propStyle;
    private TranslationConfig mateNumStyle;
    private TranslationConfig totalNumStyle;
    private TranslationConfig font_NumT;

    /// <summary>
    /// Caches widgets by fixed child paths and the translation styles by id, then wires the close
    /// and confirm buttons; OnUnLoad detaches both handlers again.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        _cancelBtn = GetUIObject("creat/useup/cancelButton").transform;
        _txtLess = GetUIObject("creat/useup/txtLess").transform;

        _name = GetUIObject("creat/property/title").transform.GetComponent<Text>();
        _size = GetUIObject("creat/property/name1/txt").transform.GetComponent<Text>();
        _loadNum = GetUIObject("creat/property/name2/txt").transform.GetComponent<Text>();
        _gunPower = GetUIObject("creat/property/name3/txt").transform.GetComponent<Text>();
        _reload = GetUIObject("creat/property/name4/txt").transform.GetComponent<Text>();
        _aaPower = GetUIObject("creat/property/name5/txt").transform.GetComponent<Text>();
        _torpedoPower = GetUIObject("creat/property/name6/txt").transform.GetComponent<Text>();
        _hit = GetUIObject("creat/property/name7/txt").transform.GetComponent<Text>();
        _airraftPower = GetUIObject("creat/property/name8/txt").transform.GetComponent<Text>();

        _closeBtn = GetUIObject("creat/close").transform;
        _weaponItem = GetUIObject("creat/weapon_item").transform;
        _expendMat = GetUIObject("creat/useup/icons").transform;
        expendFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012084);
        propStyle = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012081);//属性文字
        mateNumStyle = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012090);
        totalNumStyle = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012091);
        font_NumT = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012077);

        EventTriggerListener.Get(_closeBtn.gameObject).onClick = OnClickClose;
        EventTriggerListener.Get(_cancelBtn.gameObject).onClick = ReformConfirmButton;
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        // Also unloads the tip panel that OnShowItemTip opens from a slot.
        AccessoriesTipsUI.Instance.UnLoad();
        EventTriggerListener.Get(_closeBtn.gameObject).onClick = null;
        EventTriggerListener.Get(_cancelBtn.gameObject).onClick = null;
        
    }


    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        if (mVisible)
        {
            // The array is recreated on every show, so its length always follows the current
            // number of slot children.
            expendMat = new ExpendMat[_expendMat.childCount];
            init();
        }
        else
        {
            reset();
        }
    }

    /// <summary>
    /// Each child of the slot row must be named by its 1-based position ("1", "2", ...), since it
    /// is looked up by that name and ExpendMat parses the name into a byte; every slot starts
    /// hidden in the None state.
    /// </summary>
    public void init()
    {
        for (int i = 0; i < _expendMat.childCount; i++)
        {

            expendMat[i] = new ExpendMat(GetUIObject(_expendMat, (i + 1).ToString()), ChooseWeaponDialogue,OnShowItemTip,OnHideItemTip);
            expendMat[i].SetState(ExpendMat.MatState.None);
        }
    }

    /// <summary>
    /// Slot Reset also detaches the slot's click handler; the entries are then nulled, and the null
    /// check lets reset run again without throwing.
    /// </summary>
    public void reset()
    {
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i] != null)
            {
                expendMat[i].Reset();
            }
            expendMat[i] = null;
        }
        _currentReform = null;
        _currentSlot = 0;
        callback = null;
    }


     //点击消息提示调整窗口
    public void OpenDialogue(int compoundID, ulong instanceID, System.Action action = null)
    {
        callback = action;
        SetVisible(true);
        SetReform(compoundID);
        if (UserManager.Instance.GetWeaponProfileByID(instanceID).Slot != null)
        {
            if (thisGameObject.activeSelf)
            {
                thisGameObject.SetActive(false);
            }
            controller.OpenInfo(instanceID);
        }

        // Order matters: roles are assigned before weapons are auto-picked, the weapon and item
        // fills read those roles and picks, and the button check runs last so it judges the final
        // state.
        SetSlotState();
        SetChooseSlot();
        SetReformWeaponState();
        SetNeedWeapon();
        SetNeedItem();
        SetButtonState();

      


    }



    /// <summary>
    /// Opens the panel for a recipe with no particular weapon; the steps match OpenDialogue's
    /// sequence.
    /// </summary>
    public void OpenDetail(int compoundID, System.Action action = null)
    {
        callback = action;
        SetVisible(true);
        SetReform(compoundID);
        SetSlotState();
        SetChooseSlot();
        SetReformWeaponState();
        SetNeedWeapon();
        SetNeedItem();
        SetButtonState();
    }

    /// <summary>
    /// Applies a weapon picked in the chooser to _currentSlot; an instanceID of 0 changes nothing.
    /// </summary>
    public void SetSlot(ulong instanceID)
    {
        UDebug.Log(instanceID);
        if (instanceID != 0)
        {
            for (int i = 0; i < expendMat.Length; i++)
            {
                // A weapon already sitting in another slot is moved rather than duplicated. For
                // example, with X in slot 0, picking X for slot 1 returns slot 0 to Choose and
                // gives X to slot 1.
                if (expendMat[i].matState == ExpendMat.MatState.Weapon)
                {
                    if (expendMat[i].instanceID == instanceID)
                    {
                        expendMat[i].instanceID = 0;
                        expendMat[i].SetState(ExpendMat.MatState.Choose);
                    }
                }
            }
            // Only a weapon of the slot's own config is stored; otherwise the slot keeps the
            // instance it already had, and its state below follows that.
            if (expendMat[_currentSlot].configID == UserManager.Instance.GetWeaponProfileByID(instanceID).ConfigId)
            {
                expendMat[_currentSlot].instanceID = instanceID;
                
            }
            UDebug.Log(expendMat[_currentSlot].instanceID==0);
            
            expendMat[_currentSlot].SetState((expendMat[_currentSlot].instanceID != 0) ? ExpendMat.MatState.Weapon : ExpendMat.MatState.Choose);
            UDebug.Log(expendMat[_currentSlot].matState.ToString());
        }

    }

    /// <summary>
    /// Gives roles only to slots still in None, taking the first free one each time. Each weapon
    /// entry (Left is the config id, Right the count) gets Right Choose slots, then each item entry
    /// gets a single Item slot. For example, weapons {101×2} and items {501×5} give slots 0 and 1
    /// Choose/101 and slot 2 Item/501. Requirements beyond the slot count get no slot. Weapon slots
    /// therefore always precede item slots, which SetNeedWeapon and SetNeedItem index on.
    /// </summary>
    public void SetSlotState()
    {
        for (int i = 0; i < _currentReform.weaponAndNum.Count; i++)
        {
            for (int j = 0; j < _currentReform.weaponAndNum[i].Right; j++)
            {
                for (int w = 0; w < expendMat.Length; w++)
                {
                    if (expendMat[w].matState == ExpendMat.MatState.None)
                    {
                        expendMat[w].SetState(ExpendMat.MatState.Choose);
                        expendMat[w].configID = _currentReform.weaponAndNum[i].Left;
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < _currentReform.itemAndNum.Count; i++)
        {
            for (int j = 0; j < expendMat.Length; j++)
            {
                if (expendMat[j].matState == ExpendMat.MatState.None)
                {
                    expendMat[j].SetState(ExpendMat.MatState.Item);
                    expendMat[j].configID = _currentReform.itemAndNum[i].Left;
                    break;
                }
            }
        }
    }

    public void SetChooseSlot()
    {
        List<ulong> choosedWeapon = new List<ulong>();
        // First pass: an instance already held by an earlier Weapon slot is removed from later
        // ones, which fall back to Choose; Weapon slots holding 0 are left as they are.
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i].matState == ExpendMat.MatState.Weapon)
            {
                if (!choosedWeapon.Contains(expendMat[i].instanceID) && expendMat[i].instanceID != 0)
                {
                    choosedWeapon.Add(expendMat[i].instanceID);
                }
                else if (choosedWeapon.Contains(expendMat[i].instanceID) && expendMat[i].instanceID != 0)
                {
                    expendMat[i].instanceID = 0;
                    expendMat[i].SetState(ExpendMat.MatState.Choose);
                }
            }
        }

        

        // Second pass: each Choose slot takes the first instance from the controller's list (flag
        // true) not already used. For example, if two slots need 101 and the list is [A, B, C],
        // slot 0 gets A and slot 1 gets B; with only [A], the second slot stays Choose.
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i].matState == ExpendMat.MatState.Choose)
            {
                List<WeaponProfile> temp = controller.GetWeaponProfileListByID(expendMat[i].configID, true);
                if (temp != null && temp.Count != 0)
                {
                    for (int j = 0; j < temp.Count; j++)
                    {
                        if (!choosedWeapon.Contains(temp[j].InstanceId))
                        {
                            expendMat[i].instanceID = temp[j].InstanceId;
                            choosedWeapon.Add(temp[j].InstanceId);
                            break;
                        }
                    }
                }
                expendMat[i].SetState((expendMat[i].instanceID != 0) ? ExpendMat.MatState.Weapon : ExpendMat.MatState.Choose);
            }
        }
    }

    /// <summary>
    /// 当返回按钮选择器时被弹弹出面板的时候用这个
    /// </summary>
    /// <param name="instanceID"></param>
    public void SetInfo(ulong instanceID) //拿到右上角武器的instance_id
    {
        // A locked weapon is treated as no pick, so temp stays 0.
        ulong temp = 0;
        if (instanceID != 0)
        {
            if (!UserManager.Instance.GetWeaponProfileByID(instanceID).IsLock)
                temp = instanceID;
        }

        SetSlot(temp);        
        SetNeedWeapon();
        // A panel hidden by OpenDialogue reappears once a usable weapon arrives; if none arrives
        // while it is hidden, OnClickClose resets and unloads it.
        if (temp != 0 && !thisGameObject.activeSelf)
        {
            thisGameObject.SetActive(true);
        }
        
        if (temp == 0 &&!thisGameObject.activeSelf)
        {
            OnClickClose(null);
        }
        else
        {
            SetButtonState();
        }
    }


    void SetReform(int compoundID)
    {
        // The recipe wrapper is rebuilt from WeaponReformConfig on every open.
        WeaponReformUI.ReformWeaponItemData param = new WeaponReformUI.ReformWeaponItemData(Singleton<DataCenter>.Instance.GetConfigData<WeaponReformConfig>(compoundID));//拿到的是规定所需武器数据表的武器
        _currentReform = param;
    }

    /// <summary>
    /// 拿到规定需要武器的属性调整列表
    /// </summary>
    public void SetReformWeaponState()
    {
        // Quality drives both the background sprite and the star row, so quality 3 shows the first
        // three StarGroup children.
        propStyle.SetText(_name, _currentReform.name);
        propStyle.SetText(_size, _currentReform.size.ToString().ToUpper());
        propStyle.SetText(_loadNum, string.Format(font_NumT.text, _currentReform.load));
        propStyle.SetText(_gunPower, _currentReform.gunPower.ToString());
        propStyle.SetText(_reload, _currentReform.reload.ToString());
        propStyle.SetText(_aaPower, _currentReform.aapower.ToString());
        propStyle.SetText(_torpedoPower, _currentReform.torpedopower.ToString());
        propStyle.SetText(_hit, _currentReform.hit.ToString());
        propStyle.SetText(_airraftPower, _currentReform.aircraftpower.ToString());

        Image bg = GetUIObject(_weaponItem, "BG").GetComponent<Image>();
        Transform StarGroup = GetUIObject(_weaponItem, "StarGroup").transform;

        controller.camp.GetShipBGSpriteNameByStarts(bg, (int)_currentReform.quality);

        string airTypeIcon = string.Empty;
        // Only the three aircraft types get an icon name; for other types it stays empty and the
        // airtype sprite is not replaced below.
        switch (_currentReform.weapon.Type)
        {
            case EnumWeaponType.Fighter://战斗机
                airTypeIcon = "t_air_zhan";
                break;
            case EnumWeaponType.Bomber://轰炸机
                airTypeIcon = "t_air_bao";
                break;
            case EnumWeaponType.TorpedoPlane://鱼雷机
                airTypeIcon = "t_air_gong";
                break;
            default: break;
        }


        GetUIObject(_weaponItem, "icon").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(_currentReform.icon);

        // A classTag of 0 hides the T badge; any other value shows it with the sprite named "t"
        // plus the tag.
        GetUIObject(_weaponItem, "T").SetActive(_currentReform.weapon.classTag == 0 ? false : true);
        if (_currentReform.weapon.classTag != 0)
        {
            GetUIObject(_weaponItem, "T/num").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("card", "t" + _currentReform.weapon.classTag);
        }

        // Visibility of the aircraft background uses the numeric type range 4 to 6, separately
        // from the enum switch above.
        GetUIObject(_weaponItem, "airtypeBg").SetActive(_currentReform.weapon.type >= 4 && _currentReform.weapon.type <= 6);
        if (!string.IsNullOrEmpty(airTypeIcon))
        {
            GetUIObject(_weaponItem, "airtypeBg/airtype").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("card", airTypeIcon);
        }

        for (int i = 0; i < StarGroup.childCount; i++)
        {
            StarGroup.GetChild(i).gameObject.SetActive(i < (int)_currentReform.quality);
        }
    }

    /// <summary>
    /// 需要的武器
    /// </summary>
    public void SetNeedWeapon()
    {
        if (_currentReform != null)
        {
            // Walks slots from 0 up to weaponConfigID.Count and stops at the first slot that is
            // neither Choose nor Weapon, relying on SetSlotState having placed weapon slots first.
            for (int i = 0; i < _currentReform.weaponConfigID.Count; i++)
            {
                if (expendMat[i].matState != ExpendMat.MatState.Choose && expendMat[i].matState != ExpendMat.MatState.Weapon)
                {
                    return;
                }
                UDebug.Log(expendMat[i].instanceID);
                // The chooser click handler is attached only here, so only weapon slots open the
                // chooser.
                expendMat[i].SetListener();
                WeaponConfig weaponCfg = Singleton<DataCenter>.Instance.GetConfigData<WeaponConfig>(expendMat[i].configID);
                WeaponFigureConfig figureCfg = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(weaponCfg.figureId);
                // The ItemConfig is read with the weapon's own config id and is used only to
                // choose the add button's sprite by its sort value.
                ItemConfig itemCfg = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(expendMat[i].configID);

                expendFormate.SetText(expendMat[i].name, controller.weaponSelectController.ShortenName(weaponCfg.Name.text));

                expendMat[i].SetStarsNum(weaponCfg.quality);
                // Owned counts every weapon of this config (flag false); each slot shows that
                // count over a required total of 1.
                int owned = controller.GetWeaponProfileListByID(expendMat[i].configID,false).Count;
                mateNumStyle.SetText(expendMat[i].useNum, owned.ToString());
                totalNumStyle.SetText(expendMat[i].allNum, "1");
                expendMat[i].buttonType.sprite = AssetManager.FetchSpriteSync("card", "addWeapone0" + itemCfg.sort);
                expendMat[i].icon.sprite = AssetManager.LoadSpriteSync(figureCfg.icon);
                // The background is first reset to the one-star sprite so a slot that fell back to
                // Choose loses its old quality background; Weapon slots are raised to the weapon's
                // quality below.
                controller.GetShipBGSpriteNameByStarts(expendMat[i].bg, 1);

                // The requirement is looked up by the slot's config id, since SetSlotState gives an
                // entry with Right = 2 two slots.
                if (_currentReform.weaponAndNum.First(w => w.Left == expendMat[i].configID).Right > owned)
                {
                    // Red when the entry needs more than the player owns. For example, with 2 of
                    // config 101 required and 1 owned, both 101 slots turn red; grey otherwise.
                    expendMat[i].useNum.color = new Color32(212, 100, 100, 255);
                }
                else
                {
                    expendMat[i].useNum.color = new Color32(104, 104, 105, 255);
                }

                if (expendMat[i].matState == ExpendMat.MatState.Weapon)
                {
                    controller.GetShipBGSpriteNameByStarts(expendMat[i].bg, weaponCfg.quality);
                }
                // Both calls end by reapplying the slot's state, so the T and aircraft badges
                // remain visible only on Weapon slots; Choose hides them again.
                expendMat[i].ShowTag(weaponCfg);
                expendMat[i].ShowType(weaponCfg);
            }
        }
    }

    /// <summary>
    /// Fills the item slots, which sit at indices weaponConfigID.Count up to fromeConfigID.Count,
    /// and stops at the first slot not in the Item state.
    /// </summary>
    public void SetNeedItem()
    {
        if (_currentReform != null)
        {
            for (int i = _currentReform.weaponConfigID.Count; i < _currentReform.fromeConfigID.Count; i++)
            {
                if (expendMat[i].matState != ExpendMat.MatState.Item)
                {
                    return;
                }
                ItemConfig itemCfg = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(expendMat[i].configID);
                controller.GetShipBGSpriteNameByStarts(expendMat[i].bg, itemCfg.quality);
                expendMat[i].icon.sprite = AssetManager.FetchSpriteSync("material", itemCfg.icon);
                expendFormate.SetText(expendMat[i].name, controller.weaponSelectController.ShortenName(itemCfg.itemName));
                // The item slot index minus the weapon slot count gives the matching itemAndNum
                // entry, so the first item slot reads entry 0.
                int nessceNum = _currentReform.itemAndNum[i - _currentReform.weaponConfigID.Count].Right;

                // The shown amount is capped at the need. For example, needing 5 while holding 3
                // shows 3 over 5 in red, and holding 8 shows 5 over 5 in grey.
                int usersNum = ((UserManager.Instance.GetResouceAmount(itemCfg.id) < nessceNum) ? UserManager.Instance.GetResouceAmount(itemCfg.id) : nessceNum);
                mateNumStyle.SetText(expendMat[i].useNum,usersNum);
                totalNumStyle.SetText(expendMat[i].allNum, nessceNum);

                if (_currentReform.itemAndNum[i - _currentReform.weaponConfigID.Count].Right > usersNum)
                {
                    expendMat[i].useNum.color = new Color32(212, 100, 100, 255);
                }
                else
                {
                    expendMat[i].useNum.color = new Color32(104, 104, 105, 255);
                }
            }
        }
    }

    public void SetButtonState()
    {
        // Exactly one of the two is visible: the confirm button when both checks pass, the
        // shortage notice otherwise.
        _cancelBtn.gameObject.SetActive(CheckWeapon() && CheckItem());
        _txtLess.gameObject.SetActive(!CheckWeapon() || !CheckItem());
    }

    /// <summary>
    /// Fails if any weapon slot is still Choose, or if a picked instance's config differs from its
    /// slot's config; None and Item slots are ignored.
    /// </summary>
    public bool CheckWeapon()
    {
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i].matState == ExpendMat.MatState.Weapon)
            {
                if (UserManager.Instance.GetWeaponProfileByID(expendMat[i].instanceID).ConfigId != expendMat[i].configID)
                {
                    return false;
                }
            }
            else if (expendMat[i].matState == ExpendMat.MatState.Choose)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each Item slot compares the recipe's required count for its config with the held amount;
    /// with no item slots it returns true.
    /// </summary>
    public bool CheckItem()
    {
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i].matState == ExpendMat.MatState.Item)
            {
                int nessceNum = _currentReform.GetItemNum(expendMat[i].configID);
                int holdnum = UserManager.Instance.GetResouceAmount((uint)expendMat[i].configID);
                if (nessceNum > holdnum)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void ReformConfirmButton(PointerEventData data)
    {
        // The checks are repeated here because the button can be pressed while a pick is out of
        // date.
        if (CheckWeapon() && CheckItem())
        {
            List<ulong> choosedWeapon = new List<ulong>();
            for (int i = 0; i < expendMat.Length; i++)
            {
                if (expendMat[i].matState == ExpendMat.MatState.Weapon)
                {
                    // Instance ids go into the request in slot order, together with the target
                    // weapon's template id.
                    choosedWeapon.Add(expendMat[i].instanceID);
                }
            }

            NetProto.Proto.weapon_refit msg = new NetProto.Proto.weapon_refit()
            {
                weaponids = choosedWeapon.ToArray(),
                weapontid = (uint)_currentReform.weaponTID,
            };

            controller.ReformConfirm(msg);
        }
        else
        {
            // A weapon shortage takes precedence over an item shortage; if the translation entry
            // is missing, no tip is shown.
            if (!CheckWeapon())
            {
                TranslationConfig message = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(70246);
                if (message != null)
                {
                    UIBase<ShowTipsUI>.Instance.ShowTips(message.text, 1);
                }
            }
            else
            {
                TranslationConfig message = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(7041);
                if (message != null)
                {
                    UIBase<ShowTipsUI>.Instance.ShowTips(message.text, 1);
                }
            }
        }
    }

    //行为

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="data"></param>
    void OnClickClose(UnityEngine.EventSystems.PointerEventData data)
    {
        // Also called from SetInfo with null data, which these steps never read.
        reset();
        UnLoad();
    }

    /// <summary>
    /// 打开所需武器对话窗
    /// </summary>
    /// <param name="data"></param>
    void ChooseWeaponDialogue(UnityEngine.EventSystems.PointerEventData data)
    {
        // Slot objects are named by their 1-based position, so a press on "3" selects index 2; a
        // non-numeric name makes byte.Parse throw.
        _currentSlot = (byte)(byte.Parse(data.pointerPress.name) - 1);
        int nessceNum = 0;
        // When several entries share the slot's config, the last match sets the required count.
        for (int i = 0; i < _currentReform.weaponAndNum.Count; i++)
        {
            if (expendMat[_currentSlot].configID == _currentReform.weaponAndNum[i].Left)
            {
                nessceNum = _currentReform.weaponAndNum[i].Right;
            }
        }
        //全部武器的库存
        if (controller.GetWeaponProfileListByID(expendMat[_currentSlot].configID,false).Count < nessceNum)
        {
            return;
        }
        // Weapons already placed in slots are passed along so the chooser knows which instances
        // are taken.
        List<ulong> choosedWeapon = new List<ulong>();
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i].matState == ExpendMat.MatState.Weapon)
            {
                choosedWeapon.Add(expendMat[i].instanceID);
            }
        }
        controller.WeaponPress(expendMat[_currentSlot].configID, choosedWeapon);   
    }

    /// <summary>
    /// Runs on pointer down on a slot, so it also updates _currentSlot; the tip is parented three
    /// levels above the pressed object and placed 100 units below its local position.
    /// </summary>
    private void OnShowItemTip(UnityEngine.EventSystems.PointerEventData data)
    {
        RaycastResult s = data.pointerCurrentRaycast;
        UDebug.Log(s.gameObject.name);
        _currentSlot = (byte)(byte.Parse(data.pointerCurrentRaycast.gameObject.name) - 1);
        AccessoriesTipsUI.Instance.ShowTipsInfo(expendMat[_currentSlot].configID, data.pointerCurrentRaycast.gameObject.transform.parent.parent.parent, data.pointerCurrentRaycast.gameObject.transform.localPosition-new Vector3(0,100f,0));
    }
    private void OnHideItemTip(UnityEngine.EventSystems.PointerEventData data)
    {
        AccessoriesTipsUI.Instance.HideTipsInfo();
    }


    /// <summary>
    /// Each picked instance is removed through UserManager before the same ids are sent to
    /// SendShipReform.
    /// </summary>
    public void ReformSuccess()
    {
        List<ulong> choosedWeapon = new List<ulong>();
        for (int i = 0; i < expendMat.Length; i++)
        {
            if (expendMat[i].matState == ExpendMat.MatState.Weapon)
            {
                UserManager.Instance.RemoveWeapon(expendMat[i].instanceID);
                choosedWeapon.Add(expendMat[i].instanceID);
            }
        }

        controller.SendShipReform(choosedWeapon.ToArray());
        System.Action action = callback;
        reset();

        // The callback is cleared by reset before use so a later reuse of this panel cannot fire it twice.
        if (action != null)
        {
            action();
        }

        UnLoad();    
    }

    /// <summary>
    /// Widgets and data for one material slot: configID is the required weapon or item, instanceID
    /// is the picked weapon (0 means none), and matState decides what is shown.
    /// </summary>
    class ExpendMat
    {
        public enum MatState
        {
            None,
            Weapon,
            Item,
            Choose,
        }

        /// <summary>
        /// Parsed from the slot object's name, which is its 1-based position.
        /// </summary>
        public byte id;
        public int configID;
        public ulong instanceID;
        public Image bg;
        public Image icon;
        public Image tNum;
        public Image airType;
        public Image buttonType;
        public Text name;
        public Text useNum;
        public Text allNum;
        public GameObject button;
        public GameObject[] starGroup;
        public GameObject fenge;
        public GameObject stars;
        public GameObject t;
        public GameObject root;
        public GameObject type;
        /// <summary>
        /// Chooser handler kept from the constructor; it is attached to clicks only by SetListener.
        /// </summary>
        public EventTriggerListener.VoidDelegate listen;
        public MatState matState;

        /// <summary>
        /// Child paths are fixed, and the star row must hold star01 to star06; the tip handlers are
        /// attached to pointer down and up only when both are given, and Reset does not remove
        /// them.
        /// </summary>
        public ExpendMat(GameObject root, EventTriggerListener.VoidDelegate action = null,EventTriggerListener.VoidDelegate show=null, EventTriggerListener.VoidDelegate hide = null)
        {
            id = byte.Parse(root.name);
            this.root = root;

            bg = root.transform.Find("IconBg").GetComponent<Image>();
            icon = (root.transform.Find("icon").GetComponent<Image>());
            tNum = (root.transform.Find("T/num").GetComponent<Image>());
            airType = root.transform.Find("airtypeBg/airtype").GetComponent<Image>();
            name = (root.transform.Find("name").GetComponent<Text>());
            useNum = (root.transform.Find("num/useNum").GetComponent<Text>());
            allNum = (root.transform.Find("num/allNum").GetComponent<Text>());
            stars = (root.transform.Find("stars").gameObject);
            fenge = (root.transform.Find("num/fenge").gameObject);
            t = (root.transform.Find("T").gameObject);
            type = (root.transform.Find("airtypeBg").gameObject);
           
            button = (root.transform.Find("add_button").gameObject);
            buttonType = root.transform.Find("add_button/type").GetComponent<Image>();
            starGroup = new GameObject[6];

            for (int i = 0; i < 6; i++)
            {
                starGroup[i] = root.transform.Find("stars/star0" + (i + 1)).gameObject;
            }
            listen = action;
            if (show != null && hide != null)
            {
                EventTriggerListener.Get(root).onDown = show;
                EventTriggerListener.Get(root).onUp = hide;
            }
        }

        /// <summary>
        /// Clears the slot's ids, hides it and drops its click handler, leaving the tip handlers in
        /// place.
        /// </summary>
        public void Reset()
        {
            configID = 0;
            instanceID = 0;
            SetState(MatState.None);
            EventTriggerListener.Get(root).onClick = null;
        }

        /// <summary>
        /// Sets visibility for the new state. Weapon does not touch the T and aircraft badges, so
        /// ShowType and ShowTag decide them, while None, Item and Choose always hide them.
        /// </summary>
        public void SetState(MatState state)
        {
            matState = state;
            switch (state)
            {
                case MatState.None:
                    root.gameObject.SetActive(false);
                    bg.gameObject.SetActive(false);
                    icon.gameObject.SetActive(false);
                    name.gameObject.SetActive(false);
                    useNum.gameObject.SetActive(false);
                    allNum.gameObject.SetActive(false);
                    if (button != null)
                        button.gameObject.SetActive(false);
                    stars.gameObject.SetActive(false);
                    fenge.gameObject.SetActive(false);
                    t.gameObject.SetActive(false);
                    type.gameObject.SetActive(false);
                    break;
                case MatState.Weapon:
                    root.gameObject.SetActive(true);
                    bg.gameObject.SetActive(true);
                    icon.gameObject.SetActive(true);
                    name.gameObject.SetActive(true);
                    useNum.gameObject.SetActive(true);
                    allNum.gameObject.SetActive(true);
                    if (button != null)
                        button.gameObject.SetActive(false);
                    stars.gameObject.SetActive(true);
                    fenge.gameObject.SetActive(true);
                    break;
                case MatState.Item:
                    root.gameObject.SetActive(true);
                    bg.gameObject.SetActive(true);
                    icon.gameObject.SetActive(true);
                    name.gameObject.SetActive(true);
                    useNum.gameObject.SetActive(true);
                    allNum.gameObject.SetActive(true);
                    if (button != null)
                        button.gameObject.SetActive(false);
                    stars.gameObject.SetActive(false);
                    fenge.gameObject.SetActive(true);
                    t.gameObject.SetActive(false);
                    type.gameObject.SetActive(false);
                    break;
                case MatState.Choose:
                    root.gameObject.SetActive(true);
                    bg.gameObject.SetActive(true);
                    icon.gameObject.SetActive(false);
                    name.gameObject.SetActive(true);
                    useNum.gameObject.SetActive(true);
                    allNum.gameObject.SetActive(true);
                    if (button != null)
                        button.gameObject.SetActive(true);
                    stars.gameObject.SetActive(false);
                    fenge.gameObject.SetActive(true);
                    t.gameObject.SetActive(false);
                    type.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the first starNum of the six stars, so 3 lights star01 to star03; values above 6
        /// show all six and values of 0 or less show none.
        /// </summary>
        public void SetStarsNum(int starNum)
        {
            for (int i = 0; i < 6; i++)
            {
                starGroup[i].SetActive(i < starNum);
            }
        }

        /// <summary>
        /// Attaching again only overwrites the same click handler.
        /// </summary>
        public void SetListener()
        {
            if (listen != null)
                EventTriggerListener.Get(root).onClick = listen;
        }

        /// <summary>
        /// Sets the T badge from the config's classTag, then reapplies the current state, which
        /// hides it again unless the slot is a Weapon slot.
        /// </summary>
        public void ShowType(WeaponConfig config)
        {
            t.SetActive(config.classTag == 0 ? false : true);
            if (config.classTag != 0)
            {
                tNum.sprite = AssetManager.FetchSpriteSync("card", "t" + config.classTag);
            }
            SetState(matState);
        }

        /// <summary>
        /// Shows the aircraft background for numeric types 4 to 6, loads the icon only while that
        /// background is active, then reapplies the current state as ShowType does.
        /// </summary>
        public void ShowTag(WeaponConfig config)
        {
            string airTypeIcon = string.Empty;

            type.SetActive(config.type >= 4 && config.type <= 6);
            switch (config.Type)
            {
                case EnumWeaponType.Fighter://战斗机
                    airTypeIcon = "t_air_zhan";
                    break;
                case EnumWeaponType.Bomber://轰炸机
                    airTypeIcon = "t_air_bao";
                    break;
                case EnumWeaponType.TorpedoPlane://鱼雷机
                    airTypeIcon = "t_air_gong";
                    break;
                default: break;
            }

            if (type.activeSelf)
            {
                airType.sprite = AssetManager.FetchSpriteSync("card", airTypeIcon);
            }
            SetState(matState);
        }
    }
}
