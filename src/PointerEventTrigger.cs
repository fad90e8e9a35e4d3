/*
 * Implements the event system's handler interfaces on a plain MonoBehaviour and forwards pointer
 * and selection events to delegate fields. Get finds the component already on the object or adds
 * one. A click sends the OldVersionVoice event built from "UI_Click" before calling onClick.
 * Pressing the pointer makes the object the event system's selected object, which is what lets the
 * selection callbacks fire. Deselect and drag events are not handled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Event;

public class PointerEventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, ISelectHandler, IUpdateSelectedHandler
{
    public delegate void VoidDelegate(PointerEventData go);
    public delegate void VoidDelegateBase(BaseEventData go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegateBase onSelect;
    public VoidDelegateBase onUpdateSelect;


    static public PointerEventTrigger Get(GameObject go)
    {
        PointerEventTrigger listener = go.GetComponent<PointerEventTrigger>();
        if (listener == null) listener = go.AddComponent<PointerEventTrigger>();
        return listener;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
            EventCenter.Instance.SendEvent(Game.Event.EnumEventType.OldVersionVoice, voiceInfo);

            onClick(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Selecting happens before onDown runs, so onSelect fires first. While the object stays
        // selected, the input module keeps sending OnUpdateSelected.
        EventSystem.current.SetSelectedGameObject(gameObject);
        if (onDown != null) onDown(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(eventData);
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null) onSelect(eventData);
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null) onUpdateSelect(eventData);
    }
}
