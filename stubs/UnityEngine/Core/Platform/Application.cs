// Stand-in for UnityEngine (Unity engine): Application — an Android player outside the editor, with folders set by the host.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Gives fixed answers for an Android player outside the editor. Folders come from SetFolders,
    /// or, when unset, default to PlayerData under the current directory and are created on first
    /// read.
    /// </summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_dataPath;
        private static string s_persistentDataPath;
        private static string s_streamingAssetsPath;
        private static string s_temporaryCachePath;

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static event Action quitting;

        public static event Action<bool> focusChanged;

        // logMessageReceived hears only the main thread (as in Unity); the threaded event hears every thread.
        internal static void RaiseLog(string condition, string stackTrace, LogType type, bool mainThread)
        {
            LogCallback main = logMessageReceived;
            LogCallback threaded = logMessageReceivedThreaded;
            if (main != null && mainThread)
            {
                main(condition, stackTrace, type);
            }
            if (threaded != null)
            {
                threaded(condition, stackTrace, type);
            }
        }

        // ---- folders ----

        internal static void SetFolders(string dataPath, string persistentDataPath, string streamingAssetsPath)
        {
            s_dataPath = dataPath;
            s_persistentDataPath = persistentDataPath;
            s_streamingAssetsPath = streamingAssetsPath;
            s_temporaryCachePath = null;
        }

        private static string Folder(ref string field, string defaultName)
        {
            if (string.IsNullOrEmpty(field))
            {
                field = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData", defaultName);
            }
            string full = Path.GetFullPath(field);
            if (!Directory.Exists(full))
            {
                Directory.CreateDirectory(full);
            }
            return full.Replace('\\', '/').TrimEnd('/');
        }

        public static string dataPath
        {
            get { return Folder(ref s_dataPath, "Data"); }
        }

        public static string persistentDataPath
        {
            get { return Folder(ref s_persistentDataPath, "Persistent"); }
        }

        public static string streamingAssetsPath
        {
            get { return Folder(ref s_streamingAssetsPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get
            {
                if (string.IsNullOrEmpty(s_temporaryCachePath))
                {
                    s_temporaryCachePath = Path.Combine(persistentDataPath, "..", "Cache");
                }
                return Folder(ref s_temporaryCachePath, "Cache");
            }
        }

        // ---- player ----

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isConsolePlatform
        {
            get { return false; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        /// <summary>
        /// Settable here so the host can choose it, while in Unity version, identifier, productName
        /// and companyName are read-only.
        /// </summary>
        public static string version { get; set; } = "1.0";

        public static string identifier { get; set; } = "com.game.client";

        public static string bundleIdentifier
        {
            get { return identifier; }
        }

        public static string productName { get; set; } = "Game";

        public static string companyName { get; set; } = "Company";

        public static string unityVersion
        {
            get { return "2018.4.0f1"; }
        }

        public static string cloudProjectId
        {
            get { return ""; }
        }

        public static bool genuine
        {
            get { return true; }
        }

        public static bool genuineCheckAvailable
        {
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>
        /// Settable here and fixed until set, unlike Unity, where it is read-only and reflects the
        /// device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string absoluteURL
        {
            get { return ""; }
        }

        public static void Quit()
        {
            // Only raises a flag for the player loop to act on; Quit(int) ignores its exit code.
            PlayerLoop.QuitRequested = true;
        }

        public static void Quit(int exitCode)
        {
            PlayerLoop.QuitRequested = true;
        }

        internal static void RaiseQuitting()
        {
            Action q = quitting;
            if (q != null)
            {
                q();
            }
        }

        internal static void RaiseFocus(bool focus)
        {
            Action<bool> f = focusChanged;
            if (f != null)
            {
                f(focus);
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which opens the URL.
        /// </summary>
        public static void OpenURL(string url)
        {
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            // Every name counts as loadable here, unlike Unity, which checks the scenes in the
            // build.
            return true;
        }

        public static bool CanStreamedLevelBeLoaded(int levelIndex)
        {
            return levelIndex >= 0;
        }
    }
}
