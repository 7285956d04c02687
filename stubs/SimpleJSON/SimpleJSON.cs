// Stand-in for the SimpleJSON library (parsing handed on to System.Text.Json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }
		public virtual IEnumerable<string> Keys { get { yield break; } }
		public virtual bool IsNull { get { return false; } }
		public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add(null, aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }

		public int AsInt { get { return (int)AsDouble; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public long AsLong { get { long v; return long.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : (long)AsDouble; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public float AsFloat { get { return (float)AsDouble; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public double AsDouble { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value) && Value != "0"; } set { Value = value ? "true" : "false"; } }
		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		public string ToJSON(int prefix) { return ToString(); }
		internal abstract void Write(StringBuilder sb);
		internal static void WriteItem(StringBuilder sb, JSONNode n) { if (ReferenceEquals(n, null)) sb.Append("null"); else n.Write(sb); }
		internal static void Quote(StringBuilder sb, string s) { sb.Append(JsonSerializer.Serialize(s ?? "")); }

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.IsNull ? "null" : d.Value; }
		public static bool operator ==(JSONNode a, string b)
		{
			if (ReferenceEquals(a, null) || a.IsNull) return b == null;
			return b != null && a.Value == b;
		}
		public static bool operator !=(JSONNode a, string b) { return !(a == b); }
		public static bool operator ==(JSONNode a, object b)
		{
			bool an = ReferenceEquals(a, null) || a.IsNull, bn = b == null || (b is JSONNode n && n.IsNull);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b) || (b is JSONNode o ? (a is JSONData && o is JSONData && a.Value == o.Value) : a.Value == b.ToString());
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			try {
				using (var doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					return From(doc.RootElement);
			} catch (JsonException) {
				return new JSONData(aJSON.Trim());
			}
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var o = new JSONClass();
				foreach (var p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
				return o;
			case JsonValueKind.Array:
				var a = new JSONArray();
				foreach (var i in e.EnumerateArray()) a.Add(From(i));
				return a;
			case JsonValueKind.String: return new JSONData(e.GetString());
			case JsonValueKind.Null: return new JSONLazyCreator(null, null);
			default: return new JSONData(e.GetRawText(), true);
			}
		}
	}

	public class JSONArray : JSONNode
	{
		List<JSONNode> list = new List<JSONNode>();
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= list.Count ? new JSONLazyCreator(this, null) : list[aIndex]; }
			set { if (aIndex < 0 || aIndex >= list.Count) list.Add(value); else list[aIndex] = value; }
		}
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this, null); } set { list.Add(value); } }
		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Children { get { return list; } }
		public override void Add(string aKey, JSONNode aItem) { list.Add(aItem); }
		public JSONNode Remove(int i) { var n = list[i]; list.RemoveAt(i); return n; }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); WriteItem(sb, list[i]); }
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
		List<string> order = new List<string>();
		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return aKey != null && dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= order.Count ? new JSONLazyCreator(this, null) : dict[order[aIndex]]; }
			set { if (aIndex >= 0 && aIndex < order.Count) dict[order[aIndex]] = value; }
		}
		public override int Count { get { return order.Count; } }
		public override IEnumerable<JSONNode> Children { get { return order.Select(k => dict[k]); } }
		public override IEnumerable<string> Keys { get { return order; } }
		public override void Add(string aKey, JSONNode aItem)
		{
			aKey = aKey ?? Guid.NewGuid().ToString();
			if (!dict.ContainsKey(aKey)) order.Add(aKey);
			dict[aKey] = aItem;
		}
		public override JSONNode Remove(string aKey)
		{
			JSONNode n;
			if (!dict.TryGetValue(aKey, out n)) return null;
			dict.Remove(aKey); order.Remove(aKey); return n;
		}
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < order.Count; i++) {
				if (i > 0) sb.Append(',');
				Quote(sb, order[i]); sb.Append(':'); WriteItem(sb, dict[order[i]]);
			}
			sb.Append('}');
		}
	}

	public class JSONData : JSONNode
	{
		string data;
		bool raw;
		public JSONData(string aData) { data = aData; }
		internal JSONData(string aData, bool aRaw) { data = aData; raw = aRaw; }
		public JSONData(double v) : this(v.ToString("R", CultureInfo.InvariantCulture), true) { }
		public JSONData(int v) : this(v.ToString(CultureInfo.InvariantCulture), true) { }
		public JSONData(bool v) : this(v ? "true" : "false", true) { }
		public override string Value { get { return data; } set { data = value; raw = false; } }
		internal override void Write(StringBuilder sb) { if (raw) sb.Append(data); else Quote(sb, data); }
	}

	// A missing key or a JSON null: == null, Value "", string cast "null"; assigning into it adds it to its parent.
	public class JSONLazyCreator : JSONNode
	{
		JSONNode parent;
		string key;
		public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }
		public override bool IsNull { get { return true; } }
		void Set(JSONNode n) { if (parent != null) parent.Add(key, n); parent = null; }
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { var c = new JSONClass(); c.Add(aKey, value); Set(c); } }
		public override JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { var a = new JSONArray(); a.Add(value); Set(a); } }
		public override void Add(string aKey, JSONNode aItem) { var c = new JSONClass(); c.Add(aKey, aItem); Set(c); }
		public override string Value { get { return ""; } set { Set(new JSONData(value)); } }
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}
}
