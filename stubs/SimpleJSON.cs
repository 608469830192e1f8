// Stand-in for the SimpleJSON library (served by no registry): the members that the game calls,
// handing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement _element;

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return Wrap(doc.RootElement.Clone());
            }
        }

        static JSONNode Wrap(JsonElement e)
        {
            JSONNode node = e.ValueKind == JsonValueKind.Array ? new JSONArray() : new JSONNode();
            node._element = e;
            return node;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement value;
                return _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(aKey, out value) ? Wrap(value) : new JSONNode();
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public int Count
        {
            // An object counts 0 here, whereas SimpleJSON's JSONObject gives its number of keys.
            get { return _element.ValueKind == JsonValueKind.Array ? _element.GetArrayLength() : 0; }
        }

        public IEnumerable<JSONNode> Childs
        {
            get
            {
                // An object yields no children here, unlike SimpleJSON, whose JSONObject yields
                // its values.
                if (_element.ValueKind != JsonValueKind.Array) yield break;
                foreach (JsonElement e in _element.EnumerateArray()) yield return Wrap(e);
            }
        }

        public string Value
        {
            get
            {
                switch (_element.ValueKind)
                {
                    case JsonValueKind.String: return _element.GetString();
                    case JsonValueKind.Number: return _element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return string.Empty;
                }
            }
        }

        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, out v) ? v : 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) && v;
            }
        }
    }

    public class JSONArray : JSONNode
    {
    }
}
