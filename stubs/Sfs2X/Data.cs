// Stand-in for SmartFoxServer 2X data containers (Sfs2X.Entities.Data): SFSObject, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Sfs2X.Entities.Data
{
	// ISFSObject holds the implementation (an abstract class standing in for the SDK's interface).
	public abstract class ISFSObject
	{
		readonly Dictionary<string, object> d = new Dictionary<string, object>();
		T G<T>(string k) { object v; return d.TryGetValue(k, out v) ? To<T>(v) : default(T); }
		internal void P(string k, object v) { d[k] = v; }

		public bool ContainsKey(string key) { return d.ContainsKey(key); }
		public int GetInt(string key) { return G<int>(key); }
		public void PutInt(string key, int v) { P(key, v); }
		public bool GetBool(string key) { return G<bool>(key); }
		public void PutBool(string key, bool v) { P(key, v); }
		public string GetUtfString(string key) { return G<string>(key); }
		public void PutUtfString(string key, string v) { P(key, v); }
		public ISFSObject GetSFSObject(string key) { return G<ISFSObject>(key); }
		public void PutSFSObject(string key, ISFSObject v) { P(key, v); }

		public override string ToString() { return JsonSerializer.Serialize(Plain()); }
		Dictionary<string, object> Plain() { return d.ToDictionary(p => p.Key, p => p.Value is ISFSObject o ? (object)o.Plain() : p.Value); }

		// Typed read: the stored value, or a number/text converted to the asked primitive type.
		internal static T To<T>(object v)
		{
			if (v is T t) return t;
			if (v == null || !(v is IConvertible)) return default(T);
			return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public class SFSObject : ISFSObject
	{
	}
}
