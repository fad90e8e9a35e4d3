/*
 * Guide step for a button that GuideUI.SetGuideButtonNode creates, placed at the configured
 * offsets and advanced by clicking it or by the skip timer. As in ButtonNode, GetButton waits for
 * unLockComplete while Allfun.isUnlockAni is set. A non-forced node attaches a delayed tap handler
 * that marks the node skipped when a tap misses the button. DoNext always sends GuideFreezeButton
 * with Param false before it checks whether to complete.
 */
using Game.Event;
using Game.Config;
using Game.UI;
using System.Collections;
using System.Collections.Generic;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Guide
{
    /// <summary>
    /// 按钮引导节点
    /// </summary>
    class GuidebuttonNode : NodeBase
    {
        private bool isSkipped;  //当前节点是否被跳过
        private GameObject button;
        /// <summary>
        /// Reused raycast buffer, cleared before every tap test.
        /// </summary>
        private List<RaycastResult> results = new List<RaycastResult>();
        /// <summary>
        /// Shared freeze event; Param is true while the button is shown and false once DoNext runs.
        /// </summary>
        private GameEvent gameEvent;

        public GuidebuttonNode()
        {
            gameEvent = new GameEvent();
        }

        protected override void OnEnter()
        {
            isSkipped = false;
            GetButton();

            if (!config.isForce)
            {
                // Non-forced nodes also watch taps, but only after DelayRegister's short wait.
                CoroutineManager.Instance.StartCoroutine(DelayRegister());
            }
            ConstConfig constConfig = DataCenter.Instance.GetConfigData<ConstConfig>("ConstSkipGuideTime");
            if (constConfig != null)
            {
                // The skip timer runs only when a ConstSkipGuideTime entry exists.
                UIBase<GuideUI>.Instance.StartWaitSkip(constConfig.value, SkipHandler);
            }
        }

        public override void SkipHandler()
        {
            base.SkipHandler();
            // After a stray tap, isSkipped makes this path only lift the freeze.
            DoNext();
        }

        private IEnumerator DelayRegister()
        {
            yield return StaticCoroutine.WaitForSecond(0.005f);
            InputManager.Instance.simpleTapEvent += OnClicked;
        }

        private void unLockCompleteCallback(GameEvent mEvent)
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
            UIBase<GuideUI>.Instance.SetVisible();
            GetButton();
        }

        private void GetButton()
        {
            if (Allfun.isUnlockAni)
            {
                UIBase<GuideUI>.Instance.SetVisible(false);
                EventCenter.Instance.RegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
                return;
            }
             // The isForce flag is passed straight to GuideUI; the returned button is then moved
             // to (wordXOffset, wordYOffset) relative to its anchors.
             button = UIBase<GuideUI>.Instance.SetGuideButtonNode(config.content, true, config.isForce, 0);
            if (button != null)
            {
                RectTransform tranform = button.GetComponent<RectTransform>();
                tranform.anchoredPosition = new Vector2(config.wordXOffset, config.wordYOffset);
                EventTriggerListener.Get(button).onClick += OnClick;
            }
            else
            {
                // With no button, the overlay is hidden and nothing is hooked, though the freeze
                // is still sent below.
                UIBase<GuideUI>.Instance.SetVisible(false);
            }

            gameEvent.Param = true;
            SendFreenBtnMessage();
            UIBase<GuideUI>.Instance.MoveToLast();

        }

        private void OnClick(PointerEventData eventData)
        {
            DoNext();
        }

        private void OnClicked(Gesture gesture)
        {
            // A tap counts as a hit only if some raycast hit shares the button's name; otherwise
            // the node is marked skipped, the guide is hidden and this handler is removed, as in
            // ButtonNode.
            var pointerEventData = new PointerEventData(EventSystem.current) { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) };
            results.Clear();
            EventSystem.current.RaycastAll(pointerEventData, results);
            bool isClicked = false;
            for (int i = 0; i < results.Count; i++)
            {
                RaycastResult result = results[i];
                if (result.gameObject == null || button == null)
                {
                    continue;
                }

                if (results[i].gameObject.name == button.name)
                {
                    isClicked = true;
                    break;
                }
            }

            if (!isClicked)
            {
                isSkipped = true;
                UIBase<GuideUI>.Instance.SetVisible(false);
                InputManager.Instance.simpleTapEvent -= OnClicked;
            }
        }

        private void DoNext()
        {
            gameEvent.Param = false;
            SendFreenBtnMessage();
            if (isSkipped)
            {
                return;
            }
            Complete();
        }

        protected override void OnClear()
        {
            if (config.isForce)
            {
                // Forced mode asks GuideUI to remove the button and unhooks the object it returns;
                // non-forced mode unhooks the stored button directly.
                button = UIBase<GuideUI>.Instance.SetGuideButtonNode(config.content, false, false, 0);
                if (button == null)
                {
                    return;
                }
                EventTriggerListener.Get(button).onClick -= OnClick;
            }
            else
            {
                InputManager.Instance.simpleTapEvent -= OnClicked;
                if (button != null)
                {
                    EventTriggerListener.Get(button).onClick -= OnClick;
                }
            }
        }

        protected override void OnComplete()
        {
            Clear();
        }

        private void SendFreenBtnMessage()
        {
            EventCenter.Instance.SendEvent(EnumEventType.GuideFreezeButton, gameEvent);
        }
    }
}
