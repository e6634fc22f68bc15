/*
 * JSON text to and from plain objects, handed on to System.Text.Json. Deserialize gives a
 * Dictionary<string, object> for an object, a List<object> for an array, long for a whole number,
 * double for any other number, string, bool or null. Serialize writes dictionaries, lists,
 * primitives and the public fields of other objects.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace HHTools.MiniJSON
{
    public static class Json
    {
        private static readonly JsonSerializerOptions serializeOptions = new JsonSerializerOptions { IncludeFields = true };

        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return toObject(document.RootElement);
            }
        }

        public static string Serialize(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), serializeOptions);
        }

        private static object toObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = toObject(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(toObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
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
}
