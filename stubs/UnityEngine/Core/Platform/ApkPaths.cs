// Stand-in for UnityEngine (Unity engine): on Android the packaged StreamingAssets live inside the apk
// ("<dataPath>!/assets/..."); here such paths lead to the streamingAssetsPath folder (internal).
using System;

namespace UnityEngine
{
    internal static class ApkPaths
    {
        internal static string ToLocal(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            int bang = path.IndexOf('!');
            if (bang < 0)
            {
                return path;
            }
            string rest = path.Substring(bang + 1).TrimStart('/');
            if (!rest.StartsWith("assets", StringComparison.Ordinal))
            {
                return path;
            }
            rest = rest.Substring("assets".Length).TrimStart('/');
            return rest.Length == 0 ? Application.streamingAssetsPath : Application.streamingAssetsPath + "/" + rest;
        }
    }
}
