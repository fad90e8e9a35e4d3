/*
 * Drives one guide step that points the player at a UI object named by config.content. The step
 * advances when that object is clicked, when a GuideMoveNext event arrives, or when the skip timer
 * fires. OnEnter finds the object through GetButton, which waits for an unLockComplete event while
 * Allfun.isUnlockAni is set. In non-forced mode a tap handler is attached after a short delay to
 * catch taps that miss the object. Every path into DoNext sends GuideFreezeButton with Param
 * false, matching the true sent when the object was found, and OnClear undoes the highlight or
 * hint and detaches the handlers.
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
    public class ButtonNode : NodeBase
    {
        /// <summary>
        /// Object returned by GuideUI's highlight or hint call; its click event drives the node,
        /// and OnClicked matches taps against its name.
        /// </summary>
        private GameObject button;
        private bool isSkipped;  //当前节点是否被跳过
        /// <summary>
        /// Handle of the pending DelayRegister coroutine, kept so OnClear can stop it if the node
        /// is cleared before the tap handler is attached.
        /// </summary>
        private Coroutine eelayRegister;

        /// <summary>
        /// Reused raycast buffer, cleared before each tap so hits from earlier taps never count.
        /// </summary>
        private List<RaycastResult> results = new List<RaycastResult>();
        /// <summary>
        /// One event object serves both freeze messages; only its Param flips between true and
        /// false.
        /// </summary>
        private GameEvent gameEvent;

        public ButtonNode()
        {
            gameEvent = new GameEvent();
        }

        protected override void OnEnter()
        {
            isSkipped = false;
            GetButton();

            // Only the non-forced hint mode listens for stray taps; the forced highlight relies on
            // the object's own click.
            if (!config.isForce)
            {
                eelayRegister = CoroutineManager.Instance.StartCoroutine(DelayRegister());
            }
            if (config.TipPlane != EnumTipPlane.None)
            {
                // Both branches set the tip panel's force-over state; when content is the literal
                // text "null", OnClick is also handed over, so the tip panel can advance the node
                // itself.
                if (config.content != "null" )
                {
                    UIBase<GuideTipUI>.Instance.setForceOver(true);
                }
                else
                {
                    UIBase<GuideTipUI>.Instance.setForceOver(true,OnClick);
                }
            }
            // The skip timer starts only if a ConstSkipGuideTime entry exists; its value goes to
            // StartWaitSkip with SkipHandler as the callback.
            ConstConfig constConfig = DataCenter.Instance.GetConfigData<ConstConfig>("ConstSkipGuideTime");
            if (constConfig != null)
            {
                UIBase<GuideUI>.Instance.StartWaitSkip(constConfig.value, SkipHandler);
            }
         }

        private IEnumerator DelayRegister()
        {
            // The tap handler is attached only after this short wait.
            yield return StaticCoroutine.WaitForSecond(0.005f);
            InputManager.Instance.simpleTapEvent += OnClicked;
        }

        public override void SkipHandler()
        {
            base.SkipHandler();
            // If a stray tap already marked the node skipped, DoNext only lifts the button freeze
            // and does not complete.
            DoNext();
        }

        //点击非按钮区触发回调
        private void OnClicked(Gesture gesture)
        {
            // Raycasts every UI object under the pointer and looks for one whose name equals the
            // button's name; a null button makes every hit skip, so the tap counts as a miss.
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

                // Matching is by name only, so any object that shares the button's name counts as
                // a hit.
                if (results[i].gameObject.name == button.name)
                {
                    isClicked = true;
                    break;
                }
            }

            // A miss marks the node skipped, hides the guide and detaches this handler, so only
            // the first stray tap has an effect; later clicks still reach DoNext but no longer
            // call Complete.
            if (!isClicked)
            {
                isSkipped = true;
                UIBase<GuideUI>.Instance.SetVisible(false);
                InputManager.Instance.simpleTapEvent -= OnClicked;
            }
        }

        private void unLockCompleteCallback(GameEvent mEvent)
        {
            Debug.Log("回调事件 ");
            // Unregistering first makes the retry run once per unLockComplete event; if the flag
            // is still set, GetButton registers again.
            EventCenter.Instance.UnRegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
            UIBase<GuideUI>.Instance.SetVisible();
            GetButton();
 
        }

        private void GetButton()
        {      
            // While the unlock animation flag is set, the guide is hidden and the lookup waits;
            // nothing is highlighted or frozen yet.
            if (Allfun.isUnlockAni)
            {
                Debug.Log("注册时间");
                UIBase<GuideUI>.Instance.SetVisible(false);
                EventCenter.Instance.RegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
                return;
            }
            else
            {
                UDebug.Log(" 进入  " + config.content + " " + config.id);
                if (config.isForce)
                {
                    button = UIBase<GuideUI>.Instance.SetObjectHighlight(config.content, true, config.layer);
                }
                else
                {
                    button = UIBase<GuideUI>.Instance.SetObjectHint(true, config.content, config.layer);
                }
                // Without needCallBack the node advances on the object's own click; if no object
                // was found, the guide is hidden and no click is hooked.
                if (!config.needCallBack)
                {
                    if (button != null)
                    {
                        EventTriggerListener.Get(button).onClick += OnClick;
                    }
                    else
                    {
                        UIBase<GuideUI>.Instance.SetVisible(false);
                    }
                }
                else
                {
                    // With needCallBack the object's click is not hooked, and a GuideMoveNext
                    // event advances the node instead.
                    EventCenter.Instance.RegisterListener(EnumEventType.GuideMoveNext, OnEventCallBack);
                }

                // Param true asks listeners to freeze buttons while the guide is shown; DoNext
                // later sends false.
                gameEvent.Param = true;
                SendFreenBtnMessage();
                UIBase<GuideUI>.Instance.MoveToLast();
            }
        }

        private void OnClick(PointerEventData eventData)
        { 
            DoNext();
        }

        private void DoNext()
        {
            // The unfreeze is sent before the skipped check, so it also goes out after a stray
            // tap.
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
            Debug.Log("eee");
            if (config.needCallBack)
            {
                EventCenter.Instance.UnRegisterListener(EnumEventType.GuideMoveNext, OnEventCallBack);
            }

            // The highlight or hint is turned off by calling the same GuideUI method with false;
            // the object it returns is unhooked, and if it returns null there is nothing to unhook
            // and the method returns.
            if(config.isForce)
            {
                button = UIBase<GuideUI>.Instance.SetObjectHighlight(config.content, false, config.layer);
                if (button == null)
                {
                    return;
                }
                EventTriggerListener.Get(button).onClick -= OnClick;
            }
            else
            {
                InputManager.Instance.simpleTapEvent -= OnClicked;
                button = UIBase<GuideUI>.Instance.SetObjectHint(false, config.content, config.layer);
                if (button == null)
                {
                    return;
                }
                EventTriggerListener.Get(button).onClick -= OnClick;
            }


            // Stops DelayRegister if it is still waiting.
            if(eelayRegister !=null)
            {
                CoroutineManager.Instance.StopCoroutine(eelayRegister);
                eelayRegister = null;
            }
        }

        protected override void OnComplete()
        {

            Debug.Log("www");
            Clear();
        }

        private void SendFreenBtnMessage()
        {
            EventCenter.Instance.SendEvent(EnumEventType.GuideFreezeButton, gameEvent);
        }

        /// <summary>
        /// 模型相关的引导节点需要自行触发,此方法为事件回掉
        /// </summary>
        /// <param name="mEvent">事件参数</param>
        private void OnEventCallBack(GameEvent mEvent)
        {
            Debug.Log("OnEventCallBack");
            // Unregistering before DoNext makes one GuideMoveNext event advance this node only
            // once.
            EventCenter.Instance.UnRegisterListener(EnumEventType.GuideMoveNext, OnEventCallBack);
            DoNext();
        }
    }
}
