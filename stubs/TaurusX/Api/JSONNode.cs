// Stand-in for the JSON reader that the TaurusX SDK ships (TaurusXAdSdk.Api.JSONNode/JSONObject): Parse reads a
// JSON text (through System.Text.Json) into nodes; a node casts to its text; a JSONObject enumerates its members.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace TaurusXAdSdk.Api
{
    public class JSONNode
    {
        /// <summary>The text of a string, number, true/false or null; "" for an object or an array (whose items the SDK never reads).</summary>
        public string Value { get; protected set; } = "";

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON)) return null;
            using (var doc = JsonDocument.Parse(aJSON)) return From(doc.RootElement);
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (var p in e.EnumerateObject()) obj.mMembers[p.Name] = From(p.Value);
                    return obj;
                case JsonValueKind.Array: return new JSONNode();
                case JsonValueKind.String: return new JSONNode { Value = e.GetString() };
                default: return new JSONNode { Value = e.GetRawText() };
            }
        }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
    }

    public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        internal readonly Dictionary<string, JSONNode> mMembers = new Dictionary<string, JSONNode>();

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return mMembers.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
