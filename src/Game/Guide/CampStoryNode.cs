/*
 * Waits for the next CheckGuideCondition event, then triggers plot 805 under "Story" and completes
 * when StoryManager reports that the story has finished. OnNextNodeEnter sends that same event
 * with "CampUI". OnClear drops the listener if the event never fired.
 */
using Game.Event;
using Game.Plot;
using Game.Story;

namespace Game.Guide
{
    /// <summary>
    /// 营地故事节点
    /// </summary>
    public class CampStoryNode : NodeBase
    {
        protected override void OnEnter()
        {
            EventCenter.Instance.RegisterListener(EnumEventType.CheckGuideCondition, OnEventCallBack);
        }

        private void OnEventCallBack(GameEvent mEvent)
        {
            // Any CheckGuideCondition event counts, whatever its Param; unregistering first stops
            // a second trigger.
            EventCenter.Instance.UnRegisterListener(EnumEventType.CheckGuideCondition, OnEventCallBack);
            PlotTrigger.Instance.TriggerPlot(805, "Story");
            StoryManager.Instance.RegisterCallBack(OnStoryComplete);
        }

        protected override void OnClear()
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.CheckGuideCondition, OnEventCallBack);
        }

        protected override void OnComplete()
        {
        }

        protected override void OnNextNodeEnter()
        {
            EventCenter.Instance.SendEvent(EnumEventType.CheckGuideCondition, "CampUI");
        }

        //解锁流程完成回调
        private void OnStoryComplete()
        {
            Complete();
        }
    }
}
