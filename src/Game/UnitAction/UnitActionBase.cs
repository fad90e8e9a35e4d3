/*
 * A small action scheduler. Each action key registers a decision check, a begin handler, a run
 * check and an end handler, and a queue of keys lists which actions may be picked. When no action
 * is running, Update starts the first queued key whose decision returns true. It then calls the
 * current run check and stops the action once that check returns false. Queued keys stay in the
 * queue after running, so only their decision checks prevent repeats.
 */
using System;
using System.Collections.Generic;

namespace Game.UnitAction
{
    public class UnitActionBase
    {
        private const int kNA = -1;
        private Func<bool> currentFunc;
        private Dictionary<int, Func<bool>> decisionFunDic = new Dictionary<int, Func<bool>>();
        private Dictionary<int, Action> beginFunDic = new Dictionary<int, Action>();
        private Dictionary<int, Func<bool>> runFunDic = new Dictionary<int, Func<bool>>();
        private Dictionary<int, Action> endFunDic = new Dictionary<int, Action>();
        private List<int> decisionList = new List<int>();
        private int currentAction = kNA;

        public UnitActionBase()
        {

        }

        /// <summary>
        /// Duplicates are ignored, so the queue keeps the order in which keys were first added.
        /// </summary>
        protected void AddDecision(int actionKey)
        {
            if (!decisionList.Contains(actionKey))
            {
                decisionList.Add(actionKey);
            }
        }

        /// <summary>
        /// Ends the running action, calling its end handler, before emptying the queue.
        /// </summary>
        protected void ClearDecision()
        {
            StopAction();
            decisionList.Clear();
        }

        /// <summary>
        /// Handlers already registered for a key are kept and null ones are skipped, so a second
        /// registration cannot replace them.
        /// </summary>
        protected void AddAction(int actionKey, Func<bool> decisionFun, Action beginFun, Func<bool> runFun, Action endFun)
        {
            if (!decisionFunDic.ContainsKey(actionKey) && null != decisionFun)
            {
                decisionFunDic.Add(actionKey, decisionFun);
            }

            if (!beginFunDic.ContainsKey(actionKey) && null != beginFun)
            {
                beginFunDic.Add(actionKey, beginFun);
            }

            if (!runFunDic.ContainsKey(actionKey) && null != runFun)
            {
                runFunDic.Add(actionKey, runFun);
            }

            if (!endFunDic.ContainsKey(actionKey) && null != endFun)
            {
                endFunDic.Add(actionKey, endFun);
            }
        }

        public void Update()
        {
            if (null == currentFunc)
            {
                // The scan goes in queue order and stops at the first match. A key without a
                // decision check is never chosen.
                foreach (int actionKey in decisionList)
                {
                    if (decisionFunDic.ContainsKey(actionKey))
                    {
                        Func<bool> func = decisionFunDic[actionKey];
                        if (func())
                        {
                            ChangeAction(actionKey);
                            break;
                        }
                    }
                }
            }
            // Runs in the same Update as a fresh start, so a run check that returns false at once
            // ends the action in that same call.
            if (null != currentFunc)
            {
                bool isRuning = currentFunc();
                if (!isRuning)
                {
                    StopAction();
                }
            }
        }

        protected void ChangeAction(int actionKey)
        {
            // Keys without a run check are ignored. The begin handler runs only after currentFunc
            // has been set.
            if (runFunDic.ContainsKey(actionKey))
            {
                currentAction = actionKey;
                currentFunc = runFunDic[actionKey];
                if(beginFunDic.ContainsKey(actionKey))
                {
                    beginFunDic[actionKey]();
                }
            }
        }

        protected void StopAction()
        {
            // With no action running, currentAction is kNA, so an end handler only runs here if
            // one was registered under key -1.
            if (endFunDic.ContainsKey(currentAction))
            {
                endFunDic[currentAction]();
            }
            currentAction = kNA;
            currentFunc = null;
        }
    }
}
