/*
 * Runs a two-tab panel for visiting friends' dormitories, with a friend list on one tab and a list
 * of messages left for the player on the other. Tab buttons swap which VisitGroup is active. Each
 * group's UIWarpContent asks for rows by index through RefeshFriendItem or RefeshMessageItem.
 * Friend rows read the controller's FriendList, which SortFriendList rebuilds from the UserManager
 * friend dictionary. Message rows read the UserManager message array for the current user. Rows
 * call back into the controller to request a friend's messages or delete a message, and
 * CheckMessageNum keeps the unread badge on the message tab up to date.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.UI;
using Game.Config;
using NetProto;
using DG.Tweening;
using NetProto.Proto;

public class DormitoryVisitUI : UIBase<DormitoryVisitUI>
{
    /// <summary>
    /// Set by SetController; it owns the sorted FriendList and all network sends.
    /// </summary>
    private DormitoryVisitUIController controller;

    /// <summary>
    /// Every row that RefeshFriendItem builds is added here, and InitFriendList empties it again.
    /// </summary>
    private List<FriendItem> friendItemList = new List<FriendItem>();
    private List<MessageItem> messageItemList = new List<MessageItem>();
    /// <summary>
    /// True sorts friends by level, highest first; false sorts them by last login time, oldest
    /// first. The order button flips it.
    /// </summary>
    private bool friendLevelOrder = true;

    /// <summary>
    /// Index 0 is the friend tab and index 1 is the message tab; ChangeVisitContent and the Init
    /// methods depend on this order.
    /// </summary>
    private List<VisitGroup> visitGroups = new List<VisitGroup>();
    private List<Image> visitButtons = new List<Image>();
    Sprite visitPanel_ButtonSelectSprite;
    Sprite visitPanel_ButtonUnSelectSprite;
    GameObject friendOrderButton;
    GameObject friendLevelOrderGO;
    GameObject friendTimeOrderGO;
    Text messageNumText;
    GameObject messageNumGO;

    
    public override string ComponentName
    {
        get
        {
            return "DormitoryVisitUI";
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
            return "DormitoryVisitUI";
        }
    }

    public override void SetController(Controller c)
    {
        this.controller = c as DormitoryVisitUIController;
    }

    /// <summary>
    /// True while the message tab's root is active, meaning the message list is the tab on screen.
    /// </summary>
    public bool ReadMessageState
    {
        get { return visitGroups[1].root.activeSelf; }
    }

    protected override void OnLoad()
    {

        // The button list uses the same index order as visitGroups, so ChangeVisitContent can pair
        // button i with group i.
        visitButtons = new List<Image>() {
                GetUIObject("frame/FriendButton").GetComponent<Image>(),
                GetUIObject("frame/MessageButton").GetComponent<Image>(),};
        visitGroups = new List<VisitGroup>() {
                new VisitGroup(GetUIObject("FriendGroup")),
                new VisitGroup(GetUIObject("MessageGroup")),};

        visitPanel_ButtonSelectSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_2");
        visitPanel_ButtonUnSelectSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_21");
        friendOrderButton = GetUIObject("frame/OrderButton");
        friendTimeOrderGO = GetUIObject("frame/OrderButton/time");
        friendLevelOrderGO = GetUIObject("frame/OrderButton/level");


        messageNumGO = GetUIObject("frame/MessageButton/tipbg").gameObject;
        messageNumText = GetUIObject("frame/MessageButton/tipbg/Text").GetComponent<Text>();
        // Both groups start active here; OnVisible then calls ChangeVisitContent(0), which leaves
        // only the friend tab showing.
        visitGroups[0].root.SetActive(true);
        visitGroups[1].root.SetActive(true);

        visitGroups[0].warpContent.goItemPrefab = "FriendItem";
        visitGroups[1].warpContent.goItemPrefab = "FriendMessageItem";
        // The warp content calls these with the data index of each row it lays out, so each row is
        // rebuilt from current data whenever it appears.
        visitGroups[0].warpContent.onInitializeItem = RefeshFriendItem;
        visitGroups[1].warpContent.onInitializeItem = RefeshMessageItem;

        EventTriggerListener.Get(GetUIObject("frame/FriendButton").gameObject).onClick = (go) => ChangeVisitContent(0);
        EventTriggerListener.Get(GetUIObject("frame/MessageButton").gameObject).onClick = (go) => ChangeVisitContent(1);
        // Each click switches to the other sort mode and re-sorts the list.
        EventTriggerListener.Get(friendOrderButton).onClick = (go) => ChangeFriendOrder(!friendLevelOrder);

        EventTriggerListener.Get(GetUIObject("frame/CloseButton").gameObject).onClick = (go) => SetVisible(false, 0);
        EventTriggerListener.Get(GetUIObject("frame/HelpBtn")).onClick = (go) =>
        {
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.VistiFriend);
        };
    }
    /// <summary>
    /// The message list is sorted first, which also sets the unread badge. The friend list is then
    /// reset to level order, and the friend tab is selected last.
    /// </summary>
    protected override void OnVisible()
    {
        SortMessageList();
        ChangeFriendOrder(true);
        ChangeVisitContent(0);
    }
    /// <summary>
    /// Turns off the blur that Show turned on.
    /// </summary>
    protected override void OnDisVisible()
    {
        UIManager.Instance.SetBlurActive(false);
    }
    protected override void OnUnLoad()
    {
        
    }
    /// <summary>
    /// Blur is enabled before the panel opens; OnDisVisible disables it again.
    /// </summary>
    public void Show()
    {
        UIManager.Instance.SetBlurActive(true);
        SetVisible(true, 1);
    }
    /// <summary>
    /// Fills one friend row from controller.FriendList[dataIndex], so SortFriendList must have
    /// filled that list before the warp content is initialised.
    /// </summary>
    private void RefeshFriendItem(GameObject go, int dataIndex, int realIndex)
    {
        var id = controller.FriendList[dataIndex].id;
        var headIcon = controller.FriendList[dataIndex].headIcon;
        var headskin = controller.FriendList[dataIndex].headskin;
        var nickName = controller.FriendList[dataIndex].nickName;
        var time = controller.GetLastLoginTime(controller.FriendList[dataIndex].lastLoginTime);
        var level = controller.FriendList[dataIndex].playerRiseLv;
        var sprite = controller.GetUserImageById(headIcon, headskin);
        FriendItem firendItem = new FriendItem(go);
        firendItem.friendId = id;
        friendItemList.Add(firendItem);
        firendItem.headImage.sprite = sprite;
        TranslationConfig tc_name = DataCenter.Instance.GetConfigData<TranslationConfig>(11014100);
        tc_name.SetText(firendItem.nameText,nickName);
        TranslationConfig tc_level = DataCenter.Instance.GetConfigData<TranslationConfig>(11014101);
        tc_level.SetText(firendItem.levelText,level);
        TranslationConfig tc_time = DataCenter.Instance.GetConfigData<TranslationConfig>(11014102);
        tc_time.SetText(firendItem.timeText,time);
        // The handler captures this row object and reads its friendId at click time. Clicking your
        // own entry only writes a log line; any other friend triggers a request for that friend's
        // messages.
        EventTriggerListener.Get(firendItem.visitButton).onClick = (eventData) =>
        {
            if (Singleton<UserManager>.Instance.UserId == firendItem.friendId)
            {
                UDebug.Log("该好友是自己");
                return;
            }
            controller.Send_GetLeaveMessage(firendItem.friendId);
        };
    }
    /// <summary>
    /// Fills one message row from the current user's message array at dataIndex, reading that array
    /// once for each field.
    /// </summary>
    private void RefeshMessageItem(GameObject go, int dataIndex, int realIndex)
    {
        var id = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId)[dataIndex].friendId;
        var headIcon = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId)[dataIndex].headIcon;
        var headskin = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId)[dataIndex].headskin;
        var message = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId)[dataIndex].message;
        var nickName = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId)[dataIndex].nickName;
        var sprite = controller.GetUserImageById(headIcon, headskin);
        MessageItem messageItem = new MessageItem(go);
        messageItemList.Add(messageItem);
        messageItem.friendId = id;
        EventTriggerListener.Get(messageItem.visitButton).onClick = (eventData) =>
        {
            if (Singleton<UserManager>.Instance.UserId == messageItem.friendId)
            {
                UDebug.Log("该好友是自己");
                return;
            }
            controller.Send_GetLeaveMessage(messageItem.friendId);
        };
        // The id sent is messageId, which MessageItem takes from its UIWarpContentItem index at
        // the moment of the click.
        EventTriggerListener.Get(messageItem.deleteButton).onClick = (eventData) =>
        {
            controller.Send_DeleteLeaveMessage(messageItem.messageId);
        };
        messageItem.headImage.sprite = sprite;
        TranslationConfig tc_Content = DataCenter.Instance.GetConfigData<TranslationConfig>(11014103);
        tc_Content.SetText(messageItem.messageText,message);
        TranslationConfig tc_Name = DataCenter.Instance.GetConfigData<TranslationConfig>(11014104);
        tc_Name.SetText(messageItem.nameText,nickName);

    }
    /// <summary>
    /// Takes the row count from the friend dictionary and resets the scroll view. With zero
    /// friends, Init is skipped and the empty placeholder is shown instead of the scroll view.
    /// </summary>
    public void InitFriendList()
    {
        int friendCount = Singleton<UserManager>.Instance.GetFriendDic().Count;
        friendItemList.Clear();
        visitGroups[0].warpContent.Recycle();
        if (friendCount > 0)
        {
            visitGroups[0].warpContent.Init(friendCount);
        }
        visitGroups[0].emptyGO.SetActive(friendCount <= 0);
        visitGroups[0].contentGO.SetActive(friendCount > 0);
    }

    /// <summary>
    /// Works the same way as InitFriendList but for the message array, then refreshes the unread
    /// badge.
    /// </summary>
    public void InitMessageList()
    {
        int MassageLength = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId).Length;
        messageItemList.Clear();
        visitGroups[1].warpContent.Recycle();
        if (MassageLength > 0)
        {
            visitGroups[1].warpContent.Init(MassageLength);
        }
        visitGroups[1].emptyGO.SetActive(MassageLength <= 0);
        visitGroups[1].contentGO.SetActive(MassageLength > 0);
        CheckMessageNum();
    }

    /// <summary>
    /// Only the group and button matching index are shown as active, and the order button appears
    /// only on the friend tab.
    /// </summary>
    public void ChangeVisitContent(int index)
    {
        for (int i = 0; i < visitGroups.Count; i++)
        {
            visitGroups[i].root.SetActive(i == index);
        }
        for (int i = 0; i < visitButtons.Count; i++)
        {
            visitButtons[i].sprite = i == index ? visitPanel_ButtonSelectSprite : visitPanel_ButtonUnSelectSprite;
        }
        friendOrderButton.SetActive(index == 0);
        // Opening the message tab sends a mark-read request every time, not only the first time.
        if (index == 1)
        {
            controller.Send_ReadLeaveMessage();
        }
    }
    /// <summary>
    /// Copies the friend dictionary's values into a new list and sorts it in place with a bubble
    /// sort. In level order, higher playerRiseLv moves forward. Levels [3,7,5] become [7,5,3] after
    /// the first pass. In time order, smaller lastLoginTime moves forward.
    /// </summary>
    public void SortFriendList()
    {
        controller.FriendList = new List<friend_info>(Singleton<UserManager>.Instance.GetFriendDic().Values);
        if (friendLevelOrder)
        {
            for (int i = 0; i < controller.FriendList.Count - 1; i++)
            {
                for (int j = 0; j < controller.FriendList.Count - 1 - i; j++)
                {
                    if (controller.FriendList[j].playerRiseLv < controller.FriendList[j + 1].playerRiseLv)
                    {
                        var temperoryFriend = controller.FriendList[j];
                        controller.FriendList[j] = controller.FriendList[j + 1];
                        controller.FriendList[j + 1] = temperoryFriend;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < controller.FriendList.Count - 1; i++)
            {
                for (int j = 0; j < controller.FriendList.Count - 1 - i; j++)
                {
                    if (controller.FriendList[j].lastLoginTime > controller.FriendList[j + 1].lastLoginTime)
                    {
                        var temperoryFriend = controller.FriendList[j];
                        controller.FriendList[j] = controller.FriendList[j + 1];
                        controller.FriendList[j + 1] = temperoryFriend;
                    }
                }
            }
        }
        // Rows are rebuilt after sorting so the display uses the new order.
        InitFriendList();
    }

    /// <summary>
    /// Bubble-sorts the array returned for the current user so that newer messageTime values come
    /// first, then rebuilds the list.
    /// </summary>
    public void SortMessageList()
    {
        var messageList = Singleton<UserManager>.Instance.GetMessageList(Singleton<UserManager>.Instance.UserId);
        for (int i = 0; i < messageList.Length - 1; i++)
        {
            for (int j = 0; j < messageList.Length - 1 - i; j++)
            {
                if (messageList[j].messageTime < messageList[j + 1].messageTime)
                {
                    var temperoryMessage = messageList[j];
                    messageList[j] = messageList[j + 1];
                    messageList[j + 1] = temperoryMessage;
                }
            }
        }
        InitMessageList();
    }

    /// <summary>
    /// Stores the mode before sorting, because SortFriendList reads friendLevelOrder. It then shows
    /// the level or time icon on the order button to match.
    /// </summary>
    public void ChangeFriendOrder(bool levelOrder)
    {
        friendLevelOrder = levelOrder;

        SortFriendList();
        friendLevelOrderGO.SetActive(levelOrder);
        friendTimeOrderGO.SetActive(!levelOrder);
    }
    /// <summary>
    /// Shows the unread count through a translation template and hides the badge when the count is
    /// zero.
    /// </summary>
    public void CheckMessageNum()
    {
        int nums = Singleton<UserManager>.Instance.GetMessageUnReadCount(Singleton<UserManager>.Instance.UserId);
        TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11014099);
        tc.SetText(messageNumText, nums);
        messageNumGO.SetActive(nums > 0);
    }
}
