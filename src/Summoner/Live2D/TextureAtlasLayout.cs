using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Summoner.Live2D
{
    /// <summary>
    /// Where one Live2D texture sits inside a packed atlas, in atlas pixels.
    /// </summary>
    public class TextureLayout
    {
        /// <summary>
        /// Name of the packed texture, e.g. "texture_00.png".
        /// </summary>
        public string name;

        /// <summary>
        /// Top-left corner of the packed (trimmed) image in the atlas.
        /// </summary>
        public int x;
        public int y;

        /// <summary>
        /// Size of the packed (trimmed) image.
        /// </summary>
        public int width;
        public int height;

        /// <summary>
        /// Offset of the trimmed image inside the original texture; x - trimX is where the
        /// untrimmed texture would start.
        /// </summary>
        public int trimX;
        public int trimY;

        /// <summary>
        /// Size of the original, untrimmed texture.
        /// </summary>
        public int srcWidth;
        public int srcHeight;
    }

    /// <summary>
    /// Layout of a texture atlas that packs all of a model's textures into one, read from the
    /// JSON a sprite packer writes:
    /// { "frames": [ { "filename": "texture_00.png",
    ///                 "frame": { "x", "y", "w", "h" },
    ///                 "spriteSourceSize": { "x", "y", "w", "h" },
    ///                 "sourceSize": { "w", "h" } }, ... ],
    ///   "meta": { "size": { "w", "h" } } }
    /// "frames" may also be an object keyed by file name; frames are then ordered by name. Frame i
    /// stands for the model's texture number i.
    /// </summary>
    public class TextureAtlasLayout
    {
        /// <summary>
        /// Atlas size in pixels.
        /// </summary>
        public int width;
        public int height;

        private List<TextureLayout> _frames = new List<TextureLayout>();

        public List<TextureLayout> getFrames()
        {
            return _frames;
        }

        /// <summary>
        /// Parses UTF-8 JSON bytes (a byte order mark is skipped). Throws on malformed JSON.
        /// </summary>
        public static TextureAtlasLayout loadJson(byte[] bytes)
        {
            string text = new UTF8Encoding(false).GetString(bytes);
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                text = text.Substring(1);
            }
            JObject root = JObject.Parse(text);
            TextureAtlasLayout layout = new TextureAtlasLayout();

            JToken size = root["meta"] != null ? root["meta"]["size"] : null;
            layout.width = GetInt(size, "w");
            layout.height = GetInt(size, "h");

            JToken frames = root["frames"];
            if (frames is JArray)
            {
                foreach (JToken item in (JArray)frames)
                {
                    layout._frames.Add(ReadFrame((string)item["filename"], item));
                }
            }
            else if (frames is JObject)
            {
                List<JProperty> properties = new List<JProperty>(((JObject)frames).Properties());
                properties.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
                foreach (JProperty property in properties)
                {
                    layout._frames.Add(ReadFrame(property.Name, property.Value));
                }
            }

            // Without meta.size the atlas is taken to be just big enough for every frame.
            if (layout.width <= 0 || layout.height <= 0)
            {
                foreach (TextureLayout frame in layout._frames)
                {
                    layout.width = Math.Max(layout.width, frame.x + frame.width);
                    layout.height = Math.Max(layout.height, frame.y + frame.height);
                }
            }
            return layout;
        }

        private static TextureLayout ReadFrame(string name, JToken item)
        {
            TextureLayout frame = new TextureLayout();
            frame.name = name;
            JToken rect = item["frame"];
            frame.x = GetInt(rect, "x");
            frame.y = GetInt(rect, "y");
            frame.width = GetInt(rect, "w");
            frame.height = GetInt(rect, "h");

            JToken trim = item["spriteSourceSize"];
            frame.trimX = GetInt(trim, "x");
            frame.trimY = GetInt(trim, "y");

            // An untrimmed frame has no sourceSize; its original size is its packed size.
            JToken source = item["sourceSize"];
            frame.srcWidth = source != null ? GetInt(source, "w") : frame.width;
            frame.srcHeight = source != null ? GetInt(source, "h") : frame.height;
            return frame;
        }

        private static int GetInt(JToken token, string key)
        {
            if (token == null || token.Type != JTokenType.Object || token[key] == null)
            {
                return 0;
            }
            return (int)token[key].Value<double>();
        }
    }
}
