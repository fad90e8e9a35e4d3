// Stand-in for UnityEngine (Unity engine): Input with a touch screen and no keys. No finger touches it on its own: the
// host queues touches (QueueTap, QueueSwipe), and each queued frame is reported in turn, one frame each, as the touch
// of finger 0 (touchCount 1, GetTouch(0), touches) and as mouse button 0 (down on Began, held, up on Ended) at
// mousePosition; the mouse stays where the last touch was. Keys, buttons and axes are never pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Touch[] s_noTouches = new Touch[0];
        private static readonly Queue<KeyValuePair<TouchPhase, Vector2>> s_queued = new Queue<KeyValuePair<TouchPhase, Vector2>>();
        private static Touch[] s_touches = s_noTouches;
        private static Vector3 s_mousePosition;

        // A tap at screenPoint (pixels, origin bottom left): the next frame reports the touch Began there, the frame
        // after it Ended.
        public static void QueueTap(Vector2 screenPoint)
        {
            QueueSwipe(screenPoint, screenPoint, 0);
        }

        // A finger put down at from, moved in a straight line to to over moveFrames frames, then lifted (Began,
        // Moved x moveFrames, Ended: one frame each).
        public static void QueueSwipe(Vector2 from, Vector2 to, int moveFrames)
        {
            s_queued.Enqueue(new KeyValuePair<TouchPhase, Vector2>(TouchPhase.Began, from));
            for (int i = 1; i <= moveFrames; i++)
            {
                s_queued.Enqueue(new KeyValuePair<TouchPhase, Vector2>(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / moveFrames)));
            }
            s_queued.Enqueue(new KeyValuePair<TouchPhase, Vector2>(TouchPhase.Ended, to));
        }

        // The touch of this frame (the player loop calls this at the start of each frame).
        internal static void NextFrame()
        {
            if (s_queued.Count == 0)
            {
                s_touches = s_noTouches;
                return;
            }
            KeyValuePair<TouchPhase, Vector2> next = s_queued.Dequeue();
            Vector2 last = s_touches.Length > 0 ? s_touches[0].position : next.Value;
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.phase = next.Key;
            touch.position = next.Value;
            touch.rawPosition = next.Value;
            touch.deltaPosition = next.Key == TouchPhase.Began ? Vector2.zero : next.Value - last;
            touch.deltaTime = Time.deltaTime;
            touch.tapCount = 1;
            touch.pressure = 1f;
            touch.maximumPossiblePressure = 1f;
            s_touches = new Touch[] { touch };
            s_mousePosition = next.Value;
        }

        // Forgets queued touches (PlayerLoop.Reset).
        internal static void Reset()
        {
            s_queued.Clear();
            s_touches = s_noTouches;
            s_mousePosition = Vector3.zero;
        }

        private static bool Phase(TouchPhase phase)
        {
            return s_touches.Length > 0 && s_touches[0].phase == phase;
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool simulateMouseWithTouches { get; set; } = true;

        public static bool imeIsSelected
        {
            get { return false; }
        }

        public static string compositionString
        {
            get { return ""; }
        }

        public static bool touchSupported
        {
            get { return true; }
        }

        public static bool mousePresent
        {
            get { return false; }
        }

        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_touches.Length)
            {
                throw new UnityException("Index out of bounds.");
            }
            return s_touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return Vector2.zero; }
        }

        public static bool anyKey
        {
            get { return false; }
        }

        public static bool anyKeyDown
        {
            get { return false; }
        }

        public static string inputString
        {
            get { return ""; }
        }

        public static Vector3 acceleration
        {
            get { return Vector3.zero; }
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKey(string name)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(string name)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(string name)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_touches.Length > 0 && !Phase(TouchPhase.Ended) && !Phase(TouchPhase.Canceled);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Phase(TouchPhase.Began);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && (Phase(TouchPhase.Ended) || Phase(TouchPhase.Canceled));
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }

        public static void ResetInputAxes()
        {
        }
    }
}
