/*
 * Calls public methods of ScriptEvent by name, one at a time, each after its own delay. AddEvent
 * queues a ScriptEventInfo and starts a single runner coroutine through CoroutineManager if none
 * is active. RunEventQueue peeks at the head, waits delayTime, invokes the method through
 * DoMethod, and only then dequeues. The shared currentCoroutine field marks whether a runner
 * exists. StopEventQueue halts the runner but keeps queued events, while Clear also drops them.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Event;
using UnityEngine;


namespace Game.ScriptEvent
{
    /// <summary>
    /// 注意这里调这里面的方法不能有返回值
    /// </summary>
    public class ScriptEvent
    {
        public void TestMethod(int a, string b, double c)
        {
            UDebug.Log(a + "  " + b + "  " + c);
        }
    }

    public class ScriptEventManager
    {
        // 懒加载单例
        private static ScriptEventManager instance;
        public static ScriptEventManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ScriptEventManager();
                }
                return instance;
            }
        }

        private Queue<ScriptEventInfo> eventQueue = new Queue<ScriptEventInfo>();
        private ScriptEvent scripteEvent = new ScriptEvent();
        private IEnumerator currentCoroutine;
        //反射获取方法并调用
        public void DoMethod(string methodName, object[] param)
        {
            System.Type types = typeof(ScriptEvent);
            // GetMethod matches public methods by name only. The param array must then fit the
            // target's parameters in count and type, for example TestMethod needs {int, string,
            // double}. Any return value from Invoke is discarded.
            System.Reflection.MethodInfo mInfo = types.GetMethod(methodName);
            mInfo.Invoke(scripteEvent, param);
        }

        // 添加事件到队列中
        public void AddEvent(ScriptEventInfo info)
        {
            eventQueue.Enqueue(info);
            // The runner starts only when none is running;
            // otherwise the running loop reaches it in order.
            if (currentCoroutine == null)
            {
                // The enumerator is kept so StopEventQueue can hand the same instance back to
                // StopCoroutine.
                currentCoroutine = RunEventQueue();
                Manager.CoroutineManager.Instance.StartCoroutine(currentCoroutine);
            }
        }

        public void StopEventQueue()
        {
            if (currentCoroutine != null)
            {
                Manager.CoroutineManager.Instance.StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }
        }

        public void Clear()
        {
            StopEventQueue();
            eventQueue.Clear();
        }

        private IEnumerator RunEventQueue()
        {
            // Each event stays in the queue while it waits and runs, and currentCoroutine stays set, so
            // AddEvent cannot start a second loop meanwhile.
            while (eventQueue.Count > 0)
            {
                // 先获取并保存当前事件
                var currentEvent = eventQueue.Peek();

                // 等待指定时间
                yield return StaticCoroutine.WaitForSecond(currentEvent.delayTime);

                // 执行当前事件
                DoMethod(currentEvent.methodName, currentEvent.param);

                // 在执行完成后移除事件
                eventQueue.Dequeue();
            }

            // This is reached only once the queue is empty. Resetting it lets the next AddEvent
            // start a fresh runner.
            currentCoroutine = null;
        }
    }
}
