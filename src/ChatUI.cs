/*
 * Chat panel. OnLoad finds the widgets and wires the buttons. OnVisible builds the background
 * sprite, swaps the role's Spine animation, clears the controller's new-message flag and fills the
 * list for the controller's current channel. OnDisVisible destroys that sprite, returns every
 * message item to its pool and removes the Spine event listener. Messages are pooled prefab
 * instances placed under the scroll content and tracked in messageItemLinkedList. Closing plays
 * the entry tweens backwards, and the tween's step-complete callback then hides the panel and
 * restores CampUI.
 */
using Game.UI;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Game.Config;
using System;
using DG.Tweening;
using Spine.Unity;
using Game.Event;
using Game.SDK.Analyse;
using Summoner;

/// <summary>
/// 聊天界面
/// </summary>
public class ChatUI : UIBase<ChatUI>
{
    #region 成员变量

    /// <summary>
    /// Assigned through SetController; supplies the current channel and message data, and receives
    /// send and friend requests.
    /// </summary>
    private ChatController controller;
    /// <summary>
    /// Texture supplied through BbImg; OnVisible wraps it in a new sprite on every showing, and
    /// OnUnLoad destroys it.
    /// </summary>
    private Texture2D _bgImg;
    private Image _bg;

    private DOTweenAnimation roleAnimation;

    private DOTweenAnimation viewAnimation;

    private InputField chatInputField;

    private Transform contentTransform;

    private Transform poolTranform;

    /// <summary>
    /// Mirrors the player's own message items horizontally, so they lay out opposite other players'
    /// items.
    /// </summary>
    private Vector3 kSelfLocalScale = new Vector3(-1, 1, 1);
    private const int kCharacterLimit = 64;
    /// <summary>
    /// Live message items in display order, oldest first; AddMessageItem drops the head once 30 are
    /// held before it adds a player message.
    /// </summary>
    private LinkedList<ChatMessageItem> messageItemLinkedList = new LinkedList<ChatMessageItem>();
    private List<MessageData> noticeMessageList = new List<MessageData>();

    /// <summary>
    /// An icon id equal to this takes the second Spine path, SkillPathList[1], and ignores the head
    /// skin.
    /// </summary>
    private const int kMaXiId = 90002;
    private const string kSelfMessageItemPath = "SelfMessageItem";
    private const string kOtherMessageItemPath = "OtherMessageItem";
    private const string kNoticeMessageItemPath = "SystemMessageItem";
    private const string kNoticeMessageItem250Path = "SystemMessageItem250";
    /// <summary>
    /// Most entries ShowMessageList draws for one channel; older ones are skipped.
    /// </summary>
    private const int showLimit = 20;

    private string _lastAnimName = string.Empty;

    /// <summary>
    /// Spine asset path last applied to the role; OnVisible unloads it before choosing a new one,
    /// and OnUnLoad nulls it.
    /// </summary>
    private string prePath;

    private TranslationConfig font_PanelChannel;

    private TranslationConfig font_Name;

    private TranslationConfig font_Text;

    private TranslationConfig font_Time;


    /// <summary>
    /// Title width is the text's preferred width plus the interval, clamped between these bounds.
    /// </summary>
    private float kTitleMax = 1372;
    private float kTitleMin = 585;
    private float kTitleInterval = 82;

    private float kContentBgMax = 1372;
    private float kContentBgMin = 585;
    private float kContentBgInterval = 82;

    /// <summary>
    /// Content width is the text's preferred width clamped between kContentMin and kContentMax.
    /// </summary>
    private float kContentMax = 1290;
    private float kContentMin = 500;
    private float kContentInterval = 0;

    #endregion

    #region 属性

    public override string ComponentName
    {
        get
        {
            return "ChatUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ChatUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// Background texture for the next showing; it must be assigned before the panel becomes
    /// visible to take effect.
    /// </summary>
    public Texture2D BbImg
    {
        get
        {
            return _bgImg;
        }
        set
        {
            _bgImg = value;
        }
    }

    #endregion

    #region 方法

    public override void SetController(Controller c)
    {
        controller = c as ChatController;
    }

    /// <summary>
    /// Runs when the prefab loads: caches the translation configs used to style text, wires the
    /// buttons, and keeps the content and pool transforms that message items move between.
    /// </summary>
    protected override void OnLoad()
    {
        font_PanelChannel = DataCenter.Instance.GetConfigData<TranslationConfig>(11012298);
        font_Name = DataCenter.Instance.GetConfigData<TranslationConfig>(11012304);
        font_Text = DataCenter.Instance.GetConfigData<TranslationConfig>(11012303);
        font_Time = DataCenter.Instance.GetConfigData<TranslationConfig>(11012305);

        GameObject changeChannelButton = GetUIObject("viewRoot/inputFieldBg/channelButton");
        EventTriggerListener.Get(changeChannelButton).onClick = OnClickChannelButton;

        GameObject sendButton = GetUIObject("viewRoot/inputFieldBg/sendButton");
        EventTriggerListener.Get(sendButton).onClick = OnClickSendButton;

        GameObject closeButton = GetUIObject("closeButton");
        EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;

        chatInputField = GetUIObject("viewRoot/inputFieldBg/inputField").GetComponent<InputField>();
        chatInputField.characterLimit = kCharacterLimit;

        contentTransform = GetUIObject("viewRoot/messageScrollView/scrollView/content").transform;
        poolTranform = GetUIObject("viewRoot/messageScrollView/scrollView/pool").transform;

        _bg = GetUIObject("BG").GetComponent<Image>();

        roleAnimation = GetUIObject("role").GetComponent<DOTweenAnimation>();

        viewAnimation = GetUIObject("viewRoot").GetComponent<DOTweenAnimation>();
        // Fires at the end of each tween step in either direction; the handler acts only on the
        // backward run started by the close button.
        viewAnimation.onStepComplete.AddListener(OnStepCompleteRootAnimation);
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        // The sprite made in OnVisible is destroyed on each hide, so sprites do not accumulate
        // across showings; the texture itself is kept for reuse.
        if (_bg.sprite != null)
        {
            GameObject.Destroy(_bg.sprite);
        }
        ClearChatMessageItem();
        // Pairs with the registration at the end of OnVisible.
        EventCenter.Instance.UnRegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
    }

    protected override void OnVisible()
    {
        if (_bgImg != null)
        {
            // Covers the whole texture, with a centred pivot and 100 pixels per unit.
            _bg.sprite = Sprite.Create(_bgImg, new Rect(0, 0, _bgImg.width, _bgImg.height), new Vector2(0.5f, 0.5f), 100);
        }

        AnalyseManager.OnEvent("Chat");
        roleAnimation.DOPlayForward();
        viewAnimation.DOPlayForward();

        // The player's icon id selects a warship, whose figureId selects the ShipFigureConfig
        // holding the Spine paths and the default figure.
        int iconId = (int)UserManager.Instance.IconId;
        WarshipConfig configData1 = DataCenter.Instance.GetConfigData<WarshipConfig>(iconId);
        ShipFigureConfig configData = DataCenter.Instance.GetConfigData<ShipFigureConfig>(configData1.figureId);
        SkeletonAnimation roleSpine = GetUIObject("role/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();

        // Releases the Spine asset from the previous showing before a new path is chosen.
        if (!String.IsNullOrEmpty(prePath))
        {
            AssetManager.Unload(prePath);
        }

        if (iconId != kMaXiId)
        {
            string figure = string.Empty;
            // Head skin 0 means the default look: the first skill path and the ship's mvpFigure.
            // Any other skin takes its figure from the skin config and its path from the first
            // SpineResList entry; with an empty list prePath keeps its earlier value.
            if (UserManager.Instance.HeadSkinId == 0)
            {
                prePath = configData.SkillPathList[0];
                figure = configData.mvpFigure;
            }
            else
            {
                GirlSkinConfig gsc = DataCenter.Instance.GetConfigData<GirlSkinConfig>(UserManager.Instance.HeadSkinId);

                figure = gsc.mvpFigure;

                if(gsc.SpineResList.Count>0)
                {
                    prePath = gsc.SpineResList[0];
                }

            }
            Util.ChangeSkillSpineAni(roleSpine, prePath, figure);
        }
        else
        {
            prePath = configData.SkillPathList[1];
            Util.ChangeSkillSpineAni(roleSpine, prePath, configData.mvpFigure);
        }

        // Opening the panel counts as reading the pending messages.
        if (controller.HasNewMessage)
        {
            controller.HasNewMessage = false;
        }

        // Rebuilds the list for whichever channel the controller currently holds.
        uint channel = controller.CurrentChannel;
        ChangeChannel(channel);

        EventCenter.Instance.RegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
    }

    /// <summary>
    /// On a SpineAnimState event, reapplies the ship figure's default Spine path and mvpFigure,
    /// even when a head skin is set.
    /// </summary>
    void OnSetSpineAnimState(GameEvent obj)
    {
        int iconId = (int)UserManager.Instance.IconId;
        WarshipConfig configData1 = DataCenter.Instance.GetConfigData<WarshipConfig>(iconId);
        ShipFigureConfig configData = DataCenter.Instance.GetConfigData<ShipFigureConfig>(configData1.figureId);
        SkeletonAnimation roleSpine = GetUIObject("role/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();
        if (iconId != kMaXiId)
        {
            prePath = configData.SkillPathList[0];
        }
        else
        {
            prePath = configData.SkillPathList[1];
        }
        Util.ChangeSkillSpineAni(roleSpine, prePath, configData.mvpFigure);
    }

    /// <summary>
    /// 切换频道
    /// </summary>
    /// <param name="channel"></param>
    public void ChangeChannel(uint channel)
    {
        // Writes the channel number on the channel button, then rebuilds the list from empty so
        // items from the previous channel never stay beside the new ones.
        Text channelText = GetUIObject("viewRoot/inputFieldBg/channelButton/text").GetComponent<Text>();
        font_PanelChannel.SetText(channelText, channel);
        ClearChatMessageItem();
        produceMessageList(channel);

    }

    /// <summary>
    /// 清理聊天对象
    /// </summary>
    void ClearChatMessageItem()
    {
        // Each item moves back under the pool root and gets its prefab path as its name again,
        // replacing the message id, before DeleteAsset takes it; the list is then emptied.
        if (messageItemLinkedList.Count > 0)
        {
            foreach (var nodeItem in messageItemLinkedList)
            {
                if (nodeItem.messageItem != null)
                {
                    nodeItem.messageItem.transform.SetParent(poolTranform, false);
                    nodeItem.messageItem.name = nodeItem.path;
                    AssetManager.DeleteAsset(nodeItem.messageItem);
                }
            }
            messageItemLinkedList.Clear();
        }

    }

    /// <summary>
    /// 生产消息
    /// </summary>
    /// <param name="channel"></param>
    void produceMessageList(uint channel)
    {
        // Only delegates to ShowMessageList.
        ShowMessageList(channel);
    }

    /// <summary>
    /// 展示消息列表
    /// </summary>
    void ShowMessageList(uint channel)
    {
        // A null list leaves the content empty.
        List<MessageData> messageList = controller.GetMessageDataLinkedList(channel);

        if (messageList != null)
        {
            // With 25 messages the loop runs i = 5 to 24, which draws the newest 20 in their
            // original order.
            if (messageList.Count > showLimit)//超过20条之后 只显示最后20条
            {
                List<MessageData> list = new List<MessageData>();
                foreach (var nodeData in messageList)
                {
                    list.Add(nodeData);
                }
                for (int i = (list.Count - showLimit); i < list.Count; i++)
                {
                    // Notices and player messages use different builders and prefabs.
                    if (!list[i].isNotice)
                    {
                        AddMessage(list[i]);
                    }
                    else
                    {
                        AddNoticeMessage(list[i]);
                    }
                }
            }
            else
            {
                foreach (var nodeData in messageList)
                {
                    if (!nodeData.isNotice)
                    {
                        AddMessage(nodeData);
                    }
                    else
                    {
                        AddNoticeMessage(nodeData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 添加一条通知信息
    /// </summary>
    /// <param name="currentData"></param>
    public void AddNoticeMessage(MessageData currentData)
    {

        // Notices use the system prefab, or its 250 variant for type 250, and skip the 30-item
        // eviction in AddMessageItem.
        GameObject messageItemObj = AddMessageItem(true, true, currentData.type);
        if (messageItemObj != null)
        {
            // Named by message id, the same way AddMessage names player items.
            messageItemObj.name = currentData.id.ToString();
            // Type 250 carries a warship id in message, and int.Parse throws if that text is not a
            // whole number. This notice shows the nickname, the ship name and the ship type text.
            if (currentData.type == 250)
            {
                Text playerName = GetUIObject(messageItemObj.transform, "titile/text_playerName").GetComponent<Text>();
                Text shipName = GetUIObject(messageItemObj.transform, "titile/text_ship").GetComponent<Text>();
                Text shipType = GetUIObject(messageItemObj.transform, "titile/text_type").GetComponent<Text>();
                WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(int.Parse(currentData.message));
                // A five-star ship's name is drawn in yellow.
                if (warshipConfig.star == 5)
                {
                    shipName.color = Color.yellow;
                }
                else if (warshipConfig.star == 5)
                {
                    shipName.color = Color.red;
                }
                else
                {
                    shipName.color = Color.white;
                }
                TranslationConfig tconfig2 = DataCenter.Instance.GetConfigData<TranslationConfig>(74634);
                tconfig2.SetText(shipType, GetShipTypeText(warshipConfig.type));
                TranslationConfig tconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74636);
                tconfig.SetText(playerName, currentData.nickname);
                TranslationConfig tconfig1 = DataCenter.Instance.GetConfigData<TranslationConfig>(74638);
                // The ship's display name is the translation entry whose id is the warship's
                // figureId.
                TranslationConfig shipRef = DataCenter.Instance.GetConfigData<TranslationConfig>(warshipConfig.figureId);
                tconfig1.SetText(shipName, shipRef.text);
            }
            else
            {
                // Other notice types show only the text and its hour:minute time, for example
                // 14:05.
                Text content = GetUIObject(messageItemObj.transform, "content/text").GetComponent<Text>();
                Text timeTxt = GetUIObject(messageItemObj.transform, "titile/timeText").GetComponent<Text>();
                font_Text.SetText(content, currentData.message);
                font_Time.SetText(timeTxt, currentData.time.ToString("HH:mm"));
            }
        }
    }

    /// <summary>
    /// 获取船种类别文字
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    string GetShipTypeText(int type)
    {
        // Type labels use consecutive translation ids from 74150, so type 3 reads id 74153; a
        // missing entry yields an empty string.
        TranslationConfig tconfig1 = DataCenter.Instance.GetConfigData<TranslationConfig>(74150 + type);
        if (tconfig1 != null)
        {
            return tconfig1.text;
        }
        return string.Empty;
    }

    /// <summary>
    /// 添加一条新消息
    /// </summary>
    /// <param name="currentData"></param>
    public void AddMessage(MessageData currentData)
    {
        // A message counts as the player's own when its nickname matches the local nickname, but
        // type 250 is always drawn as another player's message.
        bool isSelf = currentData.nickname.Equals(UserManager.Instance.NickName) && !(currentData.type == 250);
        GameObject messageItemObj = AddMessageItem(isSelf);
        if (messageItemObj != null)
        {
            // The item name holds the message id, and OnClickAddButton and OnClickBlackButton
            // parse it back as the player id.
            messageItemObj.name = currentData.id.ToString();
            Text playerNameText = GetUIObject(messageItemObj.transform, "titile/playerName").GetComponent<Text>();
            Text contentText = GetUIObject(messageItemObj.transform, "content/text").GetComponent<Text>();
            Image icon = GetUIObject(messageItemObj.transform, "head/mask/icon").GetComponent<Image>();
            Text timeTxt = GetUIObject(messageItemObj.transform, "titile/timeText").GetComponent<Text>();
            font_Name.SetText(playerNameText, currentData.nickname);
            font_Text.SetText(contentText, currentData.message);
            font_Time.SetText(timeTxt, currentData.time.ToString("HH:mm"));
            string iconPath;
            // Icon 0 leaves the pooled item's current sprite. Otherwise skin 0 takes iconMax from
            // the ShipFigureConfig for the icon, and any other skin takes it from its
            // GirlSkinConfig; the sprite loads synchronously.
            if (currentData.icon != 0)
            {
                iconPath = string.Empty;
                ShipFigureConfig configData;
                GirlSkinConfig gsc;
                if (currentData.skinId == 0)
                {
                     configData = DataCenter.Instance.GetConfigData<ShipFigureConfig>(currentData.icon);
                    iconPath = configData.iconMax;
                }
                else
                {
                    gsc = DataCenter.Instance.GetConfigData<GirlSkinConfig>(currentData.skinId);
                    iconPath = gsc.iconMax;
                }


                icon.sprite = AssetManager.LoadSpriteSync(iconPath);
            }
            RectTransform title = GetUIObject(messageItemObj.transform, "titile").GetComponent<RectTransform>();
            // Preferred width 300 gives max(382, 585) = 585; preferred width 1400 gives min(1482,
            // 1372) = 1372.
            float width = Mathf.Min(kTitleMax, (Mathf.Max((contentText.preferredWidth + kTitleInterval), kTitleMin)));
            title.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);


            RectTransform contentBg = GetUIObject(messageItemObj.transform, "contentBg").GetComponent<RectTransform>();
            // Same formula and bounds as the title, so the background always matches the title
            // width.
            width = Mathf.Min(kTitleMax, (Mathf.Max((contentText.preferredWidth + kTitleInterval), kTitleMin)));
            contentBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);


            RectTransform content = GetUIObject(messageItemObj.transform, "content").GetComponent<RectTransform>();
            // The interval is not added here: width 300 becomes 500, and width 1400 becomes 1290.
            float itemWidth = Mathf.Min(kContentMax, (Mathf.Max(contentText.preferredWidth, kContentMin)));
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemWidth);

            // Only other players' items have the Btns popup, and its background takes the title
            // width.
            if (!isSelf)
            {
                RectTransform bg = GetUIObject(messageItemObj.transform, "Btns/bg").GetComponent<RectTransform>();
                bg.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            }
        }
    }

    /// <summary>
    /// Loads a pooled prefab instance, parents it under the content with local transform kept, and
    /// records it with its path. It returns null when loading fails, and then nothing is recorded.
    /// type matters only for notices.
    /// </summary>
    GameObject AddMessageItem(bool isSelf, bool isNotice = false, int type = 200)
    {
        if (isNotice)
        {
            string prefPath = kNoticeMessageItemPath;
            if (type == 250)
            {
                prefPath = kNoticeMessageItem250Path;
            }
            GameObject item = AssetManager.LoadGameObjectPooledSync(prefPath);

            if (item != null)
            {
                item.transform.SetParent(contentTransform, false);
                item.transform.localScale = Vector3.one;

                ChatMessageItem chatMessage = new ChatMessageItem(prefPath, item);
                messageItemLinkedList.AddLast(chatMessage);
            }

            return item;

        }

        // Before a player message is added, the oldest entry of any kind is returned once 30 are
        // live. Notices bypass this check, so they can push the count past 30.
        if (messageItemLinkedList.Count >= 30)
        {
            ChatMessageItem chatMessage = messageItemLinkedList.First.Value;
            chatMessage.messageItem.transform.SetParent(poolTranform, false);
            chatMessage.messageItem.name = chatMessage.path;
            AssetManager.DeleteAsset(chatMessage.messageItem);
            messageItemLinkedList.RemoveFirst();
        }
        string prefabPath = isSelf ? kSelfMessageItemPath : kOtherMessageItemPath;
        GameObject messageItem = AssetManager.LoadGameObjectPooledSync(prefabPath);

        if (messageItem != null)
        {
            messageItem.transform.SetParent(contentTransform, false);
            // Self items are mirrored; other items are set back to unit scale.
            messageItem.transform.localScale = isSelf ? kSelfLocalScale : Vector3.one;
            if (!isSelf)
            {
                ItemChatMsg chatMsg = messageItem.GetComponent<ItemChatMsg>();
                // Uses the ItemChatMsg references when the component is present and finds the
                // objects by path when it is absent; handlers are set again each time an instance
                // is reused.
                PointerEventTrigger.Get(chatMsg != null ? chatMsg.head : GetUIObject(messageItem.transform, "head")).onClick = OnClickHeadButton;
                PointerEventTrigger.Get(chatMsg != null ? chatMsg.add : GetUIObject(messageItem.transform, "Btns/Add")).onClick = OnClickAddButton;
                PointerEventTrigger.Get(chatMsg != null ? chatMsg.black : GetUIObject(messageItem.transform, "Btns/Black")).onClick = OnClickBlackButton;
            }
            ChatMessageItem chatMessage = new ChatMessageItem(prefabPath, messageItem);
            messageItemLinkedList.AddLast(chatMessage);
        }

        return messageItem;

    }


    #endregion

    #region 事件Func

    /// <summary>
    /// Opens the channel dialog; this panel stays open beneath it.
    /// </summary>
    void OnClickChannelButton(PointerEventData eventData)
    {
        UIBase<ChatSelectChannelUI>.Instance.SetVisible(true);
    }

    void OnClickSendButton(PointerEventData eventData)
    {
        // Sends the raw input text; the field is emptied only through ClearChatInput.
        controller.SendMessage(chatInputField.text);
    }

    public void ClearChatInput()
    {
        chatInputField.text = string.Empty;
    }

    void OnClickCloseButton(PointerEventData eventData)
    {
        // A tap is ignored while the view tween is running, so a close cannot start during the
        // opening or begin twice.
        if (viewAnimation.tween.IsPlaying())
        {
            return;
        }
        roleAnimation.DOPlayBackwards();
        viewAnimation.DOPlayBackwards();
        // Empties the pools for player message prefabs; the notice prefab pools are not touched.
        AssetManager.ClearObjectPool(kSelfMessageItemPath);
        AssetManager.ClearObjectPool(kOtherMessageItemPath);
    }

    void OnClickHeadButton(PointerEventData eventData)
    {
        // pointerPress is the head object, and each tap toggles its sibling Btns.
        GameObject buttons = eventData.pointerPress.transform.parent.Find("Btns").gameObject;
        buttons.SetActive(!buttons.activeSelf);
    }

    void OnClickAddButton(PointerEventData eventData)
    {
        GameObject buttons = eventData.pointerPress.transform.parent.gameObject;
        // pointerPress is a button inside Btns, so parent.parent is the message item that
        // AddMessage named with the message id; ulong.Parse throws on any other name.
        ulong playerId = ulong.Parse(eventData.pointerPress.transform.parent.parent.name);
        controller.AddFriendReq(playerId);
        buttons.SetActive(false);
    }

    void OnClickBlackButton(PointerEventData eventData)
    {
        GameObject buttons = eventData.pointerPress.transform.parent.gameObject;
        ulong playerId = ulong.Parse(eventData.pointerPress.transform.parent.parent.name);
        controller.BlackFriendReq(playerId);
        buttons.SetActive(false);
    }

    void OnStepCompleteRootAnimation()
    {
        // Only the backward run tears down: it hides the panel, restores CampUI's interface, role
        // and eye button, then steps UIManager back.
        if (viewAnimation.tween.isBackwards)
        {
            SetVisible(false);
            UIBase<CampUI>.Instance.SetDisplayUI(true, true);
            UIBase<CampUI>.Instance.SetDisplayRole(true);
            UIBase<CampUI>.Instance.SetDisplayEyeButton(true);
            UIManager.Instance.Backward();
        }
    }

    #endregion

    #region 成员类

    /// <summary>
    /// Pairs a live message item with the prefab path it was loaded from, so release can rename it
    /// to that path before DeleteAsset.
    /// </summary>
    struct ChatMessageItem
    {
        public string path;
        public GameObject messageItem;


        public ChatMessageItem(string path, GameObject messageItemObj)
        {
            this.path = path;
            this.messageItem = messageItemObj;
        }
    }

    /// <summary>
    /// Destroys the sprite and the supplied texture and forgets the Spine path, so the next showing
    /// has no old path to unload.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (_bg.sprite != null)
        {
            UnityEngine.Object.Destroy(_bg.sprite);
        }
        if (_bgImg != null)
        {
            GameObject.Destroy(_bgImg);
        }
        prePath = null;
    }
}
#endregion
