/// <summary>
/// assetbundle lua configs
/// </summary>
public static class AssetConfig
{
    public const string AppName = "LuaFramework";
    public const string HotUpdateResRoot = "HotUpdateRes";
    /// <summary>
    /// Same text as the folder in runningPath and resPath and the main bundle name
    /// AssetBundleManager loads the manifest from, but those use their own literals.
    /// </summary>
    public const string AssetResRoot = "AssetsResources";
    public static bool PackAssetBundleWithHQModelAndSpines = true;
    public static string configBundle = "clientconfig/config";
    public static string shaderBundle = "shader/shader";
    public static string hqModelAndSpinesNode = "HQModelAndSpines";

    public static bool DefaultPackExtra = false;

    /// <summary>
    /// 调试模式-用于内部测试
    /// </summary>
    public static bool DebugMode { get { return Setting.AssetDebugMode; } }

    public static bool UseAssetBundle
    {
        get
        {
            // True in every player build. In the editor it is true only when
            // Setting.AssetDebugMode is on.
            return !UnityEngine.Application.isEditor || DebugMode;
        }
    }

    /// <summary>
    /// 框架路径
    /// </summary>
    public static string runningPath { get { return persistenDataPath + "AssetsResources/"; } }

    /// <summary>
    /// 本地资源加载路径
    /// </summary>
    public static string resPath { get { return streamingAssetsPath + "AssetsResources/"; } }

    public static string streamingAssetsPathProtocol
    {
        get
        {
            // Scheme prefix for URLs into the package archive, because streamingAssetsPath carries
            // no scheme of its own.
            return "jar:file://";
        }
    }

    public static string streamingAssetsPath
    {
        get
        {
            // The "!/" form names an entry inside an archive. On Android, Application.dataPath is
            // the installed package file, so this points at its assets folder.
            return UnityEngine.Application.dataPath + "!/assets/";
        }
    }

    public static string persistenDataPath
    {
        get
        {
            // Ends in a slash so callers such as runningPath append folder and file names
            // directly.
            return UnityEngine.Application.persistentDataPath + "/";
        }
    }

    /// <summary>
    /// Url。
    /// </summary>
    private const string WebServerUrl = "http://203.0.113.10:8008";

    public const string WebServerUrlForHQModelAndSpines = "http://assets.example/HQModelAndSpines";

    /// <summary>
    /// 服务器列表
    /// </summary>
    public static string ServerList
    {
        // Built by appending a fixed page path to WebServerUrl, as FileHashList does too.
        get { return WebServerUrl + "/serverinfo/serverlist.html"; }
    }

    /// <summary>
    /// 资源更新list
    /// </summary>
    public static string FileHashList
    {
        get { return WebServerUrl + "/serverinfo/diff.html"; }
    }

    /// <summary>
    /// 区分Android与IOS
    /// </summary>
    public static string PlatformRoot
    {
        // Returns "Android" on every platform, so ServerResRoot always resolves to the Android
        // folder.
        get { return "Android"; }
    }

    /// <summary>
    /// 服务器资源路径
    /// </summary>
    public static string ServerResRoot
    {
        get { return "http://203.0.113.20/app/update/" + PlatformRoot + "/AssetsResources/"; }
    }

    /// <summary>
    /// 纯净包资源路径
    /// </summary>
    public static string huResRoot
    {
        // Sits under Application.dataPath, which in the editor is the project's Assets folder.
        // Each path below adds one subfolder and a trailing slash.
        get { return UnityEngine.Application.dataPath + "/" + HotUpdateResRoot + "/"; }
    }

    public static string configResPath
    {
        get { return huResRoot + "Config/"; }
    }

    public static string shaderPath
    {
        get { return huResRoot + "Shader/"; }
    }

    public static string storyPath
    {
        get { return huResRoot + "Story/"; }
    }

    public static string uguiResPath
    {
        get { return huResRoot + "uGUI/"; }
    }

    public static string modelResPath
    {
        get { return huResRoot + "Prefabs/"; }
    }

    public static string materialResPath
    {
        get { return huResRoot + "Materials/"; }
    }

    public static string voiceResPath
    {
        get { return huResRoot + "VoiceResource/"; }
    }
}
