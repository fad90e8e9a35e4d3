/*
 * Drives the building-list screen: it sorts construction configs into three tabs, works out
 * whether each building can be built, and turns that into tip IDs, item states, sort weights and
 * display text for BuildingListUI. Enter must run first, because it stores the mediator and the UI
 * singleton and fills buildClassifyList and functionOpenConfigList, which later calls read without
 * null checks. CanCreateNewBuilding and GetItemState run the same ordered checks: player level,
 * prerequisite building, count limit, then the first two build costs. Only CanCreateNewBuilding
 * also needs a free engineering team. CreateNewBuilding then either hands a level-1
 * BuildingProfile to the mediator or shows a translated tip.
 */
using NetProto;
using NetProto.Proto;
using UnityEngine;

using System.Collections.Generic;

using Game.UI;
using Game.Event;
using Game.Config;

/// <summary>
/// BuildingListController对象类
///
/// 功能：
/// (1) 基础设施编辑界面控制器
/// </summary>
public class BuildingListController : Controller
{
    /// <summary>
    /// 建筑列表界面分类页签的数量
    /// </summary>
    private const int kClassifyCount = 3;

    /// <summary>
    /// 建筑界面【根据】按钮ID
    /// </summary>
    private const int kConstructionId = 10200;

    /// <summary>
    /// 基地建筑界面 - 解锁列表页签提示ID
    /// </summary>
    private const int kUnlockTabTipsId = 70229;

    /// <summary>
    /// 按钮项目状态码
    /// </summary>
    public enum EnumItemState
    {
        /// <summary>
        /// buildable
        /// </summary>
        Buildable = 0,

        /// <summary>
        /// 资源不足
        /// </summary>
        ResourceNotEnough = 1,

        /// <summary>
        /// 不满足玩家等级
        /// </summary>
        UnmeetPlayerLv = 2,

        /// <summary>
        /// 无前置建筑
        /// </summary>
        PreconditionBuilding = 3,

        /// <summary>
        /// 已达数量上限
        /// </summary>
        ReachLimit = 4
    }

    /// <summary>
    /// 调停界面
    /// </summary>
    private BuildingPortMediator mediator;

    private GameEvent mEvent = new GameEvent ();

    /// <summary>
    /// 建筑界面单例
    /// </summary>
    private BuildingListUI uiInstance;

    /// <summary>
    /// 建筑分类索引列表
    /// </summary>
    private List<List<int>> buildClassifyList;

    /// <summary>
    /// 建筑的功能开启条件集合
    /// </summary>
    private List<FunctionOpenConfig> functionOpenConfigList;

    public BuildingListController ()
    {
    }

    /// <summary>
    /// 分类数量属性
    /// </summary>
    public int ClassifyCount
    {
        get
        {
            return kClassifyCount;
        }
    }

    public override void Enter (IMediator m)
    {
        base.Enter (m);

        // The as-cast gives null for any other mediator type, and CreateNewBuilding later calls
        // through this field.
        mediator = m as BuildingPortMediator;

        // The UI must be stored before ProcessFunctionOpenConfigList runs, since that method
        // filters entries by uiInstance.ComponentName.
        uiInstance = BuildingListUI.Instance;
        uiInstance.SetController (this);

        // Both Process methods fill their lists only while the lists are null, so a later Enter
        // keeps the cached contents.
        ProcessBuildClassify();

        ProcessFunctionOpenConfigList();
    }

    public override void Exit ()
    {
        base.Exit();
    }

    /// <summary>
    /// 处理建筑的分类索引
    /// </summary>
    private void ProcessBuildClassify()
    {
        if(null == buildClassifyList)
        {
            buildClassifyList = new List<List<int>>();
            // One empty list is made for each tab, so indices 0 to 2 used in the switch below
            // always exist.
            for(int i = 0; i < kClassifyCount; ++i)
            {
                buildClassifyList.Add(new List<int>());
            }

            List<IConfig> configList = DataCenter.Instance.GetConfigList<ConstructionConfig>();
            int count = configList.Count;
            for(int i = 0; i < count; ++i)
            {
                var config = configList[i] as ConstructionConfig;

                // Only configs whose id modulo typeId is 1 are listed. For a hypothetical typeId
                // 10100, id 10101 leaves 1 and is kept, while id 10102 leaves 2 and is skipped.
                if(1 != config.id % config.typeId)
                {
                    continue;
                }

                // Facility goes to tab 0 and Resources to tab 1, while Defense and Trap share tab
                // 2. Any other class value is left out of every tab.
                switch(config.Class)
                {
                    case EnumBuildClassify.Facility:
                        {
                            buildClassifyList[0].Add((int)config.id);
                        }
                        break;

                    case EnumBuildClassify.Resources:
                        {
                            buildClassifyList[1].Add((int)config.id);
                        }
                        break;

                    case EnumBuildClassify.Defense:
                        {
                            buildClassifyList[2].Add((int)config.id);
                        }
                        break;

                    case EnumBuildClassify.Trap:
                        {
                            buildClassifyList[2].Add((int)config.id);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 处理获取功能开启列表
    /// </summary>
    private void ProcessFunctionOpenConfigList()
    {
        if(null == functionOpenConfigList)
        {
            functionOpenConfigList = new List<FunctionOpenConfig>();

            List<IConfig> dataList = DataCenter.Instance.GetConfigList<FunctionOpenConfig>();
            int count = dataList.Count;
            for(int i = 0; i < count; ++i)
            {
                FunctionOpenConfig config = dataList[i] as FunctionOpenConfig;

                // Only entries whose interfaceType equals this UI's component name are kept, so
                // the tab-unlock methods only ever see this screen's entries.
                if(config.interfaceType == uiInstance.ComponentName)
                {
                    functionOpenConfigList.Add(config);
                }
            }
        }
    }

    /// <summary>
    /// 获取分类下的建造ID列表
    /// </summary>
    /// <returns>The build ID list.</returns>
    /// <param name="index">分类索引号</param>
    public List<int> GetBuildIdList(int index)
    {
        // An out-of-range index returns null instead of throwing, and CalculateCanBuildCount
        // checks for that null.
        if(index >= 0 && index < buildClassifyList.Count)
        {
            return buildClassifyList[index];
        }
        return null;
    }

    /// <summary>
    /// 创建新建筑
    /// </summary>
    /// <param name="buildId">建筑ID</param>
    public void CreateNewBuilding(int buildId)
    {
        // A tip ID of 0 means every check in CanCreateNewBuilding passed.
        var tipsId = CanCreateNewBuilding(buildId);
        if(0 == tipsId)
        {
            ConstructionConfig configInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId);

            construction_info knowledgeProto = new construction_info();
            // The profile carries only the type ID, and its level is fixed at 1 whatever level
            // buildId encodes.
            knowledgeProto.constructionTid = (ushort)configInfo.typeId;
            knowledgeProto.constructionLv = 1;
            BuildingProfile profile = new BuildingProfile(knowledgeProto);

            // The list UI is closed before the mediator receives the new building profile.
            uiInstance.Close();

            mediator.CreateNewBuilding(profile);
        }
        else
        {
            var info = DataCenter.Instance.GetConfigData<TranslationConfig>(tipsId).text;
            // This condition is evaluated on its own, apart from tipsId. If the chosen tip text
            // has no {0} placeholder, string.Format returns it unchanged and the extra argument is
            // ignored. For example, when MoreNumNeedLv returns 4, the value 5 is inserted.
            if(IsReachLimit(buildId) && IsMoreLimit(buildId))
            {
                info = string.Format(info, MoreNumNeedLv(buildId) + 1);
            }
            ShowTipsUI.Instance.ShowTips(info);
        }
    }

    /// <summary>
    /// 判断是否能创建新建筑
    /// </summary>
    /// <returns>0 if the building can be created; otherwise the tips ID of the reason.</returns>
    /// <param name="buildId">Build identifier.</param>
    private int CanCreateNewBuilding(int buildId)
    {
        // The checks run in a fixed order and the first failure decides the tip. A building that
        // fails both the player-level check and the resource check therefore reports 50202.
        var tipsId = 0;
        if(!IsMeetPlayerLV(buildId))
        {
            tipsId = 50202;
        }
        else if(!IsPreconditionBuilding(buildId))
        {
            tipsId = 50201;
        }
        else if(IsReachLimit(buildId))
        {
            // Within the limit case, 50207 is chosen while IsMoreLimit still allows more
            // buildings, and 50203 otherwise.
            if(IsMoreLimit(buildId))
            {
                tipsId = 50207;
            }
            else
            {
                tipsId = 50203;
            }
        }
        else if(!IsResourceEnough(buildId, 0))
        {
            tipsId = 50097;
        }
        else if(!IsResourceEnough(buildId, 1))
        {
            tipsId = 50097;
        }
        else if(!IsLeisure())
        {
            tipsId = 50200;
        }
        return tipsId;
    }

    /// <summary>
    /// 是否满足玩家等级。
    /// </summary>
    /// <returns><c>true</c> if this instance is meet player lev the specified buildId; otherwise, <c>false</c>.</returns>
    /// <param name="buildId">建筑ID</param>
    public bool IsMeetPlayerLV(int buildId)
    {
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId);
        // A player level equal to playerLv counts as met.
        if(UserManager.Instance.PlayerLevel >= buildInfo.playerLv)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有前置建筑
    /// </summary>
    /// <returns><c>true</c> if this instance is precondition building the specified buildId; otherwise, <c>false</c>.</returns>
    /// <param name="buildId">建筑ID</param>
    public bool IsPreconditionBuilding(int buildId)
    {
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId);
        // frontId is stored as text and parsed here, and non-numeric text makes int.Parse throw.
        int frontId = int.Parse(buildInfo.frontId);
        ConstructionConfig frontInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(frontId);
        uint preTypeId = frontInfo.typeId;
        // The required level is the prerequisite ID modulo its type ID. With a hypothetical
        // frontId 10103 and typeId 10100, level 3 of type 10100 is required.
        uint preLevel = (uint)frontId % preTypeId;
        // The player's current level of that prerequisite type is compared with the required
        // level, and equal levels pass.
        uint curLevel = UserManager.Instance.GetBuildingLevel((int)preTypeId);
        if(curLevel >= preLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否达到限建数量
    /// </summary>
    /// <returns><c>true</c> if this instance is reach limit the specified buildId; otherwise, <c>false</c>.</returns>
    /// <param name="buildId">建筑ID</param>
    public bool IsReachLimit(int buildId)
    {
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId);
        // The limit is reached once the built count of this type is at or above the limit for the
        // current level of building 10100. If GetBuildingLimit returns 0, any count reaches it,
        // including zero.
        int curNum = (int)UserManager.Instance.GetBuildingNumByType(buildInfo.typeId);
        int limitNum = GetBuildingLimit(buildId);
        if(curNum >= limitNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否可以更多数量上限解开
    /// </summary>
    /// <returns><c>true</c> if this instance is can unlimit num the specified buildId; otherwise, <c>false</c>.</returns>
    /// <param name="buildId">建筑ID</param>
    public bool IsMoreLimit(int buildId)
    {
        // buildId / 100 * 100 + 1 maps an ID to the first ID of its hundred block; for example
        // 10207 becomes 10201.
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId / 100 * 100 + 1);
        // Entry 14 is read, so LimitNumList needs at least 15 entries. More buildings stay
        // unlockable while the built count is below that entry.
        int unLimitLv = buildInfo.LimitNumList[14];
        int curNum = (int)UserManager.Instance.GetBuildingNumByType(buildInfo.typeId);
        if(curNum < unLimitLv)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取建造物限建数量
    /// </summary>
    /// <returns>The building limit.</returns>
    /// <param name="buildId">建筑ID</param>
    public int GetBuildingLimit(int buildId)
    {
        int limitNum = 0;
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId);
        List<int> limitList = buildInfo.LimitNumList;
        // The level of building 10100 minus 1 is used as a zero-based index, so level 3 reads
        // limitList[2]. Level 0 gives -1, which, like an index past the end, yields a limit of 0.
        int hqLevel = (int)UserManager.Instance.GetBuildingLevel(10100) - 1;
        if(hqLevel >= 0 && hqLevel < limitList.Count)
        {
            limitNum = limitList[hqLevel];
        }
        return limitNum;
    }

    /// <summary>
    /// 是否资源充足
    /// </summary>
    /// <returns><c>true</c> if this instance is resource enough the specified buildId; otherwise, <c>false</c>.</returns>
    /// <param name="buildId">建筑ID</param>
    public bool IsResourceEnough(int buildId, int i)
    {
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId);
        // i picks the BuildConsumption entry, and the callers in this class pass 0 and 1.
        int itemId = buildInfo.BuildConsumption[i].ItemId;
        int itemNum = buildInfo.BuildConsumption[i].ItemQuantity;
        int resourceAmount = UserManager.Instance.GetResouceAmount((uint)itemId);
        // Holding exactly the required quantity counts as enough.
        if(resourceAmount >= itemNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有空闲工程队
    /// </summary>
    /// <returns><c>true</c> if this instance is leisure; otherwise, <c>false</c>.</returns>
    public bool IsLeisure()
    {
        uint usedNum = UserManager.Instance.GetUnderBuildingCount();
        uint allNum = UserManager.Instance.GetEngineeringAmount();
        // There is no free team once the count under construction is at or above the total
        // engineering count.
        if(usedNum >= allNum)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// (可建造数量 / 可创建数量)
    /// </summary>
    /// <returns>The can build count.</returns>
    /// <param name="index">分类索引号</param>
    public int CalculateCanBuildCount(int index)
    {
        int canBuildCount = 0;
        List<int> buildIdList = GetBuildIdList(index);
        // An invalid tab index gives a count of 0. Otherwise each building in the tab that passes
        // every CanCreateNewBuilding check adds one.
        if(null != buildIdList)
        {
            int count = buildIdList.Count;
            for(int i = 0; i < count; ++i)
            {
                int buildId = buildIdList[i];
                int tipsId = CanCreateNewBuilding(buildId);
                if (0 == tipsId)
                {
                    canBuildCount++;
                }
            }
        }
        return canBuildCount;
    }

    /// <summary>
    /// 获取解锁更多建造数量所需的等级索引
    /// </summary>
    /// <returns>The cur max lv num.</returns>
    /// <param name="buildId">建筑ID</param>
    public int MoreNumNeedLv(int buildId)
    {
        ConstructionConfig buildInfo = DataCenter.Instance.GetConfigData<ConstructionConfig>(buildId / 100 * 100 + 1);
        int built = (int)UserManager.Instance.GetBuildingNumByType(buildInfo.typeId);
        int cLv = (int)UserManager.Instance.GetBuildingLevel(10100);

        // The search starts at the index for the current level of building 10100 (level minus 1)
        // and returns the first index whose limit exceeds the built count, or 0 if none does. With
        // level 3, built 2 and limits [1,1,2,2,3,…], it checks i=2 and i=3 and then returns 4, and
        // CreateNewBuilding then shows 5.
        for(int i = cLv - 1; i < buildInfo.LimitNumList.Count; i++)
        {
            if(built < buildInfo.LimitNumList[i])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 获取项目的状态
    /// </summary>
    /// <returns>The item state.</returns>
    /// <param name="buildId">Build identifier.</param>
    public EnumItemState GetItemState(int buildId)
    {
        // The order matches CanCreateNewBuilding, but there is no engineering-team check, and one
        // ReachLimit state covers both limit tips.
        EnumItemState state = EnumItemState.Buildable;
        if(!IsMeetPlayerLV(buildId))
        {
            state = EnumItemState.UnmeetPlayerLv;
        }
        else if(!IsPreconditionBuilding(buildId))
        {
            state = EnumItemState.PreconditionBuilding;
        }
        else if(IsReachLimit(buildId))
        {
            state = EnumItemState.ReachLimit;
        }
        else if(!IsResourceEnough(buildId, 0))
        {
            state = EnumItemState.ResourceNotEnough;
        }
        else if(!IsResourceEnough(buildId, 1))
        {
            state = EnumItemState.ResourceNotEnough;
        }
        return state;
    }

    /// <summary>
    /// 获取某状态下项目的权重值
    /// </summary>
    /// <returns>The item sort value.</returns>
    /// <param name="buildId">Build identifier.</param>
    public int GetItemSortValue(int buildId)
    {
        // The sort weight is the building ID plus an offset chosen by state. Buildable adds 0,
        // resource shortage adds 100000, level or prerequisite failure adds 1000000, and the limit
        // adds 10000000. Ascending sorting puts buildable items first while IDs stay below 100000.
        // For example, ID 10201 lacking resources scores 110201.
        int sortValue = buildId;
        EnumItemState state = GetItemState(buildId);
        switch(state)
        {
            case EnumItemState.ResourceNotEnough:
                {
                    sortValue += (int)Mathf.Pow(10, 5);
                }
                break;
            case EnumItemState.UnmeetPlayerLv:
                {
                    sortValue += (int)Mathf.Pow(10, 6);
                }
                break;
            case EnumItemState.PreconditionBuilding:
                {
                    sortValue += (int)Mathf.Pow(10, 6);
                }
                break;
            case EnumItemState.ReachLimit:
                {
                    sortValue += (int)Mathf.Pow(10, 7);
                }
                break;
        }
        return sortValue;
    }

    /// <summary>
    /// Determines whether this instance is unlock classify tab the specified path.
    /// </summary>
    /// <returns><c>true</c> if this instance is unlock classify tab the specified path; otherwise, <c>false</c>.</returns>
    /// <param name="path">建筑分类路径</param>
    public bool IsUnlockClassifyTab(string path)
    {
        // A path with no matching entries counts as unlocked. With matching entries, the loop
        // stops at the first locked one, so every matching entry must be unlocked.
        bool isUnlock = true;

        int count = functionOpenConfigList.Count;
        for(int i = 0; i < count; ++i)
        {
            FunctionOpenConfig config = functionOpenConfigList[i];
            if(config.interfacePath == path)
            {
                isUnlock = CommonFunction.IsUnlockFunctionOpen(config.id);
                if(false == isUnlock)
                {
                    break;
                }
            }
        }

        return isUnlock;
    }

    /// <summary>
    /// Shows the unlock classify tab tips.
    /// </summary>
    /// <param name="path">建筑分类路径</param>
    public void ShowUnlockClassifyTabTips(string path)
    {
        int count = functionOpenConfigList.Count;
        for(int i = 0; i < count; ++i)
        {
            FunctionOpenConfig config = functionOpenConfigList[i];
            if(config.interfacePath == path)
            {
                // The characters at positions 2 and 4 of the decimal form of LevelRate.id become
                // "major-minor"; for example, 12345 gives "3-5". The ID needs at least five
                // digits, or Substring throws.
                int tempNumber = config.LevelRate.id;
                string temp = tempNumber.ToString();
                string majorLevel = temp.Substring(2, 1);
                string minorLevel = temp.Substring(4, 1);
                TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(kUnlockTabTipsId);
                string tip = string.Format("{0}-{1}", majorLevel, minorLevel);
                tip = string.Format(textConfig.text, tip);
                // A tip is shown for each matching entry, so several entries for the same path
                // show several tips.
                ShowTipsUI.Instance.ShowTips(tip);
            }
        }
    }

    /// <summary>
    /// 获取完整路径
    /// </summary>
    /// <returns>The complete paht.</returns>
    /// <param name="obj">Object.</param>
    public string GetCompletePaht(GameObject obj)
    {
        // The path is built by walking up the parents and prepending each name. A slash is added
        // only while the next parent exists and is not the transform named after the UI's
        // ComponentName, which is left out. For example, a chain from the root named ComponentName
        // through Tabs to Btn yields "Tabs/Btn", and a null obj yields an empty string.
        string paht = string.Empty;
        if(null != obj)
        {
            Transform tf = obj.transform;
            while(true)
            {
                paht = tf.name + paht;
                tf = tf.parent;
                if(null != tf && false == tf.name.Equals(uiInstance.ComponentName))
                {
                    paht = "/" + paht;
                }
                else
                {
                    break;
                }
            }
        }
        return paht;
    }

    /// <summary>
    /// 获取标题文本
    /// </summary>
    /// <returns>The title text.</returns>
    /// <param name="classify">分类索引号</param>
    public string GetTitleText(int classify)
    {
        TranslationConfig titleText = null;
        // The argument is cast to EnumBuildClassify and looked up by enum value, not by the tab
        // order of buildClassifyList. Any unmatched value returns an empty string.
        switch((EnumBuildClassify)classify)
        {
            case EnumBuildClassify.Defense:
                {
                    titleText = DataCenter.Instance.GetConfigData<TranslationConfig>(50254);
                }
                break;

            case EnumBuildClassify.Resources:
                {
                    titleText = DataCenter.Instance.GetConfigData<TranslationConfig>(50255);
                }
                break;

            case EnumBuildClassify.Facility:
                {
                    titleText = DataCenter.Instance.GetConfigData<TranslationConfig>(50256);
                }
                break;
            case EnumBuildClassify.Trap:
                {
                    titleText = DataCenter.Instance.GetConfigData<TranslationConfig>(50257);
                }
                break;
        }
        if(null != titleText)
        {
            return titleText.text;
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取信息文本
    /// </summary>
    /// <returns>The info text.</returns>
    /// <param name="configId">配置ID</param>
    /// <param name="index">信息索引号</param>
    public string[] GetInfoText(int configId, int index)
    {
        // An index outside 0 to 3 leaves both strings empty.
        string[] infoText = {string.Empty, string.Empty};
        ConstructionConfig config = DataCenter.Instance.GetConfigData<ConstructionConfig>(configId);
        ConstructionConfig newConfig = DataCenter.Instance.GetConfigData<ConstructionConfig>(configId);
        TranslationConfig translationCfg = null;
        int value = 0;
        switch(index)
        {
            case 0:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(50263);
                    value = (int)newConfig.Attribute.maxHp;
                }
                break;

            case 1:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(50264);
                    value = int.Parse(config.buildTime.ToString());
                }
                break;

            case 2:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(50265);
                    value = int.Parse(config.harvestLimit.ToString());
                }
                break;

            case 3:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(50266);
                    // When Resours is null, value stays 0, so "--" is shown.
                    if(null != config.Resours)
                    {
                        value = int.Parse(config.Resours.ItemQuantity.ToString());
                    }
                }
                break;
        }

        if(null != translationCfg)
        {
            infoText[0] = translationCfg.text;
            // Values of zero or below are shown as "--" instead of a number.
            infoText[1] = (value <= 0) ? ("--") : (value.ToString());
        }

        return infoText;
    }

    /// <summary>
    /// 获取属性文本
    /// </summary>
    /// <returns>The attr text.</returns>
    /// <param name="configId">配置ID</param>
    /// <param name="index">属性索引号</param>
    public string[] GetAttrText(int configId, int index)
    {
        // The label comes from a fixed ShipAttrIdConfig ID for each index 0 to 7, and any other
        // index returns two empty strings.
        string[] attrText = {string.Empty, string.Empty};
        ShipAttrIdConfig translationCfg = null;
        ConstructionAttrConfig config = DataCenter.Instance.GetConfigData<ConstructionAttrConfig>(configId);
        int value = 0;
        switch(index)
        {
            case 0:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(105);
                    value = int.Parse(config.gunPower.ToString());
                }
                break;

            case 1:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(107);
                    value = int.Parse(config.aaPower.ToString());
                }
                break;

            case 2:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(106);
                    value = int.Parse(config.torpedoPower.ToString());
                }
                break;

            case 3:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(109);
                    value = int.Parse(config.hit.ToString());
                }
                break;

            case 4:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(102);
                    value = int.Parse(config.armor.ToString());
                }
                break;

            case 5:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(110);
                    value = int.Parse(config.range.ToString());
                }
                break;

            case 6:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(103);
                    value = int.Parse(config.torpedoArmor.ToString());
                }
                break;

            case 7:
                {
                    translationCfg = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(113);
                    value = int.Parse(config.reload.ToString());
                }
                break;
        }

        if(null != translationCfg)
        {
            attrText[0] = translationCfg.name;
            // As in GetInfoText, a value of zero or below is shown as "--".
            attrText[1] = (value <= 0) ? ("--") : (value.ToString());
        }

        return attrText;
    }

    /// <summary>
    /// 获取简绍文本
    /// </summary>
    /// <returns>The sketch text.</returns>
    /// <param name="configId">配置ID</param>
    public string GetSketchText(int configId)
    {
        // The text always comes from translation 50261, whatever configId is passed.
        TranslationConfig info = DataCenter.Instance.GetConfigData<TranslationConfig>(50261);
        return info.text;
    }

    /// <summary>
    /// 获取时间戳(格式化以生僻的时间计量单位为主)
    /// </summary>
    /// <returns>The time by format.</returns>
    /// <param name="seconds">Seconds.</param>
    public string GetTimeByFormat(long seconds)
    {
        // The formatting is left entirely to CommonFunction.GetTimeByFormat.
        return CommonFunction.GetTimeByFormat (seconds);
    }
}
