/*
 * Guides a drag from a highlighted formation element. After a short delay it highlights
 * config.content, hides the guide overlay when a drag begins, and listens for FormationGuideEnd. A
 * true result completes the node, while false brings the overlay back so the player can try again.
 * OnClear, which OnComplete also runs, unregisters the listener, hides the overlay, removes the
 * highlight and unhooks the drag handler.
 */
using Game.Event;
using Game.UI;
using System.Collections;
using System.Collections.Generic;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Guide
{
    /// <summary>
    /// 拖拽船到水域引导节点
    /// </summary>
    public class DragShipNode : NodeBase
    {
        private GameObject button;



        protected override void OnEnter()
        {
            UIBase<FormationTeamUI>.Instance.IsGuiding = true;
            CoroutineManager.Instance.StartCoroutine(GetButton());
        }

        private void OnStartDragClick(PointerEventData eventData)
        {
            UIBase<GuideUI>.Instance.SetUIState(false);
        }

        private IEnumerator GetButton()
        {
            // The highlight and both listeners are attached only after this wait, so none of them
            // exist during the first moment after OnEnter.
            yield return StaticCoroutine.WaitForSecond(0.005f);
            button = UIBase<GuideUI>.Instance.SetObjectHighlight(config.content, true, 0);
            EventTriggerListener.Get(button).onBeginDrag += OnStartDragClick;
            EventCenter.Instance.RegisterListener(EnumEventType.FormationGuideEnd, OnEndDragClick);
        }

        private void OnEndDragClick(GameEvent mEvent)
        {
            // Param must be a bool; a false result restores the guide state for another attempt.
            if((bool)mEvent.Param)
            {
                Complete();
            }
            else
            {
                UIBase<GuideUI>.Instance.SetUIState(true);
            }
        }

        protected override void OnClear()
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.FormationGuideEnd, OnEndDragClick);
            UIBase<GuideUI>.Instance.SetUIState(false);
            button = UIBase<GuideUI>.Instance.SetObjectHighlight(config.content, false, 0);
            if (button == null)
            {
                return;
            }
            EventTriggerListener.Get(button).onBeginDrag -= OnStartDragClick;
        }

        protected override void OnComplete()
        {
            OnClear();
        }
    }
}
