/*
 * Builds a science-level screen with a player ranking list, two progress bars over a row of level
 * points, and a submit button. OnLoad caches the UI pieces and creates one point per science
 * config plus a leading empty point. OnVisible hands three refresh callbacks to the controller and
 * then asks it for the server total and the ranking; the controller answers through those
 * callbacks, and OnDisVisible detaches them again. RefreshScientificNumUI fills the bars and sets
 * every point's state from the current level. The ranking feeds a recycling scroll list drawn by
 * RankRes, and the nested PointRes, PropertyRes and InactiveProperty draw one level point and its
 * buff lines.
 */
using Game.Config;
using Game.UI;
using System.Collections.Generic;
using Summoner;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScientificResearchUI : UIBase<ScientificResearchUI>
{
    /// <summary>
    /// Set in SetController; every refresh and request below goes through it, so SetController must
    /// run before the screen is shown.
    /// </summary>
    private ScientificResearchController controller;

    //Rank
    private Image rank_Role;
    /// <summary>
    /// Rank badges for the player's own row, keyed 1..n after child objects named "1".."n"; key 4
    /// holds a "num" text for ranks shown as a number, and key 5 is used when the player has no
    /// rank.
    /// </summary>
    private Dictionary<int, Transform> rank_Level;
    private Text rank_Num;
    private Text rank_Name;
    /// <summary>
    /// Recycling scroll list; it asks RefreshRankUser to fill each item it shows.
    /// </summary>
    private UIWarpContent rank_Content;
    private Transform rank_Btn;
    private Image rank_BtnImg;
    /// <summary>
    /// Latest ranking from the controller, in list order; RefreshRankUser reads it by dataIndex and
    /// RefreshMineScientificUI searches it.
    /// </summary>
    private List<ScientificResearchController.RankPlayerData> rankDataList;
    /// <summary>
    /// RankRes wrappers cached by realIndex so each list item's child lookups happen only once.
    /// </summary>
    private Dictionary<int, RankRes> rankDic;

    //boom
    private Transform slider_PointContent;
    private Text slider_AddNum;
    private Image slider_Add;
    private Image slider_Cur;
    private Text slider_CurLevel1;
    private Text slider_CurLevel2;
    private Text slider_CurLevel3;
    private Text totalRankNum;
    private Text userRankNum;
    private Transform sendAllRankBtn;

    private List<IceBreakScienceConfig> scienceConfigList;
    /// <summary>
    /// Level points keyed 0..Count: key 0 is the empty start point, and the others are keyed by
    /// config id.
    /// </summary>
    private Dictionary<int, PointRes> pointDic;

    public override string ComponentName
    {
        get
        {
            return "ScientificResearchUI";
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
            return "ScientificResearchUI";
        }
    }

    /// <summary>
    /// Keeps a typed copy of the controller before the base class stores it.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as ScientificResearchController;
        base.SetController(c);
    }

    protected override void OnLoad()
    {
        //rank
        #region

        var rank = GetUIObject("rank").transform;
        rank_Role = GetUIObject(rank, "my/role/img").GetComponent<Image>();
        rank_Num = GetUIObject(rank, "my/score/pointNum").GetComponent<Text>();
        rank_Name = GetUIObject(rank, "my/name").GetComponent<Text>();
        var levelTrans = GetUIObject(rank, "my/ranknum").transform;
        rank_Level = new Dictionary<int, Transform>();
        // Builds one entry per child, so a key is valid only if a child with that number exists.
        for (int i = 0; i < levelTrans.childCount; i++)
        {
            var index = i + 1;
            rank_Level[index] = GetUIObject(levelTrans, (index).ToString()).transform;
        }

        rank_Content = GetUIObject(rank, "Scroll View").GetComponent<UIWarpContent>();
        rank_Content.goItemPrefab = "ScientificRankItem";
        // The scroll list calls RefreshRankUser for each item it needs to draw, passing the data
        // position and the item's index.
        rank_Content.onInitializeItem = new UIWarpContent.OnInitializeItem(RefreshRankUser);
        rank_Btn = GetUIObject(rank, "btnTriangle").transform;
        rank_BtnImg = GetUIObject(rank, "btnTriangle/img").GetComponent<Image>();
        #endregion
        //Boom
        #region
        var boom = GetUIObject("mian").transform;
        slider_PointContent = GetUIObject(boom, "keyanpoints").transform;
        slider_AddNum = GetUIObject(boom, "score/pointNum").GetComponent<Text>();
        slider_Add = GetUIObject(boom, "processbg/slide2").GetComponent<Image>();
        slider_Cur = GetUIObject(boom, "processbg/slide1").GetComponent<Image>();
        slider_CurLevel1 = GetUIObject(boom, "lv/lv1").GetComponent<Text>();
        slider_CurLevel2 = GetUIObject(boom, "lv/lv2").GetComponent<Text>();
        slider_CurLevel3 = GetUIObject(boom, "lv/lv3").GetComponent<Text>();
        totalRankNum = GetUIObject("keyanAll/pointNum").GetComponent<Text>();
        userRankNum = GetUIObject("Btn/score/pointNum").GetComponent<Text>();
        sendAllRankBtn = GetUIObject("Btn/tijiao").transform;

        // The config count is the maximum level; the bar math and the point loops below all depend
        // on it.
        scienceConfigList = Singleton<UserManager>.Instance.GetAllScientificConfigs();
        pointDic = new Dictionary<int, PointRes>();
        // The loop runs Count + 1 times: one empty point at index 0 and then one point for each
        // config, fetched by ids 1..Count. RefreshScientificNumUI looks points up by level number,
        // so the config ids are expected to match those indices.
        for (int i = 0; i <= scienceConfigList.Count; i++)
        {
            var point = CommonFunction.CreatPrefab(slider_PointContent, "ScientificPoint");
            var pointRes = new PointRes(point.transform);
            var index = 0;
            // The first point has no config; it stays in the None state and is never changed by
            // the refresh.
            if (i == 0)
            {
                index = i;
                pointRes.SetPointState(PointRes.PointState.None);
            }
            else
            {
                var config = DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(i);
                pointRes.SetProperty(config);
                // Only points from index 2 on get a second config. For point 1 it stays null, so
                // its NextInactivite state marks no buff as new.
                if (i > 1)
                {
                    pointRes.SetLastActivited(i);
                }
                pointRes.SetPointState(PointRes.PointState.Inactivite);
                index = config.id;
            }
            // Naming the object by id keeps the hierarchy in the same order as pointDic.
            point.name = index.ToString();
            pointDic[index] = pointRes;
        }
        rankDic = new Dictionary<int, RankRes>();
        // Close steps back in the UI stack; submit goes to SendScientific, which checks the
        // minimum first.
        PointerEventTrigger.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = new PointerEventTrigger.VoidDelegate(CloseUI);
        PointerEventTrigger.Get(sendAllRankBtn.gameObject).onClick = new PointerEventTrigger.VoidDelegate(SendScientific);

        #endregion
        base.OnLoad();
    }

    private void CloseUI(PointerEventData go)
    {
        UIManager.Instance.Backward();
    }

    /// <summary>
    /// The callbacks are assigned before the two requests, so the replies find a handler. They are
    /// removed again in OnDisVisible.
    /// </summary>
    protected override void OnVisible()
    {
        controller.RefreshScientificNumUI = RefreshScientificNumUI;
        controller.RefreshScientificRankUI = RefreshScientificRankUI;
        controller.RefreshMineScientificUI = RefreshMineScientificUI;
        controller.GetServerRankNum();
        controller.GetScientificRank();
        base.OnVisible();
    }

    /// <summary>
    /// Drops the cached component references; the UI objects are rebuilt on the next OnLoad.
    /// </summary>
    protected override void OnUnLoad()
    {
        rank_Role = null;
        rank_Num = null;
        rank_Name = null;
        rank_Level = null;
        rank_Content = null;
        rank_Btn = null;
        rank_BtnImg = null;

        slider_PointContent = null;
        slider_AddNum = null;
        slider_Add = null;
        slider_Cur = null;
        slider_CurLevel1 = null;
        slider_CurLevel2 = null;
        slider_CurLevel3 = null;
        totalRankNum = null;
        userRankNum = null;
        sendAllRankBtn = null;
        scienceConfigList = null;
        pointDic = null;


        rankDic = null;
        base.OnUnLoad();
    }

    /// <summary>
    /// Detaches the callbacks so replies that arrive while the screen is hidden do not touch it.
    /// </summary>
    protected override void OnDisVisible()
    {
        controller.RefreshScientificNumUI = null;
        controller.RefreshMineScientificUI = null;
        controller.RefreshScientificRankUI = null;
        base.OnDisVisible();
    }

    /// <summary>
    /// The level labels and the server and player counts are filled first, then the two bars, then
    /// the point states.
    /// </summary>
    public void RefreshScientificNumUI()
    {
        var curScientificLevel = Singleton<UserManager>.Instance.GetScientificLevel();
        var scientificLevelStr = curScientificLevel.ToString();
        var totalRankCount = Singleton<UserManager>.Instance.GetServerScientificNum();
        var userRankCount = controller.GetPlayerScientificNum();
        slider_CurLevel1.text = scientificLevelStr;
        slider_CurLevel2.text = scientificLevelStr;
        slider_CurLevel3.text = scientificLevelStr;
        totalRankNum.text = totalRankCount.ToString();
        userRankNum.text = userRankCount.ToString();
        // Each level takes an equal share, 1/maxLevel, of the bar.
        var maxLevel = scienceConfigList.Count;
        var nextLevel = curScientificLevel + 1;
        // The config at the current level gives the start of the band; if none is found, the start
        // is 0.
        var curConfig = DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(nextLevel - 1);
        var nextConfig = DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(nextLevel);
        var curLevelScience = 0;
        if (curConfig != null)
        {
            curLevelScience = curConfig.scienceNum;
        }
        if (nextConfig != null)
        {
            // Fill = progress inside the current band scaled to one share, plus the full levels
            // below it. Example: maxLevel 5, level 2, config 2 needs 100, config 3 needs 300,
            // total 200: (200-100)/(300-100)/5 = 0.1, plus 2/5 = 0.5.
            var curProgress = (totalRankCount - curLevelScience) / (float)(nextConfig.scienceNum - curLevelScience) / maxLevel;
            slider_Cur.fillAmount = curProgress + (nextLevel - 1) / (float)maxLevel;
        }
        else
        {
            // With no config for the next level, the maximum is reached and the bar is shown full.
            slider_Cur.fillAmount = 1.0f;
        }

        // The second bar previews the total after adding what the player can still submit. It uses
        // the same band formula, starting from the level that total would reach according to the
        // controller.
        var sendScientificItemNum = controller.CanSendScientificItemNum();
        var sendScientific = totalRankCount + sendScientificItemNum;
        var sendLevel = controller.GetSendItemOverLevel() + 1;
        var curSendConfig = DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(sendLevel - 1);
        var nextSendConfig = DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(sendLevel);
        var curSendLevelScience = 0;
        if (curSendConfig != null)
        {
            curSendLevelScience = curSendConfig.scienceNum;
        }
        if (nextSendConfig != null)
        {
            var addProgress = (sendScientific - curSendLevelScience) / (float)(nextSendConfig.scienceNum - curSendLevelScience) / maxLevel;
            slider_Add.fillAmount = addProgress + (sendLevel - 1) / (float)maxLevel;
        }
        else
        {
            slider_Add.fillAmount = 1.0f;
        }
        // Only the amount that can be added is shown, not the resulting total.
        slider_AddNum.text = sendScientificItemNum.ToString();

        // States for level L: point L is LastActivited, L+1 is NextInactivite, 1..L-1 are
        // Activited, and L+2..Count are Inactivite. Example: L=3, Count=5 gives 1–2 Activited, 3
        // LastActivited, 4 NextInactivite, 5 Inactivite. At level 0 only point 1 changes, to
        // NextInactivite.
        if (curScientificLevel > 0)
        {
            pointDic[curScientificLevel].SetPointState(PointRes.PointState.LastActivited);
        }
        if (curScientificLevel < maxLevel)
        {
            pointDic[curScientificLevel + 1].SetPointState(PointRes.PointState.NextInactivite);

        }
        for (int i = (curScientificLevel - 1); i > 0; i--)
        {
            pointDic[i].SetPointState(PointRes.PointState.Activited);
        }

        for (int i = (curScientificLevel + 2); i <= scienceConfigList.Count; i++)
        {
            pointDic[i].SetPointState(PointRes.PointState.Inactivite);
        }
    }

    /// <summary>
    /// Ranks come from list position, so the controller must deliver the list already sorted.
    /// </summary>
    private void RefreshScientificRankUI(List<ScientificResearchController.RankPlayerData> dataList)
    {
        rankDataList = dataList;
        for (int i = 0; i < rankDataList.Count; i++)
        {
            rankDataList[i].playerRank = i + 1;
        }
        // Recycle clears the old items before Init sizes the list to the new count. An empty list
        // leaves no items.
        rank_Content.Recycle();
        rank_Content.Init(dataList.Count);
    }

    /// <summary>
    /// dataIndex picks the row from rankDataList; realIndex only keys the RankRes cache.
    /// </summary>
    private void RefreshRankUser(GameObject go, int dataIndex, int realIndex)
    {
        RankRes rankRes;
        if (rankDic.ContainsKey(realIndex))
        {
            rankRes = rankDic[realIndex];
        }
        else
        {
            rankRes = new RankRes(go.transform);
            rankDic[realIndex] = rankRes;
        }
        // Close hides every badge first, because a reused item would otherwise keep the previous
        // row's badge.
        rankRes.Close();
        rankRes.SetData(rankDataList[dataIndex]);
        go.name = dataIndex.ToString();
    }

    /// <summary>
    /// A playerID of 0 is treated as "not in the ranking". In that case the icon and name come from
    /// UserManager, the score shows 0, and badge 5 is shown.
    /// </summary>
    private void RefreshMineScientificUI(ScientificResearchController.RankPlayerData data)
    {
        if (data.playerID == 0)
        {
            var warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(System.Convert.ToInt32(Singleton<UserManager>.Instance.IconId));
            var figrueConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
            rank_Role.sprite = AssetManager.LoadSpriteSync(figrueConfig.iconMax);
            rank_Num.text = 0.ToString();
            rank_Name.text = Singleton<UserManager>.Instance.NickName;

            // All badges are hidden before one is turned on. The loop uses keys 1..Count, which
            // match how rank_Level was filled.
            for (int i = 1; i <= rank_Level.Count; i++)
            {
                rank_Level[i].gameObject.SetActive(false);
            }
            rank_Level[5].gameObject.SetActive(true);

        }
        else
        {
            // Copies the rank from the ranking list by player id. This needs
            // RefreshScientificRankUI to have run first; with no match, playerRank keeps its
            // incoming value.
            for (int i = 0; i < rankDataList.Count; i++)
            {
                if (rankDataList[i].playerID == data.playerID)
                {
                    data.playerRank = rankDataList[i].playerRank;
                    break;
                }
            }
            var warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(data.playerIcon);
            var figrueConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
            rank_Role.sprite = AssetManager.LoadSpriteSync(figrueConfig.iconMax);
            rank_Num.text = data.scientificNum.ToString();
            rank_Name.text = data.playerName;
            for (int i = 1; i <= rank_Level.Count; i++)
            {
                rank_Level[i].gameObject.SetActive(false);
            }
            // Badge choice: rank 0 uses badge 5, ranks 1–4 use their own badge, and ranks 5–50 use
            // badge 4 with the number written in. Example: rank 12 shows badge 4 with "12". Above
            // 50, no badge is shown.
            if (data.playerRank == 0)
            {
                rank_Level[5].gameObject.SetActive(true);
            }
            else if (data.playerRank <= 4)
            {
                rank_Level[data.playerRank].gameObject.SetActive(true);
            }
            else if (data.playerRank <= 50)
            {
                rank_Level[4].gameObject.SetActive(true);
                rank_Level[4].Find("num").GetComponent<Text>().text = data.playerRank.ToString();
            }
        }
    }

    /// <summary>
    /// The controller's limitSend is the minimum amount; below it a tip is shown and nothing is
    /// sent.
    /// </summary>
    private void SendScientific(PointerEventData go)
    {
        var userScientific = controller.GetPlayerScientificNum();
        if (userScientific < controller.limitSend)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips("数量不足!", 1);
            return;
        }
        controller.SendScientificItem();
    }

    /// <summary>
    /// Draws one ranking row inside a scroll item. It is created hidden and shown only by SetData.
    /// </summary>
    public class RankRes
    {
        private Transform root;
        private Image role;
        private Dictionary<int, Transform> rankDic;
        private Text rankNum;
        private Text name;

        private ScientificResearchController.RankPlayerData rankData;
        public RankRes(Transform trans)
        {
            root = trans;
            role = root.Find("role/img").GetComponent<Image>();
            rankDic = new Dictionary<int, Transform>();
            var rankTrans = root.Find("ranknum");
            // Rank badges come from children named "1".."n" and start hidden.
            for (int i = 0; i < rankTrans.childCount; i++)
            {
                var index = i + 1;
                var rankItem = rankTrans.Find((index).ToString());
                rankItem.gameObject.SetActive(false);
                rankDic[index] = rankItem;
            }
            rankNum = root.Find("score/pointNum").GetComponent<Text>();
            name = root.Find("name").GetComponent<Text>();
            root.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the badge keyed by the rank if one exists; otherwise it uses badge 4 with the rank
        /// number written in. Example: with 4 badges, rank 7 shows badge 4 reading "7".
        /// </summary>
        public void SetData(ScientificResearchController.RankPlayerData data)
        {
            rankData = data;
            var warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(rankData.playerIcon);
            var figrueConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
            role.sprite = AssetManager.LoadSpriteSync(figrueConfig.iconMax);
            if (rankDic.ContainsKey(rankData.playerRank))
            {
                rankDic[rankData.playerRank].gameObject.SetActive(true);
            }
            else
            {
                rankDic[4].gameObject.SetActive(true);
                rankDic[4].Find("num").GetComponent<Text>().text = rankData.playerRank.ToString();
            }
            rankNum.text = rankData.scientificNum.ToString();
            name.text = rankData.playerName;
            root.gameObject.SetActive(true);
        }

        /// <summary>
        /// Assumes badge keys run 1..Count, as the constructor builds them.
        /// </summary>
        public void Close()
        {
            for (int i = 0; i < rankDic.Count; i++)
            {
                rankDic[i + 1].gameObject.SetActive(false);
            }
            rankData = null;
            root.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws one level point in one of five states. Each state switches among three child groups:
    /// the activated point ("ActivitedPoint"), the next point ("next") and the locked point
    /// ("next2").
    /// </summary>
    public class PointRes
    {
        public enum PointState
        {
            None,
            Activited,
            LastActivited,
            NextInactivite,
            Inactivite,
        }
        private Transform root;
        private Transform activitedRoot;
        private Transform activitedHalo;
        private Transform propertyRoot;
        private Transform propertyContent;
        private Text propertyLv;
        private Transform propertyJie;

        private Transform nextActivitePoint;
        private Transform button;
        private Text nextLv;
        private Text nextPt;
        private Transform nextPropertyContent;

        private Transform inactivitePoint;
        private Text inactiviteLv;
        private Text inactivitePt;

        private List<Transform> propertyRes;

        private IceBreakScienceConfig _config;
        private IceBreakScienceConfig _nextConfig;

        /// <summary>
        /// Child paths are fixed by the "ScientificPoint" prefab; the click on "next/img" toggles
        /// the buff list of the next level.
        /// </summary>
        public PointRes(Transform trans)
        {
            root = trans;
            activitedRoot = root.Find("ActivitedPoint");
            activitedHalo = root.Find("ActivitedPoint/out");
            propertyRoot = root.Find("ActivitedPoint/now");
            propertyContent = root.Find("ActivitedPoint/now/propertyList");
            propertyLv = root.Find("ActivitedPoint/lv").GetComponent<Text>();
            propertyJie = root.Find("ActivitedPoint/jie");

            nextActivitePoint = root.Find("next");
            button = root.Find("next/img");
            nextLv = root.Find("next/lv").GetComponent<Text>();
            nextPt = root.Find("next/num").GetComponent<Text>();
            nextPropertyContent = root.Find("next/propertyList");

            inactivitePoint = root.Find("next2");
            inactiviteLv = root.Find("next2/lv").GetComponent<Text>();
            inactivitePt = root.Find("next2/num").GetComponent<Text>();
            PointerEventTrigger.Get(button.gameObject).onClick = new PointerEventTrigger.VoidDelegate(ShowTips);
        }

        /// <summary>
        /// Writes the level and the required amount into all three groups, so any state can be
        /// shown later without setting them again.
        /// </summary>
        public void SetProperty(IceBreakScienceConfig config)
        {
            _config = config;
            var lv = _config.id.ToString();
            var pt = _config.scienceNum.ToString();
            propertyLv.text = lv;
            nextLv.text = lv;
            nextPt.text = pt;
            inactiviteLv.text = lv;
            inactivitePt.text = pt;
        }

        /// <summary>
        /// The config found by this id is later checked against each buff of this point's own
        /// config to decide the "new" marker.
        /// </summary>
        public void SetLastActivited(int nextID)
        {
            _nextConfig = DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(nextID);
        }

        /// <summary>
        /// The None state shows only the bare activated marker, without level, halo or properties.
        /// </summary>
        public void SetPointState(PointState state)
        {
            switch (state)
            {
                case PointState.None:
                    activitedRoot.gameObject.SetActive(true);
                    activitedHalo.gameObject.SetActive(false);
                    propertyRoot.gameObject.SetActive(false);
                    propertyLv.gameObject.SetActive(false);
                    propertyJie.gameObject.SetActive(false);
                    nextActivitePoint.gameObject.SetActive(false);
                    inactivitePoint.gameObject.SetActive(false);
                    break;
                case PointState.Activited:
                    activitedRoot.gameObject.SetActive(true);
                    activitedHalo.gameObject.SetActive(true);
                    propertyRoot.gameObject.SetActive(false);
                    propertyLv.gameObject.SetActive(true);
                    propertyJie.gameObject.SetActive(true);
                    nextActivitePoint.gameObject.SetActive(false);
                    inactivitePoint.gameObject.SetActive(false);
                    break;
                case PointState.LastActivited:
                    activitedRoot.gameObject.SetActive(true);
                    activitedHalo.gameObject.SetActive(true);
                    propertyRoot.gameObject.SetActive(true);
                    propertyLv.gameObject.SetActive(true);
                    propertyJie.gameObject.SetActive(true);
                    nextActivitePoint.gameObject.SetActive(false);
                    inactivitePoint.gameObject.SetActive(false);
                    // Buff lines are created only when the list is empty, so repeated refreshes do
                    // not add duplicates. This state needs SetProperty to have been called, since
                    // it reads _config.
                    if (propertyContent.childCount == 0)
                    {
                        var buffList = _config.Skill.BuffList;
                        for (int i = 0; i < buffList.Count; i++)
                        {
                            var property = CommonFunction.CreatPrefab(propertyContent, "ActivatedProperty");
                            var trans = property.transform;
                            var propertyRes = new PropertyRes(trans);
                            propertyRes.SetProperty(buffList[i]);
                        }
                    }
                    break;
                case PointState.NextInactivite:
                    activitedRoot.gameObject.SetActive(false);
                    nextActivitePoint.gameObject.SetActive(true);
                    // The next level's buff list starts hidden and is opened by ShowTips.
                    nextPropertyContent.gameObject.SetActive(false);
                    inactivitePoint.gameObject.SetActive(false);
                    if (nextPropertyContent.childCount == 0)
                    {
                        var buffList = _config.Skill.BuffList;
                        for (int i = 0; i < buffList.Count; i++)
                        {
                            var property = CommonFunction.CreatPrefab(nextPropertyContent, "InactiveProperty");
                            var trans = property.transform;
                            var propertyRes = new InactiveProperty(trans);
                            // A buff counts as new only when _nextConfig exists and
                            // CheckBuffOnScientific returns false for it; only the first line
                            // shows the level header.
                            bool isNew = _nextConfig != null ? !CommonFunction.CheckBuffOnScientific(_nextConfig.Skill, buffList[i]) : false;
                            propertyRes.SetProperty(_config.id, buffList[i], isNew: isNew, showTop: i == 0);
                        }
                    }
                    break;
                case PointState.Inactivite:
                    activitedRoot.gameObject.SetActive(false);
                    nextActivitePoint.gameObject.SetActive(false);
                    inactivitePoint.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Toggles the next level's buff list on each click.
        /// </summary>
        private void ShowTips(PointerEventData go)
        {
            nextPropertyContent.gameObject.SetActive(!nextPropertyContent.gameObject.activeSelf);
        }
    }

    public struct PropertyTrans
    {
        public TranslationConfig nameTrans;
        public TranslationConfig numTrans;
    }

    /// <summary>
    /// Fills a buff line with its translated name and its value.
    /// </summary>
    public class PropertyRes
    {
        //父节点
        protected Transform root;
        //属性文字
        protected Text name;
        protected Text num;
        protected Transform addper;

        PropertyTrans properTrans;

        public PropertyRes(Transform trans)
        {
            root = trans;
            name = root.Find("name").GetComponent<Text>();
            num = root.Find("add/num").GetComponent<Text>();
            addper = root.Find("add");
        }

        public void SetProperty(SkillBuffConfig buff)
        {
            TranslationConfig nameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(buff.name);
            name.text = nameTrans.text;
            // The level-1 value times 100; for example, 0.25 shows as "25".
            num.text = (buff.GetBuffValue(1) * 100f).ToString();
        }
    }

    /// <summary>
    /// A buff line for a level that is not reached yet. It adds a "new" marker and a level header
    /// to PropertyRes.
    /// </summary>
    public class InactiveProperty
    {
        private PropertyRes property;
        private Transform newImg;
        private Transform stage;
        private Text stageNum;

        public InactiveProperty(Transform trans)
        {
            property = new PropertyRes(trans);
            newImg = trans.Find("new");
            stage = trans.Find("jiac");
            stageNum = trans.Find("num").GetComponent<Text>();
        }

        /// <summary>
        /// showTop shows the level number and the "jiac" marker; it is set only for the first line
        /// of a list.
        /// </summary>
        public void SetProperty(int lv, SkillBuffConfig buff, bool isNew = false, bool showTop = false)
        {
            property.SetProperty(buff);
            stageNum.text = lv.ToString();
            newImg.gameObject.SetActive(isNew);
            stageNum.gameObject.SetActive(showTop);
            stage.gameObject.SetActive(showTop);
        }
    }
}
