using Newtonsoft.Json;

namespace Summoner
{
    /// <summary>
    /// Reads and writes the hot-update config files (GameConfigInfo, AssetBundleInfoConfig) and
    /// curve data as JSON with Newtonsoft.Json, which honours the [JsonIgnore] and [NonSerialized]
    /// marks on those classes.
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// The object read from json; null for an empty text.
        /// </summary>
        public static T UnpackJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string PackJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
