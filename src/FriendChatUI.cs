/*
 * Runs a chat window with one friend, showing past messages as pooled message bubbles in a scroll
 * view. OpenUI must store the friend id before the panel becomes visible, because OnVisible clears
 * the old bubbles and rebuilds the history from UserManager's linked list for that id.
 * AddMessageItem adds each bubble, choosing the self or other prefab. AddMessage then fills in the
 * text and icon and sizes the title, background and content to the text width. The send button
 * passes the input text to the controller, and AddSelfSendMsg saves the player's own message
 * locally under the same friend id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Game.UI;
using Game.Config;
using DG.Tweening;
using NetProto.Proto;

public class FriendChatUI : UIBase<FriendChatUI>
{
    #region 私有变量
    /// <summary>
    /// Applied to the input field in OnLoad, so no message typed there can be longer than this.
    /// </summary>
    const int kCharacterLimit = 64; //最大输入字符
    /// <summary>
    /// 显示自己聊天文本面板
    /// </summary>
    const string kSelfMessageItemPath = "FriendSelfMessage";
    /// <summary>
    /// 显示他人聊天文本面板
    /// </summary>
    const string kOtherMessageItemPath = "FriendOtherMessage";
    /// <summary> 标题背景最大值 </summary>
    const float kTitleMax = 1050f;
    /// <summary> 标题背景最小值 </summary>
    const float kTitleMin = 530f;
    /// <summary> 标题背景增量 </summary>
    const float kTitleInterval = 30f;
    /// <summary> 文本背景最大值 </summary>
    const float kContentBgMax = 1100f;
    /// <summary> 文本背景最小值 </summary>
    const float kContentBgMin = 585f;
    /// <summary> 文本背景增量 </summary>
    const float kContentBgInterval = 82f;
    /// <summary> 文本最大值 </summary>
    const float kContentMax = 1000f;
    /// <summary> 文本最小值 </summary>
    const float kContentMin = 500f;
    /// <summary> 文本增量 </summary>
    const float kContentInterval = 0f;

    /// <summary>
    /// Set by SetController; it sends messages and stores incoming data.
    /// </summary>
    FriendChatController controller;
    InputField chatInputField;   //聊天输入栏
    Transform contentTransform;       //聊天栏内容
    Transform poolTranform;           //聊天栏内容池
    /// <summary>
    /// Holds the bubbles now on screen, oldest first, which lets AddMessageItem drop from the front
    /// once the cap is reached.
    /// </summary>
    LinkedList<ChatMessageItem> messageItemLinkedList = new LinkedList<ChatMessageItem>();
    /// <summary>
    /// Its id is what CreatOfflineItem compares against to decide which side a message is on.
    /// Before any GetSelfData call, this is the id of a freshly created MessageData.
    /// </summary>
    MessageData selfData = new MessageData();
    /// <summary>
    /// Zero while the panel is hidden; OpenUI sets it.
    /// </summary>
    ulong friendId;
    string selfMsg;
    DOTweenAnimation doTweenAnim;

    #endregion

    #region UI接口

    public override string ComponentName
    {
        get { return "FriendChatUI"; }
    }

    protected override string ComponentPath
    {
        get { return "FriendChatUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    #endregion
    


    public override void SetController(Controller c)
    {
        this.controller = c as FriendChatController;
    }
    public ulong FriendId
    {
        get { return friendId; }
    }

    protected override void OnLoad()
    {
        var sendButton = GetUIObject("ViewRoot/InputFieldBg/SendButton");
        EventTriggerListener.Get(sendButton).onClick = OnClickSendButton;
        var closeButton = GetUIObject("closeButton");
        EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;
        chatInputField = GetUIObject("ViewRoot/InputFieldBg/InputField").GetComponent<InputField>();
        chatInputField.characterLimit = kCharacterLimit;
        contentTransform = GetUIObject("ViewRoot/MessageScrollView/scrollView/content").transform;
        poolTranform = GetUIObject("ViewRoot/MessageScrollView/scrollView/pool").transform;
        doTweenAnim = GetUIObject("ViewRoot").GetComponent<DOTweenAnimation>();
    }
    /// <summary>
    /// Clears the object pools for both bubble prefabs, since the bubbles are loaded from those
    /// pools.
    /// </summary>
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        
        Summoner.AssetManager.ClearObjectPool(kSelfMessageItemPath);
        Summoner.AssetManager.ClearObjectPool(kOtherMessageItemPath);
        
    }

    /// <summary>
    /// Clears the input, rebuilds the history for friendId, and plays the open animation forward.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        chatInputField.text = string.Empty;
        CreatOfflineItem();
        doTweenAnim.DOPlayForward();
    }

    protected override void OnDisVisible()
    {
        friendId = 0;
    }

    public void OpenUI(ulong id)
    {
        friendId = id;
    }

    /// <summary>
    /// Removes every current bubble, then adds one for each stored message in list order. If there
    /// is no list for this friend, it logs and shows nothing.
    /// </summary>
    void CreatOfflineItem()
    {
        ClearChatMessageItem();

        LinkedList<MessageData> dataLink = Singleton<UserManager>.Instance.GetMessageDataLinkedList(friendId);
        if (dataLink != null)
        {
            for (var node = dataLink.First; node != null; node = node.Next)
            {
                var data = node.Value; 
                bool isSelf = data.id == selfData.id ? true : false;
                AddMessageItem(isSelf, data);
            }
        }
        else
        {
            UDebug.Log("has no offline message");
        }

    }

    /// <summary>
    /// The name, message and time are set through translation templates. The time uses the 24-hour
    /// HH:mm format.
    /// </summary>
    void AddMessage(GameObject messageItemObj, MessageData currentData)
    {
        
        if (messageItemObj != null)
        {
            Text nameText = GetUIObject(messageItemObj.transform, "titile/playerName").GetComponent<Text>();
            Text contentText = GetUIObject(messageItemObj.transform, "content/text").GetComponent<Text>();
            Image headIcon = GetUIObject(messageItemObj.transform, "head/mask/icon").GetComponent<Image>();
            Text timeText = GetUIObject(messageItemObj.transform, "titile/timeText").GetComponent<Text>();
            if (nameText != null)
            {
                TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019205);
                tc.SetText(nameText, currentData.nickname);
            }
            else
            {
                nameText.text = currentData.nickname;
            }
            if (contentText != null)
            {
                TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019206);
                tc.SetText(contentText, currentData.message);
            }
            else
            {
                contentText.text = currentData.message;
            }
            if (timeText != null)
            {
                TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019207);
                tc.SetText(timeText, currentData.time.ToString("HH:mm"));
            }
            else
            {
                timeText.text = currentData.time.ToString("HH:mm");
            }
            // An icon of 0 leaves the head image as it is. If skinId is 0, the icon path comes
            // from the ShipFigureConfig for the icon; otherwise it comes from the GirlSkinConfig
            // for the skin.
            if (currentData.icon != 0)
            {      
                string iconPath = string.Empty;
                if (currentData.skinId == 0)
                {
                    ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(currentData.icon);
                    iconPath = shipFigureConfig.iconMax;
                }
                else
                {
                    GirlSkinConfig girlSkinConfig = DataCenter.Instance.GetConfigData<GirlSkinConfig>(currentData.skinId);
                    iconPath = girlSkinConfig.iconMax;
                }
                headIcon.sprite = Summoner.AssetManager.LoadSpriteSync(iconPath);
            }
            
            // Each width is the text's preferred width plus a margin, clamped to a range. A width
            // of 600 gives a title of 630, a background of 682 and content of 600. A width of 200
            // gives the minimums: 530, 585 and 500.
            RectTransform titleRT = GetUIObject(messageItemObj.transform, "titile").GetComponent<RectTransform>();
            float titleWidth = Mathf.Min(kTitleMax, Mathf.Max(contentText.preferredWidth + kTitleInterval, kTitleMin));
            titleRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, titleWidth);

            RectTransform contentBgRT = GetUIObject(messageItemObj.transform, "contentBg").GetComponent<RectTransform>();
            float contentBgWidth = Mathf.Min(kContentBgMax, Mathf.Max(contentText.preferredWidth + kContentBgInterval, kContentBgMin));
            contentBgRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentBgWidth);

            RectTransform contentRT = GetUIObject(messageItemObj.transform, "content").GetComponent<RectTransform>();
            float contentWidth = Mathf.Min(kContentMax, Mathf.Max(contentText.preferredWidth, kContentMin));
            contentRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentWidth);
        }
    }

    /// <summary>
    /// Keeps at most 30 bubbles. When 30 already exist, the oldest is deleted before the new one is
    /// added.
    /// </summary>
    public void AddMessageItem(bool isSelf, MessageData currentData)
    {
        if (messageItemLinkedList.Count >= 30)
        {
            var item = messageItemLinkedList.First.Value;
            
            Summoner.AssetManager.DeleteAsset(item.messageItem);
            messageItemLinkedList.RemoveFirst();
        }
        string objName = isSelf ? kSelfMessageItemPath : kOtherMessageItemPath; 
        Vector3 posVec3 = Vector3.one;
        // A local x scale of -1 mirrors the player's own bubbles so they sit on the other side
        // from the friend's.
        if (isSelf)
        {
            posVec3.x = -1;
        }
        GameObject messageItemObj = Summoner.AssetManager.LoadGameObjectPooledSync(objName);
        messageItemObj.transform.SetParent(contentTransform,false);
        messageItemObj.transform.localScale = posVec3;
        ChatMessageItem item1 = new ChatMessageItem(objName,messageItemObj);
        messageItemLinkedList.AddLast(item1);
        AddMessage(messageItemObj,currentData);
    }

    /// <summary>
    /// Replaces selfData with the player's current id, name, icon, skin, the pending selfMsg and
    /// the current local time.
    /// </summary>
    public MessageData GetSelfData()
    {
        selfData = new MessageData();
        selfData.id = Singleton<UserManager>.Instance.UserId;
        selfData.nickname = Singleton<UserManager>.Instance.NickName;
        selfData.icon = (int)Singleton<UserManager>.Instance.IconId;
        selfData.skinId = Singleton<UserManager>.Instance.HeadSkinId;
        selfData.message = selfMsg;
        selfData.servername = string.Empty;
        selfData.time = DateTime.Now;
        return selfData;
    }

    public void AddOfflineData(MessageData data)
    {
        controller.AddMessageData(data, data.id);
    }
    ///保存需要添加的本地自己消息数据
    public void AddSelfSendMsg()
    {
        selfMsg = chatInputField.text;
        selfData = GetSelfData();
        Singleton<UserManager>.Instance.AddOfflineMsg(selfData, friendId);
    }

    /// <summary>
    /// Only sends the text to the controller; this handler neither clears the input nor adds a
    /// bubble.
    /// </summary>
    private void OnClickSendButton(PointerEventData eventData)
    {
        controller.SendMessage(friendId, chatInputField.text);
    }

    public void ClearChatInput()
    {
        chatInputField.text = string.Empty;
    }

    /// <summary>
    /// Plays the open animation backwards and goes back to the previous UI once the tween has
    /// rewound.
    /// </summary>
    private void OnClickCloseButton(PointerEventData eventData)
    {
        doTweenAnim.DOPlayBackwards();
        doTweenAnim.tween.OnRewind(()=> { UIManager.Instance.Backward(); });
    }

    private void ClearChatMessageItem()
    {
        if (messageItemLinkedList.Count > 0)
        {
            foreach (var item in messageItemLinkedList)
            {
                Summoner.AssetManager.DeleteAsset(item.messageItem);
            }
            messageItemLinkedList.Clear();
        }
    }

    /// <summary>
    /// Pairs a bubble object with the prefab name it was loaded from.
    /// </summary>
    private struct ChatMessageItem
    {
        public string path;
        public GameObject messageItem;

        public ChatMessageItem(string path,GameObject messageItemObj)
        {
            this.path = path;
            this.messageItem = messageItemObj;
        }
    }

}
