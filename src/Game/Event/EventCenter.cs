using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Event
{
    /// <summary>
    /// Game-wide event bus. A listener registered for an event type receives every event of that
    /// type sent after it, once per event, until it unregisters. Listeners run synchronously inside
    /// SendEvent in registration order; one that throws is logged and the others still run.
    /// </summary>
    public class EventCenter : Singleton<EventCenter>
    {
        private readonly Dictionary<EnumEventType, List<Action<GameEvent>>> listeners = new Dictionary<EnumEventType, List<Action<GameEvent>>>();

        /// <summary>
        /// Adding the same delegate twice for a type keeps one registration.
        /// </summary>
        public void RegisterListener(EnumEventType type, Action<GameEvent> listener)
        {
            if (listener == null)
            {
                return;
            }
            List<Action<GameEvent>> list;
            if (!listeners.TryGetValue(type, out list))
            {
                list = new List<Action<GameEvent>>();
                listeners.Add(type, list);
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public void UnRegisterListener(EnumEventType type, Action<GameEvent> listener)
        {
            List<Action<GameEvent>> list;
            if (listener != null && listeners.TryGetValue(type, out list))
            {
                list.Remove(listener);
                if (list.Count == 0)
                {
                    listeners.Remove(type);
                }
            }
        }

        /// <summary>
        /// Same as the GameEvent form: T must be GameEvent, or ArgumentException is thrown.
        /// </summary>
        public void RegisterListener<T>(EnumEventType type, Action<T> listener)
        {
            RegisterListener(type, AsGameEventListener(listener));
        }

        public void UnRegisterListener<T>(EnumEventType type, Action<T> listener)
        {
            UnRegisterListener(type, AsGameEventListener(listener));
        }

        private static Action<GameEvent> AsGameEventListener<T>(Action<T> listener)
        {
            Action<GameEvent> result = listener as Action<GameEvent>;
            if (listener != null && result == null)
            {
                throw new ArgumentException("EventCenter listeners take a GameEvent, not " + typeof(T).Name);
            }
            return result;
        }

        /// <summary>
        /// True while at least one listener is registered for the type.
        /// </summary>
        public bool ContainEvent(EnumEventType type)
        {
            return listeners.ContainsKey(type);
        }

        public void SendEvent(EnumEventType type)
        {
            SendEvent(type, null, 0f);
        }

        /// <summary>
        /// A GameEvent is handed to the listeners as it is; any other data (or null) is wrapped as
        /// the Param of a new GameEvent.
        /// </summary>
        public void SendEvent(EnumEventType type, object data)
        {
            SendEvent(type, data, 0f);
        }

        /// <summary>
        /// The event is sent after delay seconds, or after the GameEvent's own DelayTime when delay
        /// is not above zero; a delayed event goes through CoroutineManager. Otherwise at once.
        /// </summary>
        public void SendEvent(EnumEventType type, object data, float delay)
        {
            GameEvent gameEvent;
            if (data is GameEvent)
            {
                gameEvent = (GameEvent)data;
            }
            else
            {
                gameEvent = new GameEvent(data);
            }
            if (delay <= 0f)
            {
                delay = gameEvent.DelayTime;
            }
            if (delay > 0f)
            {
                global::Manager.CoroutineManager.Instance.StartCoroutine(SendLater(type, gameEvent, delay));
                return;
            }
            Dispatch(type, gameEvent);
        }

        private IEnumerator SendLater(EnumEventType type, GameEvent gameEvent, float delay)
        {
            yield return new WaitForSeconds(delay);
            Dispatch(type, gameEvent);
        }

        private void Dispatch(EnumEventType type, GameEvent gameEvent)
        {
            List<Action<GameEvent>> list;
            if (!listeners.TryGetValue(type, out list))
            {
                return;
            }
            // A copy, so listeners may register or unregister while the event is delivered; one
            // removed meanwhile is skipped.
            Action<GameEvent>[] snapshot = list.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                if (i > 0 && (!listeners.TryGetValue(type, out list) || !list.Contains(snapshot[i])))
                {
                    continue;
                }
                try
                {
                    snapshot[i](gameEvent);
                }
                catch (Exception e)
                {
                    UDebug.LogError("EventCenter: listener of " + type + " failed: " + e);
                }
            }
        }
    }
}
