// Stand-in for UnityEngine (Unity engine): SceneManager — loads and unloads named scenes at the end of the frame,
// destroying what isn't kept by DontDestroyOnLoad and raising sceneLoaded / sceneUnloaded / activeSceneChanged.
// A scene's content is its view file <Application.dataPath>/Scenes/<SceneName>.view.json = {"children":[node,...]}
// (format in Content/ViewFile.cs): on each load (Single or Additive, LoadScene or LoadSceneAsync) every child becomes
// a root object of the new scene, gets Awake and OnEnable then (before sceneLoaded) and Start on the next frame; no
// file = an empty scene. The first scene ("Main") is there from the start, empty: the host builds its content before
// the first frame with PlayerLoop.LoadFirstScene("Main").
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private sealed class SceneData
        {
            internal int handle;
            internal string name;
            internal int buildIndex;
            internal bool loaded;
        }

        private sealed class Pending
        {
            internal bool unload;
            internal string name;
            internal int handle;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
        }

        internal const int DontDestroyHandle = -1;
        private const string FirstSceneName = "Main";

        private static readonly Dictionary<int, SceneData> s_scenes = new Dictionary<int, SceneData>();
        private static readonly List<string> s_buildOrder = new List<string>();
        private static readonly List<Pending> s_pending = new List<Pending>();
        private static int s_nextHandle;
        private static int s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            ResetScenes();
        }

        // Back to one empty first scene (PlayerLoop.Reset).
        internal static void ResetScenes()
        {
            s_scenes.Clear();
            s_pending.Clear();
            s_buildOrder.Clear();
            s_nextHandle = 1;
            SceneData dd = new SceneData();
            dd.handle = DontDestroyHandle;
            dd.name = "DontDestroyOnLoad";
            dd.buildIndex = -1;
            dd.loaded = true;
            s_scenes[DontDestroyHandle] = dd;
            s_active = Add(FirstSceneName).handle;
        }

        private static SceneData Add(string name)
        {
            SceneData d = new SceneData();
            d.handle = s_nextHandle++;
            d.name = name;
            d.buildIndex = BuildIndexOf(name);
            d.loaded = true;
            s_scenes[d.handle] = d;
            return d;
        }

        // Scenes get build indexes in the order their names are first used.
        private static int BuildIndexOf(string name)
        {
            int i = s_buildOrder.IndexOf(name);
            if (i < 0)
            {
                s_buildOrder.Add(name);
                i = s_buildOrder.Count - 1;
            }
            return i;
        }

        private static string NameOfIndex(int buildIndex)
        {
            // An index with no name yet gives "Scene" plus the number, which then loads as an
            // empty scene; for an index missing from the build settings, Unity logs an error and
            // loads nothing.
            return buildIndex >= 0 && buildIndex < s_buildOrder.Count ? s_buildOrder[buildIndex] : "Scene" + buildIndex;
        }

        internal static string NameOf(int handle)
        {
            SceneData d;
            return s_scenes.TryGetValue(handle, out d) ? d.name : null;
        }

        internal static int BuildIndexOf(int handle)
        {
            SceneData d;
            return s_scenes.TryGetValue(handle, out d) ? d.buildIndex : -1;
        }

        internal static bool IsLoaded(int handle)
        {
            SceneData d;
            return s_scenes.TryGetValue(handle, out d) && d.loaded;
        }

        internal static int ActiveHandle
        {
            get { return s_active; }
        }

        public static int sceneCount
        {
            get { return s_scenes.Count - 1; }
        }

        public static int sceneCountInBuildSettings
        {
            // This counts the distinct scene names used so far, not the scenes listed in the build
            // settings as Unity does.
            get { return s_buildOrder.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_Handle == DontDestroyHandle)
            {
                return false;
            }
            if (scene.m_Handle != s_active)
            {
                Scene old = new Scene(s_active);
                s_active = scene.m_Handle;
                UnityAction<Scene, Scene> changed = activeSceneChanged;
                if (changed != null)
                {
                    changed(old, scene);
                }
            }
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            int i = 0;
            foreach (SceneData d in Ordered())
            {
                if (i++ == index)
                {
                    return new Scene(d.handle);
                }
            }
            // An index out of range gives an invalid Scene here, where Unity throws an
            // ArgumentException.
            return default(Scene);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in Ordered())
            {
                if (d.name == name)
                {
                    return new Scene(d.handle);
                }
            }
            return default(Scene);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData d in Ordered())
            {
                if (d.buildIndex == buildIndex)
                {
                    return new Scene(d.handle);
                }
            }
            return default(Scene);
        }

        private static List<SceneData> Ordered()
        {
            List<SceneData> list = new List<SceneData>();
            foreach (SceneData d in s_scenes.Values)
            {
                if (d.handle != DontDestroyHandle)
                {
                    list.Add(d);
                }
            }
            list.Sort((a, b) => a.handle.CompareTo(b.handle));
            return list;
        }

        // ---- loading ----

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(NameOfIndex(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadSceneAsync(NameOfIndex(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(NameOfIndex(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return LoadSceneAsync(NameOfIndex(sceneBuildIndex), mode);
        }

        // The load happens at the end of the current frame (when allowSceneActivation is true).
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any name is queued, even one with no view file; for a scene not in the build
            // settings, Unity logs an error and returns null.
            Pending p = new Pending();
            p.name = sceneName;
            p.mode = mode;
            p.op = new AsyncOperation();
            s_pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Unload(GetSceneByName(sceneName).m_Handle, sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return Unload(GetSceneByBuildIndex(sceneBuildIndex).m_Handle, NameOfIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return Unload(scene.m_Handle, scene.name);
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances. See Scripting reference for more details.")]
        public static bool UnloadScene(string sceneName)
        {
            // This is always true here, because Unload never returns null.
            return UnloadSceneAsync(sceneName) != null;
        }

        private static AsyncOperation Unload(int handle, string name)
        {
            // This always queues a request and returns an operation, while Unity returns null when
            // the scene is invalid, not loaded or the last one loaded.
            Pending p = new Pending();
            p.unload = true;
            p.handle = handle;
            p.name = name;
            p.op = new AsyncOperation();
            s_pending.Add(p);
            return p.op;
        }

        // Runs, in order, the loads and unloads asked for so far (the player loop calls this at the end of a frame).
        internal static void RunPendingLoads()
        {
            int count = s_pending.Count;
            for (int i = 0; i < count && i < s_pending.Count; i++)
            {
                Pending p = s_pending[i];
                if (!p.unload && !p.op.allowSceneActivation)
                {
                    // Held at 0.9; what was asked for after it waits behind it, as in Unity.
                    p.op.m_progress = 0.9f;
                    break;
                }
                s_pending.RemoveAt(i);
                i--;
                count--;
                if (p.unload)
                {
                    DoUnload(p);
                }
                else
                {
                    DoLoad(p);
                }
                p.op.Complete();
            }
        }

        // Builds the first scene's content (PlayerLoop.LoadFirstScene): the scene open from the start takes the name.
        internal static void LoadFirst(string sceneName)
        {
            SceneData d = s_scenes[s_active];
            d.name = sceneName;
            d.buildIndex = BuildIndexOf(sceneName);
            Build(d, LoadSceneMode.Single);
        }

        // The scene's view file, built into it; then sceneLoaded.
        private static void Build(SceneData d, LoadSceneMode mode)
        {
            string file = AssetFiles.FindFile(Path.Combine(Application.dataPath, "Scenes"), d.name, AssetFiles.IsView);
            if (file != null)
            {
                ViewFile.LoadScene(file, d.handle);
            }
            UnityAction<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                // As in Unity, a handler's exception is logged and the player goes on.
                try
                {
                    loaded(new Scene(d.handle), mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void DestroyRoots(Predicate<GameObject> which)
        {
            foreach (GameObject go in SceneObjects.Roots())
            {
                if (Object.IsAlive(go) && which(go))
                {
                    go.DestroyNow();
                }
            }
        }

        private static void DoLoad(Pending p)
        {
            if (p.mode == LoadSceneMode.Single)
            {
                DestroyRoots(go => go.m_sceneHandle != DontDestroyHandle);
                foreach (SceneData old in Ordered())
                {
                    s_scenes.Remove(old.handle);
                    UnityAction<Scene> unloaded = sceneUnloaded;
                    if (unloaded != null)
                    {
                        unloaded(new Scene(old.handle));
                    }
                }
            }
            SceneData d = Add(p.name);
            Scene scene = new Scene(d.handle);
            if (p.mode == LoadSceneMode.Single)
            {
                Scene previous = new Scene(s_active);
                s_active = d.handle;
                Time.MarkLevelLoad();
                UnityAction<Scene, Scene> changed = activeSceneChanged;
                if (changed != null)
                {
                    changed(previous, scene);
                }
            }
            Build(d, p.mode);
        }

        private static void DoUnload(Pending p)
        {
            int handle = p.handle;
            if (!s_scenes.ContainsKey(handle))
            {
                handle = GetSceneByName(p.name).m_Handle;
            }
            if (handle == 0 || handle == DontDestroyHandle || !s_scenes.ContainsKey(handle))
            {
                return;
            }
            DestroyRoots(go => go.m_sceneHandle == handle);
            s_scenes.Remove(handle);
            if (s_active == handle)
            {
                List<SceneData> rest = Ordered();
                // Unloading the last scene puts a new empty first scene in its place, whereas
                // Unity refuses to unload the last loaded scene.
                s_active = rest.Count > 0 ? rest[0].handle : Add(FirstSceneName).handle;
            }
            UnityAction<Scene> unloaded = sceneUnloaded;
            if (unloaded != null)
            {
                unloaded(new Scene(handle));
            }
        }
    }
}
