/*
 * Waits for a GuideWaitByEvent event. It then completes either at once or, when the config sets
 * needCallBack, after StoryManager calls back. A string payload is kept and, after completing,
 * sent on as a CheckGuideCondition event.
 */
using Game.Event;
using Game.Story;
using UnityEngine;

namespace Game.Guide
{
    public class WaitGuideByEventNode : NodeBase
    {
        private string ComponentName = string.Empty;
        protected override void OnEnter()
        {
            if (config.needCallBack)
            {
                Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GuideWaitByEvent, WaitForStoryCallback);
            }
            else
            {
                Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GuideWaitByEvent, WaitCallback);
            }
        }

        protected override void OnClear()
        {
            if (config.needCallBack)
            {
                Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GuideWaitByEvent, WaitForStoryCallback);
            }
            else
            {
                Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GuideWaitByEvent, WaitCallback);
            }
        }

        protected override void OnComplete()
        {
            // Removes the same listener that OnClear removes.
            OnClear();
        }

        private void WaitForStoryCallback(GameEvent mEvent)
        {
            // The payload is kept for DoNext, and completion is handed to StoryManager's callback.
            ComponentName = mEvent.Param as string;
            StoryManager.Instance.RegisterCallBack(DoNext);
        }

        private void WaitCallback(GameEvent mEvent)
        {
            DoNext();
        }

        private void DoNext()
        {
            // Complete runs first, so any next node it enters has registered its
            // CheckGuideCondition listener before the stored name is sent.
            Complete();
            if (ComponentName != string.Empty)
            {
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CheckGuideCondition, ComponentName);
            }
            // Reset so a later pass doesn't resend the same name.
            ComponentName = string.Empty;
        }
    }
}
