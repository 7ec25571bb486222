// Stand-in for the SimpleJSON library (its JSONNode API, as the game calls it), written for this project.
// The node tree is ours; Newtonsoft.Json reads the text and escapes strings.
// Values keep their text: .Value of a parsed number is its text ("1.50" stays "1.50"; exponents come back
// in plain form), of a parsed true/false "true"/"false". Strings written are written quoted, parsed numbers,
// booleans and null unquoted. AsInt/AsBool read the text: AsBool takes "true"/"True"/"false" (any case)
// or a number (non-zero is true). A container's .Value and (string) is its JSON text.
// A missing key or index reads as a missing node: == null is true, .Value "", (string) null, AsInt 0,
// AsBool false, ToString() "". Writing through it (n["a"]["b"] = x, n["l"][-1]["k"] = x) creates the
// objects and arrays on the way; an index of -1 or past the end appends. JSON null reads like a missing node.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONMissing(this, key, 0); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONMissing(this, null, index); } set { } }
        public virtual string Value { get { return ToString(); } }
        public virtual int Count { get { return 0; } }
        internal virtual bool IsNull { get { return false; } }
        internal virtual JSONNode Resolve() { return this; }
        internal abstract void Write(StringBuilder sb);

        public int AsInt
        {
            get
            {
                int i; double d;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b; double d;
                if (bool.TryParse(Value, out b)) return b;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        public JSONArray AsArray { get { return Resolve() as JSONArray ?? new JSONArray(); } }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        // What a container stores for a value: the node a written-through missing node became, else JSON null.
        internal static JSONNode Stored(JSONNode value)
        {
            JSONNode n = ReferenceEquals(value, null) ? null : value.Resolve();
            return n is JSONMissing || ReferenceEquals(n, null) ? new JSONLeaf(null, false) : n;
        }

        public static implicit operator JSONNode(string s) { return new JSONLeaf(s, s != null); }
        public static implicit operator string(JSONNode n) { return IsNullish(n) ? null : n.Value; }

        static bool IsNullish(object o)
        {
            JSONNode n = o as JSONNode;
            return ReferenceEquals(o, null) || (!ReferenceEquals(n, null) && n.IsNull);
        }

        public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || (IsNullish(a) && IsNullish(b)); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new JSONMissing(null, null, 0);
            var reader = new JsonTextReader(new StringReader(text))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Decimal
            };
            var open = new Stack<JSONNode>();
            JSONNode root = null;
            string key = null;
            while (reader.Read())
            {
                JSONNode n;
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName: key = (string)reader.Value; continue;
                    case JsonToken.EndObject:
                    case JsonToken.EndArray: open.Pop(); continue;
                    case JsonToken.Comment: continue;
                    case JsonToken.StartObject: n = new JSONClass(); break;
                    case JsonToken.StartArray: n = new JSONArray(); break;
                    case JsonToken.String: n = new JSONLeaf((string)reader.Value, true); break;
                    case JsonToken.Boolean: n = new JSONLeaf((bool)reader.Value ? "true" : "false", false); break;
                    case JsonToken.Null:
                    case JsonToken.Undefined: n = new JSONLeaf(null, false); break;
                    default: n = new JSONLeaf(System.Convert.ToString(reader.Value, CultureInfo.InvariantCulture), false); break;
                }
                if (open.Count == 0) root = n;
                else if (open.Peek() is JSONArray) open.Peek()[-1] = n;
                else open.Peek()[key] = n;
                if (n is JSONClass || n is JSONArray) open.Push(n);
            }
            if (open.Count > 0) throw new JsonReaderException("Unexpected end of JSON text");
            return root ?? new JSONMissing(null, null, 0);
        }
    }

    public class JSONClass : JSONNode
    {
        readonly List<string> keys = new List<string>();
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return items.TryGetValue(key, out n) ? n : new JSONMissing(this, key, 0); }
            set { if (!items.ContainsKey(key)) keys.Add(key); items[key] = Stored(value); }
        }

        public override int Count { get { return keys.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(JsonConvert.ToString(keys[i])).Append(':');
                items[keys[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONMissing(this, null, index); }
            set { if (index >= 0 && index < items.Count) items[index] = Stored(value); else items.Add(Stored(value)); }
        }

        public override int Count { get { return items.Count; } }
        public IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    // A string, number, boolean or null; quoted says whether it is written as a JSON string.
    sealed class JSONLeaf : JSONNode
    {
        readonly string value;
        readonly bool quoted;

        public JSONLeaf(string value, bool quoted) { this.value = value; this.quoted = quoted; }
        public override string Value { get { return value ?? ""; } }
        internal override bool IsNull { get { return value == null; } }
        internal override void Write(StringBuilder sb) { sb.Append(quoted ? JsonConvert.ToString(value) : value ?? "null"); }
    }

    // What reading a missing key or index gives; on the first write through it, it becomes an object or array
    // (by the kind of index written) in its parent's place, and from then on stands for that node.
    sealed class JSONMissing : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        readonly int index;
        JSONNode real;

        public JSONMissing(JSONNode parent, string key, int index) { this.parent = parent; this.key = key; this.index = index; }

        public override JSONNode this[string k]
        {
            get { return ReferenceEquals(real, null) ? base[k] : real[k]; }
            set { Make(true)[k] = value; }
        }

        public override JSONNode this[int i]
        {
            get { return ReferenceEquals(real, null) ? base[i] : real[i]; }
            set { Make(false)[i] = value; }
        }

        public override string Value { get { return ReferenceEquals(real, null) ? "" : real.Value; } }
        public override int Count { get { return ReferenceEquals(real, null) ? 0 : real.Count; } }
        internal override bool IsNull { get { return ReferenceEquals(real, null); } }
        internal override JSONNode Resolve() { return ReferenceEquals(real, null) ? this : real; }
        internal override void Write(StringBuilder sb) { if (!ReferenceEquals(real, null)) real.Write(sb); }

        JSONNode Make(bool isObject)
        {
            if (ReferenceEquals(real, null))
            {
                real = isObject ? (JSONNode)new JSONClass() : new JSONArray();
                if (ReferenceEquals(parent, null)) return real;
                if (key != null) parent[key] = real;
                else parent[index] = real;
            }
            return real;
        }
    }
}
