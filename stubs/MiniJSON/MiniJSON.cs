// Stand-in for MiniJSON (the small Unity JSON helper, the Hashtable flavour with jsonDecode): real JSON parsing
// handed on to Newtonsoft.Json. jsonDecode gives Hashtable / ArrayList / string / double / bool / null, and null
// for text that is not JSON, as the library does.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Reads one value with Newtonsoft.Json, keeping date-like text as strings, and gives null when
/// anything but comments follows it; Convert then maps the token tree recursively, every number to
/// double.
/// </summary>
public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        return null;
                    }
                }
                return Convert(token);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    table[property.Name] = Convert(property.Value);
                }
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(Convert(item));
                }
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return token.Value<double>();
            case JTokenType.Boolean:
                return token.Value<bool>();
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return token.Value<string>();
        }
    }
}
