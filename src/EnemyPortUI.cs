/*
 * Shows the PVP enemy-port panel: the matched enemy's name and level, its items scaled by
 * ConstConstructionTake, a row of up to six defending ships, the remaining refresh count and a
 * rotating tip. OnLoad caches the controls, builds one ResUIStruct per child of R_resource after
 * the first, reads two ConstConfig values, wires the three buttons and then calls InitUI. InitUI
 * reads MatchController.MatchEnemy, merges its item list by tid, and creates, reuses or deletes
 * pooled EnemyPortItems so they match the enemy's ship list. Refresh and retreat first ask for
 * confirmation in a two-button ToolTipBoxUI and then send a network request. Each OnVisible
 * parents the view under BattleUI/PVPContent and redraws it through RefreshUI.
 */
using Game;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyPortUI : UIBase<EnemyPortUI>
{
    public override string ComponentName
    {
        get { return "EnemyPortUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.PVP; }
    }

    /// <summary>
    /// 组件路径
    /// </summary>
    protected override string ComponentPath
    {
        get { return "EnemyPortUI"; }
    }
    private EnemyPortController controller;

    public override void SetController(Controller c)
    {
        controller = c as EnemyPortController;
    }

    protected override void OnVisible()
    {
        // The view is attached under the battle UI root each time it is shown, and OnDisVisible
        // detaches it again.
        thisTransform.SetParent(UIManager.Instance.GetUIRoot(0).Find("BattleUI/PVPContent"));
        ChangeTipText();
        RefreshUI();
    }

    GameObject StartBattleBtn;
    GameObject RefreshBtn;
    GameObject RetreatBtn;

    Text remainTimes;
    Image headImage;
    Text nameText;
    Text levelText;

    private int maxTimes;
    GameObject defendNode;

    GameObject tip;
    Text tipText;
  
    /// <summary>
    /// Empty; OnLoad calls it last.
    /// </summary>
    protected override void OnInit()
    {
    }

    protected override void OnUnLoad()
    {
        // Removes the ShipBorn listener that RegisterEvent adds.
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShipBorn, ReciveAddEnemy);
        for (int i = 0; i < defendTeams.Count; i++)
        {
            // Slots that InitUI emptied are null and are skipped.
            if (defendTeams[i] == null)
            {
                continue;
            }
            EnemyPortItems item = defendTeams[i];
            item.obj.transform.SetParent(null);
            // The name is reset to the one the object was loaded under before the asset is
            // deleted.
            item.obj.name = "EnemyPortItems";
            Summoner.AssetManager.DeleteAsset(item.obj);
        }
        // Both lists are emptied so the next OnLoad and InitUI rebuild them instead of adding to
        // old entries.
        defendTeams.Clear();
        resList.Clear();
    }

    protected override void OnDisVisible()
    {
        thisTransform.SetParent(null);
    }

    protected override void OnLoad()
    {
        StartBattleBtn = GetUIObject(thisTransform, "RightBtnGrid/StartBattleBtn");
        RefreshBtn = GetUIObject(thisTransform, "RightBtnGrid/RefreshBtn");
        RetreatBtn = GetUIObject(thisTransform, "LeftBtnGrid/RetreatBtn");

        remainTimes = GetUIObject(thisTransform, "RightBtnGrid/refreshTimes/remainTimes").GetComponent<Text>();

        headImage = GetUIObject(thisTransform, "playerInfo/head/headImage").GetComponent<Image>();
        nameText = GetUIObject(thisTransform, "playerInfo/nameText").GetComponent<Text>();
        levelText = GetUIObject(thisTransform, "playerInfo/levelText").GetComponent<Text>();

        var result_transform = GetUIObject(thisTransform, "R_resource").transform;
        // Starts at 1, skipping the first child; for example, 4 children give 3 resource slots.
        for (int i = 1; i < result_transform.childCount; i++)
        {
            ResUIStruct res = new ResUIStruct(result_transform.GetChild(i));
            resList.Add(res);
        }
        // The cast to int drops any fraction of the configured refresh limit.
        maxTimes =(int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRefresh").value;
        ConstConstructionTake = DataCenter.Instance.GetConfigData<ConstConfig>("ConstConstructionTake").value;

        PointerEventTrigger.Get(StartBattleBtn).onClick = BattleStarTBtn;
        PointerEventTrigger.Get(RefreshBtn).onClick = RefreshSearch;
        PointerEventTrigger.Get(RetreatBtn).onClick = RetreatBattle;

        defendNode = GetUIObject(thisTransform, "LeftBtnGrid/guideShip/items");

        tip = GetUIObject(thisTransform, "LeftBtnGrid/tip/role");
        PointerEventTrigger.Get(tip).onClick = onTipClick;
        tipText = GetUIObject(thisTransform, "LeftBtnGrid/tip/txt").GetComponent<Text>();
        // Called after the controls and ConstConstructionTake are cached, because InitUI reads
        // both.
        InitUI();
        OnInit();
    }
    private float ConstConstructionTake;
    private MatchEnemyUnit enemyUnit;
    List<ResUIStruct> resList = new List<ResUIStruct>();
    List<EnemyPortItems> defendTeams = new List<EnemyPortItems>();
    /// <summary>
    /// Index of the tip shown last, which is the base of the next random step in ChangeTipText.
    /// </summary>
    int currChangeTxtIndex = 0;
    public void RegisterEvent()
    {
        EventCenter.Instance.RegisterListener(EnumEventType.ShipBorn, ReciveAddEnemy);
    }

    public void InitUI()
    {
        // With no matched enemy, only a warning is logged and the previous content stays on
        // screen.
        enemyUnit = MatchController.MatchEnemy;
        if (enemyUnit != null)
        {
            headImage.sprite = Summoner.AssetManager.FetchSpriteSync("portUi", "icon_enemy");

            if (levelText != null)
            {
                TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019197);
                translation.SetText(levelText, new string[] { enemyUnit.Level.ToString() });
            }
            else
            {
                levelText.text = enemyUnit.Level.ToString();
            }
            if (nameText != null)
            {
                TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019198);
                translation.SetText(nameText, new string[] { DataCenter.Instance.GetConfigData<TextConfig>(2054).text });
            }
            else
            {
                nameText.text = DataCenter.Instance.GetConfigData<TextConfig>(2054).text;
            }
            // Quantities with the same tid are summed; for example, (5, 10), (5, 20) and (7, 3)
            // become (5, 30) and (7, 3).
            Dictionary<int, int> _temp = new Dictionary<int,int>();
            for (int i = 0; i < enemyUnit.nPVP_match_info.items.Length; i++)
            {
                int tid = (int)enemyUnit.nPVP_match_info.items[i].tid;
                int quantity = enemyUnit.nPVP_match_info.items[i].quanity;
                if (!_temp.ContainsKey(tid))
                {
                    _temp.Add(tid, quantity);
                }
                else
                {
                    _temp[tid] = _temp[tid] + quantity;
                }   
            }
            item_info[] dataInfo = new item_info[_temp.Count];
            int k = 0;
            foreach (var v in _temp)
            {
                dataInfo[k] = new item_info();
                dataInfo[k].tid = (uint)v.Key;
                dataInfo[k].quanity = v.Value;
                k++;
            }
            // The merged array replaces the enemy's own item list, so later calls read it already
            // merged, and merging again changes nothing.
            enemyUnit.nPVP_match_info.items = dataInfo;
            for (int i = 0; i < resList.Count; i++)
            {
                // Slot i is shown only when item i exists; the remaining slots are hidden.
                if (i < enemyUnit.nPVP_match_info.items.Length)
                {
                    resList[i].Text_in.transform.parent.gameObject.SetActive(true);
                    int tid = (int)enemyUnit.nPVP_match_info.items[i].tid;
                    bool isRole;
                    resList[i].icon_resource.sprite = CommonFunction.GetItemSmallIcon(tid, out isRole);
                    if (resList[i].Text_in != null)
                    {
                        TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019199);
                        // The shown amount is quantity × ConstConstructionTake, truncated; for
                        // example, 30 × 0.5 shows 15.
                        translation.SetText(resList[i].Text_in,
                            new string[] { ((int)(enemyUnit.nPVP_match_info.items[i].quanity * ConstConstructionTake)).ToString() });
                    }
                    else
                    {
                        resList[i].Text_in.text = ((int)(enemyUnit.nPVP_match_info.items[i].quanity * ConstConstructionTake)).ToString();
                    }
                }
                else
                {
                    resList[i].Text_in.transform.parent.gameObject.SetActive(false);
                }
            }
            if (remainTimes != null)
            {
                TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019200);
                // Shown as PvpTimes/maxTimes, for example "3/5".
                translation.SetText(remainTimes, new string[] { UserManager.Instance.PvpTimes + "/" + maxTimes });
            }
            else
            {
                remainTimes.text = UserManager.Instance.PvpTimes + "/" + maxTimes;
            }
            // A null ship list counts as zero ships, which clears every slot below.
            int length = enemyUnit.WarShipInfoList == null ? 0 : enemyUnit.WarShipInfoList.Count;
            // Always six slots: the first length of them are filled, and the rest are deleted.
            for (int i = 0; i < 6; i++)
            {
                EnemyPortItems temp = null;
                if (i < length)
                {
                    // An existing entry is reused; a slot nulled earlier gives null and gets a new
                    // pooled object.
                    if (i<defendTeams.Count)
                    {
                        temp = defendTeams[i];
                    }
                    GameObject itemObj;
                    if (temp==null)
                    {
                        itemObj = Summoner.AssetManager.LoadGameObjectPooledSync("EnemyPortItems", true);
                        temp = new EnemyPortItems(itemObj);
                        // Passing false keeps the prefab's local layout under defendNode.
                        itemObj.transform.SetParent(defendNode.transform, false);
                        // Earlier iterations leave the list with at least i entries, so Add always
                        // puts the new entry at index i.
                        if (i < defendTeams.Count)
                            defendTeams[i] = temp;
                        else
                            defendTeams.Add(temp);
                    }

                    WarShipProfile info = enemyUnit.WarShipInfoList[i];

                    if (temp.name!=null)
                    {
                        TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019201);
                        translation.SetText(temp.name, new string[] { info.UnitName });
                    }
                    else
                    {
                        temp.name.text = info.UnitName;
                    }
                    if (temp.level != null)
                    {
                        TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019202);
                        translation.SetText(temp.level, new string[] { info.Level + string.Empty });
                    }
                    else
                    {
                        temp.level.text = info.Level + string.Empty;
                    }
                    CommonFunction.GetShipTypeIconNameByType(temp.type, info.Class);
                }
                else
                {
                    // Entries beyond the ship count are deleted and set to null rather than
                    // removed, keeping list indices equal to slot numbers.
                    if (i < defendTeams.Count)
                    {
                        temp = defendTeams[i];
                        if (temp != null)
                        {
                            temp.obj.transform.SetParent(null);
                            temp.obj.name = "EnemyPortItems";
                            Summoner.AssetManager.DeleteAsset(temp.obj);
                            defendTeams[i] = null;
                        }
                    }
                }
            }
        }
        else
        {
            UDebug.LogWarning("no enemy info !");
        }
    }

    private void onTipClick(PointerEventData data)
    {
        ChangeTipText();
    }
    private void ChangeTipText()
    {
        // Tip ids come from the Condition2List of miscellaneous config 48.
        var list = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(48).Condition2List;
        // An empty list leaves the tip and the index unchanged.
        if (list.Count == 0)
            return;
        // A random offset in 0 to Count-1 is added and wrapped once; with 4 tips, a current index
        // of 3 and an offset of 2 give 5, which becomes 1. An offset of 0 repeats the same tip.
        int data = UnityEngine.Random.Range(0, list.Count);
        int index = currChangeTxtIndex + data;
        if (index >= list.Count)
            index -= list.Count;
        int id = list[index];
        TranslationConfig configData = DataCenter.Instance.GetConfigData<TranslationConfig>(id);
        if (configData != null)
        {
            if (tipText != null)
            {
                TranslationConfig translation = DataCenter.Instance.GetConfigData<TranslationConfig>(11019203);
                translation.SetText(tipText, new string[] { configData.text });
            }
            else
            {
                tipText.text = configData.text;
            }
        }
        // Stored even when the tip id has no translation, so the next step starts from it.
        currChangeTxtIndex = index;
    }


    private void BattleStarTBtn(PointerEventData data)
    {
        UIManager.Instance.Forward(UIBase<PvpSelectPointUI>.Instance);
    }

    private void RefreshSearch(PointerEventData data)
    {
        string title = DataCenter.Instance.GetConfigData<TranslationConfig>(50250).text;
        string confirmText = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
        string cancelText = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
        // BeSureRefresh is passed as the dialog's callback, so the request goes out only through
        // it.
        UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, title, null, cancelText, confirmText, null, BeSureRefresh);
    }

    private void BeSureRefresh()
    {
        // A refresh request is sent only while PvpTimes is above 0; otherwise tip 50252 is shown
        // and nothing is sent.
        int _times = UserManager.Instance.PvpTimes;
        if (_times > 0)
        {
            null_struct data = new null_struct();
            NetCore.Instance.Send(ENetMsgId.npvp_refresh_enemy_req, data);
        }
        else
        {
            var tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50252).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(tipStr);
        }
    }

    public void RefreshUI()
    {
        // Blood bars are cleared before the redraw; the panel content is rebuilt through the
        // singleton instance.
        UIBase<BattleUI>.Instance.ClearShipBlood();
        UIBase<EnemyPortUI>.Instance.InitUI();
    }

    private void RetreatBattle(PointerEventData data)
    {
        string title = DataCenter.Instance.GetConfigData<TranslationConfig>(50251).text;
        string confirmText = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
        string cancelText = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
        // Same dialog shape as RefreshSearch, with BeSureRetreat as the callback.
        UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, title, null, cancelText, confirmText, null, BeSureRetreat);
    }

    private void BeSureRetreat()
    {
        null_struct data = new null_struct();
        // The retreat request carries an empty payload.
        NetCore.Instance.Send(ENetMsgId.npvp_cancel_enemy_req, data);
    }

    /// <summary>
    /// Only a List&lt;IUnitController&gt; parameter is handled, and each unit in it gets a blood
    /// bar and a damage node; any other parameter is ignored.
    /// </summary>
    public void ReciveAddEnemy(GameEvent mEvent)
    {
        if (mEvent.Param is List<IUnitController>)
        {
            List<IUnitController> controllerList = (List<IUnitController>)mEvent.Param;
            for (int i = 0; i < controllerList.Count; i++)
            {
                UIBase<BattleUI>.Instance.InitBloodUI(controllerList[i]);
                UIBase<BattleUI>.Instance.InitDamageNodeUI(controllerList[i]);
            }
        }
    }

    /// <summary>
    /// One resource slot: Find must locate the icon_resource and Text_in children of the given
    /// root.
    /// </summary>
    public class ResUIStruct
    {
        public Image icon_resource;
        public Text Text_in;
        public ResUIStruct(Transform root)
        {
            icon_resource = root.Find("icon_resource").GetComponent<Image>();
            Text_in = root.Find("Text_in").GetComponent<Text>();
        }
    }
    /// <summary>
    /// Wraps one pooled EnemyPortItems object; obj is kept so OnUnLoad and InitUI can detach and
    /// delete it.
    /// </summary>
    public class EnemyPortItems
    {
        public GameObject obj;
        public Text name;
        public Image type;
        public Text level;
        public EnemyPortItems(GameObject obj)
        {
            this.obj = obj;
            name = obj.transform.Find("name").GetComponent<Text>();
            type = obj.transform.Find("type").GetComponent<Image>();
            level = obj.transform.Find("LevelText/LevelText").GetComponent<Text>();
        }
    }
}
