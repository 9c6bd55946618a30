// Stand-in for MiniJSON (the parser the game names MJson): reads JSON with System.Text.Json into Dictionary<string, object>, List<object>, long, double, string, bool and null.
using System.Collections.Generic;
using System.Text.Json;

public static class MJson
{
    /// <summary>The value the JSON text holds, or null when the text is null or not JSON.</summary>
    public static object Deserialize(string json)
    {
        if (json == null)
            return null;
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                return ToObject(document.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object ToObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (JsonProperty property in element.EnumerateObject())
                    dictionary[property.Name] = ToObject(property.Value);
                return dictionary;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in element.EnumerateArray())
                    list.Add(ToObject(item));
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long integer;
                if (element.TryGetInt64(out integer))
                    return integer;
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
