// Stand-in for the LitJSON package (not served here): JsonMapper and JsonData as the scripts use them,
// handing on to System.Text.Json. ToJson writes public fields, as LitJSON does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public class JsonData : IEnumerable<KeyValuePair<string, JsonData>>
    {
        readonly JsonNode node;
        readonly string text;

        JsonData(JsonNode node, string text) { this.node = node; this.text = text; }

        public static implicit operator JsonData(string value) => new JsonData(null, value);

        /// <summary>
        /// A missing key gives a JsonData whose ToString is null here; LitJSON throws
        /// KeyNotFoundException.
        /// </summary>
        public JsonData this[string key] => new JsonData(node[key], null);
        public JsonData this[int index] => new JsonData(node[index], null);
        public int Count => node is JsonArray array ? array.Count : node is JsonObject obj ? obj.Count : 0;

        public IEnumerator<KeyValuePair<string, JsonData>> GetEnumerator() =>
            node.AsObject().Select(p => new KeyValuePair<string, JsonData>(p.Key, new JsonData(p.Value, null))).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString()
        {
            if (node == null) return text;
            if (node is JsonValue value)
            {
                if (value.TryGetValue(out string s)) return s;
                if (value.TryGetValue(out bool b)) return b.ToString();
            }
            // Arrays and objects give their JSON text here; LitJSON gives a fixed label.
            return node.ToJsonString();
        }

        internal static JsonData Parse(string json) => new JsonData(JsonNode.Parse(json), null);
    }

    public static class JsonMapper
    {
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, new JsonSerializerOptions { IncludeFields = true });
        public static JsonData ToObject(string json) => JsonData.Parse(json);
    }
}
