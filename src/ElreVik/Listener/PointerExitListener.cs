/*
 * Gives a GameObject a one-shot pointer-exit callback, with arguments stored by Get and handed to
 * the delegate on the first exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElreVik.Listener
{
    public class PointerExitListener : ListenerBase, IPointerExitHandler
    {
        static public PointerExitListener Get(GameObject obj, params object[] objs)
        {
            PointerExitListener listener = obj.GetComponent<PointerExitListener>();
            if (listener == null)
                listener = obj.AddComponent<PointerExitListener>();
            listener.Objs = objs;
            return listener;
        }
        public delegate void OnPointerExitDelegate(PointerEventData eventData, object[] objs);
        public OnPointerExitDelegate OnPointerExitListener = null;

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnPointerExitListener != null)
            {
                // The delegate receives the Objs set by the latest Get call, not those present
                // when the delegate was assigned.
                OnPointerExitListener(eventData, this.Objs);
                OnPointerExitListener = null;
            }
        }
    }
}
