// Stand-in for SmartFoxServer 2X data containers (Sfs2X.Entities.Data): SFSObject and SFSArray, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Sfs2X.Entities.Data
{
	// ISFSObject / ISFSArray hold the implementation (abstract classes standing in for the SDK's interfaces).
	public abstract class ISFSObject
	{
		readonly Dictionary<string, object> d = new Dictionary<string, object>();
		T G<T>(string k) { object v; return d.TryGetValue(k, out v) ? SFSArray.To<T>(v) : default(T); }
		internal void P(string k, object v) { d[k] = v; }

		public bool ContainsKey(string key) { return d.ContainsKey(key); }
		public bool IsNull(string key) { object v; return !d.TryGetValue(key, out v) || v == null; }
		public string[] GetKeys() { return d.Keys.ToArray(); }
		public int Size() { return d.Count; }
		public void RemoveElement(string key) { d.Remove(key); }
		public object GetValue(string key) { return G<object>(key); }
		public void PutNull(string key) { P(key, null); }
		public int GetInt(string key) { return G<int>(key); }
		public void PutInt(string key, int v) { P(key, v); }
		public long GetLong(string key) { return G<long>(key); }
		public void PutLong(string key, long v) { P(key, v); }
		public short GetShort(string key) { return G<short>(key); }
		public void PutShort(string key, short v) { P(key, v); }
		public byte GetByte(string key) { return G<byte>(key); }
		public void PutByte(string key, byte v) { P(key, v); }
		public double GetDouble(string key) { return G<double>(key); }
		public void PutDouble(string key, double v) { P(key, v); }
		public float GetFloat(string key) { return G<float>(key); }
		public void PutFloat(string key, float v) { P(key, v); }
		public bool GetBool(string key) { return G<bool>(key); }
		public void PutBool(string key, bool v) { P(key, v); }
		public string GetUtfString(string key) { return G<string>(key); }
		public void PutUtfString(string key, string v) { P(key, v); }
		public string GetText(string key) { return G<string>(key); }
		public void PutText(string key, string v) { P(key, v); }
		public ISFSObject GetSFSObject(string key) { return G<ISFSObject>(key); }
		public void PutSFSObject(string key, ISFSObject v) { P(key, v); }
		public ISFSArray GetSFSArray(string key) { return G<ISFSArray>(key); }
		public void PutSFSArray(string key, ISFSArray v) { P(key, v); }
		public int[] GetIntArray(string key) { return G<int[]>(key); }
		public void PutIntArray(string key, int[] v) { P(key, v); }
		public long[] GetLongArray(string key) { return G<long[]>(key); }
		public void PutLongArray(string key, long[] v) { P(key, v); }
		public double[] GetDoubleArray(string key) { return G<double[]>(key); }
		public void PutDoubleArray(string key, double[] v) { P(key, v); }
		public bool[] GetBoolArray(string key) { return G<bool[]>(key); }
		public void PutBoolArray(string key, bool[] v) { P(key, v); }
		public string[] GetUtfStringArray(string key) { return G<string[]>(key); }
		public void PutUtfStringArray(string key, string[] v) { P(key, v); }

		public string ToJson() { return JsonSerializer.Serialize(Plain()); }
		public string GetDump() { return ToJson(); }
		public override string ToString() { return ToJson(); }
		internal Dictionary<string, object> Plain() { return d.ToDictionary(p => p.Key, p => SFSArray.Plain(p.Value)); }
	}

	public class SFSObject : ISFSObject
	{
		public static SFSObject NewInstance() { return new SFSObject(); }
		public static SFSObject NewFromJsonData(string json)
		{
			using (var doc = JsonDocument.Parse(json)) return (SFSObject)SFSArray.From(doc.RootElement);
		}
	}

	public abstract class ISFSArray
	{
		internal readonly List<object> l = new List<object>();
		T G<T>(int i) { return i >= 0 && i < l.Count ? SFSArray.To<T>(l[i]) : default(T); }

		public int Size() { return l.Count; }
		public bool Contains(object o) { return l.Contains(o); }
		public bool IsNull(int i) { return G<object>(i) == null; }
		public object GetElementAt(int i) { return G<object>(i); }
		public void RemoveElementAt(int i) { l.RemoveAt(i); }
		public void AddNull() { l.Add(null); }
		public void AddInt(int v) { l.Add(v); }
		public int GetInt(int i) { return G<int>(i); }
		public void AddLong(long v) { l.Add(v); }
		public long GetLong(int i) { return G<long>(i); }
		public void AddDouble(double v) { l.Add(v); }
		public double GetDouble(int i) { return G<double>(i); }
		public void AddFloat(float v) { l.Add(v); }
		public float GetFloat(int i) { return G<float>(i); }
		public void AddBool(bool v) { l.Add(v); }
		public bool GetBool(int i) { return G<bool>(i); }
		public void AddUtfString(string v) { l.Add(v); }
		public string GetUtfString(int i) { return G<string>(i); }
		public void AddSFSObject(ISFSObject v) { l.Add(v); }
		public ISFSObject GetSFSObject(int i) { return G<ISFSObject>(i); }
		public void AddSFSArray(ISFSArray v) { l.Add(v); }
		public ISFSArray GetSFSArray(int i) { return G<ISFSArray>(i); }
		public string ToJson() { return JsonSerializer.Serialize(l.Select(SFSArray.Plain).ToList()); }
		public string GetDump() { return ToJson(); }
		public override string ToString() { return ToJson(); }
	}

	public class SFSArray : ISFSArray
	{
		public static SFSArray NewInstance() { return new SFSArray(); }
		public static SFSArray NewFromJsonData(string json)
		{
			using (var doc = JsonDocument.Parse(json)) return (SFSArray)From(doc.RootElement);
		}

		// Typed read: the stored value, or a number/text converted to the asked primitive type.
		internal static T To<T>(object v)
		{
			if (v is T t) return t;
			if (v == null || !(v is IConvertible)) return default(T);
			return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		}
		internal static object Plain(object v)
		{
			if (v is ISFSObject o) return o.Plain();
			if (v is ISFSArray a) return a.l.Select(Plain).ToList();
			return v;
		}
		internal static object From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var o = new SFSObject();
				foreach (var p in e.EnumerateObject()) o.P(p.Name, From(p.Value));
				return o;
			case JsonValueKind.Array:
				var a = new SFSArray();
				foreach (var i in e.EnumerateArray()) a.l.Add(From(i));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				int iv; long lv;
				if (e.TryGetInt32(out iv)) return iv;
				if (e.TryGetInt64(out lv)) return lv;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
