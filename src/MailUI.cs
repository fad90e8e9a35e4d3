/*
 * Drives a two-tab mail screen: ordinary mails and battle-result logs are listed on the left, and
 * the chosen entry's details show on the right. When the screen becomes visible it asks the
 * controller for mail and takes the controller's two lists. InitMailUI then picks a starting tab,
 * and ShowMailList wires the recycling list, opens the selected entry and builds the rows. The
 * field dataIndex links all of this: it is the position of the open entry within the current tab's
 * list, or -1 when nothing is open, and row highlighting, reading, claiming and deleting all act
 * on it. Reads and claims go through the controller, while row widgets, detail panels and loaded
 * prefab copies are cached here and released on unload.
 */
using System;
using System.Collections.Generic;
using Summoner;
using Game.UI;
using Game.SDK.Analyse;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NetProto;
using NetProto.Proto;
using Game.Event;
using Game.Config;

/// <summary>
/// The nested panel and row types below find their children through the static Instance inherited
/// from UIBase, so they can only be built while this screen's instance exists.
/// </summary>
public class MailUI : UIBase<MailUI>
{
    #region attributes declare
    /// <summary>
    /// Set by SetController through an 'as' cast, so it becomes null if a controller of another
    /// type is passed; the rest of the class uses it without checks.
    /// </summary>
    private MailController controller;
    /// <summary>
    /// Chooses which list the scroll view, the detail panel and read requests act on. Its int value
    /// plus 1 is the number in the tab object name, so NormalMail (0) is Label_item1 and PVPResult
    /// (1) is Label_item2.
    /// </summary>
    private EnumMailTye curMailType = EnumMailTye.NormalMail;//=NormalMail为普通邮件,=PVPResult为战斗结果
    /// <summary>
    /// Filled by OnLoad with the screen's named child objects; a lookup by key throws
    /// KeyNotFoundException if OnLoad has not run yet.
    /// </summary>
    private Dictionary<string, GameObject> uiNodeDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Parent of the Label_itemN tab objects; tabs and their badge children are found under it by
    /// relative path.
    /// </summary>
    private GameObject Label_group;

    //全局变化的界面临时数据
    private AtkDetialComponent atkDiaLog; //战斗结果面板
    private JiangLiDetialComponent awardDiaLog; //带奖励邮件面板
    private PutongDetialComponent putongDiaLog; //普通邮件面板
    /// <summary>
    /// Row widget cache. Keys are the list's real row index plus one, so they start at 1;
    /// InitItemData adds entries and GetMailCellItemInfo reads them.
    /// </summary>
    private Dictionary<int, MailCellItemInfo> cellItemDataDic = new Dictionary<int, MailCellItemInfo>();
    /// <summary>
    /// Position of the open entry in the current tab's list; -1 means no entry is open and the
    /// empty placeholder is shown.
    /// </summary>
    private int dataIndex = 0; //会话项索引

    //数据
    private List<mail> norMails = new List<mail>();
    /// <summary>
    /// Both lists are taken from the controller in OnVisible and indexed by dataIndex;
    /// OnReciveDrawSuccess checks that an entry is still in the controller's list before deleting
    /// it.
    /// </summary>
    private List<npvp_mail> atkMails = new List<npvp_mail>();
    /// <summary>
    /// The UIWarpContent on the "Mail" node, set by ShowMailList; RefreshScrollview and
    /// OnClickItemEvent need it to be set first.
    /// </summary>
    private UIWarpContent currentWarp;
    private UIWarpContentItem currentWarpItem;
    /// <summary>
    /// Prefab instances created by OnFirstInitItem, grouped by asset name so that OnUnLoad can
    /// delete each copy and then unload that asset.
    /// </summary>
    private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();
    #endregion

    #region attributes
    public override string ComponentName
    {
        get
        {
            return "MailUI";
        }
    }
    /// <summary>
    /// Same string as ComponentName; this is the resource path the base class uses for the screen.
    /// </summary>
    protected override string ComponentPath
    {
        get
        {
            return "MailUI";
        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }
    public EnumMailTye CurrentMailType
    {
        get { return curMailType; }

        set { curMailType = value; }
    }
    #endregion
    /// <summary>
    /// Must run before the screen is shown, because OnVisible calls the controller straight away.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as MailController;
    }

    #region base method
    protected override void OnInit()
    {
    }
    /// <summary>
    /// Logs the analytics event "Drill", then sends the mail request with both flags true. It takes
    /// whatever lists the controller holds at this moment; entries that only the reply fills in
    /// appear once the controller has them.
    /// </summary>
    protected override void OnVisible()
    {
        AnalyseManager.OnEvent("Drill", null);
        controller.SendMailReq(true, true);
        norMails = controller.GetMailList();
        atkMails = controller.GetAtkLogList();
    }
    /// <summary>
    /// Resets the index so that the next showing opens the first entry by default.
    /// </summary>
    protected override void OnDisVisible()
    {
        dataIndex = 0;
    }
    /// <summary>
    /// Releases everything the screen holds. Each tracked prefab copy is deleted before its asset
    /// is unloaded with the flag false, and the dictionary is cleared only after the loop, because
    /// clearing it during the foreach would invalidate the enumerator.
    /// </summary>
    protected override void OnUnLoad()
    {
        uiNodeDic.Clear();
        norMails.Clear();
        atkMails.Clear();
        cellItemDataDic.Clear();

        foreach (var kvp in _loadObjDict)
        {
            for (int i = 0; i < kvp.Value.Count; ++i)
            {
                if (kvp.Value[i] != null)
                    AssetManager.DeleteAsset(kvp.Value[i]);
            }
            kvp.Value.Clear();
            AssetManager.Unload(kvp.Key, false);
        }
        _loadObjDict.Clear();
        // -1 marks that no entry is open until InitMailUI or a tab click picks one.
        dataIndex = -1; //当前要打开的邮件
    }

    /// <summary>
    /// Recounts the controller's new-mail numbers before leaving, so that whatever screen comes
    /// back into view sees current counts.
    /// </summary>
    protected void OnBack(PointerEventData data)
    {
        controller.UpdateNewMailNums();
        UIManager.Instance.Backward();
    }

    /// <summary>
    /// Caches nodes by fixed hierarchy paths. The three detail panels are built only after
    /// uiNodeDic is filled, because their constructors read those nodes. All tab buttons share
    /// SetSelectMailTypeButton, which tells them apart by their parent object's name.
    /// </summary>
    protected override void OnLoad()
    {
        uiNodeDic.Clear();
        Transform trans = thisGameObject.transform;
        uiNodeDic.Add("But_back", GetUIObject(trans, "Title_noclose/But_back"));
        uiNodeDic.Add("JiangLi_item", GetUIObject(trans, "banmian1/Right_item/JiangLi_item"));
        uiNodeDic.Add("Putong_item", GetUIObject(trans, "banmian1/Right_item/Putong_item"));
        uiNodeDic.Add("No_item", GetUIObject(trans, "No_item"));
        uiNodeDic.Add("FangShou_item", GetUIObject(trans, "banmian1/Right_item/FangShou_item"));
        uiNodeDic.Add("Mail", GetUIObject(trans, "banmian1/Left_item/Mail"));
        Label_group = GetUIObject(trans, "Label_group");

        //初始化对话面板
        atkDiaLog = new AtkDetialComponent(uiNodeDic["FangShou_item"].transform); //选中会话
        awardDiaLog = new JiangLiDetialComponent(uiNodeDic["JiangLi_item"].transform);
        putongDiaLog = new PutongDetialComponent(uiNodeDic["Putong_item"].transform);

        //类型菜单的初始化
        GameObject tabButton = null;
        // A tab gets a click handler only if its Button_group exists; a missing tab is skipped
        // silently.
        tabButton = GetUIObject("Label_group/Label_item1/Button_group");
        if (tabButton != null)
        {
            PointerEventTrigger.Get(tabButton).onClick = SetSelectMailTypeButton;
        }
        tabButton = GetUIObject("Label_group/Label_item2/Button_group");
        if (tabButton != null)
        {
            PointerEventTrigger.Get(tabButton).onClick = SetSelectMailTypeButton;
        }
        tabButton = GetUIObject("Label_group/Label_item3/Button_group");
        if (tabButton != null)
        {
            PointerEventTrigger.Get(tabButton).onClick = SetSelectMailTypeButton;
        }
        // The lookup itself throws if the key were absent; the null check only covers a path that
        // GetUIObject did not find.
        if (uiNodeDic["But_back"] != null)
        {
            PointerEventTrigger.Get(uiNodeDic["But_back"]).onClick = OnBack;
        }
    }
    #endregion

    /// <summary>
    /// Picks the starting tab. Ordinary mail wins when present; otherwise battle logs are used. For
    /// example, with 0 mails and 3 logs the type becomes PVPResult and dataIndex 0. With both lists
    /// empty, No_item is shown, dataIndex becomes -1 and CurrentMailType keeps its previous value.
    /// </summary>
    public void InitMailUI()
    {
        if(norMails.Count>0)
        {
            CurrentMailType = EnumMailTye.NormalMail;
            dataIndex = 0;
        }
        else if(atkMails.Count>0)
        {
            CurrentMailType = EnumMailTye.PVPResult;
            dataIndex = 0;
        }
        else
        {
            uiNodeDic["No_item"].SetActive(true);
            dataIndex = -1;
        }
        // Tab visuals must follow the type choice. ShowMailList runs last because it reads both
        // CurrentMailType and dataIndex.
        InitMailTypeButton();
        ShowMailList();
    }
    #region public method
    /// <summary>
    /// 初始化邮件状态的按钮
    /// </summary>
    public void InitMailTypeButton()
    {
        // Only the first two tabs are set here; the one matching CurrentMailType is marked
        // selected and the other is cleared.
        SetSelectStatus("Label_item1", CurrentMailType == EnumMailTye.NormalMail);
        SetSelectStatus("Label_item2", CurrentMailType == EnumMailTye.PVPResult);
    }
    //刷新按钮新邮件的数量
    private void RefreshMailNum()
    {
        // Reads the unread counts from the controller for tabs 1 to 3, but badge objects are
        // written only for tab 1. For example, NewMailNum 4 shows num_group and Text_biaoji with
        // "4"; NewMailNum 0 hides both of them.
        for (int index = 1; index <= 3; index++)
        {
            int unread = 0; //未读条数
            bool needShow = false; //是否需要显示
            if (index == 1 && controller.NewMailNum > 0)
            {
                needShow = true;
                unread = controller.NewMailNum;
            }
            else if (index == 2 && controller.NewAtkLogNum > 0) //攻防日志
            {
                needShow = true;
                unread = controller.NewAtkLogNum;
            }
            if(index==1)
            {
                if (needShow)
                {
                    GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/num_group").SetActive(true);
                    GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/Text_biaoji").SetActive(true);
                    if (GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/Text_biaoji").GetComponent<Text>() != null)
                    {
                        // The count is passed as the argument of this translation entry's SetText,
                        // so the shown text is built by that config.
                        TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019012);
                        tConfig.SetText(GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/Text_biaoji").GetComponent<Text>(), Convert.ToString(unread));
                    }
                    else
                    {
                        GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/Text_biaoji").GetComponent<Text>().text = Convert.ToString(unread);
                    }
                }
                else
                {
                    GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/num_group").SetActive(false);
                    GetUIObject(Label_group.transform, "Label_item" + index + "/Button_group/Text_biaoji").SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 点击邮件类型标签
    /// </summary>
    /// <param name="data"></param>
    public void SetSelectMailTypeButton(PointerEventData data)
    {
        // Compares the clicked button's parent name with the current tab. Clicking the open tab
        // returns at once. Otherwise the old tab plays its back animation and the new one plays
        // its start animation, the type is switched, a default entry is chosen and opened, and the
        // list is rebuilt. For example, clicking Label_item2 while on NormalMail switches to
        // PVPResult and opens atkMails[0] if it exists.
        GameObject clickObj = data.selectedObject;
        // (int)CurrentMailType + 1 turns the enum into the tab number used in the object name.
        GameObject curLabel = GetUIObject(Label_group.transform, "Label_item" + ((int)CurrentMailType + 1));
        if (curLabel != null && curLabel.name != clickObj.transform.parent.name)
        {
            Util.PlayStartOrBackAnimation(curLabel.GetComponent<Animation>(), "Label_item", true);
            Util.PlayStartOrBackAnimation(clickObj.transform.parent.GetComponent<Animation>(), "Label_item", false);
        }
        else if (curLabel != null && curLabel.name == clickObj.transform.parent.name)
        {
            return;
        }
        if (clickObj.transform.parent.name == "Label_item1")
        {
            CurrentMailType = EnumMailTye.NormalMail;
        }
        else if (clickObj.transform.parent.name == "Label_item2")
        {
            CurrentMailType = EnumMailTye.PVPResult;
        }
        else
        {
            // Any other parent name, such as Label_item3, leaves the type unchanged; the refresh
            // steps below still run for the current type.
            UDebug.Log("无点击响应事件");
        }
        // The index must be chosen before opening and rebuilding, so that the correct row gets the
        // selected colours during the rebuild.
        SetDataIndexValue();
        ReadEmailByDataIndex(dataIndex);
        RefreshScrollview();
    }

    /// <summary>
    /// 根据当前类型设置默认打开的邮件
    /// </summary>
    public void SetDataIndexValue()
    {
        // Chooses the first entry of the current tab's list, or -1 when that list is empty. Any
        // type other than NormalMail is treated as the battle-log list.
        if (CurrentMailType == EnumMailTye.NormalMail)
        {
            if (norMails.Count > 0)
            {
                dataIndex = 0;
            }
            else
            {
                dataIndex = -1;
            }
        }
        else if (atkMails.Count > 0)
        {
            dataIndex = 0;
        }
        else
        {
            dataIndex = -1;
        }
    }

    /// <summary>
    /// 设置标签状态
    /// </summary>
    /// <param name="stName">标签名</param>
    /// <param name="isSelect">是否被选中</param>
    public void SetSelectStatus(string stName, bool isSelect)
    {
        #region
        // Toggles the highlight background and the selected label text under the named tab. When
        // selecting, the forward animation plays on the tab of CurrentMailType; InitMailTypeButton
        // passes true only for that same tab.
        var selectBack = controller.GetUIChildByObject(Label_group, stName + "/Button_group/sheeticon_dikuang");

        //设置标签文字选中状态
        var textObj1 = controller.GetUIChildByObject(Label_group, stName + "/Button_group/But_Label2");

        selectBack.SetActive(isSelect);
        textObj1.SetActive(isSelect);

        if (isSelect)
        {
            GameObject tab = GetUIObject(Label_group.transform, "Label_item" + ((int)CurrentMailType + 1));
            if (tab != null)
            {
                Util.PlayStartOrBackAnimation(tab.GetComponent<Animation>(), "Label_item", false);
            }
        }
        #endregion
    }

    /// <summary>
    /// CommonInitList runs first so that the row callback is set before Init. Opening the entry
    /// before RefreshScrollview makes the row callback see the final dataIndex when it colours the
    /// selected row.
    /// </summary>
    public void ShowMailList()
    {
        CommonInitList(uiNodeDic["Mail"]);
        currentWarp = uiNodeDic["Mail"].GetComponent<UIWarpContent>();
        ReadEmailByDataIndex(dataIndex);
        RefreshScrollview();
    }
    /// <summary>
    /// Sets the row prefab name and the per-row callback that UIWarpContent calls for each visible
    /// row.
    /// </summary>
    public void CommonInitList(GameObject objWrap)
    {
        UIWarpContent warp = objWrap.GetComponent<UIWarpContent>();
        warp.goItemPrefab = "Maik_Xinxi_list";
        warp.onInitializeItem = OnInitializeItem_UpdateItem;
    }

    /// <summary>
    /// Recycles the current rows and initialises the list with the current tab's entry count; each
    /// visible row then goes through OnInitializeItem_UpdateItem.
    /// </summary>
    public void RefreshScrollview()
    {
        currentWarp.Recycle();
        if(curMailType==EnumMailTye.NormalMail)
        {
            currentWarp.Init(norMails.Count);
        }
        else if(curMailType==EnumMailTye.PVPResult)
        {
            currentWarp.Init(atkMails.Count);
        }
    }
    /// <summary>
    /// 打开指定邮件
    /// </summary>
    /// <param name="dataIndex"></param>
    public void ReadEmailByDataIndex(int dataIndex)
    {
        // The parameter hides the field of the same name. For a real index the entry is marked
        // read and its details shown; for -1 every panel is hidden and the empty placeholder
        // shown. Badges are refreshed in both cases.
        if(dataIndex!=-1)
        {
            ReadMailInfo_NET(dataIndex);
            ShowDetailInfo(dataIndex);
        }
        else
        {
            ResetDialogActive();
            uiNodeDic["No_item"].gameObject.SetActive(true);
        }
        RefreshMailNum();
    }

    /// <summary>
    /// Hides every row object under list_group. It is used when the ordinary-mail callback gets an
    /// index past the end of the list, for example after a deletion shrank the list.
    /// </summary>
    private void MissMail()
    {
        GameObject parent = GetUIObject("banmian1/Left_item/Mail/left_diban/list_group");
        int count = parent.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            parent.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 列表刷新回调
    /// </summary>
    /// <param name="objItem"></param>
    /// <param name="nIndex"></param>
    public void OnInitializeItem_UpdateItem(GameObject objItem, int nIndex, int nRealIndex)
    {
        // nIndex is the position in the current list and nRealIndex is the row's real position,
        // stored as key nRealIndex + 1. For example, nRealIndex 0 gives key 1; with an empty cache
        // 1 > 0, so a new entry is made, and a later call for key 1 reuses it because 1 > 1 is
        // false. The row is highlighted when dataIndex equals nIndex.
        if (curMailType == EnumMailTye.NormalMail)
        {
            // An index past the end of the ordinary list hides all rows and stops; for the battle
            // list it only logs and stops.
            if (nIndex >= norMails.Count)
            {
                MissMail();
                Debug.Log("邮件刷新INDEX超出1");
                return;
            }
        }
        else if (curMailType == EnumMailTye.PVPResult)
        {
            if (nIndex >= atkMails.Count)
            {
                Debug.Log("邮件刷新INDEX超出2");
                return;
            }
        }
        int realIndex = nRealIndex + 1;
        InitItemData(objItem, realIndex);
        MailCellItemInfo cellinfo = GetMailCellItemInfo(realIndex);
        if (curMailType == EnumMailTye.NormalMail)
        {
            RefreshMailItem(cellinfo, norMails[nIndex], nRealIndex);
        }
        else if (curMailType == EnumMailTye.PVPResult)
        {
            RefreshAtkLogItem(cellinfo, atkMails[nIndex], nRealIndex);
        }
        // The selected row gets a white background at alpha 179 and dark text; other rows get
        // black at alpha 170 and light blue-grey text and icons.
        if (dataIndex == nIndex) //初始化时，默认显示第一封邮件的状态
        {
            cellinfo.list_Di.GetComponent<Image>().color = new Color32(255, 255, 255, 179);
            cellinfo.img2.color = new Color32(117, 123, 131, 128);
            cellinfo.letter_Open.color = new Color32(65, 67, 71, 255);
            cellinfo.text_Biaoti.color = new Color32(65, 67, 71, 255);
            cellinfo.text_Time.color = new Color32(66, 69, 74, 255);
            cellinfo.rolebg.color = new Color32(255, 250, 35, 255);
            cellinfo.role_open.color = new Color32(65, 67, 71, 255);
        }
        else
        {
            cellinfo.list_Di.GetComponent<Image>().color = new Color32(0, 0, 0, 170);
            cellinfo.img2.color = new Color32(117, 123, 131, 128);
            cellinfo.letter_Open.color = new Color32(117, 141, 159, 255);
            cellinfo.text_Biaoti.color = new Color32(137, 166, 189, 255);
            cellinfo.text_Time.color = new Color32(119, 122, 114, 255);
            cellinfo.rolebg.color = new Color32(137, 163, 182, 255);
            cellinfo.role_open.color = new Color32(117, 141, 159, 255);
        }
    }

    /// <summary>
    /// positionstatus false shows the title text as sent; true builds it from the titleId template
    /// filled with titleArray through Getstring. mailHead is passed as the icon config id, so 0
    /// gives the envelope and any other value shows a ship portrait.
    /// </summary>
    public void RefreshMailItem(MailCellItemInfo cellinfo, mail mails, int nRealIndex)
    {
        if(!mails.positionstatus)
        {
            if (cellinfo.text_Biaoti != null)
            {
                TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019013);
                tConfig.SetText(cellinfo.text_Biaoti, mails.title);
            }
            else
            {
                cellinfo.text_Biaoti.text = mails.title;
            }
        }
        else
        {
            if (cellinfo.text_Biaoti != null)
            {
                TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019014);
                tConfig.SetText(cellinfo.text_Biaoti, Getstring(mails.titleId, mails.titleArray));
            }
            else
            {
                cellinfo.text_Biaoti.text = Getstring(mails.titleId, mails.titleArray);
            }
        }
        if (cellinfo.text_Time != null)
        {
            TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019015);
            tConfig.SetText(cellinfo.text_Time, mails.time.ToString());
        }
        else
        {
            cellinfo.text_Time.text = mails.time.ToString();
        }

        RefreshReadIcon(cellinfo, mails.status, mails.mailHead);

        // OnClickItemEvent later reads the entry index from the name of list_Di's parent, the row
        // object.
        PointerEventTrigger.Get(cellinfo.list_Di).onClick = OnClickItemEvent;
        // The attachment marker on a row shows only when the mail has at least one attachment.
        // A null attachment array counts as no attachment.
        cellinfo.num_Group.gameObject.SetActive(mails.attachment != null && mails.attachment.Length > 0);
    }

    /// <summary>
    /// The title is one of two fixed translation texts, chosen by result. The attachment marker is
    /// always hidden, and 0 is passed as the icon id, so battle logs always show the envelope
    /// icons.
    /// </summary>
    public void RefreshAtkLogItem(MailCellItemInfo cellinfo, npvp_mail mails, int nRealIndex)
    {
        if (mails.result)
        {
            if (cellinfo.text_Biaoti != null)
            {
                TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019016);
                tConfig.SetText(cellinfo.text_Biaoti, DataCenter.Instance.GetConfigData<TranslationConfig>(50500).text); 
            }
            else
            {
                cellinfo.text_Biaoti.text = DataCenter.Instance.GetConfigData<TranslationConfig>(50500).text;
            }
        }
        else
        {
            if (cellinfo.text_Biaoti != null)
            {
                TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019017);
                tConfig.SetText(cellinfo.text_Biaoti, DataCenter.Instance.GetConfigData<TranslationConfig>(50501).text);
            }
            else
            {
                cellinfo.text_Biaoti.text = DataCenter.Instance.GetConfigData<TranslationConfig>(50501).text;
            }
        }
        if (cellinfo.text_Time != null)
        {
            TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019018);
            tConfig.SetText(cellinfo.text_Time, mails.time.ToString());
        }
        else
        {
            cellinfo.text_Time.text = mails.time.ToString();
        }
        cellinfo.num_Group.gameObject.SetActive(false);
        // Only a row with a cached root object gets the click handler.
        if (cellinfo.selfObj != null)
        {
            PointerEventTrigger.Get(cellinfo.list_Di).onClick = OnClickItemEvent;
        }
        RefreshReadIcon(cellinfo, mails.status, 0);
    }
    /// <summary>
    /// 初始化未显示的数据
    /// </summary>
    public void OnFirstInitItem()
    {
        // Creates len - 1 extra row instances under list_group, because the loop starts at 1; len
        // is the number of cached rows. On the battle tab len is capped by the log count: 4 cached
        // rows with 2 logs give one new instance. On the ordinary tab len is not capped. The local
        // lists hide the fields of the same names.
        int len = cellItemDataDic.Count;
        if (curMailType == EnumMailTye.NormalMail)
        {
            GameObject mailObj = uiNodeDic["Mail"];
            GameObject parent = controller.GetUIChildByObject(mailObj, "left_diban/list_group");
            List<mail> norMails = controller.GetMailList();
            for (int i = 1; i < len; ++i)
            {
                // Each synchronous load is recorded so that OnUnLoad can delete it; the Contains
                // check keeps the same object from being listed twice.
                GameObject itemObj = AssetManager.LoadGameObjectSync("Maik_Xinxi_list");
                if (!_loadObjDict.ContainsKey("Maik_Xinxi_list"))
                {
                    _loadObjDict["Maik_Xinxi_list"] = new List<GameObject>();
                }
                if (!_loadObjDict["Maik_Xinxi_list"].Contains(itemObj))
                {
                    _loadObjDict["Maik_Xinxi_list"].Add(itemObj);
                }
                itemObj.transform.parent = parent.transform;
            }
        }
        else if (curMailType == EnumMailTye.PVPResult)
        {
            GameObject mailObj = uiNodeDic["Mail"];
            GameObject parent = controller.GetUIChildByObject(mailObj, "left_diban/list_group");
            List<npvp_mail> norMails = controller.GetAtkLogList();
            len = len >= norMails.Count ? norMails.Count : len;
            for (int i = 1; i < len; ++i)
            {
                GameObject itemObj = AssetManager.LoadGameObjectSync("Maik_Xinxi_list");
                if (!_loadObjDict.ContainsKey("Maik_Xinxi_list"))
                {
                    _loadObjDict["Maik_Xinxi_list"] = new List<GameObject>();
                }
                if (!_loadObjDict["Maik_Xinxi_list"].Contains(itemObj))
                {
                    _loadObjDict["Maik_Xinxi_list"].Add(itemObj);
                }
                itemObj.transform.parent = parent.transform;
            }
        }
    }

    /// <summary>
    /// 刷新信封图标状态
    /// </summary>
    /// <param name="cellinfo">控件对象</param>
    /// <param name="status"></param>
    public void RefreshReadIcon(MailCellItemInfo cellinfo, bool status, int confidId)
    {
        // confidId 0 shows the open or closed envelope according to status and hides the portrait
        // frame. Any other value hides both envelopes, shows the frame with its open or closed
        // overlay, and loads the portrait for that id.
        if (confidId == 0)
        {
            cellinfo.letter_Unopen.gameObject.SetActive(!status);
            cellinfo.letter_Open.gameObject.SetActive(status);
            cellinfo.rolebg.gameObject.SetActive(false);
        }
        else
        {
            cellinfo.rolebg.gameObject.SetActive(true);
            cellinfo.letter_Unopen.gameObject.SetActive(false);
            cellinfo.letter_Open.gameObject.SetActive(false);

            cellinfo.role_unopen.gameObject.SetActive(!status);
            cellinfo.role_open.gameObject.SetActive(status);

            SetShipIcon(confidId, cellinfo.roleHead);
        }
    }

    /// <summary>
    /// Two lookups: WarshipConfig by id gives figureId, and the ShipFigureConfig for it gives the
    /// iconMax sprite name, loaded synchronously. Both configs must exist, because their results
    /// are used without checks.
    /// </summary>
    public void SetShipIcon(int configId,Image img)
    {
        WarshipConfig conf = DataCenter.Instance.GetConfigData<WarshipConfig>(configId);
        ShipFigureConfig conf0 = DataCenter.Instance.GetConfigData<ShipFigureConfig>(conf.figureId);
        img.sprite = AssetManager.LoadSpriteSync( conf0.iconMax );
    }

    /// <summary>
    /// 点击列表项的触发事件
    /// </summary>
    /// <param name="data"></param>
    public void OnClickItemEvent(PointerEventData data)
    {
        // The row index comes from the parent object's name, so rows must be named with their
        // index; a non-numeric name makes Convert.ToInt32 throw FormatException. Clicking the open
        // row does nothing. Otherwise the entry is marked read, its details are shown and the
        // visible rows are redrawn so the highlight moves.
        GameObject clicked = data.selectedObject;
        int realIndex = Convert.ToInt32(clicked.transform.parent.name); //真实索引
        if (dataIndex == realIndex)
        {
            return;
        }
        dataIndex = realIndex;
        ReadMailInfo_NET(dataIndex);
        ShowDetailInfo(dataIndex);
        currentWarp.RefreshShowItemData();
    }

    /// <summary>
    /// Reads the lists from the controller again. For ordinary mail nothing happens when attachment
    /// is null, so the previous panel stays; for a battle log the panels are reset before the log
    /// details are drawn.
    /// </summary>
    public void ShowDetailInfo(int index)
    {
        if (curMailType == EnumMailTye.NormalMail)
        {
            List<mail> norMails = controller.GetMailList();
            if (norMails[index].attachment != null)
            {
                RefreshMailDetail(norMails[index]);
            }
        }
        else if (curMailType == EnumMailTye.PVPResult)
        {
            List<npvp_mail> atkMails = controller.GetAtkLogList();
            ResetDialogActive();
            RefreshLogDetail(atkMails[index]);
        }
        else
        {
            UDebug.Log("curMailType is not  exist ! " + curMailType.ToString());
        }
    }


    /// <summary>
    /// 设置选中效果
    /// </summary>
    /// <param name="selectedObj"></param>
    /// <param name="curWarpItem"></param>
    public void SetSelectItemStatus(GameObject selectedObj, UIWarpContentItem curWarpItem)
    {
        // Colours selectedObj as the selected row and resets the list_di of curWarpItem to the
        // unselected colours; either argument may be null and is then skipped.
        if (selectedObj != null)
        {
            selectedObj.GetComponent<Image>().color = new Color32(231, 233, 238, 204);
            GetUIObject(selectedObj.transform, "img2").GetComponent<Image>().color = new Color32(117, 123, 131, 128);
            GetUIObject(selectedObj.transform, "xinfen_di/letter_open").GetComponent<Image>().color = new Color32(65, 67, 71, 255);
            GetUIObject(selectedObj.transform, "Text_biaoti").GetComponent<Text>().color = new Color32(65, 67, 71, 255);
            GetUIObject(selectedObj.transform, "Text_time").GetComponent<Text>().color = new Color32(119, 122, 127, 255);
            GetUIObject(selectedObj.transform, "xinfen_di/rolebg/role_open").GetComponent<Image>().color = new Color32(65, 67, 71, 255);
            GetUIObject(selectedObj.transform, "xinfen_di/rolebg").GetComponent<Image>().color = new Color32(255, 250, 35, 255); 
        }
        if (curWarpItem != null)
        {
            GetUIObject(curWarpItem.transform, "list_di").GetComponent<Image>().color = new Color32(0, 0, 0, 170);
            GetUIObject(curWarpItem.transform, "list_di/img2").GetComponent<Image>().color = new Color32(117, 123, 131, 128);
            GetUIObject(curWarpItem.transform, "list_di/xinfen_di/letter_open").GetComponent<Image>().color = new Color32(117, 141, 159, 255);
            GetUIObject(curWarpItem.transform, "list_di/Text_biaoti").GetComponent<Text>().color = new Color32(137, 166, 189, 255);
            GetUIObject(curWarpItem.transform, "list_di/Text_time").GetComponent<Text>().color = new Color32(117, 141, 159, 255);
            GetUIObject(curWarpItem.transform, "list_di/xinfen_di/rolebg/role_open").GetComponent<Image>().color = new Color32(117, 141, 159, 255);
            GetUIObject(curWarpItem.transform, "list_di/xinfen_di/rolebg").GetComponent<Image>().color = new Color32(137, 163, 182, 255);

        }
    }
    /// <summary>
    /// 刷新右侧详情界面
    /// </summary>
    /// <param name="mailInfo"></param>
    public void RefreshMailDetail(mail mailInfo)
    {
        // The caller guarantees that attachment is not null. One or more attachments select the
        // award panel, none selects the plain panel, and both panels' buttons call DelOrDrawMail.
        // The title and body text are chosen by positionstatus, as in RefreshMailItem.
        ResetDialogActive();
        if (mailInfo.attachment.Length > 0)
        {
            awardDiaLog.selfObj.SetActive(true);
            if (awardDiaLog.Button_di != null)
            {
                PointerEventTrigger.Get(awardDiaLog.Button_di.gameObject).onClick = DelOrDrawMail;
            }
            if (!mailInfo.positionstatus)
            {
                if (awardDiaLog.Text_biaoti != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019019);
                    tConfig.SetText(awardDiaLog.Text_biaoti, mailInfo.title);
                }
                else
                {
                    awardDiaLog.Text_biaoti.text = mailInfo.title;
                }

                if (awardDiaLog.Text_neirong != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019020);
                    tConfig.SetText(awardDiaLog.Text_neirong, mailInfo.desc);
                }
                else
                {
                    awardDiaLog.Text_neirong.text = mailInfo.desc;
                }
            }
            else
            {
                if (awardDiaLog.Text_biaoti != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019021);
                    tConfig.SetText(awardDiaLog.Text_biaoti, Getstring(mailInfo.titleId, mailInfo.titleArray));
                }
                else
                {
                    awardDiaLog.Text_biaoti.text = Getstring(mailInfo.titleId, mailInfo.titleArray);
                }

                if (awardDiaLog.Text_neirong != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019022);
                    tConfig.SetText(awardDiaLog.Text_neirong, Getstring(mailInfo.descId, mailInfo.descArray));
                }
                else
                {
                    awardDiaLog.Text_neirong.text = Getstring(mailInfo.descId, mailInfo.descArray);
                }
            }
            // Slot i shows attachment i when one exists and is hidden otherwise. For example, 5
            // slots and 2 attachments fill slots 0 and 1 and hide 2 to 4; attachments beyond the
            // slot count are not shown.
            for (int i = 0; i < awardDiaLog.iconItemList.Count; i++)
            {
                IconComponent item = awardDiaLog.iconItemList[i];
                if (i < mailInfo.attachment.Length)
                {
                    //kapai_di图标设置
                    ItemConfig itemConf = DataCenter.Instance.GetConfigData<ItemConfig>((int)mailInfo.attachment[i].tid);
                    controller.MailMediator.GetShipBGSpriteNameByStarts(item.kapai_di, CommonFunction.GetItemStars((int)mailInfo.attachment[i].tid));
                    //icon图标设置
                    bool isBigIcon = false;
                    // Three display modes: a large portrait when GetItemBigIcon reports one, a box
                    // picture for usable items, or a plain icon.
                    Sprite sprite = CommonFunction.GetItemBigIcon((int)mailInfo.attachment[i].tid, out isBigIcon);
                    if (isBigIcon)
                    {
                        item.icon_touxiang.sprite = sprite;
                        item.icon_touxiang.name = mailInfo.attachment[i].tid.ToString();
                        item.icon.gameObject.SetActive(false);
                        item.icon_touxiang.transform.parent.gameObject.SetActive(true);
                        item.boxBgImg.gameObject.SetActive(false);
                    }
                    else
                    {
                        item.icon_touxiang.transform.parent.gameObject.SetActive(false);
                        //箱子模式
                        if (itemConf.UseType.Count > 0
                            && itemConf.UseType.Contains(EnumItemUseType.Use))
                        {
                            // Box mode applies when the item's UseType list contains Use: the
                            // returned sprite becomes the background, and the front picture comes
                            // from the "ShopBox" sprites by the config icon name.
                            item.boxBgImg.sprite = sprite;
                            item.boxImg.sprite = AssetManager.FetchSpriteSync("ShopBox", itemConf.icon);
                            item.boxBgImg.gameObject.SetActive(true);
                            item.icon.gameObject.SetActive(false);
                        }
                        else
                        {
                            item.boxBgImg.gameObject.SetActive(false);
                            item.icon.gameObject.SetActive(true);
                            item.icon.sprite = sprite;
                            // The object name holds the item id, because OnClickShowTips parses
                            // the pressed object's name with int.Parse.
                            item.icon.name = mailInfo.attachment[i].tid.ToString();
                        }
                    }

                    item.icon.raycastTarget = true;
                    // Pressing the icon shows the item tips and releasing it hides them.
                    PointerEventTrigger.Get(item.icon.gameObject).onDown = OnClickShowTips;
                    PointerEventTrigger.Get(item.icon.gameObject).onUp = OnClickCloseTips;

                    if (item.Text_number != null)
                    {
                        TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019023);
                        tConfig.SetText(item.Text_number, mailInfo.attachment[i].quanity.ToString());
                    }
                    else
                    {
                        item.Text_number.text = mailInfo.attachment[i].quanity.ToString();
                    }
                    item.icon.transform.parent.gameObject.SetActive(true);
                    if (item.name != null)
                    {
                        TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019024);
                        // The item name goes through ResWareHouseUI.SetSubString with 7 before
                        // being shown.
                        tConfig.SetText(item.name, ResWareHouseUI.Instance.SetSubString(itemConf.itemName, 7));
                    }
                    else
                    {
                        item.name.text = ResWareHouseUI.Instance.SetSubString(itemConf.itemName, 7);
                    }
                }
                else
                {
                    item.icon.transform.parent.gameObject.SetActive(false);
                }
            }
        }
        else //（这里只有普通邮件了）
        {
            putongDiaLog.selfObj.SetActive(true);
            if (putongDiaLog.Button_di != null)
            {
                PointerEventTrigger.Get(putongDiaLog.Button_di.gameObject).onClick = DelOrDrawMail;
            }
            if (!mailInfo.positionstatus)
            {
                if (putongDiaLog.Text_biaoti != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019025);
                    tConfig.SetText(putongDiaLog.Text_biaoti, mailInfo.title);
                }
                else
                {
                    putongDiaLog.Text_biaoti.text = mailInfo.title;
                }
                if (putongDiaLog.Text_neirong != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019026);
                    tConfig.SetText(putongDiaLog.Text_neirong, mailInfo.desc);
                }
                else
                {
                    putongDiaLog.Text_neirong.text = mailInfo.desc;
                }
            }
            else
            {
                if (putongDiaLog.Text_biaoti != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019027);
                    tConfig.SetText(putongDiaLog.Text_biaoti, Getstring(mailInfo.titleId, mailInfo.titleArray));
                }
                else
                {
                    putongDiaLog.Text_biaoti.text = Getstring(mailInfo.titleId, mailInfo.titleArray);
                }

                if (putongDiaLog.Text_neirong != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019028);
                    tConfig.SetText(putongDiaLog.Text_neirong, Getstring(mailInfo.descId, mailInfo.descArray));
                }
                else
                {
                    putongDiaLog.Text_neirong.text = Getstring(mailInfo.descId, mailInfo.descArray);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the template by id and replaces each {j} with strArr[j]. For example, the template
    /// "Won {0} x{1}" with ["Gold", "5"] becomes "Won Gold x5"; placeholders with no matching
    /// element stay as they are.
    /// </summary>
    private string Getstring(uint id, string[] strArr) //带参数的国际化转换
    {
        string ret = DataCenter.Instance.GetConfigData<TranslationConfig>((int)id).text;
        for (int j = 0;j < strArr.Length;j++)
        {
            ret = ret.Replace("{" + j + "}", strArr[j]);
        }
        return ret;
    }
    /// <summary>
    /// 鼠标点击ICON显示道具TIPS信息
    /// </summary>
    /// <param name="data"></param>
    public void OnClickShowTips(PointerEventData data)
    {
        // Sends the click-sound event, parses the pressed object's name as an item id (int.Parse
        // throws on a non-numeric name) and shows the tips 220 units above the object in its
        // parent's local space.
        OldVersionVoiceInfo soundInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);//c 老声音 //
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, soundInfo, 0f);//c 老声音 //
        GameObject tempObj = data.pointerEnter;
        Vector3 pos;
        Vector3 size = tempObj.transform.localPosition;;
        pos = new Vector3(size.x, tempObj.transform.localPosition.y + 220f, 0f);
        {
            int itemId = int.Parse(tempObj.name);
            AccessoriesTipsUI.Instance.ShowTipsInfo(itemId, tempObj.transform.parent, pos);
        }
    }
    /// <summary>
    /// 关闭道具tips信息
    /// </summary>
    /// <param name="data"></param>
    public void OnClickCloseTips(PointerEventData data)
    {
        // Hides the tips no matter which object was released.
        GameObject tempObj = data.selectedObject;
        AccessoriesTipsUI.Instance.HideTipsInfo();
    }

    /// <summary>
    /// Acts on the open entry, dataIndex, not on the clicked object, and sends the request only
    /// when the controller allows it.
    /// </summary>
    public void DelOrDrawMail(PointerEventData data)
    {
        GameObject tempObj = data.selectedObject;
        if (controller.CheckIsCanDraw(dataIndex))
        {
            DrawAndDelMail_NET(dataIndex);
        }
    }
    /// <summary>
    /// 刷新右侧战报详情
    /// </summary>
    /// <param name="pLog"></param>
    public void RefreshLogDetail(npvp_mail pLog)
    {
        // The title is gold for a win and orange-red for a loss. The body formats the tid template
        // with pLog.str, so the template may only use placeholders {0} to {n-1} for n strings, or
        // string.Format throws FormatException. Resource slots follow the same rule as attachment
        // slots: slot i shows item i or is hidden.
        ResetDialogActive();
        atkDiaLog.selfObj.SetActive(true);
        bool isWin = pLog.result;
        if (isWin) //攻击胜利
        {
            string titleStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50500).text;
            if (atkDiaLog.Text_biaoti != null)
            {
                TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019029);
                tConfig.SetText(atkDiaLog.Text_biaoti, string.Format("<color=#FFD124>{0}</color>", titleStr));
            }
            else
            {
                atkDiaLog.Text_biaoti.text = string.Format("<color=#FFD124>{0}</color>", titleStr);
            }
        }
        else //防守失败
        {
            string titleStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50501).text;
            if (atkDiaLog.Text_biaoti != null)
            {
                TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019030);
                tConfig.SetText(atkDiaLog.Text_biaoti, string.Format("<color=#F47B58>{0}</color>", titleStr));
            }
            else
            {
                atkDiaLog.Text_biaoti.text = string.Format("<color=#F47B58>{0}</color>", titleStr);
            }
        }
        string txtId = DataCenter.Instance.GetConfigData<TranslationConfig>(pLog.tid).text;

        ////获取战报升级参数
        List<string> getP = new List<string>();
        // i is shared by the parameter-copy loop and the resource-slot loop below.
        int i;
        for (i = 0; i < pLog.str.Length; i++)
        {
            getP.Add(pLog.str[i]);
        }
        if (atkDiaLog.Text_neirong != null)
        {
            TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019031);
            tConfig.SetText(atkDiaLog.Text_neirong, string.Format(txtId, getP.ToArray()));
        }
        else
        {
            atkDiaLog.Text_neirong.text = string.Format(txtId, getP.ToArray());
        }
       
        //获取剩余战报物资
        string txt = DataCenter.Instance.GetConfigData<TranslationConfig>(50504).text;
        if (atkDiaLog.Text_reward != null)
        {
            TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019032);
            tConfig.SetText(atkDiaLog.Text_reward, string.Format("<color=#FFD124>{0}</color>", txt));
        }
        else
        {
            atkDiaLog.Text_reward.text = string.Format("<color=#FFD124>{0}</color>", txt);
        }
        
        // The big-icon flag is required by the call but not used here; small icons are always
        // shown.
        bool isBigIcon = false;
        for (i = 0; i < atkDiaLog.resItemList.Count; i++)
        {
            if (i < pLog.items.Length)
            {
                atkDiaLog.resItemList[i].icon.gameObject.SetActive(true);
                atkDiaLog.resItemList[i].icon.sprite = CommonFunction.GetItemSmallIcon((int)pLog.items[i].tid, out isBigIcon);
                if (atkDiaLog.resItemList[i].num != null)
                {
                    TranslationConfig tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019033);
                    tConfig.SetText(atkDiaLog.resItemList[i].num, pLog.items[i].quanity.ToString());
                }
                else
                {
                    atkDiaLog.resItemList[i].num.text = pLog.items[i].quanity.ToString();
                }
                
            }
            else
            {
                atkDiaLog.resItemList[i].icon.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 重置对话面板未激活状态
    /// </summary>
    public void ResetDialogActive()
    {
        // Hides the empty placeholder and all three detail panels, so that callers can then switch
        // on exactly one.
        if (uiNodeDic["No_item"].activeInHierarchy)
        {
            uiNodeDic["No_item"].SetActive(false);
        }

        if (uiNodeDic["Putong_item"].activeInHierarchy)
        {
            uiNodeDic["Putong_item"].SetActive(false);
        }
        if (uiNodeDic["JiangLi_item"].activeInHierarchy)
        {
            uiNodeDic["JiangLi_item"].SetActive(false);
        }
        if (uiNodeDic["FangShou_item"].activeInHierarchy)
        {
            uiNodeDic["FangShou_item"].SetActive(false);
        }
    }

    /// <summary>
    /// 读取对应的邮件信息
    /// </summary>
    /// <param name="index"></param>
    public void ReadMailInfo_NET(int index)
    {
        // An entry that is already read returns early, skipping the tab, badge and network steps.
        // Otherwise the controller flips the local status first, so the badge count drops at once,
        // and then the read request is sent with the index and tab type.
        if (curMailType == EnumMailTye.NormalMail)
        {
            if (norMails[index].status)//已读
            {
                return;
            }
            // For ordinary mail the controller's status change comes before RefreshMailNum, so the
            // refreshed badge already reflects it.
            controller.ChangeMailStatus(index);
        }
        else if (curMailType == EnumMailTye.PVPResult)
        {
            if (atkMails[index].status) //已读
            {
                return;
            }
            controller.ChangeAtkLogStatus(index);
        }
        InitMailTypeButton();
        RefreshMailNum();
        controller.SendMailReadReq(index, curMailType);
    }

    /// <summary>
    /// Only the index is passed; the controller builds and sends the request.
    /// </summary>
    public void DrawAndDelMail_NET(int index)
    {
        controller.SendMailHandleReq(index);
    }



    /// <summary>
    /// 领取成功后清除列表项
    /// </summary>
    public void OnReciveDrawSuccess()
    {
        // Removes the open entry after a successful claim, always by dataIndex. The Contains check
        // stops a second deletion when the entry is already gone from the controller's list. The
        // scroll list and dataIndex are not refreshed here.
        int index = dataIndex;
        //只能领取当前邮件，eventdata传出来的作废
        if (curMailType == EnumMailTye.NormalMail)
        {
            if (controller.GetMailList().Contains(norMails[index]))
            {
                controller.DelMailByIndex(index);
            }
            else
            {
                return;
            }
        }
        else if (curMailType == EnumMailTye.PVPResult)
        {
            if (controller.GetAtkLogList().Contains(atkMails[index]))
            {
                controller.DelAtkLogByIndex(index);
            }
            else
            {
                return;
            }
        }
    }

    #endregion
    #region private method
    #endregion

    /// <summary>
    /// Returns null and logs a warning when the key has no cached row.
    /// </summary>
    public MailCellItemInfo GetMailCellItemInfo(int key)
    {
        MailCellItemInfo cellInfo = null;
        if (!cellItemDataDic.TryGetValue(key, out cellInfo))
        {
            UDebug.LogWarning("GetMailCellItemInfo failed ,key: " + key);
        }
        return cellInfo;
    }

    /// <summary>
    /// Adds a row only when realIndex is greater than the cache count, which assumes keys 1 to
    /// Count are already filled. For example, with Count 3, key 4 is added, while key 2 keeps its
    /// existing entry and objItem is ignored. With Count 3 and key 6, key 6 is added, Count becomes
    /// 4, and a later key 5 is also added.
    /// </summary>
    public void InitItemData(GameObject objItem, int realIndex)
    {
        if (realIndex > cellItemDataDic.Count)
        {
            MailCellItemInfo cellInfo = new MailCellItemInfo(objItem.transform);
            cellItemDataDic.Add(realIndex, cellInfo);
        }
    }

    #region other struct

    /// <summary>
    /// 攻防玩家详情
    /// </summary>
    public struct AtkDetialComponent
    {
        /// <summary>
        /// The battle-log panel root; ResetDialogActive hides it, and RefreshLogDetail shows it.
        /// </summary>
        public GameObject selfObj;
        /// <summary>
        /// 标题
        /// </summary>
        public Text Text_biaoti;
        /// <summary>
        /// 内容
        /// </summary>
        public Text Text_neirong;
        /// <summary>
        /// 奖励文字
        /// </summary>
        public Text Text_reward;
        /// <summary>
        /// One ResItem per child of RewardParent/ResGroup, fixed at load time; this count limits
        /// how many resources a log can show.
        /// </summary>
        public List<ResItem> resItemList; //物资列表
        public AtkDetialComponent(Transform go)
        {
            selfObj = go.gameObject;
            Text_biaoti = Instance.GetUIObject(go, "Text_biaoti").GetComponent<Text>();
            Text_neirong = Instance.GetUIObject(go, "Text_neirong").GetComponent<Text>();
            Text_reward = Instance.GetUIObject(go, "RewardParent/Text_reward").GetComponent<Text>();
            Transform resParTrans = Instance.GetUIObject(go, "RewardParent/ResGroup").transform;
            resItemList = new List<ResItem>();
            resItemList.Clear();
            for (int i = 0; i < resParTrans.childCount; i++)
            {
                Transform tempTrans = resParTrans.GetChild(i);
                ResItem resItem = new ResItem(tempTrans);
                resItemList.Add(resItem);
            }
        }
    }

    /// <summary>
    /// One attachment slot of the award panel. ICONBag is optional: when it is missing, boxBgImg
    /// and boxImg stay null and a warning logs the slot name with its parent and grandparent names.
    /// </summary>
    public class IconComponent
    {
        public Image kapai_di;
        public Image boxBgImg;
        public Image boxImg;
        public Image icon;
        public Image icon_touxiang;
        public Text Text_number;
        public Text name;
        public Image limitImg;
        public IconComponent(Transform go)
        {
            kapai_di = Instance.GetUIObject(go, "kapai_di").GetComponent<Image>();
            limitImg = Instance.GetUIObject(go, "limitImg").GetComponent<Image>();
            icon = Instance.GetUIObject(go, "icon").GetComponent<Image>();
            icon_touxiang = Instance.GetUIObject(go, "touxinag/icon_touxiang").GetComponent<Image>();
            Text_number = Instance.GetUIObject(go, "Text_number").GetComponent<Text>();
            name = Instance.GetUIObject(go, "name").GetComponent<Text>();
            // Unity's bool conversion on GameObject is false for a missing object.
            GameObject boxObj = Instance.GetUIObject(go, "ICONBag");
            if (boxObj)
            {
                boxBgImg = boxObj.GetComponent<Image>();
                boxImg = Instance.GetUIObject(go, "ICONBag/img").GetComponent<Image>();
            }
            else
            {
                UDebug.LogWarning("box is null: " + go.name + "   " + go.parent.name + "  " + go.parent.parent.name);
            }
        }
    }

    /// <summary>
    /// 物品
    /// </summary>
    public class ResItem
    {
        /// <summary>
        /// 物资图片
        /// </summary>
        public Image icon;
        /// <summary>
        /// 物资数量
        /// </summary>
        public Text num;
        /// <summary>
        /// The icon Image sits on the slot object itself; the count text is its NumText child.
        /// </summary>
        public ResItem(Transform go)
        {
            icon = go.GetComponent<Image>();
            num = Instance.GetUIObject(go, "NumText").GetComponent<Text>();
        }
    }
    /// <summary>
    /// 奖励会话面板
    /// </summary>
    public struct JiangLiDetialComponent
    {
        /// <summary>
        /// The award panel root. iconItemList holds one IconComponent per child of resource_group,
        /// and Button_di is bound to DelOrDrawMail in RefreshMailDetail.
        /// </summary>
        public GameObject selfObj;
        /// <summary>
        /// 标题
        /// </summary>
        public Text Text_biaoti;
        /// <summary>
        /// 内容
        /// </summary>
        public Text Text_neirong;
        /// <summary>
        /// 提取LIST
        /// </summary>
        public List<IconComponent> iconItemList;
        /// <summary>
        /// 提取按钮
        /// </summary>
        public Button Button_di;
        public JiangLiDetialComponent(Transform go)
        {
            selfObj = go.gameObject;
            Text_biaoti = Instance.GetUIObject(go, "Text_biaoti").GetComponent<Text>();
            Text_neirong = Instance.GetUIObject(go, "Text_neirong").GetComponent<Text>();
            GameObject ResObj = Instance.GetUIObject(go, "resource_group");
            Transform tempTrans = ResObj.transform;
            iconItemList = new List<IconComponent>();
            iconItemList.Clear();
            for (int i = 0; i < tempTrans.childCount; i++)
            {
                Transform itemTrans = tempTrans.GetChild(i);
                IconComponent icon = new IconComponent(itemTrans);
                iconItemList.Add(icon);
            }
            Button_di = Instance.GetUIObject(go, "Button_group/Button_di").GetComponent<Button>();
        }

    }

    /// <summary>
    /// The plain mail panel: title, body and a button that RefreshMailDetail binds to
    /// DelOrDrawMail.
    /// </summary>
    public struct PutongDetialComponent
    {
        public GameObject selfObj;
        /// <summary>
        /// 标题
        /// </summary>
        public Text Text_biaoti;
        /// <summary>
        /// 内容
        /// </summary>
        public Text Text_neirong;
        /// <summary>
        /// 删除按钮
        /// </summary>
        public Button Button_di;
        public PutongDetialComponent(Transform go)
        {
            selfObj = go.gameObject;
            Text_biaoti = Instance.GetUIObject(go, "Text_biaoti").GetComponent<Text>();
            Text_neirong = Instance.GetUIObject(go, "Text_neirong").GetComponent<Text>();
            Button_di = Instance.GetUIObject(go, "Button_group/Button_di").GetComponent<Button>();
        }

    }

    /// <summary>
    /// References to the parts of one list row, built once per cache key by InitItemData. Paths are
    /// relative to the row root; list_di is the click target and the highlighted background.
    /// </summary>
    public class MailCellItemInfo
    {
        public GameObject selfObj;
        public GameObject list_Di;
        public Image img1;
        public Image img2;

        public Image letter_Unopen;
        public Image letter_Open;
        public Image rolebg;
        public Text text_Biaoti;
        public Text text_Time;
        public Image num_Group;
        public Image icon_Fujian;
        public Image roleHead;
        public Image role_open;
        public Image role_unopen;
        public MailCellItemInfo(Transform go)
        {
            selfObj = go.gameObject;
            num_Group = Instance.GetUIObject(go, "list_di/num_group").transform.GetComponent<Image>();
            img1 = Instance.GetUIObject(go, "list_di/img1").transform.GetComponent<Image>();
            img2 = Instance.GetUIObject(go, "list_di/img2").transform.GetComponent<Image>();
            text_Biaoti = Instance.GetUIObject(go, "list_di/Text_biaoti").transform.GetComponent<Text>();
            text_Time = Instance.GetUIObject(go, "list_di/Text_time").transform.GetComponent<Text>();
            list_Di = Instance.GetUIObject(go, "list_di").gameObject;
            letter_Unopen = Instance.GetUIObject(go, "list_di/xinfen_di/letter_unopen").GetComponent<Image>();
            letter_Open = Instance.GetUIObject(go, "list_di/xinfen_di/letter_open").GetComponent<Image>();
            roleHead = Instance.GetUIObject(go, "list_di/xinfen_di/rolebg/Image/role").GetComponent<Image>();
            rolebg = Instance.GetUIObject(go, "list_di/xinfen_di/rolebg").GetComponent<Image>();
            role_open = Instance.GetUIObject(go, "list_di/xinfen_di/rolebg/role_open").GetComponent<Image>();
            role_unopen = Instance.GetUIObject(go, "list_di/xinfen_di/rolebg/role_unopen").GetComponent<Image>();

        }
    }

    #endregion

    /// <summary>
    /// 邮件分类
    /// </summary>
    public enum EnumMailTye
    {
        /// <summary>
        /// These values double as tab offsets: value + 1 is the N in Label_itemN.
        /// </summary>
        NormalMail = 0, //普通   
        PVPResult=1, //战报（改）
    }

}
