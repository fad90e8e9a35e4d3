/*
 * Gives a GameObject a one-shot click callback: Get finds or adds this component and stores extra
 * arguments, and Unity's event system later calls the delegate once with them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElreVik.Listener
{
    public class PointerClickListener : ListenerBase, IPointerClickHandler
    {
        static public PointerClickListener Get(GameObject obj, params object[] objs)
        {
            PointerClickListener listener = obj.GetComponent<PointerClickListener>();
            if (listener == null)
                listener = obj.AddComponent<PointerClickListener>();
            listener.Objs = objs;
            return listener;
        }
        public delegate void OnPointerClickDelegate(PointerEventData eventData, object[] objs);
        public OnPointerClickDelegate OnPointerClickListener = null;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (OnPointerClickListener != null)
            {
                OnPointerClickListener(eventData, this.Objs);
                // Cleared after the call, so later clicks do nothing until it is reassigned, even
                // if the callback reassigned it itself.
                OnPointerClickListener = null;
            }
        }
    }
}
