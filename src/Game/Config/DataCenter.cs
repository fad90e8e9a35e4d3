/*
 * Loads tab-separated configuration tables into memory, one table per config class keyed by row
 * id, and serves typed lookups to the rest of the game. Init starts a coroutine that reads each
 * listed file on its own frame through TextConverter. When the pass ends, it drops the tables the
 * pass did not reload and runs the completion callback. ReadConfig swaps a whole table at once and
 * clears that type's cached list, so GetConfigList rebuilds it on next use. Lookups need at least
 * one table to have been read, since the table map is created by the first ReadConfig.
 */
using Manager;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Game.Config
{
    public class DataCenter : Singleton<DataCenter>
    {
        /// <summary>
        /// Maps each config class to its rows by Key. A table is replaced as a whole and never
        /// edited row by row.
        /// </summary>
        private Dictionary<Type, Dictionary<int, IConfig>> configDic;
        /// <summary>
        /// A lazily filled cache of each table's rows as a list. An entry is removed whenever its
        /// table is replaced.
        /// </summary>
        private Dictionary<Type, List<IConfig>> configListDic;

        /// <summary>
        /// Files loaded by Init, in this order. Each name must match a class in the Game.Config
        /// namespace, ignoring case, because TextConverter resolves the type from the name.
        /// </summary>
        private string[] filesToRead;

        /// <summary>
        /// Completion callback for the current Init. It is cleared after it runs, so it fires once
        /// per pass.
        /// </summary>
        private Action onEnd;
        /// <summary>
        /// Handle of the running load, kept so a later Init can stop it.
        /// </summary>
        private Coroutine InitCoroutine;
        public void Init(Action onEnd)
        {
            this.onEnd = onEnd;
            filesToRead = new string[]
            {
           "ActivityConfig",
           "BuildFittConfig",
           "BulletConfig",
           "BossSkillConfig",
           "BuildTimeConfig",
           "ChapterSetConfig",
           "ChapterConfig",
           "CharConfig",
           "CheckInConfig",
           "ConstConfig",
           "ConstructionConfig",
           "ConstructionFigureConfig",
           "ConditionscreeningConfig",
           "EventKeepOnlineConfig",
           "EventLoginConfig",
           "FittingConfig",
           "ItemConfig",
           "LevelConfig",
           "LevelPointConditionConfig",
           "LevelPointConfig",
           "LevelTaskConfig",
           "MiscellaneousConfig",
           "MonsterFormationConfig",
           "MonsterAttrConfig",
           "MonsterInfoConfig",
           "PlayerRiseConfig",
           "PlotTriggeredConfig",
           "PlotConditionConfig",
           "PlotTextConfig",
           "RandomNameConfig",

           "SecretaryConfig",
           "SecretarytextConfig",
           "ShipFigureConfig",
           "ShipAttrIdConfig",
           "SkillConfig",
           "SkillBuffConfig",
           "SkillRangeConfig",
           "SkillUpgradeConfig",
           "TaskConfig",
           "TextConfig",
           "WarshipAttrConfig",
           "WarshipConfig",
           "WarshipEvolutionConfig",
           "WarshipLevelConfig",
           "WeaponConfig",
           "WeaponFigureConfig",
           "BattleDialogueConfig",
           "MusicConfig",
           "BattleLinesConfig",
            "ShipStrengthenConfig",
            "ActivityTypeConfig",
           "GuideConfig",
           "GuideTextConfig",
            "CueSheetConfig",
           "WarshipFittingConfig",
            "WarshipGroupConfig",
           "FunctionOpenConfig",
            "CheckInRewardConfig",
            "ShopConfig",
            "CommissionConfig",
            "CommissionTaskConfig",
            "TranslationConfig",
            "DormFavorConfig",
            "ConstructionAttrConfig",
            "ConstructionCombatConfig",
            "DormConfig",
            "DormGiftConfig",
            "UnlockEffectConfig",
            "BuildPackConfig",
            "SkillTriggerConfig",
            "LevelBuildingConfig",
            "FormationConfig",
            "NoticeConfig",
            "ItemRandPackageConfig",
            "WeaponReformConfig",
            "EnergyPlanConfig",
            "WarshipAdvanceConfig",
            "BounsShipConfig",
            "ArenaRankConfig",
            "SendingTextConfig",
            "ExpItemConfig",
            "ObjectAttributeConfig",
            "PortAttributeConfig",
            "SciamachyTypeConfig",
            "SciamachyConfig",
            "BattleFormationConfig",
            "SoundEffectConfig",
            "ShipCollectionConfig",
            "GirlSkinConfig",
            "ShipSkinConfig",
            "WeaponSkinConfig",
            "AutoUseSkillConfig",
            "IceBreakScienceConfig",
            "ShopTypeConfig",
            };


            // A second Init stops the first load part-way; tables it had already read stay until
            // the new pass replaces them.
            if (InitCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(InitCoroutine);
                InitCoroutine = null;
            }
            // The coroutine runs on CoroutineManager's host object, so CoroutineManager.Init must
            // have run before this.
            InitCoroutine = CoroutineManager.Instance.StartCoroutine(InitIEnumerator());
        }

        private IEnumerator InitIEnumerator()
        {
            // Uses real time, which Time.timeScale does not affect, so the logged duration covers
            // every frame the pass spans.
            float time = Time.realtimeSinceStartup;
            // Old tables stay in use until each file is read again; any old table not read again
            // is dropped once the pass ends.
            Dictionary<Type, Dictionary<int, IConfig>> previous = null;
            if (configDic != null)
            {
                // Takes a copy, not a reference: ReadConfig changes configDic during the pass, and
                // the snapshot must keep the tables as they stood at the start.
                previous = new Dictionary<Type, Dictionary<int, IConfig>>(configDic);
            }
            for (int i = 0; i < filesToRead.Length; i++)
            {
                string fileName = filesToRead[i];
                ReadConfig(fileName);
                // Waiting for the end of the frame after each file spreads parsing over many
                // frames, so no single frame carries the whole load.
                yield return new WaitForEndOfFrame();
            }

            if (previous != null)
            {
                foreach (var pair in previous)
                {
                    Dictionary<int, IConfig> current;
                    // A table that is still the same object as its snapshot was neither reloaded
                    // by this pass nor replaced by a hot update. For example, a type read by an
                    // earlier pass but no longer in filesToRead is removed here, while a reloaded
                    // type has a new dictionary and fails the reference check.
                    if (configDic.TryGetValue(pair.Key, out current) && current == pair.Value)
                    {
                        configDic.Remove(pair.Key);
                        if (configListDic != null)
                        {
                            configListDic.Remove(pair.Key);
                        }
                    }
                }
            }

            Debug.Log("加载表格元数据 耗时:" + (Time.realtimeSinceStartup - time).ToString("F2"));
            if (onEnd != null)
            {
                onEnd();
                // Clearing the callback means a later pass runs only the callback given to its own
                // Init.
                onEnd = null;
            }
        }
        public void ReadConfig(string fileName)
        {
            Dictionary<int, IConfig> temp;
            Type type;
            // Loads the asset and parses it. The type comes from the file name, so a name with no
            // matching class throws here before configDic is touched.
            TextConverter.GetConfigDictionariesOne(fileName, out temp, out type);

            if (configDic == null)
            {
                configDic = new Dictionary<Type, Dictionary<int, IConfig>>();
            }
            // Remove then Add has the same effect as overwriting the entry. The old dictionary
            // object stays intact for anyone still holding it.
            if (configDic.ContainsKey(type))
            {
                configDic.Remove(type);
            }
            configDic.Add(type, temp);
            if (configListDic != null)
            {
                // Drops the cached list so GetConfigList does not keep returning rows from the
                // replaced table.
                configListDic.Remove(type);
            }
        }
        /// <summary>
        /// 配置热更新替换使用
        /// </summary>
        /// <param name="type_name"></param>
        /// <param name="config_data"></param>
        public void ReadConfig(string type_name, string config_data)
        {
            Dictionary<int, IConfig> temp;
            Type type;
            // Parses text supplied by the caller instead of loading the asset. type_name must name
            // a Game.Config class, just as file names must.
            TextConverter.GetOneConfig(type_name, config_data, out temp, out type);

            if (configDic == null)
            {
                configDic = new Dictionary<Type, Dictionary<int, IConfig>>();
            }
            if (configDic.ContainsKey(type))
            {
                configDic.Remove(type);
            }
            configDic.Add(type, temp);
            if (configListDic != null)
            {
                configListDic.Remove(type);
            }
        }

        /// <summary>
        /// Returns null in three cases: the type has no table (nothing is logged), the id is
        /// missing (logged), or the row's class is not T (the cast fails).
        /// </summary>
        public T GetConfigData<T>(int id) where T : class, IConfig
        {
            Dictionary<int, IConfig> tdic = null;
            IConfig config = null;
            T t = null;
            if (configDic.TryGetValue(typeof(T), out tdic))
            {
                if (tdic.TryGetValue(id, out config))
                {
                    t = config as T;
                }
                else
                {
                    UDebug.Log(typeof(T) + " ID not exist:" + id);
                }
            }
            return t;
        }

        /// <summary>
        /// Looks up the int produced by the string's GetHashCode, so it finds a row only if that
        /// row was stored under the same hash value.
        /// </summary>
        public T GetConfigData<T>(string id) where T : class, IConfig
        {
            return GetConfigData<T>(id.GetHashCode());
        }

        /// <summary>
        /// The list is built once per type and kept until that table is replaced.
        /// Throws if the type was never read.
        /// </summary>
        public List<IConfig> GetConfigList<T>() where T : class, IConfig
        {
            if (configListDic == null)
            {
                configListDic = new Dictionary<Type, List<IConfig>>();
            }
            List<IConfig> list = null;
            if (!configListDic.TryGetValue(typeof(T), out list))
            {
                list = new List<IConfig>();
                Dictionary<int, IConfig> tdic = configDic[typeof(T)];
                // Row order follows the dictionary's enumeration. All callers share the returned
                // list instance, so changing it changes what later callers receive.
                foreach (var item in tdic.Values)
                {
                    list.Add(item);
                }
                configListDic.Add(typeof(T), list);
            }
            return list;
        }

        /// <summary>
        /// Builds a new list of each row's exp, converted to uint, in table enumeration order.
        /// Throws if PlayerRiseConfig was never read.
        /// </summary>
        public List<uint> GetPlayerRiseExpList()
        {
            List<uint> list = new List<uint>();
            Dictionary<int, IConfig> tdic = configDic[typeof(PlayerRiseConfig)];
            foreach (var item in tdic.Values)
            {
                PlayerRiseConfig wlc = item as PlayerRiseConfig;
                list.Add((uint)wlc.exp);
            }

            return list;
        }

        /// <summary>
        /// Collects the levelExp of every WarshipLevelConfig row into a new list, in table
        /// enumeration order. Throws if that table was never read.
        /// </summary>
        public List<uint> GetWarshipExpListByType(byte mtype)
        {
            List<uint> list = new List<uint>();
            Dictionary<int, IConfig> tdic = configDic[typeof(WarshipLevelConfig)];
            foreach (var item in tdic.Values)
            {
                WarshipLevelConfig wlc = item as WarshipLevelConfig;
                list.Add(wlc.levelExp);
            }

            return list;
        }

        /// <summary>
        /// Counts the rows in the RandomNameConfig table. Throws if that table was never loaded.
        /// </summary>
        public int GetRandomNameConfigCount()
        {
            Dictionary<int, IConfig> tdic = configDic[typeof(RandomNameConfig)];
            return tdic.Count;
        }
    }
}
