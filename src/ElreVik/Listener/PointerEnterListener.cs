/*
 * Gives a GameObject a one-shot pointer-enter callback: Get reuses or adds the component and
 * stores arguments, and the first enter event passes them to the delegate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElreVik.Listener
{
    public class PointerEnterListener : ListenerBase, IPointerEnterHandler
    {
        static public PointerEnterListener Get(GameObject obj, params object[] objs)
        {
            PointerEnterListener listener = obj.GetComponent<PointerEnterListener>();
            if (listener == null)
                listener = obj.AddComponent<PointerEnterListener>();
            // Calling Get with only the GameObject makes Objs an empty array.
            listener.Objs = objs;
            return listener;
        }
        public delegate void OnPointerEnterDelegate(PointerEventData eventData, object[] objs);
        public OnPointerEnterDelegate OnPointerEnterListener = null;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnPointerEnterListener != null)
            {
                OnPointerEnterListener(eventData, this.Objs);
                // Cleared after one call; assign it again to hear the next enter.
                OnPointerEnterListener = null;
            }
        }
    }
}
