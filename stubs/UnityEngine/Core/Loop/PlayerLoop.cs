// Stand-in for UnityEngine (Unity engine): the player loop, driven frame by frame by the host and the tests; the host
// builds the first scene with LoadFirstScene before the first frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static float s_frameStep = 1f / 30f;
        private static int s_mainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;

        // The thread that runs the frames (before the first frame: the thread that first used the loop).
        internal static bool IsMainThread
        {
            get { return System.Threading.Thread.CurrentThread.ManagedThreadId == s_mainThread; }
        }

        // Seconds of time each frame advances (default 1/30).
        public static float FrameStep
        {
            get { return s_frameStep; }
            set { s_frameStep = value > 0f ? value : s_frameStep; }
        }

        // Set by Application.Quit (and Quit()); the host stops running frames then.
        public static bool QuitRequested { get; internal set; }

        // The folders Application.dataPath, persistentDataPath and streamingAssetsPath name (created on demand).
        public static void SetFolders(string dataPath, string persistentDataPath, string streamingAssetsPath)
        {
            Application.SetFolders(dataPath, persistentDataPath, streamingAssetsPath);
        }

        // The host's start, before the first frame: builds the first scene (sceneName, "Main" in a player) from its view
        // file <dataPath>/Scenes/<sceneName>.view.json, as Unity opens the first scene of the build (Awake and
        // OnEnable now, Start in the first frame).
        public static void LoadFirstScene(string sceneName)
        {
            SceneManagement.SceneManager.LoadFirst(sceneName);
        }

        internal static void Register(MonoBehaviour mb)
        {
            s_behaviours.Add(mb);
        }

        internal static void Unregister(MonoBehaviour mb)
        {
            s_behaviours.Remove(mb);
        }

        // One frame: time, input, Start, FixedUpdate, Update, timers, coroutines, legacy animations, LateUpdate, end of frame,
        // destroys, scene loads.
        public static void RunFrame()
        {
            s_mainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Time.Advance(s_frameStep);
            Input.NextFrame();
            Jobs.Poll();

            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_onEnabled && !mb.m_started && Object.IsAlive(mb))
                {
                    mb.m_started = true;
                    Messages.Call(mb, "Start");
                }
            }

            while (Time.NextFixedStep())
            {
                Time.SetInFixedStep(true);
                try
                {
                    Send("FixedUpdate");
                    Coroutines.Run(Coroutines.Phase.Fixed);
                }
                finally
                {
                    Time.SetInFixedStep(false);
                }
            }

            Send("Update");
            Invoker.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            Animation.StepAll();
            Animator.StepAll();
            Send("LateUpdate");
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            DestroyQueue.Flush();
            SceneManagement.SceneManager.RunPendingLoads();
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_onEnabled && mb.m_started && Object.IsAlive(mb))
                {
                    Messages.Call(mb, message);
                }
            }
        }

        // Sends OnApplicationPause(paused) to every live behaviour.
        public static void Pause(bool paused)
        {
            Application.RaiseFocus(!paused);
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Object.IsAlive(mb) && mb.gameObject.activeInHierarchy)
                {
                    Messages.Call(mb, "OnApplicationPause", paused);
                }
            }
        }

        // Sends OnApplicationQuit to every live behaviour, raises Application.quitting, saves PlayerPrefs
        // and marks the loop as ending.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Object.IsAlive(mb) && mb.gameObject.activeInHierarchy)
                {
                    Messages.Call(mb, "OnApplicationQuit");
                }
            }
            Application.RaiseQuitting();
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // Destroys every object and clears time (back to the default frame step), coroutines, timers and loaded assets (for tests).
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects.All())
            {
                if (Object.IsAlive(go) && go.m_transform.m_parent == null)
                {
                    go.DestroyNow();
                }
            }
            foreach (GameObject go in SceneObjects.All())
            {
                go.DestroyNow();
            }
            s_behaviours.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            DestroyQueue.Clear();
            Jobs.Clear();
            Resources.ClearCache();
            AssetBundle.UnloadAllAssetBundles(true);
            SceneManagement.SceneManager.ResetScenes();
            PlayerPrefs.Unload();
            Time.Reset();
            s_frameStep = 1f / 30f;
            Input.Reset();
            QuitRequested = false;
        }
    }
}
