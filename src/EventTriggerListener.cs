/*
 * Forwards the Unity event system's pointer, selection and drag callbacks to public delegate
 * fields, so handlers can be attached from code instead of through EventTrigger entries. Get and
 * GetEx find the listener already on a GameObject or add one, so all callers on one object share a
 * single instance and its delegates. A click first sends an OldVersionVoice event through
 * EventCenter, built from "UI_Click", and then calls onClick. The same happens again for
 * onClickEx, which also receives the array last stored by SetData or GetEx. Every other callback
 * is passed on only when its delegate is set.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using Game.Event;

public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(PointerEventData go);
    public delegate void VoidDelegateBase(BaseEventData go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegateBase onSelect;
    public VoidDelegateBase onDeselect;
    public VoidDelegateBase onUpdateSelect;
    public VoidDelegate onBeginDrag;
    public VoidDelegate onDrag;
    public VoidDelegate onDrop;
    public VoidDelegate onEndDrag;

    //传额外的参数进去
    public delegate void VoidDelegateEx(PointerEventData go, params object[] objs);
    public VoidDelegateEx onClickEx;
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        // Because the instance is shared, assigning a delegate with = replaces any handler set
        // earlier on the same object, while += adds to it.
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            // The event is sent once for each set click delegate, so with both onClick and
            // onClickEx assigned, one click sends it twice.
            OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
            EventCenter.Instance.SendEvent(Game.Event.EnumEventType.OldVersionVoice, voiceInfo);

            onClick(eventData);
        }
        
        if (onClickEx != null)
        {
            OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
            EventCenter.Instance.SendEvent(Game.Event.EnumEventType.OldVersionVoice, voiceInfo);

            // objs is null here if neither SetData nor GetEx has run on this instance.
            onClickEx(eventData, objs);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(eventData);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(eventData);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null) onSelect(eventData);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        if (onDeselect != null) onDeselect(eventData);
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null) onUpdateSelect(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null) onDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null) onBeginDrag(eventData);
    }

    public override void OnDrop(PointerEventData eventData)
    {
        if (onDrop != null) onDrop(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(eventData);
    }

    /// <summary>
    /// There is one array per component, so each GetEx or SetData call on the same GameObject
    /// overwrites the data the previous caller stored.
    /// </summary>
    private object[] objs;
    static public EventTriggerListener GetEx(GameObject go, params object[] objs)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        listener.SetData(objs);
        return listener;
    }

    public EventTriggerListener SetData(params object[] objs)
    {
        this.objs = objs;
        // Returning the listener lets a caller chain a delegate assignment after SetData.
        return this;
    }
}
