/*
 * Drives a leaderboard screen with four ranking tabs, a scrolling list of ranked players, a panel
 * for the local player's own entry, and a share button. RankingUI locates its widgets in OnLoad
 * and hooks each tab to ChangeRank. ChangeRank fetches the chosen list and the player's entry from
 * the controller into shared fields, then re-initialises the recycling scroll list. The list's
 * per-row callback reads those fields to fill RankItem wrappers. The controller must be set
 * through SetController before any drawing, because every fill goes through it. RoleItem pairs a
 * warship config with a skin id and loads the skin config on first use.
 */
using Game.Config;
using Game.SDK.Analyse;
using Game.UI;

using NetProto;
using NetProto.Proto;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;




/// <summary>
/// Holds a warship config and a skin id; the skin config is looked up only when SkinConfig is first
/// read.
/// </summary>
public class RoleItem
{
    public WarshipConfig config;
    public int skinId;
    GirlSkinConfig skinConfig;
    public RoleItem(WarshipConfig mConfig, int mSkinId)
    {
        config = mConfig;
        skinId = mSkinId;
    }

    public GirlSkinConfig SkinConfig
    {
        get
        {
            // A skin id of 0 skips the lookup, so the property returns null. A lookup that returns
            // null is retried on the next read because the cache stays null.
            if (skinId != 0 && skinConfig == null)
            {
                skinConfig = DataCenter.Instance.GetConfigData<GirlSkinConfig>(skinId);
            }
            return skinConfig;
        }
    }
}



public class RankingUI : UIBase<RankingUI>
{
    /// <summary>
    /// Cast with 'as', so a controller of another type leaves this null.
    /// </summary>
    RankingController controller;
    UIWarpContent rankContent;
    List<RankItem> rankItemList = new List<RankItem>();
    Text rankTitleText;
    /// <summary>
    /// Holds the list for the selected tab. The row callback indexes it by dataIndex, so it must be
    /// replaced before rankContent.Init.
    /// </summary>
    rank_info[] rankDatas;
    rank_info myRankData;
    ERankType rankType;
    /// <summary>
    /// OnLoad fills one slot per child of the button group and ChangeRank reads all four, so the
    /// group is expected to have exactly four children.
    /// </summary>
    RankButton[] rankButtons = new RankButton[4];

    Image myHead;
    Text myName;
    Text myLevel;
    Text myRank;
    Text myData;
    Text myTime;
    Text myDataName;



    GameObject shareBtn;
    /// <summary>
    /// 额外放置的分享预览界面，用于截图分享
    /// </summary>
    private GameObject loadShareUI=null;

    public override string ComponentName
    {
        get
        {
            return "RankUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    override protected string ComponentPath
    {
        get
        {
            return "RankUI";
        }
    }


    public override void SetController(Controller c)
    {
        controller = c as RankingController;
    }


    /// <summary>
    /// Binds widgets by fixed hierarchy paths and installs the tab, row, back and share handlers.
    /// </summary>
    protected override void OnLoad()
    {
        rankContent = GetUIObject("Items/Scroll View").GetComponent<UIWarpContent>();
        rankTitleText = GetUIObject("Items/title/type").GetComponent<Text>();
        var btnGroup = GetUIObject("Buttons/Buttons");
        // The child index becomes the rank type, so the tab order in the hierarchy must match the
        // ERankType values.
        for (int i = 0; i < btnGroup.transform.childCount; i++)
        {
            RankButton button = new RankButton(btnGroup.transform.GetChild(i).gameObject);
            button.rankType = i;
            // 'button' is declared inside the loop, so each closure captures its own tab rather
            // than the last one.
            EventTriggerListener.Get(button.button).onClick = (UnityEngine.EventSystems.PointerEventData eventData) =>
            {
                ChangeRank((ERankType)button.rankType);
            };
            rankButtons[i] = button;
        }

        rankContent.goItemPrefab = "RankItem";
        // Called for each row the scroll view shows, with dataIndex as the position in rankDatas;
        // realIndex is not used. Each call wraps the row in a new RankItem.
        rankContent.onInitializeItem = (GameObject go, int dataIndex, int realIndex) =>
        {
            // Rows past the end of the current list are left unfilled.
            if (dataIndex >= rankDatas.Length)
            {
                return;
            }
            var rankItem = new RankItem(go);
            rankItem.headImage.sprite = controller.GetUserImageById(rankDatas[dataIndex].headIcon, rankDatas[dataIndex].headskin);
            if(rankItem.orderNumberText != null)
            {
                var config=Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019000);
                // Ranks are 1-based: dataIndex 0 gives "1" followed by the controller's suffix for
                // rank 1.
                config.SetText(rankItem.orderNumberText, (dataIndex + 1) + controller.GetOrderName(dataIndex + 1));
            }
            else
            {
                rankItem.orderNumberText.text = (dataIndex + 1) + controller.GetOrderName(dataIndex + 1);
            }

            if (rankItem.nameText != null)
            {
                var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019001);
                config.SetText(rankItem.nameText, rankDatas[dataIndex].userName);
            }
            else
            {
                rankItem.nameText.text = rankDatas[dataIndex].userName;
            }

            if (rankItem.dataText != null)
            {
                var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019002);
                // The Archive tab shows progress against the total, e.g. recordNum 35 with
                // GetWarShipCount 120 gives "35/120". Other tabs show recordNum alone.
                config.SetText(rankItem.dataText, rankType == ERankType.Archive ? rankDatas[dataIndex].recordNum + "/" + controller.GetWarShipCount() : rankDatas[dataIndex].recordNum + "");
            }
            else
            {
                rankItem.dataText.text = rankType == ERankType.Archive ? rankDatas[dataIndex].recordNum + "/" + controller.GetWarShipCount() : rankDatas[dataIndex].recordNum + "";
            }

            if (rankItem.timeText != null)
            {
                var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019003);
                config.SetText(rankItem.timeText, controller.GetDataTime(rankDatas[dataIndex].updateTime));
            }
            else
            {
                rankItem.timeText.text = controller.GetDataTime(rankDatas[dataIndex].updateTime);
            }

            // Only the top row (dataIndex 0) gets the extra background and the first-place
            // colours.
            rankItem.fristBGImage.gameObject.SetActive(dataIndex == 0);
            rankItem.bgImage1.color = dataIndex == 0 ? rankItem.bg11stColor : rankItem.bg1NormalColor;
            rankItem.bgImage2.color = dataIndex == 0 ? rankItem.bg21stColor : rankItem.bg2NormalColor;
            // The number text is shown from the fourth row on (dataIndex 3+); the first three rows
            // use the icons in rankGOs instead.
            rankItem.orderNumberText.gameObject.SetActive(dataIndex > 2);

            if (rankItem.dataNameText != null)
            {
                var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019004);
                config.SetText(rankItem.dataNameText, controller.GetRankName(rankType));
            }
            else
            {
                rankItem.dataNameText.text = controller.GetRankName(rankType);
            }

            rankItem.orderImageBGImage.gameObject.SetActive(dataIndex > 2);

            // rankGOs has three entries, so rows 0–2 each light the icon at their own index, and
            // rows 3 and up light none.
            for (int i = 0; i < rankItem.rankGOs.Length; i++)
            {
                rankItem.rankGOs[i].SetActive(i == dataIndex);
            }
            // Wrappers accumulate here until the next ChangeRank clears the list.
            rankItemList.Add(rankItem);
        };

        // The back button hides this screen and then asks UIManager to step back.
        EventTriggerListener.Get(GetUIObject("Title/Buton_back")).onClick= (UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            SetVisible(false);
            UIManager.Instance.Backward(false);
        };



        shareBtn = GetUIObject("Items/title/btnShare");
        UIBase<ShareUI>.Instance.SetShareBtn(shareBtn, false);
        EventTriggerListener.Get(shareBtn).onClick = ShareBtnClick;

        myHead = GetUIObject("MYRank/Group/HeadImage").GetComponent<Image>();
        myName = GetUIObject("MYRank/Group/NameText").GetComponent<Text>();
        myLevel = GetUIObject("MYRank/Group/LevelText").GetComponent<Text>();
        myRank = GetUIObject("MYRank/Group/RankText").GetComponent<Text>();
        myData = GetUIObject("MYRank/Group/DataText").GetComponent<Text>();
        myTime = GetUIObject("MYRank/Group/TimeText").GetComponent<Text>();
        myDataName = GetUIObject("MYRank/Group/DataTextName").GetComponent<Text>();
    }

    /// <summary>
    /// Shows a preview overlay, takes a screenshot, builds a rank sentence for the current tab, and
    /// passes the image and text to ShareUI.
    /// </summary>
    private void ShareBtnClick(UnityEngine.EventSystems.PointerEventData data)
    {
        //先加载请求分享界面
        if (loadShareUI == null)
        {
            // The overlay is loaded once, parented under this UI, and reused on later clicks. Zero
            // offsets place its edges on its anchors.
            loadShareUI = Summoner.AssetManager.LoadGameObjectSync("loadShare");
            loadShareUI.name = "loadShare";
            loadShareUI.transform.SetParent(thisTransform);
            var rect = loadShareUI.transform as RectTransform;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
            rect.localScale = Vector3.one;
            loadShareUI.transform.localPosition = Vector3.zero;
        }
        // The overlay is switched on before the capture starts and switched off only in the
        // capture callback.
        loadShareUI.SetActive(true);
        InputManager.Instance.HideCurrentTouchEffect();
        ScreenShotUtil.TakeScreenShot((path, tex) =>
        {
            string diaryStr = string.Empty;
            string ranksTr = string.Empty;
            // Re-reads the list and the player's entry for the current tab, overwriting the same
            // fields that ChangeRank set.
            rankDatas = controller.GetRankDataList(rankType);
            myRankData = controller.GetMYRankData(rankType);
            var rankTitleStr = controller.GetSelectRankName(rankType);
            EMYRank myType;
            // Outside the ranking gives a fixed sentence. Inside the top ranks, the sentence is
            // formatted with the tab title and the rank, e.g. rank 7. Any other kind leaves
            // ranksTr empty. diaryStr is always passed empty.
            int rank = controller.GetMyRank(rankDatas, myRankData, out myType);
            if (myType == EMYRank.Out)
            {
                TranslationConfig contentConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(79006);
                ranksTr = contentConfig.text;
            }
            else if (myType == EMYRank.InTop)
            {
                TranslationConfig contentConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(79005);
                ranksTr = string.Format(contentConfig.text, rankTitleStr, rank);
            }
            Game.UI.UIBase<ShareUI>.Instance.ShowUI(path, tex, diaryStr, ranksTr);
            loadShareUI.SetActive(false);
        });
    }

    /// <summary>
    /// Records a "Rank" analytics event and resets to the Archive tab on every show, so the last
    /// selected tab is not kept.
    /// </summary>
    protected override void OnVisible()
    {
        AnalyseManager.OnEvent("Rank");
        ChangeRank(ERankType.Archive);
    }

    protected override void OnDisVisible()
    {

    }

    protected override void OnUnLoad()
    {

    }

    /// <summary>
    /// Redraws the current tab, for use after the controller's data has changed.
    /// </summary>
    public void RefeshRank()
    {
        ChangeRank(rankType);
    }


    /// <summary>
    /// The parameter shadows the field, hence the explicit this.rankType.
    /// </summary>
    void ChangeRank(ERankType rankType)
    {
        this.rankType = rankType;
        if (rankTitleText != null)
        {
            var config=Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019005);
            config.SetText(rankTitleText, controller.GetRankTitle(rankType));
        }
        else
        {
            rankTitleText.text = controller.GetRankTitle(rankType);
        }

        // Old wrappers and pooled rows are dropped before the list is rebuilt. An empty rankDatas
        // gives zero rows.
        rankItemList.Clear();
        rankContent.Recycle();
        rankDatas = controller.GetRankDataList(rankType);
        myRankData = controller.GetMYRankData(rankType);
        rankContent.Init(rankDatas.Length);

        // Only tabs whose state changes play an animation: the newly chosen tab plays forward and
        // the previously chosen one plays back. Re-selecting the current tab plays nothing.
        for (int i = 0; i < rankButtons.Length; i++)
        {
            if (i == (int)rankType && !rankButtons[i].select)
            {
                Util.PlayStartOrBackAnimation(rankButtons[i].anim, "Label_item", false);
                rankButtons[i].select = true;
            }
            else if(i!= (int)rankType && rankButtons[i].select)
            {
                Util.PlayStartOrBackAnimation(rankButtons[i].anim, "Label_item", true);
                rankButtons[i].select = false;
            }
        }

        // The avatar, name and level come from UserManager rather than from myRankData.
        myHead.sprite = controller.GetUserImageById(UserManager.Instance.IconId, UserManager.Instance.HeadSkinId);
        if (myName != null)
        {
            var config=Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019006);
            config.SetText(myName, UserManager.Instance.NickName);
        }
        else
        {
            myName.text = UserManager.Instance.NickName;
        }

        if (myLevel != null)
        {
            var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019007);
            config.SetText(myLevel, UserManager.Instance.PlayerLevel.ToString());
        }
        else
        {
            myLevel.text = UserManager.Instance.PlayerLevel.ToString();
        }
  
        string rank;
        EMYRank type;
        // Yields the display text for the player's rank and the kind of placement, which decides
        // the placeholders below.
        controller.GetMYRankTip(rankDatas, myRankData, out rank,out type);
        if (myRank != null)
        {
            var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019008);
            config.SetText(myRank, rank);
        }
        else
        {
            myRank.text = rank;
        }

        if (myData != null)
        {
            var config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019009);
            // Outside the ranking shows "--" plus the rank name. Archive shows, for example, 35 of
            // 120 as "35/120" plus the name. Other tabs show recordNum plus the name.
            config.SetText(myData, (type == EMYRank.Out ? "--" + controller.GetRankName(rankType) : rankType == ERankType.Archive ? myRankData.recordNum + "/" + controller.GetWarShipCount() + controller.GetRankName(rankType) : myRankData.recordNum + controller.GetRankName(rankType)));
        }
        else
        {
            myData.text = type == EMYRank.Out ? "--" + controller.GetRankName(rankType) : rankType == ERankType.Archive ? myRankData.recordNum + "/" + controller.GetWarShipCount() + controller.GetRankName(rankType) : myRankData.recordNum + controller.GetRankName(rankType);
        }

        if (myTime != null)
        {
            var config=Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019010);
            // Outside the ranking, a fixed placeholder replaces the date, since myRankData's time
            // is not used.
            config.SetText(myTime, type == EMYRank.Out ? "----/--/-- --:--:--" : controller.GetDataTime(myRankData.updateTime));
        }
        else
        {
            myTime.text = type == EMYRank.Out ? "----/--/-- --:--:--" : controller.GetDataTime(myRankData.updateTime);
        }

        if (myDataName != null)
        {
            var config=Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019011);
            config.SetText(myDataName, type == EMYRank.Out ? "--" : controller.GetRankName(rankType));
        }
        else
        {
            myDataName.text = type == EMYRank.Out ? "--" : controller.GetRankName(rankType);
        }

    }
}


/// <summary>
/// Wraps one list row. The constructor finds every child by a fixed path, so a missing node fails
/// the lookup at construction time.
/// </summary>
public class RankItem
{
    /// <summary>
    /// 排行榜信息GameObject
    /// </summary>
    public GameObject root;
    /// <summary>
    /// 第1名的背景
    /// </summary>
    public Image fristBGImage;
    /// <summary>
    /// 背景1
    /// </summary>
    public Image bgImage1;
    /// <summary>
    /// 背景2
    /// </summary>
    public Image bgImage2;
    public Image hlbgImage;
    /// <summary>
    /// 排名
    /// </summary>
    public Text orderNumberText;
    /// <summary>
    /// 排名背景
    /// </summary>
    public Image orderImageBGImage;
    /// <summary>
    /// 头像
    /// </summary>
    public Image headImage;
    /// <summary>
    /// 名字
    /// </summary>
    public Text nameText;
    /// <summary>
    /// 成绩
    /// </summary>
    public Text dataText;
    /// <summary>
    /// 时间
    /// </summary>
    public Text timeText;
    /// <summary>
    /// 成绩名称
    /// </summary>
    public Text dataNameText;
    /// <summary>
    /// 排名图标
    /// </summary>
    public GameObject[] rankGOs;

    public RankItem(GameObject root)
    {
        this.root = root;
        bgImage1 = root.GetComponent<Image>();
        fristBGImage = root.transform.Find("Group/no1Bg").GetComponent<Image>();
        bgImage2 = root.transform.Find("Group/bg").GetComponent<Image>();

        orderNumberText = root.transform.Find("Group/CountText").GetComponent<Text>();
        headImage = root.transform.Find("Group/HeadImage").GetComponent<Image>();
        nameText = root.transform.Find("Group/NameText").GetComponent<Text>();
        dataText = root.transform.Find("Group/DataText").GetComponent<Text>();
        timeText = root.transform.Find("Group/TimeText").GetComponent<Text>();
        dataNameText = root.transform.Find("Group/DataTextName").GetComponent<Text>();

        orderImageBGImage = root.transform.Find("Group/CountTextbg").GetComponent<Image>();
        // Icons for places 1, 2 and 3, in that order, matching dataIndex 0–2 in the row callback.
        rankGOs = new GameObject[] { root.transform.Find("Group/123/1").gameObject, root.transform.Find("Group/123/2").gameObject, root.transform.Find("Group/123/3").gameObject };
    }
    /// <summary>
    /// The "Normal" colours apply to every row after the first. The "1st" colours apply to row 0,
    /// and bg21stColor's alpha of 102/255 makes that background partly transparent.
    /// </summary>
    public Color bg1NormalColor= Color.white;
    public Color bg11stColor = (Color)new Color32(255, 250, 114, 255);
    public Color bg2NormalColor = (Color)new Color32(195, 197, 198, 255);
    public Color bg21stColor = (Color)new Color32(0, 176, 212, 102);

}

/// <summary>
/// One ranking tab. rankType is its child index, and select records whether its selected animation
/// is currently played forward.
/// </summary>
public class RankButton
{
    public int rankType;
    public GameObject root;
    public GameObject button;
    public bool select;
    public Animation anim;

    public RankButton(GameObject root)
    {
        this.root = root;
        anim = root.GetComponent<Animation>();
        // The clickable area is the "Button_group" child, while the animation sits on the root.
        button = root.transform.Find("Button_group").gameObject;
    }
}
