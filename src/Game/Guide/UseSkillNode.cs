/*
 * Teaches skill use in battle. The guide stays hidden, with battle UI and movement frozen, until a
 * skill becomes ready. It then pauses battle logic and shows a drag tip on that unit's card. The
 * node completes when the skill launches or the skip timer fires, and OnComplete resumes logic and
 * hides the tip.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;

namespace Game.Guide
{
    public class UseSkillNode : NodeBase
    {
        private GameObject button;

        protected override void OnEnter()
        {
            UIBase<GuideUI>.Instance.SetVisible(false);
            // Battle UI and movement stay frozen until the SkillReady event arrives.
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SkillReady, OnSkillReady);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeAllBattleUI, true);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeMove, true);
        }

        private void OnSkillReady(GameEvent mEvent)
        {
            var time = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstSkipGuideTime");
            if (time != null)
            {
                UIBase<GuideUI>.Instance.StartWaitSkip(time.value, SkipHandler);
            }
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeAllBattleUI, false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeAutoAndRetreat, true);
            // One-shot: only the first ready skill is guided. Its unit is the event payload used
            // to find the card.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillReady, OnSkillReady);
            // Battle logic stays paused until OnComplete sets this back to false.
            BattleTool.Controller.PauseLogic = true;
            button = UIBase<BattleUI>.Instance.GetCardObject(mEvent.Param as IUnitController);
            UIBase<GuideUI>.Instance.SetVisible(true);
            UIBase<GuideUI>.Instance.SetDragTipVisible(true, button.transform.parent.gameObject, button.transform.position);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SkillLaunch, OnSkillUse);
        }

        protected override void OnClear()
        {
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillReady, OnSkillReady);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillLaunch, OnSkillUse);
        }

        private void OnSkillUse(GameEvent mEvent)
        {
            Complete();
        }

        public override void SkipHandler()
        {
            base.SkipHandler();
            // A skip completes the node at once, with the base flag set so Complete records
            // SkipGuideKey.
            Complete();
        }
        protected override void OnComplete()
        {
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillLaunch, OnSkillUse);
            BattleTool.Controller.PauseLogic = false;
            // Uses the card object stored by OnSkillReady.
            UIBase<GuideUI>.Instance.SetDragTipVisible(false, button.transform.parent.gameObject, new Vector3());
            UIBase<GuideUI>.Instance.SetVisible(false);
        }
    }
}
