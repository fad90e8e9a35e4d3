/*
 * Base class for one step of the guide. It waits for its start condition, shows the guide UI,
 * applies configured move and camera locks, and on Complete records progress and enters the next
 * step or steps. Enter either starts at once or listens for CheckGuideCondition. EnterNode then
 * uses OnExamine to check that the target UI is present and, if it isn't, polls every frame until
 * it is. StartTriggerNode lays out the guide UI, calls the subclass hook OnEnter and then
 * StartSetLock. Subclasses finish a step by calling Complete, which calls OnComplete before
 * entering the next node; Clear removes listeners and calls OnClear. SetController and SetConfig
 * must be called before Enter, because every method reads config.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Guide
{
    public class NodeBase
    {
        /// <summary>
        /// Owner set through SetController; used for server requests, node lookup and the queued
        /// next-node list.
        /// </summary>
        protected GuideController controller;
        protected GuideConfig config;
        /// <summary>
        /// Taken from a NodeCondition when the condition passes. It is invoked with true on entry,
        /// then invoked with false and dropped in Complete.
        /// </summary>
        protected Action<bool> CheckGuideConditionCallBack;
        /// <summary>
        /// True while a deferred LockFuanction listener is registered, so Clear can remove it if
        /// the node ends first.
        /// </summary>
        protected bool registeredLockFuanctio = false;
        /// <summary>
        /// Handle of the polling coroutine; while it is set, EnterNode doesn't start a second one,
        /// and it can be stopped through it.
        /// </summary>
        private Coroutine updateToTriggerNode;

        /// <summary>
        /// Set by SkipHandler. Complete reads it to choose the record key and the next node, and
        /// Clear reads it to release locks; it is reset when the node starts and at the end of
        /// Complete.
        /// </summary>
        private bool isSkip;
        /// <summary>
        /// Written by OnExamine. It starts true, so a node whose content is "null" triggers at
        /// once.
        /// </summary>
        protected bool canTrigger = true;

        public void Enter()
        {
            Debug.LogError("进入引导：" + config.id);
            // The string "null" in reward means no enter request is sent.
            if (config.reward != "null")
            {
                controller.SendNodeEnterRequest(config.id);
            }
            if (!config.IsHaveCondition)
            {
                EnterNode();
            }
            else
            {
                // Entry then waits for a CheckGuideCondition event that GuideController accepts;
                // see OnCheckCondition.
                Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.CheckGuideCondition, OnCheckCondition);
            }
        }
        private void StartSetLock()
        {
            // A lockFunction of "0" means no lock events are sent.
            if (config.lockFunction != "0")
            {
                // Lock events are sent only once BattleUI has finished init. Before that they are
                // deferred until the LockFuanction event arrives.
                if (UIBase<BattleUI>.Instance.InitOver)
                {
                    if (config.LockFuanction.lockMove != null)
                    {
                        // The config strings go through bool.Parse, which accepts "true" or
                        // "false" in any letter case. A null field sends no event for that lock.
                        Debug.LogError("开始" + (bool.Parse(config.LockFuanction.lockMove) ? "锁定" : "解锁") + "舰船移动");
                        var en = new GameEvent();
                        en.Param = bool.Parse(config.LockFuanction.lockMove);
                        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeMove, en);
                    }
                    if (config.LockFuanction.lockCamera != null)
                    {
                        Debug.LogError("开始" + (bool.Parse(config.LockFuanction.lockCamera) ? "锁定" : "解锁") + "相机移动");
                        var en = new GameEvent();
                        en.Param = bool.Parse(config.LockFuanction.lockCamera);
                        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.LockInput, en);
                    }
                }
                else
                {
                    Debug.LogError("等待接收锁定");
                    registeredLockFuanctio = true;
                    Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.LockFuanction, SetLockFunction);
                }
            }
        }

        private void SetLockFunction(GameEvent en)
        {
            // One-shot: it clears the flag and unregisters before sending the same FreezeMove and
            // LockInput events as StartSetLock.
            registeredLockFuanctio = false;
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.LockFuanction, SetLockFunction);
            if (config.LockFuanction.lockMove != null)
            {
                Debug.LogError("开始" + (bool.Parse(config.LockFuanction.lockMove) ? "锁定" : "解锁") + "舰船移动");
                var en2 = new GameEvent();
                en2.Param = bool.Parse(config.LockFuanction.lockMove);
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeMove, en2);
            }
            if (config.LockFuanction.lockCamera != null)
            {
                Debug.LogError("开始" + (bool.Parse(config.LockFuanction.lockCamera) ? "锁定" : "解锁") + "相机移动");
                var en2 = new GameEvent();
                en2.Param = bool.Parse(config.LockFuanction.lockCamera);
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.LockInput, en2);
            }
        }

        private void OnCheckCondition(GameEvent mEvent)
        {
            // GuideController decides whether the event's payload satisfies this node's config.
            // Events that fail leave the listener in place.
            if (GuideController.Instance.IsInCondition(config, mEvent.Param))
            {
                Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.CheckGuideCondition, OnCheckCondition);
                // Only a NodeCondition payload can carry a callback. A plain string payload, such
                // as the one WaitGuideByEventNode sends, enters without one.
                if (mEvent.Param is NodeCondition && (mEvent.Param as NodeCondition).CheckGuideConditionCallBack != null)
                {
                    CheckGuideConditionCallBack = (mEvent.Param as NodeCondition).CheckGuideConditionCallBack;
                    CheckGuideConditionCallBack(true);
                }
                EnterNode();
            }
        }

        public void EnterNode()
        {
            OnExamine();
            // When the target isn't ready, polling is started once. When it is ready, any running
            // poll is stopped and the node starts.
            if (!canTrigger)
            {
                if (updateToTriggerNode == null)
                {
                    updateToTriggerNode = Singleton<CoroutineManager>.Instance.StartCoroutine(UpdateToTriggerNode());
                }
            }
            else
            {
                if (updateToTriggerNode != null)
                {
                    Singleton<CoroutineManager>.Instance.StopCoroutine(updateToTriggerNode);
                }
                StartTriggerNode();
            }
        }

        private IEnumerator UpdateToTriggerNode()
        {
            // Re-examines once per frame (yield return 0 waits one frame) until OnExamine reports
            // that the node can trigger; it then starts the node and the loop ends.
            while (!canTrigger)
            {
                OnExamine();
                if (canTrigger)
                {
                    if (updateToTriggerNode != null)
                    {
                        Singleton<CoroutineManager>.Instance.StopCoroutine(updateToTriggerNode);
                    }
                    StartTriggerNode();
                }
                else
                {
                    yield return 0;
                }
            }
        }

        private void StartTriggerNode()
        {
            isSkip = false;
            // Game time runs at normal speed while the node is shown; Complete restores the
            // earlier scale with RebackTimeScale.
            TimeManager.Instance.SetTimeScale(1);
            if (config.TipPlane != 0)
            {
                UIBase<GuideTipUI>.Instance.OpenUI(config.TipPlane);
            }
            UDebug.Log("Guide node enter:" + config.id);
            UIBase<GuideUI>.Instance.SetVisible(true, config.layer);
            Debug.Log(config.content);
            // The guide UI is moved under the root of the node's layer before ResetUIPos stretches
            // it over that root.
            UIBase<GuideUI>.Instance.ThisTransform.SetParent(UIManager.Instance.GetUIRoot(config.layer));
            ResetUIPos();
            // A wordId of 0 means no description text is shown.
            if (config.wordId != 0)
            {
                Debug.Log("这里的WORD：：：" + config.wordId);
                UIBase<GuideUI>.Instance.SetDescriptionVisible(true, config.wordId);
                UIBase<GuideUI>.Instance.SetDescriptionPostion(new Vector2(config.xOffset, config.yOffset), Quaternion.Euler(0f, config.yRotationSet, 0f), new Vector2(config.desRootX, config.desRootY));
            }
            // The subclass hook runs before the locks are applied, so its setup events go out
            // first.
            OnEnter();
            StartSetLock();

        }

        public virtual void SkipHandler()
        {
            isSkip = true;
        }

        private void ResetUIPos()
        {
            UIBase<GuideUI>.Instance.ThisTransform.localScale = Vector3.one;
            RectTransform self = UIBase<GuideUI>.Instance.ThisTransform as RectTransform;
            // Zero offsets make the RectTransform's edges match its anchors, so it fills the area
            // the anchors span.
            self.offsetMax = Vector2.zero;
            self.offsetMin = Vector2.zero;
            UIBase<GuideUI>.Instance.ThisTransform.localPosition = Vector3.zero;
        }

        public void Complete()
        {
            UIBase<GuideUI>.Instance.CloseSkip();
            TimeManager.Instance.RebackTimeScale();
            Dictionary<string, object> eventDic = new Dictionary<string, object>();
            if (CheckGuideConditionCallBack != null)
            {
                CheckGuideConditionCallBack(false);
                CheckGuideConditionCallBack = null;
            }
            // Analytics entry keyed "Step" plus the id; for example, id 12 gives "Step12" with
            // value 1.
            eventDic.Add("Step" + config.id, 1);
            Game.SDK.Analyse.AnalyseManager.OnEvent("GuideComplete", eventDic);
            string recordID = string.Empty;
            // A skipped node records its SkipGuideKey instead of recordId.
            if (isSkip)
            {
                recordID = config.SkipGuideKey;
            }
            else
            {
                recordID = config.recordId;
            }
            // A record id of "-1" records nothing; it only drops this node from the controller's
            // queued next nodes.
            if (recordID != "-1")
            {
                if (!recordID.Contains(","))
                {
                    Setting.ArrGuide.Add(uint.Parse(recordID));
                    Singleton<UserManager>.Instance.GuideNode = uint.Parse(recordID);
                }
                else
                {
                    // A list drops its first and last characters before it is split. For example,
                    // "[12,13]" becomes "12,13", both ids are added to ArrGuide, and GuideNode
                    // ends as 13, the last one.
                    string[] a = recordID.Substring(1, recordID.Length - 2).Split(',');
                    for (int i = 0; i < a.Length; i++)
                    {
                        Setting.ArrGuide.Add(uint.Parse(a[i]));
                        if (i == a.Length - 1)
                        {
                            Singleton<UserManager>.Instance.GuideNode = uint.Parse(a[i]);
                        }
                    }
                }
                controller.SendNodeCompleteRequest(recordID);
            }
            else
            {
                if (GuideController.Instance.nextNodeList.Contains(config.id))
                {
                    GuideController.Instance.nextNodeList.Remove(config.id);
                }
            }
            UIBase<GuideUI>.Instance.SetDescriptionVisible(false);
            UIBase<GuideUI>.Instance.SetVisible(false);
            UDebug.Log("Guide node complete:" + config.id);
            Debug.Log("qqq");
            // The subclass hook runs before the next node is entered, so its cleanup happens
            // first.
            OnComplete();
            // Looked up from GuideNode, which the record step above may have just changed. After a
            // skip, its nextId replaces this node's NextId.
            GuideConfig lastconfig = Singleton<DataCenter>.Instance.GetConfigData<GuideConfig>((int)Singleton<UserManager>.Instance.GuideNode);
            string nextNodeId = NextId;
            if (isSkip)
            {
                nextNodeId = lastconfig.nextId;
            }
            // A single id enters that node now; a null lookup enters nothing.
            if (!nextNodeId.Contains(","))
            {
                var next = controller.GetNode(int.Parse(nextNodeId));
                if (next != null)
                {
                    next.Enter();
                    OnNextNodeEnter();
                }
            }
            else
            {
                // For a list such as "[20,21,22]", ids already in ArrGuide are passed over. Index
                // 0, if not recorded, is entered now, and each other unrecorded id is added once
                // to nextNodeList. If 20 is already recorded, no node is entered here.
                string[] a = nextNodeId.Substring(1, nextNodeId.Length - 2).Split(',');
                Debug.Log("多个节点");
                for (int i = 0; i < a.Length; i++)
                {
                    Debug.Log("AAA:::" + a[i]);
                    if (!Setting.ArrGuide.Contains(uint.Parse(a[i])))
                    {
                        if (i == 0)
                        {
                            var next = controller.GetNode(int.Parse(a[i]));
                            if (next != null)
                            {
                                next.Enter();
                                OnNextNodeEnter();
                            }
                        }
                        else
                        {
                            if (!controller.nextNodeList.Contains(int.Parse(a[i])))
                                controller.nextNodeList.Add(int.Parse(a[i]));
                        }
                    }
                }
                // Called after the loop, once every unrecorded id from the list has been handled.
                controller.ZhuceShijian();
            }
            // Cleared last because OnComplete, and any Clear it calls, still read the skip flag.
            isSkip = false;
        }

        protected virtual void OnNextNodeEnter()
        {
        }

        protected virtual void OnEnter()
        {
        }

        protected virtual void OnComplete()
        {
        }

        protected virtual void OnClear()
        {
        }

        protected virtual void OnExamine()
        {
            // A content of "null" leaves canTrigger unchanged. Otherwise the path in content is
            // looked up under the layer's UI root.
            if (config.content != "null")
            {
                var target = UIManager.Instance.GetUIRoot(config.layer).Find(config.content);
                if (target == null)
                {
                    canTrigger = false;
                }
                else if (config.startCondition != "0")
                {
                    // Only the first start condition is checked; a null UI name leaves canTrigger
                    // as it was.
                    if (config.StartConditionList[0].UI != null)
                    {
                        // "ToolTipBoxUI" passes without being compared to the current UI.
                        if (config.StartConditionList[0].UI == "ToolTipBoxUI")
                        {
                            canTrigger = true;
                        }
                        else if (UIManager.Instance.CurrentUI.ComponentName == config.StartConditionList[0].UI)
                        {
                            canTrigger = true;
                        }
                        else
                        {
                            canTrigger = false;
                        }
                    }
                }
                else
                {
                    canTrigger = true;
                }
            }
        }

        public void Clear()
        {
            // Only conditioned nodes registered the condition listener in Enter.
            if (config.IsHaveCondition)
            {
                Debug.Log("移除CHECKGUIDE:::" + config.id);
                Debug.Log("remove " + config.id);
                Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.CheckGuideCondition, OnCheckCondition);
            }
            if (registeredLockFuanctio)
            {
                registeredLockFuanctio = false;
                Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.LockFuanction, SetLockFunction);
            }
            // After a skip, each lock the config sets to exactly "TRUE" is released by sending
            // false. This is a case-sensitive string match, unlike bool.Parse.
            if (isSkip)
            {
                if (config.LockFuanction.lockMove != null)
                {
                    if (config.LockFuanction.lockMove == "TRUE")
                    {
                        Debug.LogError("开始" + (!bool.Parse(config.LockFuanction.lockMove) ? "解锁" : "锁定") + "舰船移动");
                        var en2 = new GameEvent();
                        en2.Param = false;
                        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeMove, en2);
                    }
                }
                if (config.LockFuanction.lockCamera != null)
                {
                    if (config.LockFuanction.lockCamera == "TRUE")
                    {
                        Debug.LogError("开始" + (!bool.Parse(config.LockFuanction.lockCamera) ? "解锁" : "锁定") + "相机移动");
                        var en2 = new GameEvent();
                        en2.Param = false;
                        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.LockInput, en2);
                    }
                }
            }
            UIBase<GuideUI>.Instance.SetDescriptionVisible(false);
            UIBase<GuideUI>.Instance.SetVisible(false);
            // Subclass cleanup runs last, after the guide UI is hidden.
            OnClear();
        }

        public void SetController(GuideController c)
        {
            controller = c;
        }

        public void SetConfig(GuideConfig c)
        {
            config = c;
        }

        public bool IsInPreCondition()
        {
            // Nodes without a condition always pass; the others defer to GuideController.
            if (!config.IsHaveCondition)
            {
                return true;
            }
            return GuideController.Instance.IsInPreCondition(config);
        }

        public string NextId
        {
            get { return config.nextId; }
        }

        public int Id
        {
            get { return config.id; }
        }

        public bool IsForce
        {
            get { return config.isForce; }
        }
    }

    /// <summary>
    /// Payload of CheckGuideCondition events. OnCheckCondition passes it to
    /// GuideController.IsInCondition and keeps its callback.
    /// </summary>
    public class NodeCondition
    {
        public int LevelId = -1;
        public int FinishRate = -1;
        public string UI = string.Empty;
        public int RoleLevel = -1;
        public int Repair = -1;
        public int LeftTime = -1;
        public int CommanderLevel = -1;
        public int LevelPointID = -1;
        public int ShipLevel = -1;
        public int PassTime = -1;
        public Action<bool> CheckGuideConditionCallBack;
    }
}
