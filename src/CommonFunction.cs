/*
 * Static helpers shared by the UI and gameplay code. They sort and filter ship lists, load and
 * place prefabs, ship models and weapon models, and map config ids to sprites and translated text.
 * They also test unlock conditions against UserManager state, format durations and process reward
 * packets. Almost every method reads configs from DataCenter and loads assets synchronously
 * through AssetManager, so each call returns a finished result. The only shared state is
 * mItemChange and shipIdStrs. ShowDogShips_items fills them, and then each ShowDogs call takes the
 * next queued warship until the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Summoner;
using Game.UI;
using Game.Config;
using UnityEngine.EventSystems;
using Game.Event;
using NetProto.Proto;
using JetBrains.Annotations;
using PigeonCoopToolkit.Effects.Trails;
using System.Linq;

public class CommonFunction
{
    /// <summary>
    /// Reward packet kept by ShowDogShips_items so that ShowDogs can open the reward dialog after
    /// the queued warship screens. It is overwritten on every ShowDogShips_items call.
    /// </summary>
    public static NetProto.Proto.item_change_info mItemChange;
    /// <summary>
    /// Sorts the given list in place and returns the same instance. Ships in a formation always
    /// come first, ordered by ascending team number. After that the comparer depends on the order
    /// type. starDown only flips the star direction.
    /// </summary>
    public static List<WarShipProfile> GetShipProfileByOrderType(List<WarShipProfile> list, CardOrderType type, bool starDown = false)
    {
      // Order types without a case here leave the list in its incoming order.
      switch (type)
        {
            case CardOrderType.Level://按照等级排序
                // The delegate parameters are named (b, a), but List.Sort passes them as (x, y). A
                // positive return places b after a. So "a.Level > b.Level returns 1" means the
                // higher level goes first.
                list.Sort(delegate(WarShipProfile b, WarShipProfile a)
                {
                    // The UserManager lookups run on every comparison, so a sort of n ships makes
                    // about n log n formation and team queries.
                    bool bIsOnFormation = Singleton<UserManager>.Instance.IsInFormation(b.WarshUnId);
                    bool aIsOnFormation = Singleton<UserManager>.Instance.IsInFormation(a.WarshUnId);

                    int bIsOnFormationTeamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(b.WarshUnId);
                    int aIsOnFormationTeamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(a.WarshUnId);

                    // A ship outside any formation goes after one inside. Returning 1 moves b
                    // behind a.
                    if (!bIsOnFormation)
                    {
                        if (aIsOnFormation)
                            return 1;
                    }

                    if (bIsOnFormation && !aIsOnFormation)
                        return -1;

                    // The team number is compared only when both ships are in a formation. Equal
                    // team numbers fall through to the level rules.
                    if (bIsOnFormation)
                    {
                        if (aIsOnFormation)
                        {
                            if (bIsOnFormationTeamNum < aIsOnFormationTeamNum)
                                return -1;
                            else if (bIsOnFormationTeamNum > aIsOnFormationTeamNum)
                                return 1;
                        }
                    }

                    // Level is descending. For example, b at level 30 and a at level 50, both out
                    // of formation: a.Level > b.Level returns 1, so the level-50 ship comes first.
                    if (a.Level > b.Level)
                        return 1;
                    if (a.Level < b.Level)
                        return -1;

                    // By default star is descending among equal levels. With starDown true, a
                    // higher-starred a returns -1, so b with fewer stars comes first and the order
                    // becomes ascending.
                    if (a.WarshipStar > b.WarshipStar)
                        return starDown ? -1 : 1;
                    if (a.WarshipStar < b.WarshipStar)
                        return starDown ? 1 : -1;

                    // ConfigId is the last tie-breaker and is descending. List.Sort is unstable,
                    // so ships equal on every key may end up in any relative order.
                    if (a.ConfigId > b.ConfigId)
                        return 1;
                    if (a.ConfigId < b.ConfigId)
                        return -1;
                    return 0;
                });
                break;
            case CardOrderType.Star://按照星级排序
                // Same formation rules as the level order, but star is checked before level. Level
                // and ConfigId then break ties, both descending.
                list.Sort(delegate(WarShipProfile b, WarShipProfile a)
                {
                    bool bIsOnFormation = Singleton<UserManager>.Instance.IsInFormation(b.WarshUnId);

                    bool aIsOnFormation = Singleton<UserManager>.Instance.IsInFormation(a.WarshUnId);

                    int bIsOnFormationTeamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(b.WarshUnId);
                    int aIsOnFormationTeamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(a.WarshUnId);

                    if (!bIsOnFormation)
                    {
                        if (aIsOnFormation)
                            return 1;
                    }

                    if (bIsOnFormation && !aIsOnFormation)
                        return -1;

                    if (bIsOnFormation)
                    {
                        if (aIsOnFormation)
                        {
                            if (bIsOnFormationTeamNum < aIsOnFormationTeamNum)
                                return -1;
                            else if (bIsOnFormationTeamNum > aIsOnFormationTeamNum)
                                return 1;
                        }
                    }

                    // For example, two free ships with stars 3 (b) and 5 (a): a.WarshipStar >
                    // b.WarshipStar returns 1, so the 5-star ship leads unless starDown is set.
                    if (a.WarshipStar > b.WarshipStar)
                        return starDown ? -1 : 1;
                    if (a.WarshipStar < b.WarshipStar)
                        return starDown ? 1 : -1;
                    if (a.Level > b.Level)
                        return 1;
                    if (a.Level < b.Level)
                        return -1;
                    if (a.ConfigId > b.ConfigId)
                        return 1;
                    if (a.ConfigId < b.ConfigId)
                        return -1;
                    return 0;
                });
                break;
            case CardOrderType.GetOrder:
                // Keeps the formation ordering and then orders the remaining ships by InstanceId
                // alone.
                list.Sort(delegate(WarShipProfile b, WarShipProfile a)
                {
                    bool bIsOnFormation = Singleton<UserManager>.Instance.IsInFormation(b.WarshUnId);

                    bool aIsOnFormation = Singleton<UserManager>.Instance.IsInFormation(a.WarshUnId);

                    int bIsOnFormationTeamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(b.WarshUnId);
                    int aIsOnFormationTeamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(a.WarshUnId);

                    if (!bIsOnFormation)
                    {
                        if (aIsOnFormation)
                            return 1;
                    }

                    if (bIsOnFormation && !aIsOnFormation)
                        return -1;

                    if (bIsOnFormation)
                    {
                        if (aIsOnFormation)
                        {
                            if (bIsOnFormationTeamNum < aIsOnFormationTeamNum)
                                return -1;
                            else if (bIsOnFormationTeamNum > aIsOnFormationTeamNum)
                                return 1;
                        }
                    }

                    // The arguments are passed as a.CompareTo(b), which reverses the natural
                    // order, so larger InstanceIds sort first.
                    return a.InstanceId.CompareTo(b.InstanceId);
                });
                break;

        }
        // Callers get back the list they passed in, now reordered. No copy is made.
        return list;
    }

    /// <summary>
    /// Always returns a new list and never changes allList. For a concrete type it keeps only ships
    /// whose Class matches.
    /// </summary>
    public static List<WarShipProfile> GetShipProfileByDisplayType(List<WarShipProfile> allList, ShipType type)
    {
        List<WarShipProfile> list = new List<WarShipProfile>();
        // ShipType.Default acts as "all": every element is copied over, null entries included.
        if (ShipType.Default != type)
        {
            for (int i = 0; i < allList.Count; i++)
            {
                // Null entries are skipped only in the filtered branch.
                if (null != allList[i])
                {
                    if (allList[i].Class == type)
                    {
                        list.Add(allList[i]);
                    }
                }
            }
        }
        else
        {
          for (int i = 0; i < allList.Count; i++)
          {
            list.Add(allList[i]);
          }
        }
        return list;
    }

    /// <summary>
    /// 生成指定的prefab，且设置父物体
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject CreatPrefab(Transform parent, string name)
    {
        // Loads the named prefab synchronously. When a parent is given, it parents the object
        // under it with an identity local transform and the parent's layer. Returns null if the
        // load fails.
        GameObject created = AssetManager.LoadGameObjectSync(name);
        RectTransform objT = null != created ? created.transform as RectTransform : null;
        // With a parent, the prefab root must be a RectTransform; otherwise objRT is null and the
        // next call throws. With a null parent the object is returned unparented and untouched.
        if (null != created && null != parent)
        {
            RectTransform objRT = created.transform as RectTransform;
            objRT.SetParent(parent);
            objRT.localPosition = Vector3.zero;
            objRT.localRotation = Quaternion.identity;
            objRT.localScale = Vector3.one;
            objRT.anchorMin = objT.anchorMin;
            objRT.anchorMax = objT.anchorMax;
            objRT.offsetMin = objT.offsetMin;
            objRT.offsetMax = objT.offsetMax;
            // The layer is set only on the root, not on its children.
            created.layer = parent.gameObject.layer;
        }

        return created;
    }

    /// <summary>
    /// Reports whether the buff appears in the skill's BuffList. A null buff gives false without
    /// touching skill; otherwise skill must be non-null.
    /// </summary>
    public static bool CheckBuffOnScientific(SkillConfig skill, SkillBuffConfig buff)
    {
        if (null == buff)
        {
            return false;
        }
        else
        {
            List<SkillBuffConfig> allBuffList = skill.BuffList;
            for (int i = 0; i < allBuffList.Count; i++)
            {
                // Entries match by name only, so two different buff configs with the same name
                // count as present.
                if (allBuffList[i].name == buff.name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Fills uiText with the translation entry id, formatted with the display name of the ship
    /// type. It does nothing when uiText is null or either translation entry is missing.
    /// </summary>
    public static void GetShipTypeText(ShipType type, UITextIDEnum id, Text uiText = null)
    {
        TranslationConfig tranConfigType = null;
        // Each listed ShipType maps to a fixed translation entry. Types without a case, such as
        // Hangmu and DogShip, use the same entry as Default.
        switch(type)
        {
            case ShipType.Default:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73107);
                break;
            case ShipType.Quzhu:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73067);
                break;
            case ShipType.Qingzhu:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73068);
                break;
            case ShipType.Zhongzhu:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73069);
                break;
            case ShipType.Zhanlie:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73071);
                break;
            case ShipType.Qinghang:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73070);
		break;
	    case ShipType.Zhanghang:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73072);
                break;
            default:
                tranConfigType = DataCenter.Instance.GetConfigData<TranslationConfig>(73107);
                break;
        }

        // Both configs are read before uiText is checked, so a null uiText still costs two
        // lookups.
        var config = DataCenter.Instance.GetConfigData<TranslationConfig>((int)id);
        if (null == config || uiText == null || tranConfigType == null)
        {
            return;
        }
        // The type's text is the only format argument passed to SetText.
        config.SetText(uiText, new object[] { tranConfigType.text });
    }

    /// <summary>
    /// 播放指定模型指定动画
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="shipName">船模型名称</param>
    public static GameObject CreatShipMode(Transform parent, string shipName)
    {
        // Loads a ship model by name, parents it under parent with zero local position and
        // identity rotation, and names it after shipName. Returns null with a warning when the
        // load fails.
        var go = AssetManager.LoadGameObjectSync(shipName);
        if (null == go)
        {
            UDebug.LogWarning("model path is not exit");
            return null;
        }
        // Local scale is left as the prefab had it. A null parent leaves the model at the scene
        // root.
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        // The instance is renamed to the exact asset name, so later lookups by name do not depend
        // on how the loader names instances.
        go.name = shipName;
        return go;
    }

    /// <summary>
    /// 获得船模型详情界面父容器
    /// </summary>
    /// <returns></returns>
    public static GameObject GetShipDetalModelParent()
    {
        // The absolute-path search reuses a ShipModel already parented under HighModel.
        // GameObject.Find only returns active objects, so an inactive hierarchy falls through to
        // the load below.
        var go = GameObject.Find("HighModel/ShipModel/Model/CharacterDetailModel");
        if (null == go)
        {
            // Falls back to loading a fresh ShipModel. If that load fails, GetShipModel returns
            // null and this line throws.
            var parentgo = GetShipModel();
            go = parentgo.transform.Find("Model/CharacterDetailModel").gameObject;
        }
        return go;
    }

    /// <summary>
    /// 获得船模型与摄像机
    /// </summary>
    /// <returns></returns>
    public static GameObject GetShipModel()
    {

        // Each call loads a new ShipModel instance, so the callers first try GameObject.Find to
        // avoid duplicates.
        GameObject go = AssetManager.LoadGameObjectSync("ShipModel");
        if (null == go)
        {
            UDebug.LogWarning("ship modle is null");
            return null;
        }
        // Parenting under HighModel and renaming to "ShipModel" is what makes the
        // "HighModel/ShipModel/..." paths in GetShipDetalModelParent and RenderModelCamera match
        // on later calls.
        GameObject high = GameObject.Find("HighModel");
        if (high)
        {
            go.transform.SetParent(high.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.name = "ShipModel";
        }
        else
        {
            // Without HighModel the model stays where it was loaded and is still returned. Later
            // absolute-path searches will then miss it.
            UDebug.LogWarning("HighModel is null");
        }

        return go;
    }
    /// <summary>
    /// 得到3d渲染的摄像机
    /// </summary>
    /// <returns></returns>
    public static Camera RenderModelCamera()
    {
        // Same find-or-load pattern as GetShipDetalModelParent. The found object must carry a
        // Camera component, or null is returned.
        var go = GameObject.Find("HighModel/ShipModel/ShipModelCamera");
        if (null == go)
        {
            var parentgo = GetShipModel();
            go = parentgo.transform.Find("ShipModelCamera").gameObject;
        }
        return go.GetComponent<Camera>();
    }

    public static Sprite GetWeaponSizeIcon(int itemid)
    {
        // Builds a sprite name from the weapon's size and fetches it from the "card" atlas.
        // Returns null for an unknown weapon id or a missing sprite.
        WeaponConfig weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>(itemid);
        if (null == weaponConfig)
        {
            return null;
        }
        string spriteName = "type_";
        Sprite result = null;
        // A size without a case leaves the name as the bare prefix "type_", which is then fetched
        // as is.
        switch (weaponConfig.Size)
        {
            case EnumWeaponSize.S:
                spriteName += "s";
                break;
            case EnumWeaponSize.M:
                spriteName += "m";
                break;
            case EnumWeaponSize.L:
                spriteName += "l";
                break;
            case EnumWeaponSize.XL:
                spriteName += "xl";
                break;
            case EnumWeaponSize.A:
                spriteName += "a";
                break;
            case EnumWeaponSize.SA:
                spriteName += "sa";
                break;
        }
        // The error log records both the item id and the sprite name that failed to resolve.
        result = AssetManager.FetchSpriteSync("card", spriteName);
        if (null == result)
        {
            Debug.LogError("报错物品ID:" + itemid + ";报错资源名:" + spriteName + ";");
            return null;
        }
        return result;
    }

    #region 资源是否到达上限
    /// <summary>
    /// 检测资源是否到达上线
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool CheckResIsLimit(int id)
    {
        // Only resource ids 1, 2 and 3 are checked. All three share the single ConstResLimit
        // value, and each shows its own tip text when at or above it. Any other id returns false
        // with no tip.
        int userCurResCount = Singleton<UserManager>.Instance.GetResouceAmount((uint)id);
        // The limit config is read before the switch, so it must exist whenever id is 1, 2 or 3.
        ConstConfig resConst = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstResLimit");
        switch (id)
        {
            case 1:
                // The compare is inclusive, so an amount exactly equal to the limit already counts
                // as capped and shows the tip.
                if (userCurResCount >= resConst.value)
                {
                    UIBase<ShowTipsUI>.Instance.ShowTips(Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50505).text, 1);
                    return true;
                }
                return false;
            case 2:
                if (userCurResCount >= resConst.value)
                {
                    UIBase<ShowTipsUI>.Instance.ShowTips(Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50506).text, 1);
                    return true;
                }
                return false;
            case 3:
                if (userCurResCount >= resConst.value)
                {
                    UIBase<ShowTipsUI>.Instance.ShowTips(Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50507).text, 1);
                    return true;
                }
                return false;
            default:
                return false;
        }
    }
    #endregion

    /// <summary>
    /// 获取对应IDItem的星级
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static int GetItemStars(int itemId)
    {
        // Returns the item's star or quality, taken from whichever config table its itemType
        // points to. The ItemConfig must exist, or this line throws.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        string type = config.itemType;
        int result = 1;
        // Res, Item, Box and the skin types use the quality on ItemConfig itself. Warship uses
        // WarshipConfig.star, and Weapon and Equipment use the quality from their own tables.
        if (type == "Res" || type == "Item" || type == "Box")
        { result = config.quality; }
        else if (type == "Warship")
        { result = DataCenter.Instance.GetConfigData<WarshipConfig>(itemId).star; }
        else if (type == "Weapon")
        { result = DataCenter.Instance.GetConfigData<WeaponConfig>(itemId).quality; }
        else if (type == "Equipment")
        { result = DataCenter.Instance.GetConfigData<FittingConfig>(itemId).quality; }
        else if (type == "GirlSkin" || type == "ShipSkin")
        { result = config.quality; }
        // Any itemType not listed, RandomBox included, keeps the default of 1.
        return result;
    }

    /// <summary>
    /// 等级是否解锁
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public static bool IsLevelUnlocked(int levelID)
    {
        // A missing config counts as locked. Otherwise the level's unlock list is checked with
        // MeetAllCondition and no tips are shown.
        LevelConfig data = DataCenter.Instance.GetConfigData<LevelConfig>(levelID);
        if (data != null)
        {
            bool unlocked = MeetAllCondition(data.UnLockCondition);
            return unlocked;
        }
        return false;
    }

    /// <summary>
    /// 章节是否解锁
    /// </summary>
    /// <param name="chapterID"></param>
    /// <returns></returns>
    public static bool IsChapterUnlocked(int chapterID)
    {
        // Same as IsLevelUnlocked, but reads the unlock list from ChapterConfig.
        ChapterConfig data = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterID);
        if (data != null)
        {
            bool unlocked = MeetAllCondition(data.UnLockCondition);
            return unlocked;
        }
        return false;
    }

    /// <summary>
    /// 模块是否解锁
    /// </summary>
    /// <param name="modelID"></param>
    /// <returns></returns>
    public static bool IsModelUnlocked(int modelID)
    {
        // Same pattern for ChapterSetConfig entries, looked up by modelID.
        ChapterSetConfig data = DataCenter.Instance.GetConfigData<ChapterSetConfig>(modelID);
        if (data != null)
        {
            bool unlocked = MeetAllCondition(data.UnLockCondition);
            return unlocked;
        }
        return false;
    }

    /// <summary>
    /// 判断该条件是否满足
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public static bool MeetAllCondition(List<UnlockOrShowCondition> condition,bool showTip=false)
    {
        // Every condition must pass, and the loop returns false at the first one that fails. Only
        // that condition's tip is shown when showTip is set. An empty list passes.
        for (int i = 0; i < condition.Count; i++)
        {
            EnumLockAndShowType type = condition[i].ConditionType();
            switch (type)
            {
                // A None entry returns true at once, so any conditions after it in the list are
                // not checked.
                case EnumLockAndShowType.None:
                    {
                        return true;
                    }
                case EnumLockAndShowType.LevelComplete:
                    {
                        // GetLevelRate is a fraction scaled to percent here, while value is a
                        // percent. For example, a rate of 0.5 becomes 50, which fails against a
                        // required value of 60.
                        float levelRate = UserManager.Instance.GetLevelRate(condition[i].key) * 100;
                        if (levelRate < condition[i].value)
                        {
                            if (showTip)
                            {
                                // The tip splits the decimal key into digits: first digit is the
                                // mode, next two the chapter, next two the level. For example, key
                                // 10203 gives mode 1, chapter 2, level 3. Keys shorter than five
                                // digits make Substring throw.
                                int modeID = int.Parse(condition[i].key.ToString().Substring(0, 1));
                                int chapterID = int.Parse(condition[i].key.ToString().Substring(1, 2));
                                int levelID = int.Parse(condition[i].key.ToString().Substring(3, 2));
                                ChapterSetConfig chapterSet = DataCenter.Instance.GetConfigData<ChapterSetConfig>(modeID);
                                string modeName = DataCenter.Instance.GetConfigData<TranslationConfig>(chapterSet.modeName).text;
                                string tipText = DataCenter.Instance.GetConfigData<TranslationConfig>(11013101).text;
                                // The mode name, chapter number and level number fill the tip
                                // template in that order.
                                UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(tipText, modeName, chapterID, levelID), 1);
                            }
                            return false;
                        }
                        continue;
                    }
                case EnumLockAndShowType.PlayerLevel:
                    {
                        // key is the lowest allowed player level and value the highest, both
                        // inclusive. With key 10 and value 30, level 9 fails, 30 passes and 31
                        // fails.
                        if (condition[i].key > UserManager.Instance.PlayerLevel || UserManager.Instance.PlayerLevel > condition[i].value)
                        {
                            if (showTip)
                            {
                                string shValue = DataCenter.Instance.GetConfigData<TranslationConfig>(11020064).text;
                                // The tip shows only the lower bound, even when the failure came
                                // from being above the upper bound.
                                UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(shValue, condition[i].key), 1);
                            }
                            return false;
                        }
                        continue;
                    }
                case EnumLockAndShowType.ActivityKillNum:
                    {
                        // The LevelConfig for the key must exist, and its first limitLoot entry
                        // must convert to an integer. With no saved point data, the kill count
                        // stays 0.
                        LevelConfig chapterTypeConfig = DataCenter.Instance.GetConfigData<LevelConfig>(condition[i].key);
                        ActivityChapterData.PointData levelData = UserManager.Instance.GetActivityPointData(condition[i].key);
                        int zhanShaTimes = 0;
                        if (levelData != null)
                        {
                            zhanShaTimes = levelData.zhanShaTimes;
                        }
                        int limitLootTime = Convert.ToInt32(chapterTypeConfig.limitLoot[0]);
                        float maxKillRate = condition[i].value;
                        // zhanShaTimes / limitLootTime is computed in floating point before the
                        // compare. For example, 3 kills over a limit of 4 gives 0.75.
                        if ((float)zhanShaTimes / limitLootTime < maxKillRate)
                        {
                            if (showTip)
                            {
                                // With showTip set, this branch only logs an error; no tip UI is
                                // shown.
                                Debug.LogError("TIP未装载!");
                            }
                            return false;
                        }
                    }
                    continue;
                default:
                    // Condition types with no case fail the whole check.
                    return false;
            }
        }
        // Reached only when every condition passed or the list was empty.
        return true;
    }

    /// <summary>
    /// 判断条件其中之一满足即可
    /// </summary>
    /// <param name="condition">需要的条件</param>
    /// <returns></returns>
    public static bool MeetOneCondition(List<UnlockOrShowCondition> condition)
    {
        // Passes as soon as any condition holds. Condition types with no case are skipped rather
        // than failing, and an empty list returns false.
        for (int i = 0; i < condition.Count; i++)
        {
            EnumLockAndShowType type = condition[i].ConditionType();
            switch (type)
            {
                case EnumLockAndShowType.None:
                    {
                        return true;
                    }
                case EnumLockAndShowType.LevelComplete:
                    {
                        // The scaling is mirrored from MeetAllCondition: the raw rate is compared
                        // with value divided by 100 instead of multiplying the rate by 100.
                        if (Singleton<UserManager>.Instance.GetLevelRate(condition[i].key) >= (condition[i].value / 100))
                        {
                            return true;
                        }
                        break;
                    }
                case EnumLockAndShowType.PlayerLevel:
                    {
                        // Same inclusive key-to-value range as MeetAllCondition, written as a
                        // positive test.
                        if (condition[i].key <= Singleton<UserManager>.Instance.PlayerLevel && Singleton<UserManager>.Instance.PlayerLevel <= condition[i].value)
                        {
                            return true;
                        }
                        break;
                    }
                case EnumLockAndShowType.ActivityKillNum:
                    {
                        LevelConfig chapterTypeConfig = DataCenter.Instance.GetConfigData<LevelConfig>(condition[i].key);
                        ActivityChapterData.PointData levelData = UserManager.Instance.GetActivityPointData(condition[i].key);
                        int zhanShaTimes = 0;
                        if (levelData != null)
                        {
                            zhanShaTimes = levelData.zhanShaTimes;
                        }
                        int limitLootTime = Convert.ToInt32(chapterTypeConfig.limitLoot[0]);
                        float maxKillRate = condition[i].value;
                        // Uses the same floating-point division as MeetAllCondition.
                        if ((float)zhanShaTimes / limitLootTime >= maxKillRate)
                        {
                            return true;
                        }
                    }
                    // The break only leaves the switch, so the loop moves on to the next
                    // condition.
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// 检测字符串时间戳是否在某个范围内（从3:00到5:00就是3 * 3600,  5 * 3600）
    /// </summary>
    public static bool CheckTimeIsStart(long startTime, long endTime)
    {
        // Compares the server's time of day, in seconds since midnight, with an inclusive
        // [startTime, endTime] window. The date is ignored. For example, 04:00 is 14400, which
        // falls inside 3*3600 to 5*3600.
        var serverTime = TimeManager.Instance.ServerTime;
        // The TimeSpan has zero days, so TotalSeconds holds only the time of day plus the
        // millisecond fraction.
        var seconds = new TimeSpan(0, serverTime.Hour, serverTime.Minute, serverTime.Second, serverTime.Millisecond);
        if (seconds.TotalSeconds >= startTime && seconds.TotalSeconds <= endTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 获得离活动结束剩余时间
    /// </summary>
    /// <param name="endTime"></param>
    /// <returns></returns>
    public static long GetEndTime(long endTime)
    {
        // Returns endTime minus the current seconds since midnight on the server clock. The result
        // is negative once that time of day has passed. For example, endTime 18000 at 04:30
        // (16200) gives 1800.
        var serverTime = TimeManager.Instance.ServerTime;
        var seconds = new TimeSpan(0, serverTime.Hour, serverTime.Minute, serverTime.Second, serverTime.Millisecond);
        return endTime - (long)seconds.TotalSeconds;
    }

    /// <summary>
    /// 检测活动是否开启
    /// </summary>
    /// <param name="activityId">活动id</param>
    /// <returns></returns>
    public static bool CheckActivityIsStart(int activityId)
    {
        // Only the first ActiveDataItem counts. A missing config or an empty list means not
        // started.
        ActivityTypeConfig configData = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
        if (configData != null && configData.ActiveDataItemList.Count > 0)
        {
            long starTime = TimeManager.Instance.GetTimeStamp(configData.ActiveDataItemList[0].startTime);
            long endTime = TimeManager.Instance.GetTimeStamp(configData.ActiveDataItemList[0].endTime);
            long nowTime = TimeManager.Instance.GetCurServerTimeStamp();
            // The window is half-open: the start instant counts as open, the end instant as
            // closed.
            if (nowTime >= starTime && nowTime < endTime)
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// 设置炮类型 
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="weaponID"></param>
    public static void SetWeaponType(Transform trans, int weaponID)
    {
        // The transform must have children named "T" and "airtypeBg", or Find returns null and
        // this throws. Each badge is shown only when its sprite resolved.
        var tGo = trans.Find("T").gameObject;
        var airTypeGo = trans.Find("airtypeBg").gameObject;
        Sprite tSprite = GetWeaponTagSprite(weaponID);
        Sprite airTypeSprite = GetAirTypeSprite(weaponID);

        // Setting active first and then reading activeSelf means the sprite is assigned only to
        // badges that are now visible.
        tGo.SetActive(tSprite != null);
        airTypeGo.SetActive(airTypeSprite != null);
        if (tGo.activeSelf)
        {
            UnityEngine.UI.Image image = trans.Find("T/num").GetComponent<Image>();
            image.sprite = tSprite;
        }
        if (airTypeGo.activeSelf)
        {
            Image image = trans.Find("airtypeBg/airtype").GetComponent<Image>();
            image.sprite = airTypeSprite;
        }
    }

    /// <summary>
    /// 获得飞机类型图标
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static Sprite GetAirTypeSprite(int itemId)
    {
        // Returns a sprite only for items whose ItemConfig type is "Weapon" and that have a
        // WeaponConfig. Any other item gives null.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        if (null == config)
        {
            return null;
        }
        if (config.itemType != "Weapon")
        {
            return null;
        }
        WeaponConfig weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>(itemId);
        if (weaponConfig == null)
        {
            return null;
        }
        // Weapon type values 4, 5 and 6 each select a fixed sprite from the "card" atlas. Every
        // other value returns null.
        switch (weaponConfig.type)
        {
            case 4:
                return AssetManager.FetchSpriteSync("card", "t_air_zhan");
            case 5:
                return AssetManager.FetchSpriteSync("card", "t_air_bao");
            case 6:
                return AssetManager.FetchSpriteSync("card", "t_air_gong");
        }
        return null;
    }

    /// <summary>
    /// 获取炮的标志
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static Sprite GetWeaponTagSprite(int itemId)
    {
        // Same gating as GetAirTypeSprite, but keyed on classTag.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        if (null == config)
        {
            return null;
        }
        if (config.itemType != "Weapon")
        {
            return null;
        }
        var weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>(itemId);
        if (weaponConfig == null)
            return null;

        // classTag 1, 2 and 3 map to "t1", "t2" and "t3". Any other value returns null, which
        // hides the "T" badge in SetWeaponType.
        switch (weaponConfig.classTag)
        {
            case 1:
                return AssetManager.FetchSpriteSync("card", "t1");
            case 2:
                return AssetManager.FetchSpriteSync("card", "t2");
            case 3:
                return AssetManager.FetchSpriteSync("card", "t3");
        }
        return null;
    }

    /// <summary>
    /// 根据ShipType改变图片
    /// </summary>
    /// <param name="img"></param>
    /// <param name="shipType"></param>
    public static void GetShipTypeIconNameByType(Image img,ShipType shipType)
    {
        // Appends a per-type suffix to the icon prefix and assigns the sprite from the "card"
        // atlas to img.
        string bg = "zd_tix_icon_";
        switch (shipType)
        {
            // Default and out-of-range values only log an error, so the bare prefix is fetched.
            case ShipType.Default:
                Debug.LogError("船的类型枚举为默认,但并没有默认图标!");
                break;
            case ShipType.Quzhu:
                bg += "quzhu";
                break;
            case ShipType.Qingzhu:
                bg += "qingxun";
                break;
            case ShipType.Zhongzhu:
                bg += "zhongxun";
                break;
            case ShipType.Zhanlie:
                bg += "zhanlie";
                break;
            case ShipType.Qinghang:
                bg += "qinghang";
                break;
            case ShipType.Zhanghang:
                bg += "zhenghang";
                break;
            // Hangmu logs an error and reuses the Zhanghang sprite.
            case ShipType.Hangmu:
                Debug.LogError("船的类型是航母,但是没有航母的图标!");
                bg += "zhenghang";
                break;
            case ShipType.DogShip:
                bg += "exp";
                break;
            default:
                Debug.LogError("船的类型枚举配置不在代码枚举的范围内!");
                break;
        }
        // The sprite is assigned even if the fetch returned null, which clears the image.
        img.sprite = AssetManager.FetchSpriteSync("card", bg);
    }


    /// <summary>
    /// 物品转成图片展示
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="itemId"></param>
    public static void SetItemTransform(Transform trans, int itemId)
    {
        // Configures an item slot template. It needs children named ICONBag, ICONBag/img,
        // iconRoleMask, iconRoleMask/iconRole, fittingIcon, num, addbg and iconBg. It picks which
        // icon holder to show and fills it, then sets the quality background.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        if (null == config)
        {
            Debug.LogError("itemid错误");
            return;
        }

        string itemType = config.itemType;
        Sprite sprite = null;
        Image targetIcon = null;
        // Usable items take priority over itemType. They get a quality box from the ShopBox atlas
        // in ICONBag, with the item icon drawn inside.
        if (config.UseType.Contains(EnumItemUseType.Use))
        {
            trans.Find("ICONBag").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("ShopBox", "box_colour" + config.quality);
            sprite = AssetManager.FetchSpriteSync("ShopBox", config.icon);
            targetIcon = trans.Find("ICONBag/img").GetComponent<Image>();
            trans.Find("ICONBag").gameObject.SetActive(true);
            trans.Find("iconRoleMask").gameObject.SetActive(false);
            trans.Find("fittingIcon").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            trans.Find("addbg").gameObject.SetActive(true);
        }
        else if (itemType == "Res" || itemType == "Item" || itemType == "Box" || itemType == "RandomBox")
        {
            // Res, Item, Box and RandomBox load the "_s" variant of the icon into fittingIcon.
            sprite = AssetManager.LoadSpriteSync(config.icon + "_s");
            targetIcon = trans.Find("fittingIcon").GetComponent<Image>();
            trans.Find("fittingIcon").gameObject.SetActive(true);
            trans.Find("iconRoleMask").gameObject.SetActive(false);
            trans.Find("ICONBag").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            trans.Find("addbg").gameObject.SetActive(true);
        }
        else if (itemType == "Warship")
        {
            // Warships use iconMax from the ship figure, so the WarshipConfig and its
            // ShipFigureConfig must both exist.
            WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(itemId);
            string warshipName = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId).iconMax;
            sprite = AssetManager.LoadSpriteSync(warshipName);
            targetIcon = trans.Find("iconRoleMask/iconRole").GetComponent<Image>();
            trans.Find("iconRoleMask").gameObject.SetActive(true);
            trans.Find("fittingIcon").gameObject.SetActive(false);
            trans.Find("ICONBag").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            // Warships are the only branch that hides addbg.
            trans.Find("addbg").gameObject.SetActive(false);
        }
        else if (itemType == "Weapon")
        {
            // Weapons take their icon from the WeaponFigureConfig linked by figureId. Both configs
            // must exist.
            WeaponConfig weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>(itemId);
            WeaponFigureConfig weaponFigConfig = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponConfig.figureId);
            sprite = AssetManager.LoadSpriteSync(weaponFigConfig.icon);
            targetIcon = trans.Find("fittingIcon").GetComponent<Image>();
            trans.Find("fittingIcon").gameObject.SetActive(true);
            trans.Find("iconRoleMask").gameObject.SetActive(false);
            trans.Find("ICONBag").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            trans.Find("addbg").gameObject.SetActive(true);
        }
        else if (itemType == "Equipment")
        {
            FittingConfig partsConfig = DataCenter.Instance.GetConfigData<FittingConfig>(itemId);
            sprite = AssetManager.LoadSpriteSync(partsConfig.icon);
            targetIcon = trans.Find("fittingIcon").GetComponent<Image>();
            trans.Find("fittingIcon").gameObject.SetActive(true);
            trans.Find("iconRoleMask").gameObject.SetActive(false);
            trans.Find("ICONBag").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            trans.Find("addbg").gameObject.SetActive(true);
        }
        else if (itemType == "DormGift")
        {
            sprite = AssetManager.LoadSpriteSync(config.icon);
            targetIcon = trans.Find("fittingIcon").GetComponent<Image>();
            trans.Find("fittingIcon").gameObject.SetActive(true);
            trans.Find("iconRoleMask").gameObject.SetActive(false);
            trans.Find("ICONBag").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            trans.Find("addbg").gameObject.SetActive(true);
        }
        else
        {
            sprite = AssetManager.LoadSpriteSync(config.icon);
            targetIcon = trans.Find("fittingIcon").GetComponent<Image>();
            trans.Find("fittingIcon").gameObject.SetActive(true);
            trans.Find("iconRoleMask").gameObject.SetActive(false);
            trans.Find("ICONBag").gameObject.SetActive(false);
            trans.Find("num").gameObject.SetActive(true);
            trans.Find("addbg").gameObject.SetActive(true);
        }
        // targetIcon is set on every branch, so this never dereferences null. The sprite itself
        // may be null if loading failed.
        targetIcon.sprite = sprite;
        // The background uses ItemConfig.quality for every type, even warships whose stars come
        // from WarshipConfig.
        GetSmallBGSpriteNameByStarts(trans.Find("iconBg").GetComponent<Image>(), config.quality);
    }

    /// <summary>
    /// 根据星级得到小头像背景
    /// </summary>
    /// <param name="bg"></param>
    public static void GetSmallBGSpriteNameByStarts(Image bg, int star)
    {
        // Maps quality 1 to 6 to a numbered small background. Any other value leaves spriteName as
        // string.Empty, which is still passed to the loader.
        string spriteName = string.Empty;
        switch (star)
        {
            case 1:
                spriteName = "com_6sebg01";
                break;
            case 2:
                spriteName = "com_6sebg02";
                break;
            case 3:
                spriteName = "com_6sebg03";
                break;
            case 4:
                spriteName = "com_6sebg04";
                break;
            case 5:
                spriteName = "com_6sebg05";
                break;
            case 6:
                spriteName = "com_6sebg06";
                break;
            default:
                break;
        }
        bg.sprite = AssetManager.LoadSpriteSync(spriteName);
    }
    /// <summary>
    /// 根据星级得到大头相品质框
    /// </summary>
    /// <param name="bg"></param>
    public static void GetBigBGSpriteNameByStarts(Image bg, int star)
    {
        // No range check: star 7 simply asks for "colour7".
        string spriteName = "colour" + star;
        bg.sprite = AssetManager.LoadSpriteSync(spriteName);
    }

    /// <summary>
    /// 获取小头像
    /// </summary>
    /// <param name="itemId">物品ID</param>
    /// <param name="isShip">是否是船(头像原画)</param>
    /// <returns></returns>
    public static Sprite GetItemSmallIcon(int itemId, out bool isShip)
    {
        // Returns the small icon for an item and sets isShip to true only for warships. isShip is
        // always assigned, even when the config is missing and null is returned.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        isShip = false;
        if (null == config)
        {
            return null;
        }
        string itemType = config.itemType;

        Sprite sprite = null;
        // Usable items take priority and use a quality box from the "material" atlas. Res and Item
        // use their icon from the same atlas.
        if (config.UseType.Contains(EnumItemUseType.Use))
            sprite = AssetManager.FetchSpriteSync("material", "box_colour" + config.quality);
        else if (itemType.Equals("Res") || itemType.Equals("Item"))
            sprite = AssetManager.FetchSpriteSync("material", config.icon);
        else if (itemType.Equals("Warship"))
        {
            WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(itemId);
            string warshipName = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId).iconMax;
            sprite = AssetManager.LoadSpriteSync(warshipName);
            isShip = true;
        }
        else if (itemType.Equals("Weapon"))
        {
            WeaponConfig weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>(itemId);
            WeaponFigureConfig weaponFigConfig = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponConfig.figureId);
            sprite = AssetManager.LoadSpriteSync(weaponFigConfig.icon);
        }
        else if (itemType.Equals("Equipment"))
        {
            FittingConfig partsConfig = DataCenter.Instance.GetConfigData<FittingConfig>(itemId);
            sprite = AssetManager.LoadSpriteSync(partsConfig.icon);
        }
        else if (itemType.Equals("DormGift"))
        {
            sprite = AssetManager.LoadSpriteSync(config.icon);
        }

        // Types not listed here, such as Box and the skin types, return null without logging.
        return sprite;
    }

    /// <summary>
    /// 获取大头像
    /// </summary>
    /// <param name="itemId">物品ID</param>
    /// <param name="isShip">是否是船(头像原画)</param>
    /// <returns></returns>
    public static Sprite GetItemBigIcon(int itemId, out bool isShip)
    {
        // Large variant of GetItemSmallIcon. It uses the ShopBox atlas and "_s" icons, and also
        // covers skin types.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        isShip = false;
        if (null == config)
            return null;

        string itemType = config.itemType;

        Sprite sprite = null;
        // Usable items return the quality box and not the item's own icon.
        if (config.UseType.Contains(EnumItemUseType.Use))
            sprite = AssetManager.FetchSpriteSync("ShopBox", "box_colour" + config.quality);
        else if (itemType.Equals("Res") || itemType.Equals("Item"))
            sprite = AssetManager.LoadSpriteSync(config.icon + "_s");
        else if (itemType.Equals("Warship"))
        {
            WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(itemId);
            string warshipName = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId).iconMax;
            sprite = AssetManager.LoadSpriteSync(warshipName);
            isShip = true;
        }
        else if (itemType.Equals("Weapon"))
        {
            WeaponConfig weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>(itemId);
            WeaponFigureConfig weaponFigConfig = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponConfig.figureId);
            sprite = AssetManager.LoadSpriteSync(weaponFigConfig.icon);
        }
        else if (itemType.Equals("Equipment"))
        {
            FittingConfig partsConfig = DataCenter.Instance.GetConfigData<FittingConfig>(itemId);
            sprite = AssetManager.LoadSpriteSync(partsConfig.icon);
        }
        else if (itemType.Equals("DormGift"))
        {
            sprite = AssetManager.LoadSpriteSync(config.icon);
        }
        else if (itemType.Equals("GirlSkin") || itemType.Equals("ShipSkin"))
        {
            sprite = AssetManager.LoadSpriteSync(config.icon);
        }

        // The error always names config.icon, even when the failing name was a figure icon or a
        // box name.
        if (null == sprite)
        {
            Debug.LogError("报错物品ID:" + config.id + ";报错资源名:" + config.icon +";");
            return null;
        }
        return sprite;
    }

    /// <summary>
    /// 解锁性功能是否开启
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsUnlockFunctionOpen(int id)
    {
        // claimType 1 gates the function on player level and claimType 2 on a level completion
        // rate. Other claimType values stay closed. The config must exist.
        bool isOpen = false;
        FunctionOpenConfig config = DataCenter.Instance.GetConfigData<FunctionOpenConfig>(id);
        if(config.claimType == 1)
        {
			// claimLevel is a string, so a non-numeric value makes UInt32.Parse throw.
			uint curLimitLevel = UInt32.Parse(config.claimLevel);
            uint level = UserManager.Instance.PlayerLevel;
            if (level >= curLimitLevel)
            {
                isOpen = true;
            }
            else
            {
                isOpen = false;
            }
        }
        else if (config.claimType == 2)
        {
            // The percent in config becomes a fraction to match GetLevelRate. For example, rate 80
            // becomes 0.8, so a level rate of 0.75 keeps the function closed.
            float curLimitLevelRate = config.LevelRate.rate / 100.0f;
            
            float levelRate = UserManager.Instance.GetLevelRate(config.LevelRate.id);

            if (levelRate >= curLimitLevelRate)
            {
                isOpen = true;
            }
            else
            {
                isOpen = false;
            }
        }
        
        return isOpen;
    }

    #region 奖励时分秒转换
    public static string GetTimeByFormat(long seconds)
    {
        // The short overload always gives the full hh:mm:ss form.
        return GetTimeByFormat(seconds, true, true, true);
    }
    /// <summary>
    /// 奖励时分秒转换
    /// </summary>
    /// <param name="seconds"></param>
    /// <param name="isHour"></param>
    /// <param name="isMin"></param>
    /// <param name="isSec"></param>
    /// <returns></returns>
    public static string GetTimeByFormat(long seconds, bool isHour, bool isMin, bool isSec = true)
    {
        // Splits seconds into hours, minutes and seconds. For example, 3725 gives hour 1, min 2,
        // sec 5, which formats as "01:02:05".
        long hour = seconds / 3600;
        long min = (seconds - hour * 3600) / 60;
        long sec = seconds - hour * 3600 - min * 60;

        string hourstr = null;
        string minstr = null;
        string secstr = null;

        // Values under 10 get a leading zero. Hours of 100 or more print in full, so 360000
        // seconds gives "100:00:00".
        if (hour < 10)
        {
            hourstr = "0" + hour;
        }
        else
        {
            hourstr = hour.ToString();
        }

        if (min < 10)
        {
            minstr = "0" + min;
        }
        else
        {
            minstr = min.ToString();
        }

        if (sec < 10)
        {
            secstr = "0" + sec;
        }
        else
        {
            secstr = sec.ToString();
        }
        // Only three flag combinations change the layout: all three set gives h:m:s, minutes and
        // seconds gives m:s, seconds only gives s. Every other combination falls through to h:m:s.
        if (isHour)
        {
            if (isMin)
            {
                if (isSec)
                {
                    return hourstr + ":" + minstr + ":" + secstr;
                }
            }
        }
        if (!isHour)
        {
            if (isMin)
            {
                if (isSec)
                {
                    // Dropping the hour field does not add the hours into the minutes, so 3725
                    // gives "02:05".
                    return minstr + ":" + secstr;
                }
            }
        }
        if (!isHour && !isMin)
        {
            if (isSec)
            {
                return secstr;
            }
        }
        return hourstr + ":" + minstr + ":" + secstr;
    }
    #endregion

    /// <summary>
    /// 获取船的背景
    /// </summary>
    /// <param name="image"></param>
    /// <param name="starNum"></param>
    public static void GetShipBGSpriteNameByStarts(Image image, int starNum)
    {
        // Maps stars 1 to 6 to a colour frame. Other values log a warning and keep "colour1". For
        // example, 7 shows the 1-star frame.
        string resStr = "colour1";
        Color32 alphaColor = new Color32(255, 255, 255, 255);
        switch (starNum)
        {
            case 1:
                resStr = "colour1";
                break;
            case 2:
                resStr = "colour2";
                break;
            case 3:
                resStr = "colour3";
                break;
            case 4:
                resStr = "colour4";
                break;
            case 5:
                resStr = "colour5";
                break;
            case 6:
                resStr = "colour6";
                break;
            default:
                UDebug.LogWarning("GetShipBGSpriteNameByStarts failed");
                break;
        }
        // Resets the tint to opaque white before assigning, so any earlier fade or tint on the
        // image is cleared.
        image.color = alphaColor;
        image.sprite = AssetManager.LoadSpriteSync(resStr);
    }


    /// <summary>
    /// 清除拖尾效果
    /// </summary>
    /// <param name="tras"></param>
    public static void ClearTrail(Transform tras)
    {
        // Clears SmokeTrail systems and Unity TrailRenderers under the transform. The
        // parameterless GetComponentsInChildren skips inactive children, so hidden trails keep
        // their history.
        SmokeTrail[] tsts = tras.transform.GetComponentsInChildren<SmokeTrail>();
        foreach (SmokeTrail st in tsts)
        {
            st.ClearSystem(true);
        }
        TrailRenderer[] trrs = tras.transform.GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trr in trrs)
        {
            trr.Clear();
        }
    }

    /// <summary>
    /// 领装备功能介绍
    /// </summary>
    /// <param name="data"></param>
    public static void OnClickShowTips(PointerEventData data)
    {
        // Plays the click sound by sending an OldVersionVoice event before showing the tip.
        OldVersionVoiceInfo oldShipVoice = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldShipVoice);
        GameObject clicked = data.selectedObject;
        // The tip is offset by a fixed -440, -340 from the clicked object's local position, so the
        // position assumes the layout of the clicked object's parent.
        Vector3 pos = new Vector3(clicked.transform.localPosition.x - 440f, clicked.transform.localPosition.y -340f, 0);
        string curSelectName = clicked.transform.parent.name;
        int tipType = 5;
        // Tip type 5 is shown anchored to the clicked object's parent.
        UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(tipType, clicked.transform.parent, pos, true);
    }
    /// <summary>
    /// 战线太长获取时间
    /// </summary>
    /// <returns></returns>
    public static string GetDifferentTimeString(WarZoneTaskDate warZoneTaskData)
    {
        // Formats the time left until the task's Unix-second timestamp as hh:mm:ss on the server
        // clock. A timestamp already passed gives "00:00:00".
        string resTime = "00:00:00";

        string hour = "00";
        string minute = "00";
        string sec = "00";
        // The timestamp is added to 1970-01-01 and then compared directly with ServerTime, so both
        // must be on the same clock basis.
        DateTime FromPowerStone = new DateTime(1970, 1, 1);
        DateTime ToDataTime1 = FromPowerStone.AddSeconds(warZoneTaskData.Time);
        
        TimeSpan ts = ToDataTime1 - TimeManager.Instance.ServerTime;
        
        if (ts.TotalSeconds >= 0)
        {
            
            // ts.Hours is only the hour component (0 to 23), so whole days are dropped. For
            // example, 1 day 2 hours left shows "02:..".
            if (ts.Hours > 0)
            {
                if (ts.Hours > 9)
                {
                    hour = ts.Hours.ToString();
                }
                else
                {
                    hour = "0" + ts.Hours.ToString() ;
                }
            }
            // Zero components keep their "00" defaults; positive ones are padded to two digits.
            if (ts.Minutes > 0)
            {
                if (ts.Minutes > 9)
                {
                    minute = ts.Minutes.ToString();
                }
                else
                {
                    minute = "0" + ts.Minutes.ToString();
                }
            }

            if (ts.Seconds > 0)
            {
                if (ts.Seconds > 9)
                {
                    sec = ts.Seconds.ToString();
                }
                else
                {
                    sec = "0" + ts.Seconds.ToString();
                }
            }
            resTime = hour + ":" + minute + ":" + sec;
        }
        return resTime;
    }
    /// <summary>
    /// 领装备‘关闭功能介绍’的功能
    /// </summary>
    /// <param name="data"></param>
    public static void OnClickCloseTips(PointerEventData data)
    {
        GameObject clicked = data.selectedObject;       
        // Hides the AccessoriesTipsUI tip opened by OnClickShowTips.
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
    }
    /// <summary>
    /// 和服判断
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool isConst(int id)
    {
        // True when id appears in Condition2List of MiscellaneousConfig entry 61. The linear
        // search returns at the first match.
        List<int> isCount = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(61).Condition2List;
        for (int i = 0; i < isCount.Count; i++)
        {
            if (isCount[i] == id)
            {
                return true;
            }
        }

        return false;
    }


    #region Ani


    public static void PlayStartOrBackAnimation(Animation ani, string name, bool isPlayReverse)
    {
        // A null Animation only logs and returns. A clip name not on the component makes the
        // indexer return null, so nothing plays.
        if (null == ani)
        {
            UDebug.Log("ani is null");
            return;
        }
        var AniState = ani[name];
        if (AniState != null)
        {
            if (!isPlayReverse)
            {
                // Forward play resets the speed to 1, because an earlier reverse call leaves it at
                // -1.
                AniState.speed = 1;
                ani.Play(AniState.name);//播放 Ainmation 里的Clip
            }
            else
            {
                // Reverse play runs the clip with speed -1.
                AniState.speed = -1;
                ani.Play(AniState.name);
                // Time is set after Play so the reversed clip starts from its last frame and runs
                // back to the start.
                AniState.time = AniState.length;
            }
        }
    }

    #endregion

    /// <summary>
    /// 去除所有的妖精船(验证)
    /// </summary>
    /// <param name="shipList"></param>
    /// <returns></returns>
    public static List<WarShipProfile> RemoveDogShip(List<WarShipProfile> shipList)
    {
        // Returns a new list of all ships whose Class is not DogShip. The input is left unchanged
        // and must not contain null entries.
        List<WarShipProfile> list = new List<WarShipProfile>();
        for (int index = 0; index < shipList.Count; index++)
        {
            if (shipList[index].Class != ShipType.DogShip)
            {
                list.Add(shipList[index]);
            }
        }
        return list;
    }

    /// <summary>
    /// 获的MiscellaneousConfig中配置的妖精船数据
    /// </summary>
    public static Dictionary<int, int> GetDogShipsWithMiscellaneousConfig()
    {
        // Builds itemid to itemcnt pairs from the itemList of MiscellaneousConfig entry 62.
        Dictionary<int, int> dicDogShips = new Dictionary<int, int>();
        MiscellaneousConfig warshipExFindConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(62);
        List<Item> dogShips = warshipExFindConfig.itemList;
        int count = dogShips.Count;
        for (int i = 0; i < count; i++)
        {
            // Dictionary.Add throws on a repeated itemid, so each id may appear only once in the
            // config.
            dicDogShips.Add(dogShips[i].itemid, dogShips[i].itemcnt);
        }
        return dicDogShips;
    }


    /// <summary>
    /// 把所有的妖精船转化为item
    /// </summary>

    [CanBeNull]
    public static NetProto.Proto.item_change_info ChangeDogShipsToItems(NetProto.Proto.item_change_info info)
    {
        // Rewrites the packet in place and returns the same object. DogShip warships leave the
        // warship array and are appended to the item array as item_info entries with the same tid
        // and quanity. A null packet is returned as null.
        if (null != info)
        {
            // info.warship and, when it has entries, info.item must be non-null, since their
            // Length is read.
            int count = info.warship.Length;
            if (count > 0)
            {
                List<NetProto.Proto.warship_change> WarShipIdOrder = new List<NetProto.Proto.warship_change>();
                List<NetProto.Proto.item_info> DogItemIdOrder = new List<NetProto.Proto.item_info>();
                int templateId = 0;
                for (int i = 0; i < count; i++)
                {
                    templateId = (int)info.warship[i].tid;
                    // Each warship tid must have a WarshipConfig, or reading Class throws.
                    WarshipConfig config = DataCenter.Instance.GetConfigData<WarshipConfig>(templateId);

                    if (config.Class == ShipType.DogShip)
                    {
                        var itDataItem = new NetProto.Proto.item_info();
                        //设置属性
                        itDataItem.tid = info.warship[i].tid;
                        itDataItem.quanity = info.warship[i].quanity;
                        DogItemIdOrder.Add(itDataItem);
                    }
                    else
                    {
                        WarShipIdOrder.Add(info.warship[i]);
                    }
                }
                info.warship = null;
                // Non-DogShip warships keep their original order in the rebuilt array.
                info.warship = WarShipIdOrder.ToArray();
                int itemCount = info.item.Length;
                // When the item array is empty, the converted entries replace it. Otherwise they
                // are appended after the existing items.
                if (itemCount == 0)
                {
                    info.item = DogItemIdOrder.ToArray();
                }
                else
                {
                    List<NetProto.Proto.item_info> items = new List<NetProto.Proto.item_info>();
                    for (int j = 0; j < itemCount; j++)
                    {
                        items.Add(info.item[j]);
                    }
                    for (int i2 = 0; i2 < DogItemIdOrder.Count; i2++)
                    {
                        items.Add(DogItemIdOrder[i2]);
                    }
                    info.item = null;
                    info.item = items.ToArray();
                }
            }
        }
        return info;

    }

    /// <summary>
    /// Queue of warship tids still to show, consumed from the front by ShowDogs.
    /// </summary>
    public static List<string> shipIdStrs = new List<string>();
    public static void ShowDogShips_items(NetProto.Proto.item_change_info info)
    {
        // The return value is ignored because the conversion changes info in place. After this
        // step the warship array holds only non-DogShip ships.
        ChangeDogShipsToItems(info);
        // Positive resource changes are kept and costs are dropped before the packet is stored for
        // the final reward dialog.
        info = RemoveCostRes(info);
        mItemChange = info;
        // The queue is cleared first so ids from an earlier packet are not shown again.
        shipIdStrs.Clear();
        for (int i=0; i < info.warship.Length; i++)
        {
            shipIdStrs.Add(info.warship[i].tid.ToString());
        }
        ShowDogs();
    }

    public static void ShowDogs()
    {
        // Shows the next queued warship in RecruitShipUI. When more remain, it sets the UI's
        // CloseDelegate to itself so closing one screen opens the next. With an empty queue it
        // shows the stored reward packet instead.
        if (shipIdStrs.Count > 0)
        {
            string id = shipIdStrs[0];
            shipIdStrs.RemoveAt(0);
            bool isMoreShip = shipIdStrs.Count > 0;
            // The queue entry is a tid string and is converted back to an int for the UI.
            // isMoreShip tells the UI whether another ship follows.
            UIBase<RecruitShipUI>.Instance.OpenUI(Convert.ToInt32(id), isMoreShip, 1, true);
            if (isMoreShip)
            {
                UIBase<RecruitShipUI>.Instance.CloseDelegate = ShowDogs;
            }
        }
        else if (mItemChange != null)
        {
            // Reached when ShowDogs runs with nothing queued, for example a packet whose warships
            // were all DogShip.
            ShowItemReward(mItemChange);
        }  
    }
    /// <summary>
    /// 展示物品奖励
    /// </summary>
    /// <param name="item_change"></param>
    public static void ShowItemReward(NetProto.Proto.item_change_info item_change)
    {
        // PropIconHandle turns the packet into display data. NewItemList is read after that call,
        // so it reflects this packet.
        List<PropData> propdataList = PropIconHandle.Instance.GetItemDataList(item_change, false);
        List<int> newItemList = PropIconHandle.Instance.NewItemList;
        UIBase<ShowRewardDialogUI>.Instance.ShowUI(propdataList, newItemList, null, EnumShowRewardTitle.GXHD);
    }
    /// <summary>
    /// 去除消耗物
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static NetProto.Proto.item_change_info RemoveCostRes(NetProto.Proto.item_change_info info)
    {
        // Keeps only resource entries with a positive quanity, so both costs and zero changes are
        // removed. Changes and returns the same packet. info.res must be non-null.
        int count = info.res.Length;
        if (count > 0)
        {
            List<NetProto.Proto.res_change> resOrder = new List<NetProto.Proto.res_change>();
            for (int i = 0; i < count; i++)
            {
                if (info.res[i].quanity > 0)//过滤掉数量小于0的消耗资源
                {
                    resOrder.Add(info.res[i]);
                }
            }
            info.res = resOrder.ToArray();
        }
        return info;
    }
    /// <summary>
    /// 获得streamingassetpath
    /// </summary>
    /// <returns></returns>
    public static string GetStreamingAssetPath()
    {
        string streamingAssetPath = Application.streamingAssetsPath;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            streamingAssetPath = "file://" + streamingAssetPath;
        }

        return streamingAssetPath;
    }

    /// <summary>
    /// 获得persistentDataPath
    /// </summary>
    /// <returns></returns>
    public static string GetPersistentDataPath()
    {
        string persistentDataPath = Application.persistentDataPath;
        // Same as GetStreamingAssetPath, but Android is also prefixed here.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            persistentDataPath = "file://" + persistentDataPath;
        }

        return persistentDataPath;
    }
    /// <summary>
    /// 获取渠道
    /// </summary>
    /// <returns></returns>
    public static string GetChannel()
    {
        // Only iOS and Android get their own names. Every other platform, editors included,
        // reports "pc".
        string channel=string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                channel = "ios";
                break;
            case RuntimePlatform.Android:
                channel = "Android";
                break;
            default:
                channel = "pc";
                break;
        }        
        return channel;
    }
    /// <summary>
    /// 获取设备宽度比
    /// </summary>
    /// <returns></returns>
    public static float GetDeviceWidthPercent()
    {
        float result = 1f;
        Rect vec = SafeAreaUtils.Get();
        float screenWidth = Convert.ToSingle(Screen.width);
        // Safe-area width over the full screen width. For example, a 2340-pixel screen with a
        // 2200-pixel safe area gives about 0.94.
        result = vec.width / screenWidth;

        return result;
    }
    /// <summary>
    /// 获得screenMask
    /// </summary>
    /// <returns></returns>
    public static float GetScreenMaskVec()
    {
        Rect vec = SafeAreaUtils.Get();        
        float screenWidth = Convert.ToSingle(Screen.width);
        // Width of one side margin outside the safe area. With the same numbers, (2340 - 2200) / 2
        // = 70 pixels. This assumes the inset is split evenly.
        float screenMask = (screenWidth - vec.width) / 2;
        return screenMask;
    }
    /// <summary>
    /// 实现版本号的判断
    /// </summary>
    /// <param name="cur_version"></param>
    /// <param name="new_version"></param>
    /// <returns></returns>
    public static bool CheckVersion(string cur_version, string new_version)
    {
        // Returns true when new_version is newer than cur_version, comparing dot-separated integer
        // parts from the left. For example, "1.2.3" against "1.3" is true at the second part, and
        // "1.3" against "1.2.9" is false.
        bool result = false;

        string[] cur_version_strs = cur_version.Split('.');
        string[] new_version_strs = new_version.Split('.');

        // Only the parts both strings share are compared numerically. Extra trailing parts are
        // handled after the loop.
        int min_count = cur_version_strs.Length;
        if (new_version_strs.Length < min_count)
        {
            min_count = new_version_strs.Length;
        }
        int index = 0;
        for (; index < min_count; index++)
        {
            int cur_value = 0, new_value = 0;
            // The first part where the two differ decides the result. Equal parts move on to the
            // next index.
            if (int.TryParse(cur_version_strs[index], out cur_value) && int.TryParse(new_version_strs[index], out new_value))
            {
                if (new_value < cur_value)
                {
                    break;
                }
                else if (new_value > cur_value)
                {
                    result = true;
                    break;
                }
            }
            else
            {
                // A part that is not an integer is logged and skipped, and the loop keeps
                // comparing later parts.
                Debug.LogError("-------------Version Can't parse to int: " + cur_version + " " + new_version);
            }
        }

        // When all shared parts are equal, a longer new version wins. For example, "1.2" against
        // "1.2.1" is true, and identical versions stay false.
        if (!result && index == min_count && new_version_strs.Length > cur_version_strs.Length)
        {
            result = true;
        }

        return result;
    }
    /// <summary>
    /// 得到文件名可以用的path字符串
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetLongStringByPath(string path)
    {
        // Turns the directory part of a path into one token with no separators or spaces. For
        // example, "C:\a b\c\f.txt" becomes "C:/a b/c/f.txt", is cut to "C:/a b/c" and ends as
        // "C:abc". Null or empty input is returned unchanged.
        string result = path;
        if (!string.IsNullOrEmpty(path))
        {
            result = path.Replace(@"\", "/");
            // The path must contain a separator; LastIndexOf would give -1 and Substring would
            // throw.
            int index = result.LastIndexOf("/");
            result = result.Substring(0, index).Replace("/", string.Empty);
            result = result.Replace(" ", string.Empty);
        }

        return result;
    }
    /// <summary>
    /// 设置武器
    /// </summary>
    /// <param name="warShipTId"></param>
    /// <param name="warShipGO"></param>
    public static void SetWeapon(int warShipTId, GameObject warShipGO)
    {
        // Mounts each slot's default weapon model on the ship GameObject. A null ship object
        // returns at once, and the WarshipConfig for warShipTId must exist.
        if (null == warShipGO)
        {
            return;
        }
        int weaponSlotCount = 0;

        WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(warShipTId);//获取当前船的配置
        List<WeaponSlot> weaponSlotList = warshipConfig.GetWeaponSlots();

        for (int i = 0; i < weaponSlotList.Count; i++)
        {
            Transform[] mountTransfromArray = null;
            // Main slots use one mount, "arms_m_00" plus Pos. Other slots use a left/right pair
            // under "zygomorphic_00" plus Pos. For example, Pos 2 gives "arms_m_002" or
            // "zygomorphic_002/l_002" and "zygomorphic_002/r_002".
            if (weaponSlotList[i].IsMain)
            {
                mountTransfromArray = new Transform[1];
                mountTransfromArray[0] = warShipGO.transform.Find("arms_m_00" + weaponSlotList[i].Pos);
            }
            else
            {
                mountTransfromArray = new Transform[2];
                mountTransfromArray[0] = warShipGO.transform.Find("zygomorphic_00" + weaponSlotList[i].Pos + "/l_00" + weaponSlotList[i].Pos);
                mountTransfromArray[1] = warShipGO.transform.Find("zygomorphic_00" + weaponSlotList[i].Pos + "/r_00" + weaponSlotList[i].Pos);
            }
            WeaponConfig weaponConfig = null;
            List<GameObject> weaponGOList = new List<GameObject>();
            bool isAirWeapon = false;

            weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>
                    (weaponSlotList[i].DefaultWeaponTId);
            // Slots whose default weapon has no config are skipped, and no model is loaded for
            // them.
            if (null == weaponConfig)
            {
                continue;
            }

            ++weaponSlotCount;

            // Fighter, Bomber and TorpedoPlane count as air weapons, which keep their own
            // material.
            isAirWeapon = weaponConfig.Type == EnumWeaponType.Fighter ||
                          weaponConfig.Type == EnumWeaponType.Bomber ||
                          weaponConfig.Type == EnumWeaponType.TorpedoPlane;
            if (null != weaponConfig)
            {
                WeaponFigureConfig figConfig = DataCenter.Instance.GetConfigData<WeaponFigureConfig>
                    (weaponConfig.figureId);
                // One model instance is loaded per mount and named after the model asset.
                // DestroyWeapon later relies on that name to unload it.
                for (int j = 0; j < mountTransfromArray.Length; j++)
                {
                    GameObject weaponGO = AssetManager.LoadGameObjectSync(figConfig.weaponModel);
                    weaponGO.name = figConfig.weaponModel;
                    weaponGOList.Add(weaponGO);
                }
                if (0 != weaponGOList.Count)
                {
                    for (int j = 0; j < mountTransfromArray.Length; j++)
                    {
                        GameObject weaponGO = weaponGOList[j];
                        // Assigning parent keeps world position, so local position, rotation and
                        // scale are reset right after. A mount that Find could not locate leaves
                        // the weapon at the root.
                        weaponGO.transform.parent = mountTransfromArray[j];
                        weaponGO.transform.localPosition = Vector3.zero;
                        weaponGO.transform.localRotation = Quaternion.identity;
                        // The scale comes from the slot size through GetWeaponScale.
                        weaponGO.transform.localScale = GetWeaponScale(weaponSlotList[i].Size);

                        if (!isAirWeapon)//武器材质
                        {
                            // The material name is the first five characters of the model name
                            // plus the ship GameObject's name. For example, "gun01_x" on ship "s1"
                            // gives "gun01s1". Model names must be at least five characters long.
                            string materialName = figConfig.weaponModel.Substring(0, 5)
                                + warShipGO.name;
                            Material mat = AssetManager.LoadMaterialSync(materialName);
                            if (null != mat)
                            {
                                weaponGO.GetComponent<MeshRenderer>().material = mat;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 销毁炮
    /// </summary>
    /// <param name="warShipTId"></param>
    /// <param name="shipModel"></param>
    public static void DestroyWeapon(int warShipTId, GameObject shipModel)
    {
        // Reverses SetWeapon for the same ship id and model. It unloads the model asset, deletes
        // the first child of each mount and unloads the per-ship material for non-air weapons.
        WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(warShipTId);
        if (null == warshipConfig || null == shipModel)
        {
            return;
        }

        List<WeaponSlot> weaponSlotList = warshipConfig.GetWeaponSlots();

        for (int i = 0; i < weaponSlotList.Count; i++)
        {
            WeaponConfig weaponConfig = null;
            bool isAirWeapon = false;
            weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>
                (weaponSlotList[i].DefaultWeaponTId);
            if (null == weaponConfig)
            {
                continue;
            }
            isAirWeapon = weaponConfig.Type == EnumWeaponType.Fighter ||
                weaponConfig.Type == EnumWeaponType.Bomber ||
                weaponConfig.Type == EnumWeaponType.TorpedoPlane;
            if (null != weaponConfig)
            {
                WeaponFigureConfig figConfig = DataCenter.Instance.GetConfigData<WeaponFigureConfig>
                            (weaponConfig.figureId);
                // The model asset is released before the instances are deleted. This unload passes
                // false.
                AssetManager.Unload(figConfig.weaponModel, false);
                Transform[] mountTransfromArray = null;
                if (weaponSlotList[i].IsMain)
                {
                    mountTransfromArray = new Transform[1];
                    mountTransfromArray[0] = shipModel.transform.Find("arms_m_00"
                    + weaponSlotList[i].Pos);
                }
                else
                {
                    mountTransfromArray = new Transform[2];
                    mountTransfromArray[0] = shipModel.transform.Find("zygomorphic_00"
                                             + weaponSlotList[i].Pos + "/l_00" + weaponSlotList[i].Pos);
                    mountTransfromArray[1] = shipModel.transform.Find("zygomorphic_00"
                        + weaponSlotList[i].Pos + "/r_00" + weaponSlotList[i].Pos);
                }

                for (int j = 0; j < mountTransfromArray.Length; j++)
                {
                    if (null != mountTransfromArray[j])
                    {
                        // Each located mount must have at least one child, because GetChild(0)
                        // throws on an empty transform.
                        Transform dashuaiTransfrom = mountTransfromArray[j].GetChild(0);
                        if (dashuaiTransfrom)
                        {
                            string goName = dashuaiTransfrom.gameObject.name;
                            // The name is read before the object is deleted and is then used to
                            // unload that asset.
                            AssetManager.DeleteAsset(dashuaiTransfrom.gameObject);
                            AssetManager.Unload(goName, false);
                        }
                    }
                }
                if (!isAirWeapon)
                {
                    // Rebuilds the same material name SetWeapon used, so shipModel.name must not
                    // have changed since mounting.
                    string materialName = figConfig.weaponModel.Substring(0, 5)
                        + shipModel.name;
                    AssetManager.Unload(materialName, false);
                }
            }
        }
    }
    /// <summary>
    /// 武器的缩放
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public static Vector3 GetWeaponScale(int size)
    {
        // Sizes 2 and 4 scale by 1.5; every other size, listed or not, stays at 1.
        Vector3 result = Vector3.one;
        switch (size)
        {
            // 小炮
            case 1:
                return result;
            // 大炮
            case 2:
                return 1.5f * result;
            // 鱼雷小
            case 3:
                return result;
            //鱼魏大
            case 4:
                return 1.5f * result;
            //飞机
            case 5:
                return result;
        }
        return result;
    }

    /// <summary>
    /// 获得船的战力
    /// </summary>
    /// <param name="curWarshipGroupProfile"></param>
    /// <returns></returns>
    public static int GetFightCapacity(List<WarShipProfile> curWarshipGroupProfile)
    {
        // Sums GetFightingCapacity over every ship in the group. An empty list gives 0.
        int result = 0;
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            result += curWarshipGroupProfile[i].GetFightingCapacity();
        }
        return result;
    }

    /// <summary>
    /// 根据关卡得到资历副本数据
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    [CanBeNull]
    public static NetProto.Proto.disciplineData_info GetOlddisciplineData_info(int levelId)
    {
        // Returns the first discipline record whose DisciplineLevelid matches, or null when none
        // matches or no data is loaded.
        var all_discipline_info = Singleton<UserManager>.Instance.Get_all_discipline_info;
        if (all_discipline_info != null)
        {
            for (int i = 0; i < all_discipline_info.disciplineinfos.Length; i++)
            {
                if (all_discipline_info.disciplineinfos[i].DisciplineLevelid == levelId)
                {
                    return all_discipline_info.disciplineinfos[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 按物品ID合并数量，并按ID排序
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static Dictionary<int, int> Get_item_info_dictionary(NetProto.Proto.item_info[] data)
    {
        // Merges item entries by tid, summing quantities, then rebuilds the dictionary from the
        // pairs in ascending key order. For example, tids and quantities (5,2), (3,1), (5,4) give
        // {3:1, 5:6}. Null or empty input gives an empty dictionary.
        Dictionary<int, int> itemInfos = new Dictionary<int, int>();
        if (data != null && data.Length > 0)
        {
            int count = data.Length;
            int id = 0;
            for (int i = 0; i < count; i++)
            {
                id = (int)data[i].tid;
                if(!itemInfos.ContainsKey(id))
                {
                    itemInfos.Add((int)data[i].tid, 0);
                }
                // The key is added with 0 first so the += always has an entry to add to.
                itemInfos[id] += data[i].quanity;
            }
            itemInfos = itemInfos.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
        }
        return itemInfos;
    }

    /// <summary>
    /// 得到关卡的资历副本信息 0没有开始，1正在进行中，2时间已过期
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public static int GetLevelZilvState(int levelId)
    {
        // Returns 0 when there is no record or the end time is 0, 1 when the end time is still in
        // the future, and 2 once it has passed. Only the first matching record is checked.
        var all_discipline_info = Singleton<UserManager>.Instance.Get_all_discipline_info;
        if (all_discipline_info != null)
        {
            for (int i = 0; i < all_discipline_info.disciplineinfos.Length; i++)
            {
                if (all_discipline_info.disciplineinfos[i].DisciplineLevelid == levelId)
                {
                    if (all_discipline_info.disciplineinfos[i].DisciplineEndTime == 0)
                    {
                        return 0;
                    }
                    else if (all_discipline_info.disciplineinfos[i].DisciplineEndTime > TimeManager.Instance.GetCurServerTimeStamp())
                    {
                        return 1;
                    }
                    else if (all_discipline_info.disciplineinfos[i].DisciplineEndTime <= TimeManager.Instance.GetCurServerTimeStamp())
                    { 
                        return 2;
                    }
                }
            }
        }
        return 0;
    }
    
    /// <summary>
    /// 获得类型图标
    /// </summary>
    /// <param name="warshipType"></param>
    /// <returns></returns>
    public static Sprite GetWarshipTypeImage(byte warshipType)
    {
        string warshipTypeName = string.Empty;
        // The byte is cast straight to ShipType. Types with no case leave the name empty, and that
        // name is still passed to the fetch.
        switch((ShipType)warshipType)
        {
            case ShipType.Quzhu:
                warshipTypeName = "zd_tix_icon_quzhu";
                break;
            case ShipType.Qingzhu:
                warshipTypeName = "zd_tix_icon_qingxun";
                break;
            case ShipType.Zhongzhu:
                warshipTypeName = "zd_tix_icon_zhongxun";
                break;
            case ShipType.Zhanlie:
                warshipTypeName = "zd_tix_icon_zhanlie";
                break;
            case ShipType.Qinghang:
                warshipTypeName = "zd_tix_icon_qinghang";
                break;
            case ShipType.Zhanghang:
                warshipTypeName = "zd_tix_icon_zhenghang";
                break;
        }
        // These icons come from the "SP_and_Card" atlas, while GetShipTypeIconNameByType uses
        // "card".
        return AssetManager.FetchSpriteSync("SP_and_Card", warshipTypeName);
    }

    #region 训练时间
    /// <summary>
    /// 根据秒数求时分秒字符串
    /// </summary>
    /// <param name="startTime">秒</param>
    /// <param name="endTime">秒</param>
    /// <returns></returns>
    public static string GetSYTime(int startTime, int endTime, bool xiaoshi = false, int eng_num = 0)
    {
        //得到总的时间
        int totalSecond = endTime - startTime;
        // totalSecond is endTime minus startTime. A negative span returns the fixed "已完成" text,
        // and zero still goes through formatting.
        if (totalSecond < 0)
        {
            return "已完成";
        }
        
        // For example, 3725 seconds gives hours 1, minutes 2, seconds 5.
        int hours = totalSecond / (60 * 60);
        int minutes = (totalSecond % (60 * 60)) / 60;
        int seconds = (totalSecond % (60 * 60)) % 60;
        // eng_num 0 uses unit letters, such as "1h2m5s", and eng_num 1 uses colons, such as
        // "1:2:5". Neither form pads with zeros. Without xiaoshi the hours are dropped rather than
        // added into the minutes, so 3725 shows "2m5s".
        if (eng_num == 0)
        {
            if (xiaoshi)
            {
                return hours + "h" + minutes + "m" + seconds + "s";
            }
            else
            {
                return minutes + "m" + seconds + "s";
            }
        }
        else if (eng_num == 1)
        {
            if (xiaoshi)
            {
                return hours + ":" + minutes + ":" + seconds;
            }
            else
            {
                return minutes + ":" + seconds;
            }
        }
        // Any eng_num other than 0 or 1 returns an empty string.
        return string.Empty;
    }


    public static string GetTimeShow(int second, bool xiaoshi = false)
    {
        // Same split as GetSYTime, but every part is padded to two digits. For example, 3725 gives
        // "01:02:05" with xiaoshi and "02:05" without it.
        int hours = second / (60 * 60);
        int minutes = (second % (60 * 60)) / 60;
        int seconds = (second % (60 * 60)) % 60;
        string hoursStr = hours >= 10 ? hours.ToString() : "0" + hours;
        string minutesStr = minutes >= 10 ? minutes.ToString() : "0" + minutes;
        string secondsStr = seconds >= 10 ? seconds.ToString() : "0" + seconds;
        if (xiaoshi)
        {
            return hoursStr + ":" + minutesStr + ":" + secondsStr;
        }
        else
        {
            return minutesStr + ":" + secondsStr;
        }
    }
    #endregion
}
