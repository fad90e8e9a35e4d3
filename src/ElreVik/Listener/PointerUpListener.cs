/*
 * Gives a GameObject a one-shot pointer-up callback; Get reuses or adds the component and stores
 * arguments that are passed to the delegate on the first release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElreVik.Listener
{
    public class PointerUpListener : ListenerBase, IPointerUpHandler
    {
        static public PointerUpListener Get(GameObject obj, params object[] objs)
        {
            PointerUpListener listener = obj.GetComponent<PointerUpListener>();
            if (listener == null)
                listener = obj.AddComponent<PointerUpListener>();
            listener.Objs = objs;
            return listener;
        }
        public delegate void OnPointerUpDelegate(PointerEventData eventData, object[] objs);
        public OnPointerUpDelegate OnPointerUpListener = null;

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnPointerUpListener != null)
            {
                OnPointerUpListener(eventData, this.Objs);
                // Nulling after the call makes each assignment fire at most once; a handler
                // assigned inside the callback is cleared as well.
                OnPointerUpListener = null;
            }
        }
    }
}
