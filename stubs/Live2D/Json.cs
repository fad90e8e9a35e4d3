// Stand-in for the Live2D Cubism 2 SDK for Unity (namespace live2d): its small JSON reader, Json.parseFromBytes
// giving a Value tree (get by key or index, getVector, toString, ...); parsing is handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace live2d
{
    public class Json
    {
        public static Value parseFromBytes(byte[] bytes)
        {
            return Parse(bytes == null ? null : Encoding.UTF8.GetString(bytes));
        }

        public static Value parseFromBytes(char[] chars)
        {
            return Parse(chars == null ? null : new string(chars));
        }

        private static Value Parse(string text)
        {
            if (text == null)
            {
                return null;
            }
            // Skip a byte-order mark if the text kept one.
            text = text.TrimStart('\uFEFF');
            using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(text)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return new Value(JToken.ReadFrom(reader));
            }
        }
    }

    /// <summary>A JSON value: object, array, string, number, boolean or null.</summary>
    public class Value
    {
        private readonly JToken token;

        public Value(JToken token)
        {
            this.token = token ?? JValue.CreateNull();
        }

        public Value get(string key)
        {
            JObject obj = token as JObject;
            JToken child = obj != null ? obj[key] : null;
            return child == null ? null : new Value(child);
        }

        public Value get(int index)
        {
            JArray arr = token as JArray;
            if (arr == null || index < 0 || index >= arr.Count)
            {
                return null;
            }
            return new Value(arr[index]);
        }

        public List<Value> getVector(List<Value> defaultV)
        {
            JArray arr = token as JArray;
            if (arr == null)
            {
                return defaultV;
            }
            List<Value> list = new List<Value>(arr.Count);
            foreach (JToken item in arr)
            {
                list.Add(new Value(item));
            }
            return list;
        }

        public Dictionary<string, Value> getMap(Dictionary<string, Value> defaultV)
        {
            JObject obj = token as JObject;
            if (obj == null)
            {
                return defaultV;
            }
            Dictionary<string, Value> map = new Dictionary<string, Value>();
            foreach (JProperty p in obj.Properties())
            {
                map[p.Name] = new Value(p.Value);
            }
            return map;
        }

        public List<string> keySet()
        {
            List<string> keys = new List<string>();
            JObject obj = token as JObject;
            if (obj != null)
            {
                foreach (JProperty p in obj.Properties())
                {
                    keys.Add(p.Name);
                }
            }
            return keys;
        }

        public bool isNull() { return token.Type == JTokenType.Null; }
        public bool isString() { return token.Type == JTokenType.String; }
        public bool isDouble() { return token.Type == JTokenType.Float || token.Type == JTokenType.Integer; }
        public bool isArray() { return token.Type == JTokenType.Array; }
        public bool isMap() { return token.Type == JTokenType.Object; }
        public bool isBoolean() { return token.Type == JTokenType.Boolean; }

        public string toString()
        {
            switch (token.Type)
            {
                case JTokenType.String:
                    return (string)token;
                case JTokenType.Null:
                    return "NullValue";
                case JTokenType.Integer:
                case JTokenType.Float:
                    return ((double)token).ToString(CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)token ? "true" : "false";
                default:
                    return token.ToString(Formatting.None);
            }
        }

        public double toDouble()
        {
            return ToNumber(0.0);
        }

        public float toFloat()
        {
            return (float)ToNumber(0.0);
        }

        public int toInt()
        {
            return (int)ToNumber(0.0);
        }

        public bool toBoolean()
        {
            if (token.Type == JTokenType.Boolean)
            {
                return (bool)token;
            }
            return ToNumber(0.0) != 0.0;
        }

        private double ToNumber(double fallback)
        {
            if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
            {
                return (double)token;
            }
            double d;
            if (token.Type == JTokenType.String && double.TryParse((string)token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            return fallback;
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
