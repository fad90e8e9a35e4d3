/*
 * Hides the guide overlay and its description, freezes BattleUI buttons, and waits for a
 * LevelPointEndGuide event to complete the step. OnClear releases the button freeze and drops the
 * listener.
 */
using Game.Event;
using Game.UI;
using UnityEngine;

namespace Game.Guide
{
    /// <summary>
    /// 遮罩节点
    /// </summary>
    public class GameNode : NodeBase
    {
        protected override void OnEnter()
        {
            UDebug.Log(" 进入  "+config.content+config.id);
            UIBase<GuideUI>.Instance.SetDescriptionVisible(false);
            UIBase<GuideUI>.Instance.SetVisible(false);
            EventCenter.Instance.RegisterListener(EnumEventType.LevelPointEndGuide, CompleteCallback);
            UIBase<BattleUI>.Instance.IsFreezeBtn = true;
        }

        private void CompleteCallback(GameEvent mEvent)
        {
            // Unregistering first means one LevelPointEndGuide event completes the node only once.
            EventCenter.Instance.UnRegisterListener(EnumEventType.LevelPointEndGuide, CompleteCallback);
            Complete();
        }

        protected override void OnClear()
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.LevelPointEndGuide, CompleteCallback);
            // Clearing undoes the freeze set in OnEnter whether or not the event ever came.
            UIBase<BattleUI>.Instance.IsFreezeBtn = false;
        }

        protected override void OnComplete()
        {
            Clear();
        }

        private void DoNext()
        {
            Complete();
        }

        /// <summary>
        /// 模型相关的引导节点需要自行触发,此方法为事件回掉
        /// </summary>
        /// <param name="mEvent">事件参数</param>
        private void OnEventCallBack(GameEvent mEvent)
        {
            DoNext();
        }
    }
}
