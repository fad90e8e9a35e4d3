/*
 * Completes when a story finishes: by default through a StoryManager callback, or, when the config
 * sets needCallBack, on a GuideMoveNext event. This is the reverse of WaitGuideByEventNode's
 * choice, and OnClear removes whichever one OnEnter registered.
 */
using Game.Event;
using Game.Story;
using UnityEngine;

namespace Game.Guide
{
    public class WaitStoryNode : NodeBase
    {
        protected override void OnEnter()
        {
            UDebug.Log(" 进入 WaitStoryNode " + config.content + config.id);
            if (!config.needCallBack)
            {
                StoryManager.Instance.RegisterCallBack(PlotCompleteCallback);
            }
            else
            {
                Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GuideMoveNext, OnEventCallBack);
            }
        }

        protected override void OnClear()
        {
            if (config.needCallBack)
            {
                Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GuideMoveNext, OnEventCallBack);
            }
            else
            {
                StoryManager.Instance.UnRegisterCallBack(PlotCompleteCallback);
            }
        }

        protected override void OnComplete()
        {
            // Runs OnClear so the callback or listener is removed as the node completes.
            OnClear();
        }

        private void PlotCompleteCallback()
        {
            DoNext();
        }

        private void OnEventCallBack(GameEvent mEvent)
        {
            DoNext();
        }

        private void DoNext()
        {
            Complete();
        }
    }
}
