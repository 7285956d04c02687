// Stand-in for the SimpleJSON library (parsing handed on to System.Text.Json).
using System.Collections.Generic;
using System.Globalization;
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
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual bool IsNull { get { return false; } }

		public double AsDouble { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; } }

		public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		/// <summary>
		/// The prefix is ignored and the output stays on one line, unlike SimpleJSON's ToJSON,
		/// which indents nested levels by it.
		/// </summary>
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
				// Text that is not valid JSON comes back as one JSONData holding the trimmed text,
				// not as an error; SimpleJSON's own parser can throw on such input, for example on
				// unbalanced brackets.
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
				foreach (var i in e.EnumerateArray()) a.list.Add(From(i));
				return a;
			case JsonValueKind.String: return new JSONData(e.GetString());
			case JsonValueKind.Null: return new JSONLazyCreator();
			default: return new JSONData(e.GetRawText(), true);
			}
		}
	}

	public class JSONArray : JSONNode
	{
		internal List<JSONNode> list = new List<JSONNode>();
		public override JSONNode this[int aIndex] { get { return aIndex < 0 || aIndex >= list.Count ? new JSONLazyCreator() : list[aIndex]; } }
		public override int Count { get { return list.Count; } }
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
		public override JSONNode this[string aKey] { get { JSONNode n; return aKey != null && dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(); } }
		public override JSONNode this[int aIndex] { get { return aIndex < 0 || aIndex >= order.Count ? new JSONLazyCreator() : dict[order[aIndex]]; } }
		public override int Count { get { return order.Count; } }
		internal void Add(string aKey, JSONNode aItem)
		{
			if (!dict.ContainsKey(aKey)) order.Add(aKey);
			dict[aKey] = aItem;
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
		public override string Value { get { return data; } }
		internal override void Write(StringBuilder sb) { if (raw) sb.Append(data); else Quote(sb, data); }
	}

	// A missing key or a JSON null: == null, Value "", string cast "null".
	public class JSONLazyCreator : JSONNode
	{
		public override bool IsNull { get { return true; } }
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}
}
