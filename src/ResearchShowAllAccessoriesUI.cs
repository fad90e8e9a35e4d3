/*
 * Lists the player's accessories that are not fitted to a ship (FittedShipInstanceID of zero) in a
 * scrolling grid, in one of two modes chosen by OpenUI. With isDis true, cells toggle membership
 * in the controller's SelectedList, and the OK or Cancel buttons hand control back through
 * OnClickSureBtnFun. With isDis false, a ship profile is given and the list gains a leading extra
 * cell; picking a cell hands one profile, or null for that leading cell, to BackCharacterInfoFun.
 * Each cell's components are cached once per real index in shipItemDic and filled from
 * CommonProfileList on every scroll-view initialize callback. Lock toggles go through the
 * controller, and OnRecive_ChangeLockStatus applies the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Config;
using Game.UI;
using Summoner;


/// <summary>
/// Holds references to the parts of one accessory cell, found by fixed child paths under the cell
/// object. Because it is a struct, copies share these component references but not the index
/// fields.
/// </summary>
public struct AccessorItem
{
    public GameObject Obj;

    /// <summary>
    /// Index the scroll view passed when this cell's components were first cached; later reuse of
    /// the cell does not update it.
    /// </summary>
    public int dataIndex;

    public int realIndex;

    public GameObject state01;

    public GameObject state02;

    public GameObject state03;

    public Image iconBg;

    public UGUIGradient gradient;

    public Image icon;

    public List<Image> startList;

    public Text name;

    public Text noDes;

    public Image TypeImage;

    public Image imageLock;

    public Image selected;

    public Image close;

    public Image mask;

    public List<AttriItem> attriList;

    /// <summary>
    /// Each Transform.Find path must exist in the cell prefab. A missing child gives a null
    /// Transform, and the following .gameObject or GetComponent call then throws.
    /// </summary>
    public AccessorItem(GameObject obj, int realIndex, int dataIndex)
    {
        this.Obj = obj;
        this.dataIndex = dataIndex;
        this.realIndex = realIndex;
        state01 = obj.transform.Find("state01").gameObject;
        state02 = obj.transform.Find("state02").gameObject;
        state03 = obj.transform.Find("state03").gameObject;
        iconBg = obj.transform.Find("state01/iconBg/bg").GetComponent<Image>();
        icon = obj.transform.Find("state01/icon").GetComponent<Image>();
        startList = new List<Image>();
        // Star images star01 to star06 are found in order, so startList[i] is star number i+1;
        // InitCellUI relies on exactly six entries.
        for (int i = 1; i <= 6; i++)
        {
            startList.Add(obj.transform.Find("state01/stars/star0"+i).GetComponent<Image>()); 
        }
        name = obj.transform.Find("state01/name/txt").GetComponent<Text>();
        noDes = obj.transform.Find("state01/noDes/txt").GetComponent<Text>();
        TypeImage = obj.transform.Find("state01/use").GetComponent<Image>();
        imageLock = obj.transform.Find("state01/imageLock").GetComponent<Image>();
        selected = obj.transform.Find("state01/HLImg").GetComponent<Image>();
        close = obj.transform.Find("state01/Close").GetComponent<Image>();
        mask = obj.transform.Find("state01/mask").GetComponent<Image>();
        attriList = new List<AttriItem>();
        // Four attribute rows, Info/01 to Info/04. The value text is a child of the name text, so
        // hiding the name object also hides its value.
        for (int i = 1; i <= 4; i++)
        {
            AttriItem attri=new AttriItem();
            attri.attriName = obj.transform.Find("state01/Info/0" + i).GetComponent<Text>();
            attri.attriValue = obj.transform.Find("state01/Info/0" + i + "/txt").GetComponent<Text>();
            attriList.Add(attri);
        }
        // The gradient component sits on the same object as iconBg.
        gradient = iconBg.GetComponent<UGUIGradient>();
    }
}

/// <summary>
/// Screen that shows accessories for picking, either several at once into the controller's
/// selection or a single one for a ship.
/// </summary>
public class ResearchShowAllAccessoriesUI : UIBase<ResearchShowAllAccessoriesUI>
{
    /// <summary>
    /// Set through SetController; it supplies SelectedList, the mediator lookups, the resource bar
    /// and the lock request, so it must be set before OpenUI runs.
    /// </summary>
    private ResearchController controller;
    private const int deletAccessorMaxNum = 12;

    //-------UI start------
    UIWarpContent ScrollView;
    GameObject ItemParent;
   //------LEFT BAR----
    GameObject CloseBtn;
    GameObject R_resource;
    private Transform Res;

    GameObject CloseTypeBtn;
    GameObject typeSelectGroup;
    GameObject typeBtnGroup;
    GameObject openSelectBtn;
    Text selectedTypeName;
    GameObject accessNumObj;
    Text accessNum;
    
    //------BUTTON BAR----
    GameObject button_Cancel;
    GameObject select_OK;
    Text selectNumber;
    //-------UI end------
    public OnClickSureBtnAccessor OnClickSureBtnFun;
    public BackCharacterInfoUI BackCharacterInfoFun;
    /// <summary>
    /// One type-filter button and its label. Button i sits under the typeBtnGroup child named i.
    /// </summary>
    protected struct TypeSelectItem
    {
        public Image Btn;
        public Text TextLabel;
    }
    /// <summary>
    /// The active filter. Its numeric value is both the type button index and the AccessorSize byte
    /// that profiles are compared against.
    /// </summary>
    EnumShowAccessorType curShowType;
    /// <summary>
    /// Values 0 to 5 line up with the six type buttons built in OnLoad and parsed back in
    /// SelectTypeEvent.
    /// </summary>
    public enum EnumShowAccessorType
    {
        Type_All = 0,
        Type_HK = 1,
        Type_DL = 2,
        Type_ZJ = 3,
        Type_PD = 4,
        Type_FZ = 5,
    };

    /// <summary>
    /// The filtered and sorted list the grid draws from. In the mode with isDis false, cell data
    /// index n shows entry n-1.
    /// </summary>
    List<AccessoriesProfile> CommonProfileList = new List<AccessoriesProfile>();
    /// <summary>
    /// Every accessory profile from UserManager, replaced on each OpenUI call.
    /// </summary>
    List<AccessoriesProfile> AllProfileList = new List<AccessoriesProfile>();
    private List<TypeSelectItem> typeBtnList = new List<TypeSelectItem>();

    WarShipProfile shipProfile;

    /// <summary>
    /// Cell cache keyed by the scroll view's real index plus one, so the first key is 1.
    /// </summary>
    protected Dictionary<int, AccessorItem> shipItemDic = new Dictionary<int, AccessorItem>();
    /// <summary>
    /// Chooses the mode. True means multi-select with OK and Cancel; false means picking for a
    /// ship, with a leading extra cell.
    /// </summary>
    private bool isDis = true;
    public delegate void OnClickSureBtnAccessor();
    public delegate void BackCharacterInfoUI(AccessoriesProfile profile);

    public override string ComponentName
    {
        get
        {
            return "ResearchShowAllAccessoriesUI";
        }
    }

    protected override string ComponentPath
    {
        get { return "ResearchShowAllAccessoriesUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    public override void SetController(Controller c)
    {
        controller = c as ResearchController;
    }

    /// <summary>
    /// Hides and unloads the shared resource bar if it is loaded, then empties the lists and the
    /// cell cache so the next load starts fresh.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (UIBase<ResourceItemUI>.Instance.IsLoad)
        {
            UIBase<ResourceItemUI>.Instance.SetVisible(false);
            UIBase<ResourceItemUI>.Instance.UnLoad();
        }
        typeBtnList.Clear();
        shipItemDic.Clear();
        CommonProfileList.Clear();
        AllProfileList.Clear();
    }

    /// <summary>
    /// Binds UI objects by path and wires the click handlers once per load; OpenUI fills the
    /// content afterwards.
    /// </summary>
    protected override void OnLoad()
    {
        Transform t = thisGameObject.transform;
        ScrollView = GetUIObject(t,"ScrollView").GetComponent<UIWarpContent>();
        ItemParent = GetUIObject(t, "ScrollView/ScrollRect/ItemParent");
        //------5 left bar start------------
        CloseBtn = GetUIObject(t, "Title_noclose/CloseBtn");
        R_resource = GetUIObject(t, "R_resource");
        Res = GetUIObject(t, "R_resource/Res").transform;

        typeSelectGroup = GetUIObject(t, "screen_group/typeSelectGroup");
        CloseTypeBtn = GetUIObject(t, "screen_group/CloseTypeBtn");
        typeBtnGroup = GetUIObject(t, "screen_group/typeSelectGroup/typeBtnGroup");
        openSelectBtn = GetUIObject(t, "screen_group/typeSelectGroup/openSelectBtn");
        selectedTypeName = GetUIObject(t, "screen_group/typeSelectGroup/selectedTypeName").GetComponent<Text>();
        accessNumObj =  GetUIObject(t, "screen_group/ButtonGroup/accessNumObj");
        accessNum = GetUIObject(t, "screen_group/ButtonGroup/accessNumObj/accessNum").GetComponent<Text>();

        //------5 left bar end------------
        //------5 right bar start------------
        button_Cancel = GetUIObject(t, "screen_group/ButtonGroup/button_Cancel");
        select_OK = GetUIObject(t, "screen_group/ButtonGroup/select_OK/Button_ok");
        selectNumber = GetUIObject(t, "screen_group/ButtonGroup/select_OK/selectNumber").GetComponent<Text>();
        //------5 right bar end------------
        
        typeBtnList.Clear();
        // One struct is reused across the loop. List.Add stores a copy, so each entry keeps its
        // own button and label.
        TypeSelectItem item = new TypeSelectItem();
        for (int i = 0; i < 6; i++)
        {
            item.Btn = GetUIObject(typeBtnGroup.transform, i.ToString() + "/Btn").GetComponent<Image>(); ;
            item.TextLabel = GetUIObject(typeBtnGroup.transform, i.ToString() + "/Text").GetComponent<Text>(); ;

            PointerEventTrigger.Get(item.Btn.gameObject).onClick = SelectTypeEvent;
            typeBtnList.Add(item);
        }

        // The type button list starts closed; OpenSelectGroup shows it.
        typeBtnGroup.SetActive(false);
        PointerEventTrigger.Get(CloseBtn).onClick = OnClickBackBtn;
        PointerEventTrigger.Get(button_Cancel).onClick = OnClickCancelBtn;
        PointerEventTrigger.Get(openSelectBtn).onClick = OpenSelectGroup;
        PointerEventTrigger.Get(select_OK).onClick = this.OnClickBeSureBtn;
        PointerEventTrigger.Get(CloseTypeBtn).onClick = CloseSelectGroup;
    }

    /// <summary>
    /// The call order matters. The mode and ship are stored first, then the list is filtered, the
    /// filter buttons are highlighted, the grid is built and the resource bar is shown.
    /// accessorType is cast straight to EnumShowAccessorType.
    /// </summary>
    public void OpenUI(bool dis, byte accessorType, WarShipProfile profile = null)
    {
        this.SetVisible(true);
        this.isDis = dis;
        this.shipProfile = profile;
        this.AllProfileList = Singleton<UserManager>.Instance.GetAllAccesoriesProfileList();
        UDebug.Log("df =" + this.AllProfileList.Count);
        // Must be set before filtering, since both filters and InitSelectStatus read curShowType.
        this.curShowType = (EnumShowAccessorType)accessorType;
        if (isDis)
        {
            FiltrateAsscetListByType(curShowType);
        }
        else
        {
            FiltrateAsscetListForCharacterInfo(curShowType, profile);
        }
        InitSelectStatus();
        InitScrollView();
        InitResourceNum();
       
        // The multi-select mode shows OK and Cancel plus the selection count, and lets the type
        // filter be opened.
        if (isDis)
        {
            accessNumObj.gameObject.SetActive(false);
            select_OK.transform.parent.gameObject.SetActive(true);
            button_Cancel.SetActive(true);

            openSelectBtn.GetComponent<EmptyRaycast>().raycastTarget = true;
            UpdateSelectCount();

        }
        else
        {
            // In ship mode the filter button ignores raycasts, so the type passed to OpenUI stays
            // fixed; the accessory count is shown in place of OK and Cancel.
            openSelectBtn.GetComponent<EmptyRaycast>().raycastTarget = false;
            
            accessNumObj.gameObject.SetActive(true);
            select_OK.transform.parent.gameObject.SetActive(false);
            button_Cancel.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the resource bar through the controller and shows the shared ResourceItemUI under Res.
    /// </summary>
    public void InitResourceNum()
    {
        controller.SetDiamondsUI(R_resource);
        UIBase<ResourceItemUI>.Instance.ShowUI(Res);
    }

    /// <summary>
    /// Sets the cell prefab name and both callbacks before RefreshScrollView, because Init creates
    /// the cells that call back into OnInitializeItem.
    /// </summary>
    public void InitScrollView()
    {
        ScrollView.goItemPrefab = "ItemFittingAccessor";
        ScrollView.onInitializeItem = OnInitializeItem;
        ScrollView.onFirstInitializeItem = this.OnFirstItem;
        RefreshScrollView();
    }

    /// <summary>
    /// Recycles the current cells, then rebuilds the grid with a count based on CommonProfileList.
    /// </summary>
    public void RefreshScrollView()
    {
        RecycleShipItem();
        int itemCount;
        if (isDis)
        {
            itemCount = this.CommonProfileList.Count;
        }
        else
        {
            // One more cell than there are profiles, for the leading cell in ship mode. For
            // example, 5 matching accessories give 6 cells.
            itemCount = this.CommonProfileList.Count+1;
        }
        ScrollView.Init(itemCount);
    }

    //回收船只
    private void RecycleShipItem()
    {
        ScrollView.Recycle();
    }

    /// <summary>
    /// Called by the scroll view for each cell it fills. The real index is shifted by one to match
    /// the cache keys, the cell is cached if it is new, and it is then drawn for the data index.
    /// </summary>
    public void OnInitializeItem(GameObject objItem, int nDataIndex, int nRealIndex)
    {
        int realIndex = nRealIndex + 1;
        
        CancheAccessItem(objItem, realIndex, nDataIndex);
        AccessorItem accessItem = GetCacheAccessorItem(realIndex);
         InitCellUI(accessItem, nDataIndex, nRealIndex);
  }

    /// <summary>
    /// Draws a cell from CommonProfileList. In ship mode, data index 0 is the leading cell and
    /// shows state02; data index n shows profile n-1.
    /// </summary>
    private void InitCellUI(AccessorItem cellItem, int dataIndex, int realIndex)
    {

        int dataRealIndex;

        if (isDis)
        {

            dataRealIndex = dataIndex;
            cellItem.state01.SetActive(true);
            cellItem.state02.SetActive(false);
   
        }
        else
        {
            // The leading cell shows only state02, which on click calls BackCharacterInfo and ends
            // up passing null.
            if (dataIndex == 0)
            {
                cellItem.state01.SetActive(false);
                cellItem.state02.SetActive(true);
                PointerEventTrigger.Get(cellItem.state02).onClick = BackCharacterInfo;
                return;
            }
            else
            {
                cellItem.state01.SetActive(true);
                cellItem.state02.SetActive(false);
                dataRealIndex = dataIndex - 1;
            }
        }
        // Precondition: dataRealIndex is below CommonProfileList.Count, which the cell count set
        // in RefreshScrollView keeps for indices the scroll view hands out.
        AccessoriesProfile profile = CommonProfileList[dataRealIndex];
         
        // Shows the first AccessorStar stars. For example, 4 stars turns on star01 to star04 and
        // hides star05 and star06.
        for (int i = 0; i < 6; i++)
        {
            cellItem.startList[i].gameObject.SetActive(i < profile.AccessorStar);
        }
        cellItem.icon.sprite = AssetManager.LoadSpriteSync(profile.AccessorIcon);
        TranslationConfig trans = DataCenter.Instance.GetConfigData<TranslationConfig>(78812);
        trans.SetText(cellItem.name,profile.AccessorName);
        controller.Mediator.GetShipBGSpriteNameByStarts(cellItem.iconBg, profile.AccessorStar);
        cellItem.noDes.text = profile.LimitDes;
        // The type icon comes from only the first entry of the profile's ShipTypeList.
        cellItem.TypeImage.sprite = controller.GetTypeImage(profile.FittingConfig.ShipTypeList[0]);

        // The lock icon works in both modes. Its handler reads the index from the name of the
        // lock's grandparent, which is the cell object.
        PointerEventTrigger.Get(cellItem.imageLock.gameObject).onClick = OnClickLockFitting;
        if (isDis)
        {
            PointerEventTrigger.Get(cellItem.state01).onClick = OnClickSelectFitting;
            // The highlight shows whether this profile is already in the controller's
            // SelectedList, so selections survive scrolling and filter changes.
            if (controller.SelectedList.Contains(profile))
            {
            cellItem.selected.gameObject.SetActive(true);
            }
            else
            {
                cellItem.selected.gameObject.SetActive(false);
            }
            cellItem.noDes.color = new Color32(35, 35, 35, 255);
            cellItem.mask.gameObject.SetActive(false);
        }
        else
        {
            // Profiles that cannot be fitted to the ship are masked, their limit text is turned
            // red, and clicks on them are turned off by clearing the handler.
            if (IsCanSelectForFit(profile))
            {
                cellItem.mask.gameObject.SetActive(false);
                cellItem.noDes.color = new Color32(35, 35, 35, 255);
                PointerEventTrigger.Get(cellItem.state01).onClick = BackCharacterInfo;
            }
            else
            {
                cellItem.mask.gameObject.SetActive(true);
                cellItem.noDes.color = new Color32(154,42,42,255);
                PointerEventTrigger.Get(cellItem.state01).onClick = null;
            }
        }

        
        // Rows beyond the profile's attribute count are hidden. With 2 attributes, rows 01 and 02
        // show and rows 03 and 04 are hidden.
        int aSize = profile.AttriList.Count;

        for (int i = 0; i < cellItem.attriList.Count; i++)
        {

            if (i < aSize)
            {
               
                AttriItem attri = cellItem.attriList[i];
                // Re-enabled on each draw, since a reused cell may have had this row hidden by an
                // earlier profile with fewer attributes.
                attri.attriName.gameObject.SetActive(true);
                int id = profile.AttriList[i].suitId;
                cellItem.attriList[i].attriName.text = controller.Mediator.GetShipAttriNameBySuitId(id);
                // For type 1 the value is floored first. When CommonFunction.isConst(id) holds,
                // the text is written again through another translation entry, using
                // floor(value*100). A value of 0.257 then shows as 25.
                if (profile.AttriList[i].type==1)
                {
                    TranslationConfig trans1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78813);
                    trans1.SetText(cellItem.attriList[i].attriValue,Math.Floor(profile.CalculateAttriByID(profile.AttriList[i].type, id)));
                    if (CommonFunction.isConst(id))
                    {
                        TranslationConfig trans2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78814);
                        trans2.SetText(cellItem.attriList[i].attriValue, Math.Floor(profile.CalculateAttriByID(profile.AttriList[i].type, id)*100));
                   
                    }
                    
                }
                else
                {
                    // Other types use the value times 100 with no rounding, so 0.125 is passed as
                    // 12.5.
                    TranslationConfig trans3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78814);

                    trans3.SetText(cellItem.attriList[i].attriValue,profile.CalculateAttriByID(profile.AttriList[i].type, id) * 100);
                    }
               
            }
            else
            {
                cellItem.attriList[i].attriName.gameObject.SetActive(false);
            }
        }

        // The lock sprite follows profile.Islock at each draw; OnRecive_ChangeLockStatus swaps it
        // after a lock change.
        if (profile.Islock)
        {
            cellItem.imageLock.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
        }
        else
        {
            cellItem.imageLock.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
        }
    }


    /// <summary>
    /// Adds an entry only when the key is larger than the number of cached cells. This relies on
    /// keys first arriving as 1, 2, 3 and so on; a key already seen leaves its entry as it is.
    /// </summary>
    public void CancheAccessItem(GameObject obj, int nRealIndex, int nDataIndex)
    {
        if (nRealIndex > shipItemDic.Count)
        {
            AccessorItem accessItem = new AccessorItem(obj, nRealIndex, nDataIndex);
            shipItemDic.Add(nRealIndex, accessItem);
        }
    }
    //获得船只
    private AccessorItem GetCacheAccessorItem(int key)
    {
        // When the key is missing, this logs a warning and returns a default struct whose
        // references are all null.
        AccessorItem accessItem;
        if (!shipItemDic.TryGetValue(key, out accessItem))
        {
            UDebug.LogWarning("GetBuildItemComponent failed ,key: " + key);
        }
        return accessItem;
    }

    private void OnFirstItem()
    {
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(OnRecycleItem());
    }

    IEnumerator OnRecycleItem()
    {
        int childCount = ItemParent.transform.childCount;
        for (int i = 1; i <= this.CommonProfileList.Count + 1; i++)
        {
            if (i <= childCount)
            {
                GameObject itemObj = GetUIObject(ItemParent.transform, (i - 1).ToString());
                yield return StaticCoroutine.WaitForSecond(0.02f);
            }
        }
        yield break;
    }


    /// <summary>
    /// Keeps only unfitted profiles: every one for Type_All, otherwise those whose AccessorSize
    /// equals the type value. The result is sorted by sortOrder.
    /// </summary>
    public void FiltrateAsscetListByType(EnumShowAccessorType type)
    {
        List<AccessoriesProfile> newList=new List<AccessoriesProfile>();
        if (type == EnumShowAccessorType.Type_All)
        {

            for (int i = 0; i < this.AllProfileList.Count; i++)
            {
                // A FittedShipInstanceID of zero marks a profile as unfitted; fitted profiles are
                // never listed in either mode.
                if (this.AllProfileList[i].FittedShipInstanceID == 0)
                {
                    newList.Add(AllProfileList[i]);
                }
               
            }
            this.CommonProfileList = newList;

        }
        else
        {
            for (int i = 0; i < this.AllProfileList.Count; i++)
            {
                if ((AllProfileList[i].AccessorSize == (byte)type)&&(AllProfileList[i].FittedShipInstanceID==0))
                {
                    newList.Add(AllProfileList[i]);
                }
            }
            this.CommonProfileList = newList;
        }
        // Replaces CommonProfileList with a new list, so indices from earlier cells refer to the
        // old order until RefreshScrollView runs.
        CommonProfileList.Sort(new Comparison<AccessoriesProfile>(sortOrder));

    }

    /// <summary>
    /// Filters by exact AccessorSize and unfitted state, with no special case for Type_All. Sorting
    /// uses IsCanSelectForFit, which reads the shipProfile field and not the parameter, so that
    /// field must already be set.
    /// </summary>
    public void FiltrateAsscetListForCharacterInfo(EnumShowAccessorType type, WarShipProfile shipProfile)
    {
        List<AccessoriesProfile> newList = new List<AccessoriesProfile>();
        for (int i = 0; i < this.AllProfileList.Count; i++)
        {
            if ((AllProfileList[i].AccessorSize == (byte)type)&&AllProfileList[i].FittedShipInstanceID==0)
            {
                newList.Add(AllProfileList[i]);
            }
        }
        this.CommonProfileList = newList;
        CommonProfileList.Sort(new Comparison<AccessoriesProfile>(sortOrderForCharacter));
        // Writes the number of matching accessories into the count text, which only ship mode
        // shows.
        if (!isDis)
        {
            TranslationConfig trans = DataCenter.Instance.GetConfigData<TranslationConfig>(78815);
            trans.SetText(accessNum,CommonProfileList.Count);
          
           
        }
    }

    /// <summary>
    /// Decides whether a profile can be fitted to shipProfile. A nonzero first entry in ShipIdList
    /// means only the listed ship config IDs qualify. Otherwise the first ShipTypeList entry picks
    /// the allowed unit types.
    /// </summary>
    public bool IsCanSelectForFit(AccessoriesProfile profile)
    {
        // When a ship ID list is present it decides the result alone. If none of its IDs match,
        // the method falls through to false without checking ShipTypeList.
        if (profile.ShipIdList[0] != 0)
        {
            for (int i = 0; i < profile.ShipIdList.Count; i++)
            {
                if (profile.ShipIdList[i]==shipProfile.ConfigId)
                {
                    return true;
                }
            }
        }
        else
        {
            // 0 allows any ship. 1 allows DD, 2 allows CL or CA, 3 allows BB and 4 allows CVL or
            // CV. Any other value returns false.
            switch (profile.ShipTypeList[0])
            {
                case 0:
                    {
                        return true;
                    }
                case 1:
                    {
                        if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.DD)
                        {
                            return true;
                        }
                    }
                    break;
                case 2:
                    {
                        if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CL || shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CA)
                        {
                            return true;
                        }
                    }
                    break;
                case 3:
                    {
                        if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.BB )
                        {
                            return true;
                        }
                    }
                    break;
                case 4:
                    {
                        if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CVL||shipProfile.UnitType==(int)Game.Battle.EnumUnitType.CV )
                        {
                            return true;
                        }
                    }
                    break;
            }
        }

        return false;
    }


    /// <summary>
    /// The label is a configured prefix followed by the current SelectedList count.
    /// </summary>
    public void UpdateSelectCount()
    {
        string countPath = DataCenter.Instance.GetConfigData<TextConfig>(1822).text;
        selectNumber.text = countPath + controller.SelectedList.Count.ToString();
    }


   

    /// <summary>
    /// Sorts by AccessorStar in ascending order, then by InstanceID in ascending order. Stars 3 and
    /// 5 put the 3-star first.
    /// </summary>
    public int sortOrder(AccessoriesProfile a, AccessoriesProfile b)
    {
        if (a == b)
        {
            return 0;
        }
        if (a.AccessorStar > b.AccessorStar)
        {
            return 1;
        }
        else if ((a.AccessorStar == b.AccessorStar) && (a.InstanceID > b.InstanceID))
        {
            return 1;
        }
        return -1;
    }
    /// <summary>
    /// Sorts profiles that can be fitted ahead of those that cannot. Within each group it orders by
    /// AccessorStar, highest first, then by InstanceID, lowest first.
    /// </summary>
    public int sortOrderForCharacter(AccessoriesProfile a, AccessoriesProfile b)
    {
        bool a1 =  IsCanSelectForFit(a);
        bool b1 =  IsCanSelectForFit(b);
        if (a == b)
        {
            return 0;
        }
        // Profiles with equal stars, fit and InstanceID count as equal even when they are
        // different objects.
        if ((a.AccessorStar == b.AccessorStar) && (a1 == b1) && (a.InstanceID == b.InstanceID))
        {
            return 0;
        }
        // A fittable profile goes before an unfittable one. The reverse case fails both tests in
        // the else branch and returns 1.
        if (a1 && !b1)
        {
            return -1;
        }
        else
        {
            // With equal fit, 5 stars goes before 3 stars. With equal stars, InstanceID 10 goes
            // before 12.
            if (((a1 == b1) )&& (a.AccessorStar > b.AccessorStar))
            {
                return -1;
            }
            else if ((a.AccessorStar == b.AccessorStar) && (a1 == b1) && (a.InstanceID < b.InstanceID))
            {
                return -1;
            }
            else
            {
                return 1;
            }
           
        }
        
    }

    /// <summary>
    /// Highlights the button whose index equals curShowType and dims the rest. TypeSelectItem is
    /// copied, but Btn and TextLabel are references, so the changes reach the real UI.
    /// </summary>
    public void InitSelectStatus()
    {
        for (int i = 0; i < typeBtnList.Count; i++)
        {
            if ((int)curShowType == i)
            {

                TypeSelectItem btn = typeBtnList[i];
                btn.Btn.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
                // Also writes the selected type's description into selectedTypeName through the
                // mediator.
                controller.Mediator.GetFittingDesBySize((byte)curShowType,selectedTypeName, EnumUIFittingTypeId.ResearchShowAllFitting);
                TypeSelectItem btn1 = typeBtnList[i];
                btn1.TextLabel.color = new Color32(53, 56, 57, 255);
            }
            else
            {
                TypeSelectItem btn = typeBtnList[i];
                btn.Btn.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
                typeBtnList[i].TextLabel.color = new Color32(220, 225, 230, 255);
            }
           
        }
    }


    /// <summary>
    /// In multi-select mode, backing out clears the selection and then calls the same callback that
    /// OK uses. In ship mode it shows the character details screen again. The screen hides in both
    /// cases.
    /// </summary>
    public void OnClickBackBtn(PointerEventData data)
    {
        if (isDis)
        {
            controller.SelectedList.Clear();
            if (OnClickSureBtnFun != null)
            {
                OnClickSureBtnFun();
            }
        }
        else
        {
         UIBase<CharacterDetailsUI>.Instance.SetVisible(true);
        }
        this.SetVisible(false);
    }


    /// <summary>
    /// Cancel empties SelectedList before the callback runs, so the receiver sees no selection.
    /// </summary>
    public void OnClickCancelBtn(PointerEventData data)
    {
        controller.SelectedList.Clear();
        if (OnClickSureBtnFun!=null)
        {
            OnClickSureBtnFun();
        }
        this.SetVisible(false);
    }



   /// <summary>
   /// OK keeps SelectedList as it is and lets the callback read it.
   /// </summary>
   public  void OnClickBeSureBtn(PointerEventData data)
    {
        if (OnClickSureBtnFun != null)
        {
            OnClickSureBtnFun();
        }
       
        this.SetVisible(false);
    }

    /// <summary>
    /// Shows the type list and its close button, and refreshes the highlight.
    /// </summary>
    public void OpenSelectGroup(PointerEventData data)
    {
        CloseTypeBtn.gameObject.SetActive(true);
        typeBtnGroup.SetActive(true);
        InitSelectStatus();
    }

    /// <summary>
    /// The pressed object is a button whose parent is named by its index, 0 to 5. That index
    /// becomes the new type, and the list is refiltered and rebuilt.
    /// </summary>
    public void SelectTypeEvent(PointerEventData data)
    { 
        
        GameObject ic = data.pointerPress;
        // This needs the parent name to be an integer; int.Parse throws on any other name.
        int datIndex = int.Parse(ic.transform.parent.name); 
        this.curShowType = (EnumShowAccessorType)datIndex; 
        
        InitSelectStatus();
        CloseTypeBtn.gameObject.SetActive(false);
        typeBtnGroup.SetActive(false);
        if (isDis)
        {
            FiltrateAsscetListByType(curShowType);
        }
        else
        {
            FiltrateAsscetListForCharacterInfo(curShowType,shipProfile);
        }
       
        RefreshScrollView();
    }

    public void CloseSelectGroup(PointerEventData data)
    {
        CloseTypeBtn.gameObject.SetActive(false);
        typeBtnGroup.SetActive(false);
    }

    /// <summary>
    /// Runs only in multi-select mode. The pressed object is state01, and its parent cell is named
    /// by the data index, which in this mode indexes CommonProfileList directly.
    /// </summary>
    public void OnClickSelectFitting(PointerEventData data)
    {
        GameObject pressed = data.pointerPress;
        // The cell's own UIWarpContentItem gives its real index, and adding one turns it into the
        // cache key.
        int dataIndex = int.Parse(pressed.transform.parent.name);
        int nRealIndex = pressed.transform.parent.GetComponent<UIWarpContentItem>().realIndex;
        // Locked accessories cannot be selected; a tip is shown and the selection is left
        // unchanged.
        if (CommonProfileList[dataIndex].Islock)
        {
            TextConfig tex = DataCenter.Instance.GetConfigData<TextConfig>(1823);
            UIBase<ShowTipsUI>.Instance.ShowTips(tex.text, 1);
           
            return;
        }
        if (dataIndex>=0&&dataIndex<CommonProfileList.Count)
        {
            // A second click on the same profile removes it; the highlight and SelectedList are
            // changed together so they stay in step.
            AccessorItem accessItem = GetCacheAccessorItem(nRealIndex + 1);
            if (controller.SelectedList.Contains(CommonProfileList[dataIndex]))
            {
             
                controller.SelectedList.Remove(CommonProfileList[ dataIndex]);
                accessItem.selected.gameObject.SetActive(false);
            }
            else
            {
                controller.SelectedList.Add(CommonProfileList[dataIndex]);
                accessItem.selected.gameObject.SetActive(true);
                }
        }
        UpdateSelectCount();
    }


    /// <summary>
    /// Data index 0 is the leading cell and sends null to the callback; any other cell sends
    /// profile n-1 from the current list.
    /// </summary>
    public void BackCharacterInfo(PointerEventData data)
    {
        GameObject pressed = data.pointerPress;
        int dataIndex = int.Parse(pressed.transform.parent.name);
        if (dataIndex != 0)
        {
            AccessoriesProfile profile = CommonProfileList[dataIndex - 1];
            if (BackCharacterInfoFun!=null)
            {
                BackCharacterInfoFun(profile);
            }
        }
        else
        {
            if (BackCharacterInfoFun != null)
            {
                BackCharacterInfoFun(null);
            }
        }
    }

    /// <summary>
    /// These hold the pressed lock icon and its profile from the click until
    /// OnRecive_ChangeLockStatus runs. Another lock click in between replaces them.
    /// </summary>
    GameObject currentLock;
    AccessoriesProfile currentProfile;
    /// <summary>
    /// Asks the controller to toggle the lock on a profile that is not selected. A selected profile
    /// only gets a tip, so a selected accessory cannot have its lock changed.
    /// </summary>
    public void OnClickLockFitting(PointerEventData data)
    {
        currentLock = data.pointerPress;
        // The lock image sits at state01/imageLock, so its grandparent is the cell whose name is
        // the data index. Ship mode subtracts one for the leading cell.
        int dataIndex = int.Parse(currentLock.transform.parent.parent.name);
        if (isDis)
        {
            currentProfile = CommonProfileList[dataIndex];
        }
        else
        {
            currentProfile = CommonProfileList[dataIndex -1];
        }
        if (!controller.SelectedList.Contains(currentProfile))
        {
            controller.SendAccessoriesLockReq(currentProfile.InstanceID);
        }
        else
        {
            TextConfig tex = DataCenter.Instance.GetConfigData<TextConfig>(1824);
            UIBase<ShowTipsUI>.Instance.ShowTips(tex.text, 1);
        }
      
    }

    /// <summary>
    /// Flips currentProfile.Islock and swaps the sprite on the stored lock icon. It relies on
    /// OnClickLockFitting having set both fields first.
    /// </summary>
    public void OnRecive_ChangeLockStatus()
    {
        if (currentProfile.Islock)
        {
            currentLock.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
            currentProfile.Islock = false;

        }
        else
        {
            currentLock.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
            currentProfile.Islock = true;
        }
    
    }

}
