/*
 * Holds one tutorial guide step. Its start, end and lock-function columns hold escaped JSON lists,
 * which are parsed once into GuideCondition and LockFunction objects and cached. AfterInit runs
 * all three parsers so this happens at load. The text "0" in those columns means no condition, and
 * the matching value then stays null. The private helpers use the first start or end condition to
 * test the open UI, or a level's completion rate from UserManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Game.Config
{
    public class GuideConfig : IConfig, IConfigAfterInit
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Int32 id;

        /// <summary>
        /// 提示文本ID
        /// </summary>
        public Int32 wordId;

        /// <summary>
        /// 节点类型
        /// </summary>
        public string nodeType;

        /// <summary>
        /// 节点内容
        /// </summary>
        public string content;

        /// <summary>
        /// 开启条件
        /// </summary>
        public string startCondition;

        /// <summary>
        /// 结束条件
        /// </summary>
        public string endCondition;

        /// <summary>
        /// 下一步
        /// </summary>
        public string nextId;

        /// <summary>
        /// 强制指引标识
        /// </summary>
        public Boolean isForce;

        /// <summary>
        /// 奖励资源
        /// </summary>
        public string reward;

        /// <summary>
        /// X偏移
        /// </summary>
        public float xOffset;

        /// <summary>
        /// Y偏移
        /// </summary>
        public float yOffset;

        /// <summary>
        /// Y方向旋转设置
        /// </summary>
        public float yRotationSet;

        /// <summary>
        /// 提示文本X偏移
        /// </summary>
        public float wordXOffset;

        /// <summary>
        /// 提示文本Y偏移
        /// </summary>
        public float wordYOffset;

        /// <summary>
        /// 记录条件
        /// </summary>
        public string recordId;

        /// <summary>
        /// 通知关卡打点
        /// </summary>
        public Boolean needCallBack;

        /// <summary>
        /// 层级
        /// </summary>
        public int layer;

        /// <summary>
        /// 手指方向
        /// </summary>
        public byte tipPlane;

        /// <summary>
        /// 根节点X坐标
        /// </summary>
        public float desRootX;

        /// <summary>
        /// 根节点Y坐标
        /// </summary>
        public float desRootY;

        /// <summary>
        /// 功能屏蔽
        /// </summary>
        public string lockFunction;

        /// <summary>
        /// 跳转关键字
        /// </summary>
        public string SkipGuideKey;

        /// <summary>
        /// Both lists stay null when their column is "0", so StartConditionList and
        /// EndConditionList can return null.
        /// </summary>
        private List<GuideCondition> startConditionList;
        private List<GuideCondition> endConditionList;

        public GuideConfig()
        {
        }

        /// <summary>
        /// Calls the parser on every read; the parser returns early once the list exists.
        /// </summary>
        public List<GuideCondition> StartConditionList
        {
            get
            {
                GetStartConditionList();
                return startConditionList;
            }
        }

        public List<GuideCondition> EndConditionList
        {
            get
            {
                GetEndConditionList();
                return endConditionList;
            }
        }

        public int Key { get { return id; } }


        // 开始条件含有当前UI
        private bool IsRequireUIOpen(string uiName)
        {
            // The "0" check comes first, so StartConditionList, which is null in that case, is
            // never indexed. Only the first condition's UI is compared.
            if (!"0".Equals(startCondition) && StartConditionList.Count > 0)
            {
                if (uiName == StartConditionList[0].UI)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        // 是否在结束条件内
        private bool InEndCondition()
        {
            if (!"0".Equals(endCondition) && EndConditionList.Count > 0)
            {
                // GetLevelRate's result is scaled by 100 before it is compared with FinishRate. A
                // rate of 0.5 against a FinishRate of 80 gives 50 < 80, so the step is still
                // within its end condition.
                float rate = Singleton<UserManager>.Instance.GetLevelRate(EndConditionList[0].LevelId);
                if (rate * 100 < EndConditionList[0].FinishRate)
                {
                    return true;
                }
                return false;
            }
            // Having no end condition counts as being within it.
            return true;
            
        }

        /// <summary>
        /// 获取指引开启条件
        /// </summary>
        public void GetStartConditionList()
        {
            if (startConditionList == null && !"0".Equals(startCondition))
            {
                // Drops the outer characters and turns doubled quotes into single ones before
                // LitJson maps the array onto GuideCondition.
                string conditionStr = startCondition.Substring(1, startCondition.Length - 2).Replace("\"\"", "\"");
                startConditionList = JsonMapper.ToObject<List<GuideCondition>>(conditionStr);
            }
        }

        /// <summary>
        /// 获取指引结束条件
        /// </summary>
        private void GetEndConditionList()
        {
            if (endConditionList == null && !"0".Equals(endCondition))
            {
                string conditionStr = endCondition.Substring(1, endCondition.Length - 2).Replace("\"\"", "\"");
                endConditionList = JsonMapper.ToObject<List<GuideCondition>>(conditionStr);
            }
        }

        private LockFunction _lockFuanction;
        public LockFunction LockFuanction
        {
            get
            {
                GetLockFunction();
                return _lockFuanction;
            }
        }

        /// <summary>
        /// A separate flag is needed because "0" leaves _lockFuanction null; a null check alone
        /// would retry the parse on every read.
        /// </summary>
        private bool _islockFuanctionInit = false;
        private void GetLockFunction()
        {
            if (!_islockFuanctionInit)
            {
                _islockFuanctionInit = true;
                if (lockFunction != "0")
                {
                    string str = lockFunction.Substring(1, lockFunction.Length - 2).Replace("\"\"", "\"");
                    List<LockFunction> lfl = JsonMapper.ToObject<List<LockFunction>>(str);
                    // Only the first entry of the parsed list is kept.
                    _lockFuanction = lfl[0];
                }
            }
        }

        /// <summary>
        /// The three parsers are independent of one another, so their order here does not matter.
        /// </summary>
        public void AfterInit()
        {
            GetStartConditionList();
            GetEndConditionList();
            GetLockFunction();
        }

        /// <summary>
        /// Compares against "0" only, so any other value, including null, counts as having a
        /// condition.
        /// </summary>
        public Boolean IsHaveCondition 
        {
            get
            {
                if (startCondition != "0")
                {
                    return true;
                }
                return false;
            }
        }

        public string Word
        {
            get
            {
                // A zero wordId returns the literal text null instead of looking up a translation.
                if (wordId == 0)
                {
                    return "null";
                }
                return Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(wordId).text;
            }
        }

        public EnumTipPlane TipPlane
        {
            get
            {
                // Casts the raw byte to EnumTipPlane without a range check.
                return (EnumTipPlane)tipPlane;
            }
        }
    }
}
