/*
 * Gives a GameObject a one-shot pointer-down callback, with extra arguments stored by Get and
 * passed to the delegate on the first press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElreVik.Listener
{
    public class PointerDownListener : ListenerBase, IPointerDownHandler
    {
        static public PointerDownListener Get(GameObject obj, params object[] objs)
        {
            // One component per GameObject is reused, so every Get call replaces Objs for all code
            // holding this listener.
            PointerDownListener listener = obj.GetComponent<PointerDownListener>();
            if (listener == null)
                listener = obj.AddComponent<PointerDownListener>();
            listener.Objs = objs;
            return listener;
        }
        public delegate void OnPointerDownDelegate(PointerEventData eventData, object[] objs);
        public OnPointerDownDelegate OnPointerDownListener = null;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnPointerDownListener != null)
            {
                OnPointerDownListener(eventData, this.Objs);
                OnPointerDownListener = null;
            }
        }
    }
}
