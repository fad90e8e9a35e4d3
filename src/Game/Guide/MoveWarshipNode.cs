/*
 * Guides the player to move a warship by showing a guide button over the battle, pausing the game
 * while it is up and completing the node once the button is clicked. OnEnter builds the button
 * through GetButton, which waits for an unlock animation to end before building it, and sends
 * freeze and pause events. OnClick unpauses, sends the click position as BattleMoveFree and
 * finishes through DoNext. In non-forced mode a tap handler also watches taps. A tap that misses
 * the button hides the guide and sets isSkipped, after which DoNext no longer calls Complete. Each
 * path releases the button freeze before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using Game.Event;
using Game.Guide;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Guide
{
    public class MoveWarshipNode : NodeBase
    {
        /// <summary>
        /// Set by a tap outside the button in non-forced mode. It is separate from the base class
        /// skip flag, and it stops DoNext from completing the node.
        /// </summary>
        private bool isSkipped;
        private GameObject button;
        /// <summary>
        /// Reused for each tap's raycast and cleared before it, so a tap doesn't allocate a new
        /// list.
        /// </summary>
        private List<RaycastResult> results = new List<RaycastResult>();
        /// <summary>
        /// Shared payload for GuideFreezeButton: GetButton sends it with true and DoNext sends it
        /// with false.
        /// </summary>
        private GameEvent gameEvent = new GameEvent();
        protected override void OnEnter()
        {
            isSkipped = false;
            GetButton();
            // Only non-forced nodes watch taps outside the button; forced nodes finish only
            // through the button click or the skip timer.
            if (!config.isForce)
            {
                Singleton<CoroutineManager>.Instance.StartCoroutine(DelayRegister());
            }

            //params
            GameEvent eventDat = new GameEvent();
            eventDat.Param = true;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PauseGame, eventDat);
            //timer
            var time = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstSkipGuideTime");
            // Without the ConstSkipGuideTime entry no skip timer starts, and only a click can
            // finish the node.
            if (time != null)
            {
                UIBase<GuideUI>.Instance.StartWaitSkip(time.value, SkipHandler);
            }
        }

        public override void SkipHandler()
        {
            // Marks the base node as skipped, so Complete records SkipGuideKey and takes the next
            // node from the last recorded node's config.
            base.SkipHandler();
            //params
            GameEvent eventDat = new GameEvent();
            eventDat.Param = false;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PauseGame, eventDat);
            DoNext();
        }

        private IEnumerator DelayRegister()
        {
            // The tap handler is attached only after this short wait, not during OnEnter itself.
            yield return StaticCoroutine.WaitForSecond(0.005f);
            InputManager.Instance.simpleTapEvent += OnClicked;
        }

        private void unLockCompleteCallback(GameEvent mEvent)
        {
            // One-shot: the listener removes itself, shows the guide again and then builds the
            // button.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
            UIBase<GuideUI>.Instance.SetVisible(true);
            GetButton();
        }

        private void GetButton()
        {
            // While an unlock animation is playing the guide stays hidden, and
            // unLockCompleteCallback builds the button later.
            if (Allfun.isUnlockAni)
            {
                UIBase<GuideUI>.Instance.SetVisible(false);
                Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
                return;
            }
            button = UIBase<GuideUI>.Instance.SetMoveWarshipNode(config.content, true, config.isForce);
            RectTransform rectTrans = button.GetComponent<RectTransform>();
            // The button is placed at the config's xOffset and yOffset, the same values the base
            // class uses for the description position.
            rectTrans.anchoredPosition = new Vector2(config.xOffset, config.yOffset);
            if (button != null)
            {
                EventTriggerListener.Get(button).onClick += OnClick;
            }
            else
            {
                UIBase<GuideUI>.Instance.SetVisible(false);
            }
            gameEvent.Param = true;
            SendFreenBtnMessage();
            UIBase<GuideUI>.Instance.MoveToLast();
        }

        private void OnClick(PointerEventData eventData)
        {
            //params
            GameEvent eventDat = new GameEvent();
            eventDat.Param = false;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PauseGame, eventDat);
            // The pointer's screen position from the click is the BattleMoveFree payload.
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BattleMoveFree, eventData.position);
            DoNext();
        }

        private void OnClicked(Gesture gesture)
        {
            var eventSystem = new PointerEventData(EventSystem.current);
            eventSystem.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            results.Clear();
            // Every UI hit under the mouse is checked. Matching is by GameObject name, so any
            // object that has the button's name counts as the button.
            EventSystem.current.RaycastAll(eventSystem, results);
            bool isButton = false;
            for (int i = 0; i < results.Count; i++)
            {
                var result = results[i];
                if (result.gameObject == null || button == null)
                {
                    continue;
                }
                if (results[i].gameObject.name == button.name)
                {
                    isButton = true;
                    break;
                }
            }
            // Example: a tap on empty battlefield returns no hit with the button's name, so the
            // node is marked skipped, hidden and the tap handler removed.
            if (!isButton)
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
            // After a missed tap only the freeze is released; Complete is not called.
            if (isSkipped)
            {
                return;
            }
            Complete();
        }

        protected override void OnClear()
        {
            // SetMoveWarshipNode is called with false, and its returned object has OnClick
            // unhooked. When it returns null nothing more is done.
            if (config.isForce)
            {
                button = UIBase<GuideUI>.Instance.SetMoveWarshipNode(config.content, false);
                if (button == null)
                {
                    return;
                }
                EventTriggerListener.Get(button).onClick -= OnClick;

            }
            else
            {
                InputManager.Instance.simpleTapEvent -= OnClicked;
            }
        }

        protected override void OnComplete()
        {
            // Runs the base Clear, which calls OnClear. After a skip, Clear also releases the
            // configured locks.
            Clear();
        }

        private void SendFreenBtnMessage()
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideFreezeButton, gameEvent);
        }
    }
}
