/*
 * Drives the friends screen, where four category tabs on the left each show one scrolling list of
 * rows. Each row is filled from a friend_info record, and its buttons depend on the record's
 * status. Row and tab clicks become requests on the FriendController given through SetController.
 * GetItemParent, RefreshItemInfo, RefreshCurrentList and ShowEnterAnim are the public entry points
 * for filling and redisplaying the lists. Tabs are numbered 1 to 4, while parentList, emptyObjList
 * and leftBtnObjList are indexed 0 to 3, so every lookup subtracts one. The canClick flag blocks
 * tab switches and closing until the newly selected tab's animation reports completion.
 */
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using System.Collections.Generic;
using Game.SDK.Analyse;
using NetProto.Proto;


/// <summary>
///  好友系统 UI
/// </summary>
public class FriendUI : UIBase<FriendUI>
{
    /// <summary>
    /// Set by SetController; OnLoad, OnUnLoad and OnVisible all call into it, so it must be set
    /// before the UI is shown.
    /// </summary>
    private FriendController controller;
    //all parent
    private List<GameObject> parentList = new List<GameObject>();
    //empty obj
    private List<GameObject> emptyObjList = new List<GameObject>();
    //帅选左侧按钮列表
    private List<LeftBtnObj> leftBtnObjList;
    //按钮父节点容器
    private GameObject leftGroupParent;

    /// <summary>
    /// Cleared when a tab switch starts and set again by PlayAnimationFinish or OnVisible; while
    /// false, both tab clicks and OnClickClose are ignored.
    /// </summary>
    private bool canClick = true;
    // 点击遮罩
    private GameObject mMask;

    //搜索输入名字
    private InputField nameInput;
    //友谊上限info
    private Text friendNumText;
    //好友数量
    private int friendNum;
    //好友数量上限
    private int friendLimit;

    //当前选中的 LeftBtn
    private int curLeftBtnIndex;

    //打开动画后面的战舰是否播放到特定帧
    private bool bPlayShipAni;

    private List<friend_info> showList = new List<friend_info>();

    /// <summary>
    /// True from the end of OnLoad until OnUnLoad.
    /// </summary>
    private bool isLoad;
    public bool IsLoad
    {
        get { return isLoad; }
    }

    //消息Tip容器列表
    private List<ulong> msgTipList = new List<ulong>();
    /// <summary>
    /// Holds the ids whose Talk button shows the unread marker when RefreshItemInfo builds their
    /// row; the setter replaces the whole list.
    /// </summary>
    public List<ulong> MsgTipList
    {
        get { return msgTipList; }
        set { msgTipList = value; }
    }

    /// <summary>
    /// Maps a friend id to the Tip object under that row's Talk button, so markers can be toggled
    /// or destroyed later without searching the rows.
    /// </summary>
    private Dictionary<ulong, GameObject> tipObjDic = new Dictionary<ulong, GameObject>();

    public override void SetController(Controller c)
    {
        this.controller = c as FriendController;
    }

    //界面名称
    public override string ComponentName { get { return "FriendUI"; } }

    protected override string ComponentPath { get { return "FriendUI"; } }

    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }


    /// <summary>
    /// The order of the Add calls below fixes the index of each tab: Friend is 0, Add 1, Apply 2
    /// and Close 3. parentList and emptyObjList must keep the same order, because ShowLeftBtn and
    /// ShowAnim use one index for both.
    /// </summary>
    protected override void OnLoad()
    {
        #region 初始化成员变量
        leftGroupParent = GetUIObject("Label_group");
        nameInput = GetUIObject("Panel/Add/Find/InputField").GetComponent<InputField>();
        friendNumText = GetUIObject("Inform/inform_warpten/Text/Num").GetComponent<Text>();
        #endregion
        #region 显示
        parentList.Clear();

        parentList.Add(GetUIObject("Panel/Friend/Viewport/ItemGroup"));
        parentList.Add(GetUIObject("Panel/Add/Viewport/ItemGroup"));
        parentList.Add(GetUIObject("Panel/Apply/Viewport/ItemGroup"));
        parentList.Add(GetUIObject("Panel/Close/Viewport/ItemGroup"));

        emptyObjList.Clear();
        emptyObjList.Add(GetUIObject("Panel/Friend/empty"));
        emptyObjList.Add(GetUIObject("Panel/Add/empty"));
        emptyObjList.Add(GetUIObject("Panel/Apply/empty"));
        emptyObjList.Add(GetUIObject("Panel/Close/empty"));
        //遮罩
        mMask = GetUIObject("Mask");
        #endregion

        // Must run after leftGroupParent is found above, because AddLeft looks up the tab buttons
        // under it.
        AddLeft();
        isLoad = true;
        EventTriggerListener.Get(GetUIObject("Close/Btn")).onClick = OnClickClose;
        EventTriggerListener.Get(GetUIObject("Panel/Add/Find/FindBtn")).onClick = OnClickSearch;

        //友谊上限
        friendLimit = (int)DataCenter.Instance.GetConfigData<ConstConfig>(EnumConstant.ConstFriendNum.ToString()).value;
    }

    /// <summary>
    /// leftBtnObjList is rebuilt by AddLeft on the next OnLoad. tipObjDic is cleared so that it
    /// does not keep markers from rows of the unloaded screen.
    /// </summary>
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        controller.OnUnLoad();
        leftBtnObjList.Clear();
        tipObjDic.Clear();
        isLoad = false;
    }
    /// <summary>
    /// Always reopens on tab 1. If a different tab was selected last time, for example tab 3, that
    /// tab's button plays its back animation before tab 1 plays its forward one. curLeftBtnIndex is
    /// 0 only before the first showing, so that case skips the back animation.
    /// </summary>
    protected override void OnVisible()
    {
        AnalyseManager.OnEvent("Friends", null);
        base.OnVisible();
        canClick = true;
        bPlayShipAni = true;
        nameInput.text = string.Empty;
        CameraController.Instance.IsAllowMove = false;
        // Passing 0 matches no list index (0 - 1 = -1), so every list panel is hidden and every
        // row's alpha is zeroed until fresh data arrives.
        ShowLeftBtn(0);
        if (curLeftBtnIndex != 0)
        {
            Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", true);
        }
        curLeftBtnIndex = 1;
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", false);
        controller.SendFriendListReq();
    }

    /// <summary>
    /// 添加左边按钮
    /// </summary>
    private void AddLeft()
    {
        leftBtnObjList = new List<LeftBtnObj>();
        // The objects must stay named "Label_item" plus a single digit, because OnClickLeftBtn
        // parses the tab number back out of that name.
        for (int i = 1; i <= 4; i++) //一共4个分类按钮
        {
            GameObject tempObj = GetUIObject(leftGroupParent.transform, "Label_item" + i);
            GameObject tempBgObj = GetUIObject(tempObj.transform, "Button_group/num_group");
            Text tempNumText = GetUIObject(tempObj.transform, "Button_group/Text_biaoji").GetComponent<Text>();
            Animation tempAni = tempObj.GetComponent<Animation>();
            LeftBtnObj tempLeftBtn = new LeftBtnObj(tempObj, tempAni, tempBgObj, tempNumText);
            tempLeftBtn.animCallUI = tempObj.GetComponent<AnimationCallUI>();
            leftBtnObjList.Add(tempLeftBtn);
            // The listener sits on Button_group, whose parent is the Label_item object;
            // OnClickLeftBtn relies on this nesting to read the parent's name.
            EventTriggerListener.Get(GetUIObject(tempObj.transform, "Button_group")).onClick = OnClickLeftBtn;

        }
    }
    /// <summary>
    /// 播放动画结束回调
    /// </summary>
    /// <param name="obj"></param>
    private void PlayAnimationFinish(GameObject obj)
    {
        // Hooked onto the selected tab's AnimationCallUI in OnClickLeftBtn, this re-enables tab
        // switching once that tab's animation finishes.
        canClick = true;
    }
    /// <summary>
    /// 刷新每一个好友信息
    /// </summary>
    public void RefreshItemInfo(GameObject go, friend_info info)
    {
        // Builds one row from a record. Buttons and the unread marker are set according to
        // friendStatus, and Friends rows register their marker in tipObjDic.
        Sprite spr = controller.GetUserImage(info.headIcon,info.headskin);
        Image icon = GetUIObject(go.transform, "Item/head/icon").GetComponent<Image>();
        icon.sprite = spr;
        // Each click handler recovers the id by going three parents up from the button (button,
        // Btns, Item, row) and parsing this name, so the row name must stay the numeric id.
        go.name = info.id.ToString();

        if (GetUIObject(go.transform, "Item/Name").GetComponent<Text>() != null)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019093);
            config.SetText(GetUIObject(go.transform, "Item/Name").GetComponent<Text>(), info.nickName);
        }
        else
            GetUIObject(go.transform, "Item/Name").GetComponent<Text>().text = info.nickName;

        if (GetUIObject(go.transform, "Item/Level").GetComponent<Text>() != null)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019094);
            config.SetText(GetUIObject(go.transform, "Item/Level").GetComponent<Text>(), "Lv." + info.playerRiseLv);
        }
        else
            GetUIObject(go.transform, "Item/Level").GetComponent<Text>().text = "Lv." + info.playerRiseLv;

        if (GetUIObject(go.transform, "Item/Time").GetComponent<Text>() != null)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019095);
            config.SetText(GetUIObject(go.transform, "Item/Time").GetComponent<Text>(), controller.GetOnlineTime(info.lastLoginTime));
        }
        else
            GetUIObject(go.transform, "Item/Time").GetComponent<Text>().text = controller.GetOnlineTime(info.lastLoginTime);

        GameObject btnTalk = GetUIObject(go.transform, "Item/Btns/Talk");
        GameObject btnDelect = GetUIObject(go.transform, "Item/Btns/Delect");
        GameObject btnPass = GetUIObject(go.transform, "Item/Btns/Pass");
        GameObject btnReject = GetUIObject(go.transform, "Item/Btns/Reject");
        GameObject btnAdd = GetUIObject(go.transform, "Item/Btns/Add");
        GameObject btnCancelAdd = GetUIObject(go.transform, "Item/Btns/AddCancle");
        GameObject btnRemove = GetUIObject(go.transform, "Item/Btns/Remove");

        GameObject tipObj = GetUIObject(btnTalk.transform, "Tip");
        // The marker is shown only when the id is already in msgTipList at refresh time.
        tipObj.SetActive(msgTipList.Contains(info.id));

        // The handlers are assigned with '=', so refreshing a reused row replaces them instead of
        // adding more.
        EventTriggerListener.Get(btnTalk).onClick = OnClickTalkBtn;
        EventTriggerListener.Get(btnDelect).onClick = OnClickDelectBtn;
        EventTriggerListener.Get(btnPass).onClick = OnClickPassBtn;
        EventTriggerListener.Get(btnReject).onClick = OnClickRejectBtn;
        EventTriggerListener.Get(btnAdd).onClick = OnClickAddBtn;
        EventTriggerListener.Get(btnCancelAdd).onClick = OnClickCancelAddBtn;
        EventTriggerListener.Get(btnRemove).onClick = OnClickRemoveBtn;

        // By status: Friends shows Talk and Delect; Requests shows Delect, Pass and Reject;
        // Strangers shows Add; Blocked shows Remove. AddCancle is reset to hidden here, and only
        // OnClickAddBtn shows it.
        btnTalk.SetActive(info.friendStatus == EnumFriendData.Friends);
        btnDelect.SetActive(info.friendStatus == EnumFriendData.Friends || info.friendStatus == EnumFriendData.Requests);
        btnAdd.SetActive(info.friendStatus == EnumFriendData.Strangers);
        btnCancelAdd.SetActive(false);
        btnPass.SetActive(info.friendStatus == EnumFriendData.Requests);
        btnReject.SetActive(info.friendStatus == EnumFriendData.Requests);
        btnRemove.SetActive(info.friendStatus == EnumFriendData.Blocked);

        // Only Friends rows are registered. The ContainsKey check keeps Add from throwing when a
        // row with the same id is refreshed again, so the first stored marker stays.
        if (info.friendStatus == EnumFriendData.Friends && !tipObjDic.ContainsKey(info.id))
        {
            tipObjDic.Add(info.id, tipObj);
        }
    }

    #region 点击事件
    private void OnClickClose(PointerEventData data)
    {
        // Ignored while a tab animation is running; re-enables the camera movement that OnVisible
        // turned off.
        if (canClick)
        {
            CameraController.Instance.IsAllowMove = true;
            UIManager.Instance.Backward();
        }
    }
    private void OnClickSearch(PointerEventData data)
    {
        UDebug.Log("搜索。。。");
        // An empty name sends no request. A translated tip is shown instead, and nothing is shown
        // if that config entry is missing.
        if (!string.IsNullOrEmpty(nameInput.text))
        {
            controller.SearchFriendReq(nameInput.text);
        }
        else
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11022060);
            if (config != null)
                UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
    }
    //刷新按钮
    private void OnClickRefresh(PointerEventData data)
    {
        controller.RefreshFriendReq();
    }

    private void OnClickTalkBtn(PointerEventData data)
    {
        // The id is read from the row's name, three parents up from the Talk button.
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);
        //删除消息tip
        ShowMsgTipObj(false, id);
        //打开对话UI
        FriendChatUI.Instance.OpenUI(id);
        UIManager.Instance.Overlay(FriendChatUI.Instance);
    }
    private void OnClickDelectBtn(PointerEventData data)
    {
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);

        string btnLeftStr = DataCenter.Instance.GetConfigData<TranslationConfig>(70223).text;
        string subTip = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
        string tipInfo = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
        // The delete request is sent only from the confirm delegate of this two-button dialog, so
        // closing the dialog any other way does nothing.
        ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara,EnumBtnTipsType.TwoBtn,btnLeftStr,string.Empty,tipInfo,subTip,null,delegate {

            controller.DelectFriendReq(id, 1);
        });
    }
    private void OnClickRemoveBtn(PointerEventData data)
    {
        string btnLeftStr = DataCenter.Instance.GetConfigData<TranslationConfig>(70500).text;
        string subTip = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
        string tipInfo = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);
        ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, btnLeftStr, string.Empty, tipInfo, subTip, null, delegate {

            // Sends the same request as OnClickDelectBtn, behind the same kind of confirmation,
            // but with 4 as the second argument instead of 1.
            controller.DelectFriendReq(id, 4);
        });
    }
    private void OnClickPassBtn(PointerEventData data)
    {
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);
        controller.AcceptFriendReq(id);
    }
    private void OnClickRejectBtn(PointerEventData data)
    {
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);
        controller.RejectFriendReq(id);
    }
    private void OnClickAddBtn(PointerEventData data)
    {
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);
        controller.AddFriendReq(id);
        // The Add button is swapped for its AddCancle sibling straight away, without waiting for a
        // reply, and an analytics event is sent with the id as both key and value.
        data.pointerPress.transform.gameObject.SetActive(false);
        data.pointerPress.transform.parent.Find("AddCancle").gameObject.SetActive(true);

        Dictionary<string, object> analyseDic = new Dictionary<string, object>();
        analyseDic.Add(id.ToString(), id);
        AnalyseManager.OnEvent("FriendAdd", analyseDic);
    }
    private void OnClickCancelAddBtn(PointerEventData data)
    {
        ulong id = ulong.Parse(data.pointerPress.transform.parent.parent.parent.name);
        controller.CancelAddFriendReq(id);
        // This is the reverse of OnClickAddBtn's swap: AddCancle hides and its sibling Add shows
        // again.
        data.pointerPress.transform.gameObject.SetActive(false);
        data.pointerPress.transform.parent.Find("Add").gameObject.SetActive(true);
    }


    private void OnClickLeftBtn(PointerEventData data)
    {
        // The pressed object is Button_group and its parent is Label_itemN. Substring(10) skips
        // the ten characters of "Label_item", so "Label_item3" gives tab 3.
        string str_name = data.pointerPress.transform.parent.name;
        int index = int.Parse(str_name.Substring(10));
        // Clicking the current tab returns before canClick is touched, so it never locks the tabs.
        if (curLeftBtnIndex == index)
        {
            return;
        }

        if(!canClick)
        {
            return;
        }

        canClick = false;
        nameInput.text = string.Empty;
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", true);
        curLeftBtnIndex = index;
        var voice_info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voice_info);
        // The completion callback is set before the animation starts, so its end reliably
        // re-enables clicks through PlayAnimationFinish.
        leftBtnObjList[curLeftBtnIndex - 1].animCallUI.onItemPlayAnimationComplete = PlayAnimationFinish;
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", false);

        // Tab 2 asks the server again and does not show the list it already has; the other tabs
        // redisplay their existing rows at once.
        if(curLeftBtnIndex == 2)
        {
            //申请好友列表，数据更新即时，重发请求；
            controller.RefreshFriendReq();
        }
        else
        {
            ShowLeftBtn(curLeftBtnIndex);
        }
    }
    #endregion

    /// <summary>
    /// 显示
    /// </summary>
    public void ShowEnterAnim()
    {
        //显示左侧按钮
        ShowLeftBtn(curLeftBtnIndex);

        #region 友谊上限
        // Runs on CoroutineManager's singleton, so the count is taken one frame later, as
        // ShowFriendNum requires.
        Singleton<CoroutineManager>.Instance.StartCoroutine(ShowFriendNum());
        #endregion
    }

    /// <summary>
    /// The rows are counted a frame later: a row deleted this frame leaves the list only at its end.
    /// </summary>
    private IEnumerator ShowFriendNum()
    {
        yield return null;
        //根据父节点下有多少个好友
        friendNum = parentList[0].transform.childCount;
        // friendNum counts the rows under list 0 (the Friend list) and is shown as count over
        // limit; for example, 12 rows and a limit of 50 give "12/50".
        if (friendNumText != null)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019097);
            config.SetText(friendNumText, friendNum + "/" + friendLimit);
        }
        else
            friendNumText.text = friendNum + "/" + friendLimit;
    }

    /// <summary>
    /// 刷新当前列表
    /// </summary>
    /// <param name="index"></param>
    public void RefreshCurrentList(int index)
    {
        // Does nothing unless index is the tab currently shown. Tab 2 asks the server again; any
        // other tab redraws through ShowEnterAnim, which also updates the friend count.
        if(curLeftBtnIndex == index)
        {
            if(index == 2)//对应列表[2] 为申请好友直接请求
            {
                //申请好友列表，数据更新即时，重发请求；
                controller.RefreshFriendReq();
            }
            else
            {
                //显示左侧按钮
                ShowEnterAnim();
            }
        }

    }

    /// <summary>
    /// 控制按钮选中状态
    /// </summary>
    /// <param name="type"></param>
    private void ShowLeftBtn(int type)
    {
        // For the selected list, the scroll is reset to the top and the content height is set to
        // 165 per row plus a 17 gap between rows; 3 rows give 165*3 + 17*2 = 529. The other lists
        // have their panels hidden and their rows' CanvasGroup alpha set to 0, ready for ShowAnim
        // to reveal them later.
        for (int i = 0; i < parentList.Count; i++)
        {
            if (i == type - 1)
            {
                //当前选中
                int childnum = parentList[i].transform.childCount;
                RectTransform rt = parentList[i].GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(0, 0);
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, 165 * childnum + 17 * (childnum-1));
                // The grandparent of ItemGroup, up through Viewport, is the whole
                // Panel/Friend-style panel that gets toggled.
                parentList[i].transform.parent.parent.gameObject.SetActive(true);
                Singleton<CoroutineManager>.Instance.StartCoroutine(ShowAnim(i));
            }
            else
            {
                parentList[i].transform.parent.parent.gameObject.SetActive(false);
                int childnum = parentList[i].transform.childCount;
                if (childnum > 0)
                {
                    for (int j = 0; j < childnum; j++)
                    {
                        CanvasGroup canvasgroup = parentList[i].transform.GetChild(j).GetComponentInChildren<CanvasGroup>(true);
                        canvasgroup.alpha = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.1 s, then shows the empty placeholder when the list has no rows. Each row is placed
    /// at y = -100 - 170 * sibling index (sibling 2 gives -440) and plays its entry clip. The row
    /// becomes opaque after a 0.02 s wait, so rows appear one after another.
    /// </summary>
    private IEnumerator ShowAnim(int index)
    {
        yield return StaticCoroutine.WaitForSecond(0.1f);

        int count = parentList[index].transform.childCount;

        emptyObjList[index].SetActive(count <= 0);
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                int siblingIndex = parentList[index].transform.GetChild(i).GetSiblingIndex();

                parentList[index].transform.GetChild(i).transform.localPosition = new Vector3(0f, -100 - 170 * siblingIndex, 0);

                var anim = parentList[index].transform.GetChild(i).GetComponentInChildren<Animation>();
                anim.Play("task_tiao_jinru");
                
                yield return StaticCoroutine.WaitForSecond(0.02f);
                anim.GetComponent<CanvasGroup>().alpha = 1;
            }
        }
        yield return null;
    }

    /// <summary>
    /// type is the 1-based tab number, so 1 returns the Friend list's ItemGroup.
    /// </summary>
    public Transform GetItemParent(int type)
    {
        return parentList[type - 1].transform;
    }

    /// <summary>
    /// 刷新好友新消息数量提示
    /// </summary>
    /// <param name="num"></param>
    public void RefreshFriendSignNum(int type,int num)
    {
        // Returns early when the tab buttons do not exist yet or were cleared by OnUnLoad.
        if (leftBtnObjList == null || leftBtnObjList.Count == 0) return;
        if (num > 0)
        {
            leftBtnObjList[type - 1].numBg.SetActive(true);
            leftBtnObjList[type - 1].num.gameObject.SetActive(true);
            // The badge shows at most 99, so 150 unread gives "99".
            int temp = Mathf.Min(num, 99);
            if (leftBtnObjList[type - 1].num != null)
            {
                TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019098);
                config.SetText(leftBtnObjList[type - 1].num, temp.ToString());
            }
            else
                leftBtnObjList[type - 1].num.text = temp.ToString();
        }
        else
        {
            // A num of zero or less hides the badge and resets its text to "0".
            leftBtnObjList[type - 1].numBg.SetActive(false);
            leftBtnObjList[type - 1].num.gameObject.SetActive(false);
            if (leftBtnObjList[type - 1].num != null)
            {
                TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019099);
                config.SetText(leftBtnObjList[type - 1].num, "0");
            }
            else
                leftBtnObjList[type - 1].num.text = "0";
        }
    }


    /// <summary>
    /// 显示对话提示新消息
    /// </summary>
    /// <param name="show"></param>
    /// <param name="id"></param>
    public void ShowMsgTipObj(bool show, ulong id)
    {
        GameObject tip = null;

        // The marker is toggled only if that id's row was registered, but the controller is told
        // through ChangeMsgTip in every case.
        if (tipObjDic.TryGetValue(id, out tip))
        {
            tip.SetActive(show);
        }
        controller.ChangeMsgTip(show, id);
    }
    /// <summary>
    /// 删除消息提示
    /// </summary>
    /// <param name="id"></param>
    public void DelectMsgTipObj(ulong id)
    {
        GameObject tip = null;
        if (tipObjDic.TryGetValue(id, out tip))
        {
            // Destroys the marker object and drops its entry, so a later ShowMsgTipObj for the id
            // finds nothing to toggle.
            GameObject.Destroy(tip);
            tipObjDic.Remove(id);
        }
    }

    /// <summary>
    /// 关闭对话界面 刷新下方tip
    /// </summary>
    /// <param name="friendId"></param>
    public void BlackUpdateFriendBtnSign(ulong friendId)
    {
        // Passes the friend id straight to the controller; the method does no UI work of its own.
        controller.BlackUpdateFriendBtnSign(friendId);
    }

    /// <summary>
    /// Holds the handles for one left tab: its button root, animation, badge background and badge
    /// text. animCallUI is not set by the constructor; AddLeft assigns it afterwards.
    /// </summary>
    public class LeftBtnObj
    {
        public GameObject obj;
        public Animation ani;
        public GameObject numBg;
        public Text num;
        public AnimationCallUI animCallUI;

        public LeftBtnObj(GameObject tObj, Animation tAni, GameObject tNumBg, Text tNum)
        {
            obj = tObj;
            ani = tAni;
            numBg = tNumBg;
            num = tNum;
        }
    }
}
