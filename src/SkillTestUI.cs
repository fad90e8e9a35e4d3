/*
 * A test screen that builds a team of up to six warships with chosen main and sub weapons, a stage
 * and a few cheat options, then starts a PVE battle with that team. OnInit restores the last setup
 * from PlayerPrefs, OnVisible draws every list, and the click handlers edit the shared selection
 * state (slot index, ship id, mount index, weapon id) and redraw the lists that depend on it.
 * Weapons are stored per ship id, with one entry per mount of that ship. OnClickEnter turns the
 * state into warship and formation records for UserManager, saves the setup back to PlayerPrefs in
 * the format OnInit parses, and loads the battle scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Config;
using System;
using Game.UI;
using ElreVik.Listener;
using ElreVik;
using Game.Event;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// The screen type. UIBase supplies the load, init, visible and unload hooks that the overrides
/// below fill in.
/// </summary>
public class SkillTestUI : UIBase<SkillTestUI> {

    /// <summary>
    /// Set through SetController by an `as` cast. It is null if the controller passed in is not a
    /// SkillTestController.
    /// </summary>
    SkillTestController controller;

    UnityEngine.UI.Button button_Enter;
    UnityEngine.UI.Button button_Exit;
    UnityEngine.UI.Button button_ResetShip;

    UnityEngine.UI.Button button_ResetMainWeapon;
    UnityEngine.UI.Button button_ResetSubWeapon;

    UnityEngine.UI.Toggle toggle_CD;
    UnityEngine.UI.Toggle toggle_Life;
    UnityEngine.UI.Toggle toggle_Time;


    UnityEngine.UI.InputField input_NewSkillID;
    UnityEngine.UI.Text text_NewSkillName;
    UnityEngine.UI.InputField input_Lv;

    /// <summary>
    /// Six team slots holding warship config ids. A value of 0 marks an empty slot. OnInit fills it
    /// with exactly six entries, and RefreshShipList indexes it by grid child position.
    /// </summary>
    List<int> shipList = new List<int>();

    UIScrollLoopRect LoopRect_Pass;

    UIScrollLoopRect LoopRect_Ship;

    UIScrollLoopRect LoopRect_MainWeapon;
    UIScrollLoopRect LoopRect_SubWeapon;
    /// <summary>
    /// Maps a warship id to one weapon id per main mount, in mount order. 0 marks an empty mount.
    /// The entry for a ship is created with one zero per main mount when that ship is picked, so
    /// RefreshMainWeaponList and OnClickEnter can index it by mount position.
    /// </summary>
    Dictionary<int, List<int>> weaponMainList = new Dictionary<int, List<int>>();
    /// <summary>
    /// Same layout as weaponMainList, but for the ship's sub mounts (isMain == 0).
    /// </summary>
    Dictionary<int, List<int>> weaponSubList = new Dictionary<int, List<int>>();

    /// <summary>
    /// False until the first RefreshAll after OnInit has run. While false, the scroll lists jump to
    /// the saved selection; after that they keep the user's scroll position.
    /// </summary>
    bool isInit;

    /// <summary>
    /// Selected team slot. chooseShipID always holds shipList[shipIndex], so the two change
    /// together.
    /// </summary>
    int shipIndex;
    int chooseShipID;

    /// <summary>
    /// Selected stage id. OnClickEnter derives the chapter id and level id from it by integer
    /// division.
    /// </summary>
    int passID;

    /// <summary>
    /// Position of the selected mount among the current ship's main mounts only, not among all of
    /// its mounts.
    /// </summary>
    int weaponMainIndex;
    int chooseMainWeaponID;

    int weaponSubIndex;
    int chooseSubWeaponID;
    public override string ComponentName
    {
        get
        {
            return "SkillTestUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.SkillTest;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "SkillTestUI";
        }
    }

    /// <summary>
    /// Called from outside before use. Everything the screen does with controller depends on this
    /// cast.
    /// </summary>
    public override void SetController(Controller c)
    {
        this.controller = c as SkillTestController;
    }

    /// <summary>
    /// Fetches widgets by fixed hierarchy paths, so renaming a child in the prefab makes Find
    /// return null. It also wires the clicks. The skill id field updates the name preview on every
    /// keystroke.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        button_Enter = thisTransform.Find("RightBottom/ButtonEnter").GetComponent<UnityEngine.UI.Button>();
        button_Exit = thisTransform.Find("RightTop/ButtonExit").GetComponent<UnityEngine.UI.Button>();
        button_ResetShip = thisTransform.Find("Left/Ship/ButtonReset").GetComponent<UnityEngine.UI.Button>();


        button_ResetMainWeapon = thisTransform.Find("Left/WeaponMain/ButtonReset").GetComponent<UnityEngine.UI.Button>();
        button_ResetSubWeapon = thisTransform.Find("Left/WeaponSub/ButtonReset").GetComponent<UnityEngine.UI.Button>();

        toggle_CD = thisTransform.Find("Right/Grid/Toggle_CD").GetComponent<UnityEngine.UI.Toggle>();
        toggle_Life = thisTransform.Find("Right/Grid/Toggle_Life").GetComponent<UnityEngine.UI.Toggle>();
        toggle_Time = thisTransform.Find("Right/Grid/Toggle_Time").GetComponent<UnityEngine.UI.Toggle>();

        input_NewSkillID = thisTransform.Find("Right/Grid/InputField_NewSkillID/InputField").GetComponent<UnityEngine.UI.InputField>();
        text_NewSkillName = thisTransform.Find("Right/Grid/InputField_NewSkillID/SkillName").GetComponent<UnityEngine.UI.Text>();
        input_Lv = thisTransform.Find("Right/Grid/InputField_Lv/InputField").GetComponent<UnityEngine.UI.InputField>();

        LoopRect_Pass = thisTransform.Find("Left/Pass/Scroll").GetComponent<UIScrollLoopRect>();

        LoopRect_Ship = thisTransform.Find("Left/Ship/Scroll").GetComponent<UIScrollLoopRect>();

        LoopRect_MainWeapon = thisTransform.Find("Left/WeaponMain/Scroll").GetComponent<UIScrollLoopRect>();

        LoopRect_SubWeapon = thisTransform.Find("Left/WeaponSub/Scroll").GetComponent<UIScrollLoopRect>();

        PointerClickListener.Get(button_Enter.gameObject).OnPointerClickListener = OnClickEnter;
        PointerClickListener.Get(button_Exit.gameObject).OnPointerClickListener = OnClickExit;
        PointerClickListener.Get(button_ResetShip.gameObject).OnPointerClickListener = OnClickResetShip;
        PointerClickListener.Get(button_ResetMainWeapon.gameObject).OnPointerClickListener = OnClickResetMainWeapon;
        PointerClickListener.Get(button_ResetSubWeapon.gameObject).OnPointerClickListener = OnClickResetSubWeapon;


        input_NewSkillID.onValueChanged.AddListener(OnClickNewSkillID);
    }

    /// <summary>
    /// Rebuilds all selection state from PlayerPrefs. OnVisible calls RefreshAll, which reads this
    /// state, so OnInit must have run first.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        // Registers only when ContainEvent reports false. This keeps repeated inits from adding
        // the handler more than once.
        if (!Singleton<EventCenter>.Instance.ContainEvent(EnumEventType.SkillTest_ConfigInit))
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SkillTest_ConfigInit, this.Event_SkillTest_ConfigInit);
        }
        isInit = false;

        shipList.Clear();
        for (int i = 0; i < 6; ++i)
        {
            shipList.Add(0);
        }
        // The saved value is six ids joined by commas, for example "101,205,0,0,0,0". An empty
        // save splits into a single empty string, which the loop skips, so all slots stay 0.
        string shipCache = PlayerPrefs.GetString(SkillTest_Save.SkillTest_ShipList.ToString(), string.Empty);
        string[] shipids = shipCache.Split(new char[] { ',' });
        // More than six parts is treated as invalid, and the whole saved list is dropped.
        if (shipids.Length > 6)
        {
            shipids = new string[0];
        }
        for (int i = 0; i < shipids.Length; ++i)
        {
            if (!string.IsNullOrEmpty(shipids[i]) && i < shipList.Count)
                shipList[i] = int.Parse(shipids[i]);
        }
        shipIndex = 0;
        chooseShipID = shipList[shipIndex];

        weaponMainList.Clear();
        // Format is "shipId,w1,w2|shipId,w1". The first number of each group is the key and the
        // rest are the mount weapons. Empty parts are skipped, so "305," gives ship 305 with an
        // empty list.
        string weaponcacheMain = PlayerPrefs.GetString(SkillTest_Save.SkillTest_WeaponMainList.ToString(), string.Empty);
        string[] weaponsArray = weaponcacheMain.Split(new char[] { '|' });
        for (int i = 0; i < weaponsArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(weaponsArray[i]))
            {
                string[] ss = weaponsArray[i].Split(new char[] { ',' });

                int shipid = int.Parse(ss[0]);
                List<int> temp = new List<int>();
                for (int j = 1; j < ss.Length; j++)
                {
                    if (!string.IsNullOrEmpty(ss[j]))
                    {
                        temp.Add(int.Parse(ss[j]));
                    }
                }

                weaponMainList.Add(shipid, temp);
            }
        }

        weaponMainIndex = 0;

        // Selects mount 0 of slot 0's ship. The weapon id falls back to 0 when the ship has no
        // saved entry or no mounts.
        if (weaponMainList.ContainsKey(chooseShipID))
        {
            if (weaponMainIndex < weaponMainList[chooseShipID].Count)
            {
                chooseMainWeaponID = weaponMainList[chooseShipID][weaponMainIndex];
            }
            else
            {
                chooseMainWeaponID = 0;
            }
        }
        else
        {
            chooseMainWeaponID = 0;
        }



        weaponSubList.Clear();
        string weaponcacheSub = PlayerPrefs.GetString(SkillTest_Save.SkillTest_WeaponSubList.ToString(), string.Empty);
        string[] arraySub = weaponcacheSub.Split(new char[] { '|' });
        for (int i = 0; i < arraySub.Length; i++)
        {
            if (!string.IsNullOrEmpty(arraySub[i]))
            {
                string[] ss = arraySub[i].Split(new char[] { ',' });

                int shipid = int.Parse(ss[0]);
                List<int> temp = new List<int>();
                for (int j = 1; j < ss.Length; j++)
                {
                    if (!string.IsNullOrEmpty(ss[j]))
                    {
                        temp.Add(int.Parse(ss[j]));
                    }
                }

                weaponSubList.Add(shipid, temp);
            }
        }

        weaponSubIndex = 0;

        if (weaponSubList.ContainsKey(chooseShipID))
        {
            if (weaponSubIndex < weaponSubList[chooseShipID].Count)
            {
                chooseSubWeaponID = weaponSubList[chooseShipID][weaponSubIndex];
            }
            else
            {
                chooseSubWeaponID = 0;
            }
        }
        else
        {
            chooseSubWeaponID = 0;
        }

        // Consistency check. The number of non-empty slots must equal the number of ship entries
        // in weaponMainList. For example, slots [101,102,0,0,0,0] need exactly two keys. On a
        // mismatch, the ship team and all selection indices are reset, but the weapon dictionaries
        // keep their contents.
        int count = 0;
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i] != 0)
            {
                count++;
            }
        }
        if (weaponMainList.Count != count)
        {
            for(int i=0;i< shipList.Count;++i)
            {
                shipList[i] = 0;
            }
            shipIndex = 0;
            chooseShipID = shipList[shipIndex];
            weaponMainIndex = 0;
            chooseMainWeaponID = 0;
            weaponSubIndex = 0;
            chooseSubWeaponID = 0;
        }

        // The toggles are stored as "1" or "0". A missing key defaults to "1", so each option
        // starts switched on.
        string cd = PlayerPrefs.GetString(SkillTest_Save.SkillTest_CD.ToString(), "1");
        toggle_CD.isOn = cd == "1";

        string life = PlayerPrefs.GetString(SkillTest_Save.SkillTest_Life.ToString(), "1");
        toggle_Life.isOn = life == "1";

        string pveTime = PlayerPrefs.GetString(SkillTest_Save.SkillTest_Time.ToString(), "1");
        toggle_Time.isOn = pveTime == "1";


        string id = PlayerPrefs.GetString(SkillTest_Save.SkillTest_NewSkillID.ToString(), string.Empty);
        input_NewSkillID.text = id;

        // When nothing is saved, the stage defaults to this fixed id. int.Parse throws if the
        // stored text is not a number.
        string passid = PlayerPrefs.GetString(SkillTest_Save.SkillTest_PassID.ToString(), "1010101");
        passID = int.Parse(passid);

        string lv = PlayerPrefs.GetString(SkillTest_Save.SkillTest_Lv.ToString(), "1");
        input_Lv.text = lv;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Draws everything and only then sets isInit. This lets the first draw scroll each list to the
    /// saved selection.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        RefreshAll();
        isInit = true;
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    /// <summary>
    /// Order matters. The weapon lists read chooseShipID, which the ship lists show. Each Refresh
    /// reads state and does not change it.
    /// </summary>
    void RefreshAll()
    {
        RefreshShipList();
        RefreshAllShip();
        RefreshPass();
        RefreshMainWeaponList();
        RefreshAllMainWeapon();
        RefreshSubWeaponList();
        RefreshAllSubWeapon();
    }

    /// <summary>
    /// Draws the six fixed slot buttons. The slot index travels with the click as objs[0] for
    /// OnClickShip. The focus marker shows on shipIndex, and empty slots get a blank label.
    /// </summary>
    void RefreshShipList()
    {
        var ts = thisTransform.Find("Left/Ship/Grid");
        for (int i = 0; i < ts.childCount; i++)
        {
            Transform goChild = ts.GetChild(i);
            Transform trFocus = goChild.Find("Focus");
            UnityEngine.UI.Text txt = goChild.Find("Label").GetComponent<UnityEngine.UI.Text>();
            PointerClickListener.Get(goChild.gameObject, i).OnPointerClickListener = this.OnClickShip;
            trFocus.gameObject.SetActive(i == shipIndex);


            if (shipList[i] != 0)
            {
                var Ship = DataCenter.Instance.GetConfigData<WarshipConfig>(shipList[i]);
                txt.text = Ship.namestr + "(" + Ship.id + ")";
            }
            else
            {
                txt.text = string.Empty;
            }

        }
    }

    /// <summary>
    /// Builds the pickable ships list with a null entry first. The null entry stands for "no ship"
    /// and carries id 0 on click, so choosing it clears the current slot.
    /// </summary>
    void RefreshAllShip()
    {
        List<IConfig> lcs = new List<IConfig>();
        lcs.Add(null);
        lcs.AddRange(DataCenter.Instance.GetConfigList<WarshipConfig>());

        LoopRect_Ship.SetData(lcs, (g, d, i) =>
        {
            Transform trFocus = g.transform.Find("Focus");
            UnityEngine.UI.Text txt = g.transform.Find("Label").GetComponent<UnityEngine.UI.Text>();

            if (d == null)
            {
                txt.text = "空";
                trFocus.gameObject.SetActive(0 == this.chooseShipID);
                PointerClickListener.Get(g, 0).OnPointerClickListener = this.OnClickChooseShip;
            }
            else
            {
                var t1 = d as WarshipConfig;
                trFocus.gameObject.SetActive(t1.id == this.chooseShipID);
                txt.text = t1.namestr + "(" + t1.id + ")";
                PointerClickListener.Get(g, t1.id).OnPointerClickListener = this.OnClickChooseShip;
            }
        });

        // Only on the first draw: scrolls to the row matching chooseShipID. The null row matches
        // when the id is 0.
        if (!isInit)
        {
            LoopRect_Ship.SetPosition(lcs.FindIndex(d =>
            {
                if (d != null)
                {
                    return d.Key == this.chooseShipID;
                }
                else
                {
                    return this.chooseShipID == 0;
                }
            }));
        }
    }

    /// <summary>
    /// Lists every stage config. Clicking a row passes its id to OnClickChoosePass, and the focus
    /// follows passID.
    /// </summary>
    void RefreshPass()
    {
        List<IConfig> lcs = DataCenter.Instance.GetConfigList<LevelPointConfig>();

        LoopRect_Pass.SetData(lcs, (g, d, i) =>
        {
            Transform trFocus = g.transform.Find("Focus");
            UnityEngine.UI.Text txt = g.transform.Find("Label").GetComponent<UnityEngine.UI.Text>();

            LevelPointConfig l = d as LevelPointConfig;
            trFocus.gameObject.SetActive(l.id == this.passID);
            txt.text = l.id.ToString();
            PointerClickListener.Get(g, l.id).OnPointerClickListener = this.OnClickChoosePass;
        });
        if (!isInit)
        {
            // If passID matches no config, FindIndex returns -1 and that value is passed to
            // SetPosition as is.
            LoopRect_Pass.SetPosition(lcs.FindIndex(d => d.Key == this.passID));
        }
    }

    /// <summary>
    /// Hides the whole main weapon panel when the slot is empty. Otherwise it shows one grid child
    /// per main mount of the ship and hides the spare children. Labels read
    /// weaponMainList[chooseShipID] by position, so that list needs at least as many entries as the
    /// ship has main mounts.
    /// </summary>
    void RefreshMainWeaponList()
    {
        var t = thisTransform.Find("Left/WeaponMain");
        if (chooseShipID == 0)
        {
            t.gameObject.SetActive(false);
        }
        else
        {
            t.gameObject.SetActive(true);
            var ship = DataCenter.Instance.GetConfigData<WarshipConfig>(chooseShipID);
            int mainWeaponCount = 0;
            for (int i = 0; i < ship.BindDataArray.Length; ++i)
            {
                if (ship.BindDataArray[i].isMain == 1)
                {
                    mainWeaponCount++;
                }
            }
            var ts = thisTransform.Find("Left/WeaponMain/Grid");
            for (int i = 0; i < ts.childCount; i++)
            {
                Transform goChild = ts.GetChild(i);

                // With two main mounts, children 0 and 1 are shown and clickable with index 0 or
                // 1, and children 2 and up are hidden.
                if (i < mainWeaponCount)
                {
                    goChild.gameObject.SetActive(true);
                    Transform trFocus = goChild.Find("Focus");
                    UnityEngine.UI.Text txt = goChild.Find("Label").GetComponent<UnityEngine.UI.Text>();
                    PointerClickListener.Get(goChild.gameObject, i).OnPointerClickListener = this.OnClickMainWeapon;
                    trFocus.gameObject.SetActive(i == weaponMainIndex);


                    if (weaponMainList[chooseShipID][i] != 0)
                    {
                        var Weapon = DataCenter.Instance.GetConfigData<WeaponConfig>(weaponMainList[chooseShipID][i]);
                        txt.text = Weapon.Name.text + "(" + Weapon.id + ")";
                    }
                    else
                    {
                        txt.text = string.Empty;
                    }
                }
                else
                {
                    goChild.gameObject.SetActive(false);
                }            
            }
        }
    }

    /// <summary>
    /// Builds the list of weapons allowed on the selected main mount, with a null "no weapon" row
    /// first. Nothing is built when the slot has no ship.
    /// </summary>
    void RefreshAllMainWeapon()
    {
        if (chooseShipID == 0)
        {
            return;
        }
        var ship = DataCenter.Instance.GetConfigData<WarshipConfig>(chooseShipID);
        EnumWeaponSize filterSize = EnumWeaponSize.None;
        int count = 0;
        // Walks the mounts and counts main ones until it reaches the weaponMainIndex-th. For
        // mounts [main, sub, main] and weaponMainIndex 1, it stops at the third mount and takes
        // its size. If no such mount exists, filterSize stays None.
        for (int i = 0; i < ship.BindDataArray.Length; ++i)
        {
            if (ship.BindDataArray[i].isMain == 1)
            {
                if (count == weaponMainIndex)
                {
                    filterSize = (EnumWeaponSize)ship.BindDataArray[i].size;
                    break;
                }
                else
                {
                    count++;
                }
            }
        }

        List<IConfig> lcs = new List<IConfig>();
        lcs.Add(null);
        List<IConfig> weaponList = DataCenter.Instance.GetConfigList<WeaponConfig>();
        for (int i = 0; i < weaponList.Count; ++i)
        {
            WeaponConfig wc = weaponList[i] as WeaponConfig;
            // Size A mounts accept only size A weapons. Any other mount rejects size A and any
            // weapon whose size compares lower than the mount's in enum order.
            if (filterSize == EnumWeaponSize.A)
            {
                if (wc.Size != EnumWeaponSize.A)
                {
                    continue;
                }
            } else
            {
                if (wc.Size == EnumWeaponSize.A)
                {
                    continue;
                }
                if (wc.Size < filterSize)
                {
                    continue;
                }
            }
            lcs.Add(wc);
        }
        

        // Null rows click with id 0, which clears the mount. Weapon rows click with their config
        // id.
        LoopRect_MainWeapon.SetData(lcs, (g, d, i) =>
        {
            Transform trFocus = g.transform.Find("Focus");
            UnityEngine.UI.Text txt = g.transform.Find("Label").GetComponent<UnityEngine.UI.Text>();

            if (d == null)
            {
                txt.text = "空";
                trFocus.gameObject.SetActive(0 == this.chooseMainWeaponID);
                PointerClickListener.Get(g, 0).OnPointerClickListener = this.OnClickChooseMainWeapon;
            }
            else
            {
                var t1 = d as WeaponConfig;
                trFocus.gameObject.SetActive(t1.id == this.chooseMainWeaponID);
                txt.text = t1.Name.text + "(" + t1.id + ")";
                PointerClickListener.Get(g, t1.id).OnPointerClickListener = this.OnClickChooseMainWeapon;
            }
        });

        if (!isInit)
        {
            LoopRect_MainWeapon.SetPosition(lcs.FindIndex(d =>
            {
                if (d != null)
                {
                    return d.Key == this.chooseMainWeaponID;
                }
                else
                {
                    return this.chooseMainWeaponID == 0;
                }
            }));
        }
    }

    /// <summary>
    /// Mirror of RefreshMainWeaponList for sub mounts (isMain == 0), indexed into weaponSubList.
    /// </summary>
    void RefreshSubWeaponList()
    {
        var t = thisTransform.Find("Left/WeaponSub");
        if (chooseShipID == 0)
        {
            t.gameObject.SetActive(false);
        }
        else
        {
            t.gameObject.SetActive(true);
            var ship = DataCenter.Instance.GetConfigData<WarshipConfig>(chooseShipID);
            int subWeaponCount = 0;
            for (int i = 0; i < ship.BindDataArray.Length; ++i)
            {
                if (ship.BindDataArray[i].isMain == 0)
                {
                    subWeaponCount++;
                }
            }
            var ts = thisTransform.Find("Left/WeaponSub/Grid");
            for (int i = 0; i < ts.childCount; i++)
            {
                Transform goChild = ts.GetChild(i);

                if (i < subWeaponCount)
                {
                    goChild.gameObject.SetActive(true);
                    Transform trFocus = goChild.Find("Focus");
                    UnityEngine.UI.Text txt = goChild.Find("Label").GetComponent<UnityEngine.UI.Text>();
                    PointerClickListener.Get(goChild.gameObject, i).OnPointerClickListener = this.OnClickSubWeapon;
                    trFocus.gameObject.SetActive(i == weaponSubIndex);


                    if (weaponSubList[chooseShipID][i] != 0)
                    {
                        var Weapon = DataCenter.Instance.GetConfigData<WeaponConfig>(weaponSubList[chooseShipID][i]);
                        txt.text = Weapon.Name.text + "(" + Weapon.id + ")";
                    }
                    else
                    {
                        txt.text = string.Empty;
                    }
                }
                else
                {
                    goChild.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of RefreshAllMainWeapon. The mount size comes from the weaponSubIndex-th sub mount,
    /// and the same size filter applies.
    /// </summary>
    void RefreshAllSubWeapon()
    {
        if (chooseShipID == 0)
        {
            return;
        }
        var ship = DataCenter.Instance.GetConfigData<WarshipConfig>(chooseShipID);
        EnumWeaponSize filterSize = EnumWeaponSize.None;
        int count = 0;
        for (int i = 0; i < ship.BindDataArray.Length; ++i)
        {
            if (ship.BindDataArray[i].isMain == 0)
            {
                if (count == weaponSubIndex)
                {
                    filterSize = (EnumWeaponSize)ship.BindDataArray[i].size;
                    break;
                }
                else
                {
                    count++;
                }
            }
        }

        List<IConfig> lcs = new List<IConfig>();
        lcs.Add(null);
        List<IConfig> weaponList = DataCenter.Instance.GetConfigList<WeaponConfig>();
        for (int i = 0; i < weaponList.Count; ++i)
        {
            WeaponConfig wc = weaponList[i] as WeaponConfig;
            if (filterSize == EnumWeaponSize.A)
            {
                if (wc.Size != EnumWeaponSize.A)
                {
                    continue;
                }
            }
            else
            {
                if (wc.Size == EnumWeaponSize.A)
                {
                    continue;
                }
                if (wc.Size < filterSize)
                {
                    continue;
                }
            }
            lcs.Add(wc);
        }


        LoopRect_SubWeapon.SetData(lcs, (g, d, i) =>
        {
            Transform trFocus = g.transform.Find("Focus");
            UnityEngine.UI.Text txt = g.transform.Find("Label").GetComponent<UnityEngine.UI.Text>();

            if (d == null)
            {
                txt.text = "空";
                trFocus.gameObject.SetActive(0 == this.chooseSubWeaponID);
                PointerClickListener.Get(g, 0).OnPointerClickListener = this.OnClickChooseSubWeapon;
            }
            else
            {
                var t1 = d as WeaponConfig;
                trFocus.gameObject.SetActive(t1.id == this.chooseSubWeaponID);
                txt.text = t1.Name.text + "(" + t1.id + ")";
                PointerClickListener.Get(g, t1.id).OnPointerClickListener = this.OnClickChooseSubWeapon;
            }
        });

        if (!isInit)
        {
            LoopRect_SubWeapon.SetPosition(lcs.FindIndex(d =>
            {
                if (d != null)
                {
                    return d.Key == this.chooseSubWeaponID;
                }
                else
                {
                    return this.chooseSubWeaponID == 0;
                }
            }));
        }
    }

    /// <summary>
    /// Switches the selected slot. The mount selection returns to the first mount, and the shown
    /// weapon becomes that ship's first stored weapon, or 0 if there is none.
    /// </summary>
    void OnClickShip(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        this.shipIndex = (int)objs[0];
        this.chooseShipID = shipList[shipIndex];
        weaponMainIndex = 0;
        chooseMainWeaponID = weaponMainList.ContainsKey(chooseShipID) && weaponMainList[chooseShipID].Count > 0 ? weaponMainList[chooseShipID][0] : 0;
        weaponSubIndex = 0;
        chooseSubWeaponID = weaponSubList.ContainsKey(chooseShipID) && weaponSubList[chooseShipID].Count > 0 ? weaponSubList[chooseShipID][0] : 0;
        RefreshAll();
    }

    /// <summary>
    /// Puts the clicked ship into the current slot. Clicking the ship already there does nothing.
    /// </summary>
    void OnClickChooseShip(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        int shipid = (int)objs[0];

        // The slot's previous ship loses its weapon entries first. This keeps the number of ship
        // entries in line with the number of filled slots, which OnInit checks on the next load.
        if (chooseShipID != shipid)
        {
            if (weaponMainList.ContainsKey(chooseShipID))
            {
                weaponMainList.Remove(chooseShipID);
            }
            if (weaponSubList.ContainsKey(chooseShipID))
            {
                weaponSubList.Remove(chooseShipID);
            }

            weaponMainIndex = 0;
            chooseMainWeaponID = 0;


            weaponSubIndex = 0;
            chooseSubWeaponID = 0;

            // A new ship gets zero-filled lists, one entry per main mount and one per sub mount,
            // unless entries already exist under its id. This is what lets the list views and
            // OnClickEnter index by mount position.
            if (shipid != 0)
            {
                if (!weaponMainList.ContainsKey(shipid))
                {
                    List<int> main = new List<int>();
                    var ship = DataCenter.Instance.GetConfigData<WarshipConfig>(shipid);
                    int mainWeaponCount = 0;
                    for (int i = 0; i < ship.BindDataArray.Length; ++i)
                    {
                        if (ship.BindDataArray[i].isMain == 1)
                        {
                            mainWeaponCount++;
                        }
                    }
                    for (int i = 0; i < mainWeaponCount; ++i)
                    {
                        main.Add(0);
                    }
                    weaponMainList.Add(shipid, main);
                }
                if (!weaponSubList.ContainsKey(shipid))
                {
                    List<int> main = new List<int>();
                    var ship = DataCenter.Instance.GetConfigData<WarshipConfig>(shipid);
                    int mainWeaponCount = 0;
                    for (int i = 0; i < ship.BindDataArray.Length; ++i)
                    {
                        if (ship.BindDataArray[i].isMain == 0)
                        {
                            mainWeaponCount++;
                        }
                    }
                    for (int i = 0; i < mainWeaponCount; ++i)
                    {
                        main.Add(0);
                    }
                    weaponSubList.Add(shipid, main);
                }
            }

            chooseShipID = shipid;
            // Writes the choice back into the slot so that shipList and chooseShipID agree.
            this.shipList[shipIndex] = chooseShipID;
            RefreshAll();
        }
    }

    /// <summary>
    /// Live preview for the skill id field. The name shows only when the text parses as an int and
    /// a SkillConfig exists for it. Anything else blanks the name.
    /// </summary>
    void OnClickNewSkillID(string arg0)
    {
        bool sucess = false;
        if (!string.IsNullOrEmpty(arg0))
        {
            int skillid = 0;
            if (int.TryParse(arg0, out skillid))
            {
                SkillConfig sc = DataCenter.Instance.GetConfigData<SkillConfig>(skillid);
                if (sc!=null)
                {
                    sucess = true;
                    text_NewSkillName.text = sc.Name;
                }
            }
        }

        if (!sucess)
        {
            text_NewSkillName.text = string.Empty;
        }
    }

    /// <summary>
    /// Selects a main mount by its position, sent as objs[0] by RefreshMainWeaponList. It then
    /// loads that mount's current weapon and redraws the filtered list for the mount's size.
    /// </summary>
    void OnClickMainWeapon(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        this.weaponMainIndex = (int)objs[0];
        chooseMainWeaponID = weaponMainList[chooseShipID][weaponMainIndex];
        RefreshMainWeaponList();
        RefreshAllMainWeapon();
    }

    /// <summary>
    /// Stores the picked weapon id, or 0 for the null row, into the selected mount of the current
    /// ship.
    /// </summary>
    void OnClickChooseMainWeapon(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        int weapid = (int)objs[0];
        chooseMainWeaponID = weapid;
        weaponMainList[chooseShipID][weaponMainIndex] = chooseMainWeaponID;
        RefreshMainWeaponList();
        RefreshAllMainWeapon();
    }

    /// <summary>
    /// Sub mount counterpart of OnClickMainWeapon.
    /// </summary>
    void OnClickSubWeapon(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        this.weaponSubIndex = (int)objs[0];
        chooseSubWeaponID = weaponSubList[chooseShipID][weaponSubIndex];
        RefreshSubWeaponList();
        RefreshAllSubWeapon();
    }

    /// <summary>
    /// Sub mount counterpart of OnClickChooseMainWeapon.
    /// </summary>
    void OnClickChooseSubWeapon(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        int weapid = (int)objs[0];
        chooseSubWeaponID = weapid;
        weaponSubList[chooseShipID][weaponSubIndex] = chooseSubWeaponID;
        RefreshSubWeaponList();
        RefreshAllSubWeapon();
    }

    /// <summary>
    /// Empties every slot and drops all weapon entries. This leaves the zero-ship, zero-entry state
    /// that passes the OnInit consistency check.
    /// </summary>
    void OnClickResetShip(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        for (int i=0;i<shipList.Count;++i)
        {
            shipList[i] = 0;
        }
        chooseShipID = 0;
        shipIndex = 0;
        weaponMainList.Clear();
        weaponSubList.Clear();
        RefreshAll();
    }

    /// <summary>
    /// Zeros every main mount of the current ship and moves the selection back to mount 0. It
    /// indexes weaponMainList[chooseShipID] directly, so it assumes an entry exists for the current
    /// ship.
    /// </summary>
    void OnClickResetMainWeapon(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {

        for (int i = 0; i < weaponMainList[chooseShipID].Count; i++)
        {
            weaponMainList[chooseShipID][i] = 0;
        }
        chooseMainWeaponID = 0;
        weaponMainIndex = 0;
        RefreshAllMainWeapon();
        RefreshMainWeaponList();
    }

    /// <summary>
    /// Sub mount counterpart of OnClickResetMainWeapon.
    /// </summary>
    void OnClickResetSubWeapon(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {

        for (int i = 0; i < weaponSubList[chooseShipID].Count; i++)
        {
            weaponSubList[chooseShipID][i] = 0;
        }
        chooseSubWeaponID = 0;
        weaponSubIndex = 0;
        RefreshAllSubWeapon();
        RefreshSubWeaponList();
    }

    void OnClickExit(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        UIManager.Instance.ClearAll();
    }

    /// <summary>
    /// Starts the battle. It does nothing when all six slots are empty.
    /// </summary>
    void OnClickEnter(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        var tvs = shipList.FindAll((int id) =>
        {
            return id == 0;
        });

        if (tvs != null && tvs.Count == shipList.Count)
        {
            return;
        }

        // Reads the four named configs before any template is changed below. The cheat edits are
        // then applied to the configs just read.
        Event_SkillTest_ConfigInit(default(GameEvent));

        UserManager.Instance.ClearUsersData();
        UserManager.Instance.BattleType = EnumBattleType.SKILL_Test;
        // Example with passID 1010101: chapter id is 101 (divide by 10000) and level id is 10101
        // (divide by 100). The point id is the full value.
        UserManager.Instance.CurrentSelectChapterId = passID / 10000;
        UserManager.Instance.CurrentSelectLevelId = passID / 100;
        UserManager.Instance.CurrentSelectPointId = passID;
        UserManager.Instance.BattleFormationID = 1;

        LevelPointConfig passConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(UserManager.Instance.CurrentSelectPointId);
        // The time option writes a large time limit straight into the stage config object.
        if (toggle_Time.isOn)
        {
            passConfig.timeLimit = 1000000;
        }
        NetProto.Proto.team_info team = new NetProto.Proto.team_info();
        team.teamNo = 1;

        // Empty slots are dropped, so the team is packed. Slots [0,101,0,205,0,0] give two ships
        // at positions 1 and 2.
        List<int> shipArray = new List<int>();
        for (int i = 0; i < shipList.Count; ++i)
        {
            if (shipList[i] != 0)
            {
                shipArray.Add(shipList[i]);
            }
        }


        team.warshipConfig = new NetProto.Proto.warship_config[shipArray.Count];
        for (int i = 0; i < shipArray.Count; ++i)
        {
            // Each ship gets the instance id 123456 plus its packed index, used both in the
            // formation and in the warship record.
            int warshipId = 123456 + i;
            int warshipTid = shipArray[i];

            team.warshipConfig[i] = new NetProto.Proto.warship_config();
            team.warshipConfig[i].warshipId = (ulong)warshipId;
            team.warshipConfig[i].position = (byte)(i + 1);

            var warshipTemplate = DataCenter.Instance.GetConfigData<WarshipConfig>(warshipTid);

            // A valid override skill id replaces the template's skillId with the text wrapped as a
            // quoted, bracketed list. The same SkillConfig lookup as the preview decides validity.
            if (!string.IsNullOrEmpty(input_NewSkillID.text))
            {
                int skillid = 0;
                if (int.TryParse(input_NewSkillID.text, out skillid))
                {
                    SkillConfig sc = DataCenter.Instance.GetConfigData<SkillConfig>(skillid);
                    if (sc != null)
                    {
                        warshipTemplate.skillId = "\"[" + input_NewSkillID.text + "]\"";
                    }
                }
            }

            // The cooldown option edits the template's first skill, so the template needs at least
            // one skill.
            if (toggle_CD.isOn)
            {
                SkillConfig sc = warshipTemplate.SkillList[0];
                sc.initialCD = 0;
                sc.cd = "\"[1]\"";
            }

            NetProto.Proto.warship_info warship_info = new NetProto.Proto.warship_info();
            warship_info.warshipId = (ulong)warshipId;
            warship_info.warshipTid = warshipTid;
            warship_info.warshipExp = 10;
            warship_info.shiplv = 1;

            // Level defaults to 1. A parsed value outside 1 to 99 becomes 1, and text that does
            // not parse leaves 1.
            if (!string.IsNullOrEmpty(input_Lv.text))
            {
                int lvInt = 0;
                if (int.TryParse(input_Lv.text, out lvInt))
                {
                    if (lvInt <= 0 || lvInt >= 100)
                    {
                        lvInt = 1;
                    }
                    warship_info.shiplv = lvInt;
                }
            }
            
            warship_info.shipEnergy = (uint)warshipTemplate.MaxEnergy;
			// ConstConfig entries are looked up by the hash code of their name string.
			warship_info.warshipSupply = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRes".GetHashCode()).value;
            warship_info.warshipAccessories = new NetProto.Proto.shipAccessories[0];
            warship_info.warship_lock = true;

            int ConstMaxLevel = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxLevel".GetHashCode()).value;
            // CaculateResNum is always called with level 1 here, so goods and fuel equal the
            // template's capacity values.
            warship_info.goods = CaculateResNum(1, ConstMaxLevel, warshipTemplate.SupplyCapacityNum.goods);
            warship_info.fuel = CaculateResNum(1, ConstMaxLevel, warshipTemplate.SupplyCapacityNum.oil);
            warship_info.shipAcsSlotLv = new NetProto.Proto.slotlv_info[0];
            warship_info.weaponskin = new int[4];

            // The life option writes into the template's max HP before durability is copied from
            // it.
            if (toggle_Life.isOn)
            {
                warshipTemplate.Attribute.maxHp = 1000000;
            }
            warship_info.warshipDurability = (int)warshipTemplate.Attribute.maxHp;
            // One slot per mount, indexed by the mount's position in BindDataArray. The main loop
            // and the sub loop each fill only their own kind.
            NetProto.Proto.newWeapon_info[] newWeapon_infos = new NetProto.Proto.newWeapon_info[warshipTemplate.BindDataArray.Length];

            int indexCount = 0;
            // The main loop walks the mounts while indexCount steps through the ship's main weapon
            // list. For mounts [main, sub, main] and main weapons [5,0], slot 0 gets tid 5 with id
            // 20000 and slot 2 gets tid 0 with id 0.
            for (int j = 0; j < warshipTemplate.BindDataArray.Length; j++)
            {
                if (warshipTemplate.BindDataArray[j].isMain == 1)
                {
                    NetProto.Proto.newWeapon_info newWeapon_info = new NetProto.Proto.newWeapon_info();

                    newWeapon_info.weapontid = (uint)weaponMainList[warshipTid][indexCount];
                    if (weaponMainList[warshipTid][indexCount] == 0)
                    {
                        newWeapon_info.weaponid = 0;
                    }
                    else
                    {
                        newWeapon_info.weaponid = (ulong)(20000 + j);
                    }

                    newWeapon_info.weaponbullet = 30;
                    newWeapon_infos[j] = newWeapon_info;

                    indexCount++;
                }
            }

            indexCount = 0;
            // The sub loop resets indexCount and uses 40000 plus the mount position as the id. In
            // the example above, sub list [7] puts tid 7 and id 40001 in slot 1.
            for (int j = 0; j < warshipTemplate.BindDataArray.Length; j++)
            {
                if (warshipTemplate.BindDataArray[j].isMain == 0)
                {
                    NetProto.Proto.newWeapon_info newWeapon_info = new NetProto.Proto.newWeapon_info();

                    newWeapon_info.weapontid = (uint)weaponSubList[warshipTid][indexCount];
                    if (weaponSubList[warshipTid][indexCount] == 0)
                    {
                        newWeapon_info.weaponid = 0;
                    }
                    else
                    {
                        newWeapon_info.weaponid = (ulong)(40000 + j);
                    }

                    newWeapon_info.weaponbullet = 30;
                    newWeapon_infos[j] = newWeapon_info;

                    indexCount++;
                }
            }

            warship_info.warshipWeapons = newWeapon_infos;
            warship_info.skill_infos = new NetProto.Proto.skill_info[warshipTemplate.SkillList.Count];
            // One skill record per template skill, carrying its slot number at level 1.
            for (int j = 0; j < warshipTemplate.SkillList.Count; j++)
            {
                SkillConfig skillTemplate = warshipTemplate.SkillList[j];
                warship_info.skill_infos[j] = new NetProto.Proto.skill_info();
                warship_info.skill_infos[j].skillId = (uint)skillTemplate.skillSlot;
                warship_info.skill_infos[j].skillLv = 1;
            }

            UserManager.Instance.AddWarShip(warship_info, false, true);
        }

        team.formationNo = 2;

        UserManager.Instance.AddFormation(team);

        // Saves the six slots, zeros included, joined by commas. This is the format OnInit reads
        // back.
        string shipCache = string.Empty;
        for (int i = 0; i < shipList.Count; ++i)
        {
            if (i != 0)
            {
                shipCache += ",";
            }
            shipCache += shipList[i];
        }
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_ShipList.ToString(), shipCache);


        // Writes "shipId," followed by the weapons joined by commas, with groups separated by "|".
        // For example "101,5,0|205,7". OnInit splits on these same separators.
        string weaponCacheMain = string.Empty;
        foreach (KeyValuePair<int, List<int>> kv in weaponMainList)
        {
            if (!string.IsNullOrEmpty(weaponCacheMain))
            {
                weaponCacheMain += "|";
            }
            weaponCacheMain += kv.Key + ",";
            for (int i = 0; i < kv.Value.Count; ++i)
            {
                if (i != 0)
                {
                    weaponCacheMain += ",";
                }
                weaponCacheMain += kv.Value[i];
            }
        }
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_WeaponMainList.ToString(), weaponCacheMain);

        string weaponCacheSub = string.Empty;
        foreach (var kv in weaponSubList)
        {
            if (!string.IsNullOrEmpty(weaponCacheSub))
            {
                weaponCacheSub += "|";
            }
            weaponCacheSub += kv.Key + ",";
            for (int i = 0; i < kv.Value.Count; ++i)
            {
                if (i != 0)
                {
                    weaponCacheSub += ",";
                }
                weaponCacheSub += kv.Value[i];
            }
        }
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_WeaponSubList.ToString(), weaponCacheSub);

        // The toggles are saved as "1"/"0", and the text fields as typed, including invalid level
        // text, which is re-checked on the next Enter.
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_CD.ToString(), toggle_CD.isOn == false ? "0" : "1");
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_Life.ToString(), toggle_Life.isOn == false ? "0" : "1");
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_Time.ToString(), toggle_Time.isOn == false ? "0" : "1");
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_NewSkillID.ToString(), input_NewSkillID.text);
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_PassID.ToString(), passID.ToString());
        PlayerPrefs.SetString(SkillTest_Save.SkillTest_Lv.ToString(), input_Lv.text);

        Singleton<Game.SDK.Login.LoginManager>.Instance.CloseUI();

        //进入战斗
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.PVEScene, false, null, "LoadingScene");
    }

    /// <summary>
    /// Scales capacity from 1x at level 1 to 10x at constMaxlLv, linear in (lv-1)/(max-1). With max
    /// 50 and lv 50, the factor is 49/49*9+1 = 10. The result is truncated to uint.
    /// </summary>
    uint CaculateResNum(int lv, int constMaxlLv, int supplyCapacity)
    {
        return (uint)(((float)Math.Pow(lv - 1, 1) / (constMaxlLv - 1) * 9 + 1) * supplyCapacity);
    }

    /// <summary>
    /// Sets the stage and redraws only the stage list. No other list depends on passID.
    /// </summary>
    void OnClickChoosePass(UnityEngine.EventSystems.PointerEventData go, params object[] objs)
    {
        passID = (int)objs[0];
        RefreshPass();
    }

    /// <summary>
    /// Ignores its argument, which is why OnClickEnter can call it directly with a default
    /// GameEvent. It is also the handler registered in OnInit.
    /// </summary>
    void Event_SkillTest_ConfigInit(GameEvent obj)
    {
        DataCenter.Instance.ReadConfig("SkillConfig");
        DataCenter.Instance.ReadConfig("WarshipConfig");
        DataCenter.Instance.ReadConfig("WarshipAttrConfig");
        DataCenter.Instance.ReadConfig("LevelPointConfig");
    }

    /// <summary>
    /// Its member names, via ToString, are the PlayerPrefs keys. Renaming a member loses that
    /// setting's saved value.
    /// </summary>
    enum SkillTest_Save
    {
        SkillTest_ShipList,
        SkillTest_WeaponMainList,
        SkillTest_WeaponSubList,
        SkillTest_CD,
        SkillTest_Life,
        SkillTest_Time,
        SkillTest_NewSkillID,
        SkillTest_PassID,
        SkillTest_Lv,
    }
}
