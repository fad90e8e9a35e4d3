// Stand-in for UnityEngine (Unity engine): SystemInfo, a fixed description of an Android handset.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        private static string s_deviceId;

        // A stable id for this install, kept beside PlayerPrefs.
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unlike Unity, which asks the device, this makes a 32-hex-digit GUID on first
                // read and stores it in device-id.txt, so deleting that file gives a new id.
                if (s_deviceId == null)
                {
                    string path = System.IO.Path.Combine(Application.persistentDataPath, "device-id.txt");
                    if (System.IO.File.Exists(path))
                    {
                        s_deviceId = System.IO.File.ReadAllText(path).Trim();
                    }
                    if (string.IsNullOrEmpty(s_deviceId))
                    {
                        s_deviceId = System.Guid.NewGuid().ToString("N");
                        System.IO.File.WriteAllText(path, s_deviceId);
                    }
                }
                return s_deviceId;
            }
        }

        public static string deviceName
        {
            get { return "Android Device"; }
        }

        public static string deviceModel
        {
            get { return "Android Device"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Handheld; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 9 / API-28"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "NULL 1.0"; }
        }

        /// <summary>
        /// The host machine's real processor count, unlike the fixed handset values around it.
        /// </summary>
        public static int processorCount
        {
            get { return System.Environment.ProcessorCount; }
        }

        public static string processorType
        {
            get { return "ARM64"; }
        }

        public static int maxTextureSize
        {
            get { return 4096; }
        }

        public static bool supportsImageEffects
        {
            get { return true; }
        }

        public static bool supportsRenderTextures
        {
            get { return true; }
        }
    }
}
