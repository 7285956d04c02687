// Stand-in for Unity's prefab assets, Resources and Instantiate cloning: prefabs are JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type t)
		{
			// Always returns an asset even when no file exists, either an empty clip or an 8x8
			// texture or sprite, while Unity's Resources.Load returns null for a path it cannot
			// find.
			if (t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || t == typeof(AudioClip)) return Prefabs.Asset(path, t);
			var g = Prefabs.Template(path);
			if (g == null) return null;
			return t.IsInstanceOfType(g) ? g : typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
		}
		/// <summary>
		/// Does nothing and returns no AsyncOperation, while Unity unloads assets that nothing
		/// references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Prefabs
	{
		internal static Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		internal static Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		internal static GameObject Template(string path)
		{
			if (templates.TryGetValue(path, out var g)) return g;
			var f = Path.Combine(Engine.ResourcesRoot, path + ".json");
			if (!File.Exists(f)) return null;
			templates[path] = null;
			using var d = JsonDocument.Parse(File.ReadAllText(f));
			return templates[path] = Build(d.RootElement);
		}

		internal static Object Asset(string path, Type t)
		{
			if (assets.TryGetValue((path, t), out var a)) return a;
			var f = Path.Combine(Engine.ResourcesRoot, path);
			string n = Path.GetFileName(path);
			if (t == typeof(AudioClip)) a = new AudioClip { name = n };
			else
			{
				var tex = new Texture2D(8, 8) { name = n };
				if (File.Exists(f + ".png")) tex.LoadImage(File.ReadAllBytes(f + ".png"));
				a = t == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
				a.name = n;
			}
			return assets[(path, t)] = a;
		}

		// Builds an inactive prefab template (kept outside the scene) from one prefab object (asset bundles).
		public static GameObject FromJson(string json)
		{
			using var d = JsonDocument.Parse(json);
			return Build(d.RootElement);
		}

		static GameObject Build(JsonElement e)
		{
			var todo = new List<(Component, JsonElement)>();
			var root = Node(e, todo);
			foreach (var (c, j) in todo) Guard(() => Apply(c, j, root.transform));
			return root;
		}
		static void Guard(Action a) { try { a(); } catch (Exception x) { Debug.LogWarning("prefab: " + x.Message); } }
		static string Str(JsonElement e, string k) => e.TryGetProperty(k, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

		static GameObject Node(JsonElement e, List<(Component, JsonElement)> todo)
		{
			var pf = Str(e, "prefab");
			var t = pf == null ? null : Template(pf);
			var g = t != null ? (GameObject)Clone(t, null, false, true) : new GameObject(pf ?? "GameObject", true);
			if (Str(e, "name") is string n) g.name = n;
			if (e.TryGetProperty("active", out var act)) g.self = act.GetBoolean();
			var rt = (RectTransform)g.transform;
			if (e.TryGetProperty("rect", out var r)) { var f = F(r); rt.ap = new Vector2(f[0], f[1]); rt.sd = new Vector2(f[2], f[3]); }
			var claimed = new HashSet<Component>();
			if (e.TryGetProperty("components", out var cs))
				foreach (var c in cs.EnumerateArray())
				{
					var ty = FindType(Str(c, "type"));
					if (ty == null) { Debug.LogWarning($"prefab: unknown component {Str(c, "type")} on {g.name}"); continue; }
					var comp = g.comps.FirstOrDefault(x => x.GetType() == ty && !claimed.Contains(x)) ?? g.AddComponent(ty);
					claimed.Add(comp);
					todo.Add((comp, c));
				}
			if (e.TryGetProperty("children", out var ks))
				foreach (var k in ks.EnumerateArray()) { var kt = Node(k, todo).transform; kt.p = rt; rt.kids.Add(kt); }
			return g;
		}

		static Type FindType(string n)
		{
			if (n == null) return null;
			if (types.TryGetValue(n, out var t)) return t;
			try { AppDomain.CurrentDomain.Load("Game"); } catch { }
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var ns in new[] { "", "UnityEngine.", "UnityEngine.UI.", "UnityEngine.UI.Extensions.", "UnityEngine.EventSystems." })
				if ((t = asms.Select(a => a.GetType(ns + n)).FirstOrDefault(x => x != null)) != null) break;
			t ??= asms.SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } }).FirstOrDefault(x => x.Name == n && typeof(Component).IsAssignableFrom(x));
			return types[n] = t;
		}

		static void Apply(Component c, JsonElement j, Transform root)
		{
			if (j.TryGetProperty("fields", out var fs)) Set(c, fs, root);
			foreach (var p in j.EnumerateObject())
			{
				if (p.Name is "type" or "fields" || p.Value.ValueKind != JsonValueKind.Array || !(Member(c.GetType(), p.Name, out var mt) is var (get, set))) continue;
				var ev = get(c) as Events.UnityEventBase;
				if (ev == null) set(c, ev = (Events.UnityEventBase)Activator.CreateInstance(mt));
				foreach (var l in p.Value.EnumerateArray())
				{
					var go = Find(root, Str(l, "target") ?? ".");
					var ct = Str(l, "component");
					Object tg = ct == null || ct == "GameObject" ? go : go?.GetComponent(FindType(ct));
					if (tg == null) Debug.LogWarning($"prefab: no listener target {Str(l, "target")} {ct}");
					var arg = l.TryGetProperty("arg", out var av) && av.ValueKind != JsonValueKind.Null ? (av.ValueKind == JsonValueKind.String ? av.GetString() : av.GetRawText()) : null;
					ev.AddPersistentListener(tg, Str(l, "method"), arg);
				}
			}
		}

		static void Set(object o, JsonElement fs, Transform root)
		{
			foreach (var p in fs.EnumerateObject())
			{
				if (Member(o.GetType(), p.Name, out var t) is var (_, set)) { var pv = p.Value; Guard(() => set(o, Conv(pv, t, root))); }
				else Debug.LogWarning($"prefab: no field {p.Name} on {o.GetType().Name}");
			}
		}

		static (Func<object, object>, Action<object, object>)? Member(Type t, string n, out Type mt)
		{
			for (var x = t; x != null; x = x.BaseType)
			{
				var f = x.GetField(n, All);
				if (f != null) { mt = f.FieldType; return (f.GetValue, f.SetValue); }
				var p = x.GetProperty(n, All);
				if (p != null && p.CanWrite) { mt = p.PropertyType; return (p.GetValue, p.SetValue); }
			}
			mt = null;
			return null;
		}

		static GameObject Find(Transform root, string path)
		{
			if (path == "." || path == "") return root.go;
			var t = root.Find(path);
			if (t == null && path.StartsWith(root.name + "/")) t = root.Find(path.Substring(root.name.Length + 1));
			return t?.go;
		}

		static float[] F(JsonElement v) => v.EnumerateArray().Select(x => x.GetSingle()).ToArray();

		static object Conv(JsonElement v, Type t, Transform root)
		{
			var k = v.ValueKind;
			if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return k == JsonValueKind.String ? v.GetString() == "true" : v.GetBoolean();
			if (t.IsEnum) return k == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString(), true);
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(k == JsonValueKind.String ? double.Parse(v.GetString(), Inv) : v.GetDouble(), t, Inv);
			if (t == typeof(Color) || t == typeof(Color32))
			{
				Color c;
				if (k == JsonValueKind.String) ColorUtility.TryParseHtmlString(v.GetString(), out c);
				else { var a = F(v); c = new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1); }
				return t == typeof(Color) ? c : (Color32)c;
			}
			if (t == typeof(Vector2)) { var a = F(v); return new Vector2(a[0], a[1]); }
			if (t == typeof(Vector3)) { var a = F(v); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0); }
			if (t == typeof(Quaternion)) { var a = F(v); return Quaternion.Euler(a[0], a[1], a[2]); }
			if (t == typeof(Rect)) { var a = F(v); return new Rect(a[0], a[1], a[2], a[3]); }
			if (typeof(Object).IsAssignableFrom(t) && k == JsonValueKind.String)
			{
				var s = v.GetString();
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					var g = Find(root, s);
					if (g == null) Debug.LogWarning($"prefab: no object {s} under {root.name}");
					return t == typeof(GameObject) ? g : g?.GetComponent(t);
				}
				var r = Resources.Load(s, t);
				if (r == null) { r = (Object)Activator.CreateInstance(t, true); r.name = s; }
				return r;
			}
			if (t.IsArray)
			{
				var et = t.GetElementType();
				var a = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (var x in v.EnumerateArray()) a.SetValue(Conv(x, et, root), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in v.EnumerateArray()) l.Add(Conv(x, t.GetGenericArguments()[0], root));
				return l;
			}
			if (k == JsonValueKind.Object)
			{
				var o = Activator.CreateInstance(t, true);
				Set(o, v, root);
				return o;
			}
			return JsonSerializer.Deserialize(v.GetRawText(), t);
		}

		// Instantiate: new objects and components, serialized fields copied deep, references inside the copy remapped.
		internal static Object Clone(Object o, Transform parent, bool worldStays, bool asset = false, string name = null)
		{
			if (o is null) throw new ArgumentException("The Object you want to instantiate is null.");
			// Other objects get a shallow memberwise copy of every field and keep their name,
			// while Unity's Instantiate copies only serialized data and appends (Clone) to the
			// name.
			if (!(o is GameObject) && !(o is Component))
				return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
			var src = o as GameObject ?? ((Component)o).go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var d = Copy(src, map, pairs);
			foreach (var (s, n) in pairs) CopyFields(s, n, map);
			foreach (var g in d.Tree(true)) g.asset = asset;
			if (!asset) d.name = name ?? d.name + "(Clone)";
			var t = d.transform;
			if (parent != null) { t.p = parent; parent.kids.Add(t); } else if (!asset) Engine.roots.Add(d);
			if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
			if (!asset) Engine.Refresh(d);
			return (Object)map[o];
		}

		static GameObject Copy(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var d = new GameObject(s.name, true) { self = s.self };
			map[s] = d;
			for (int i = 0; i < s.comps.Count; i++)
			{
				var c = s.comps[i];
				var n = i == 0 ? d.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (i > 0) d.Attach(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var k in s.transform.kids) { var kt = Copy(k.go, map, pairs).transform; kt.p = d.transform; d.transform.kids.Add(kt); }
			return d;
		}

		static IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (var x = t; x != null && x != typeof(object); x = x.BaseType)
				foreach (var f in x.GetFields(All))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Copyable(f.FieldType)) yield return f;
		}
		static bool Copyable(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
			(t.IsArray ? Copyable(t.GetElementType()) : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]) :
			t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);

		static void CopyFields(object s, object d, Dictionary<object, object> map)
		{
			foreach (var f in Serialized(s.GetType())) f.SetValue(d, Val(f.GetValue(s), map));
		}

		static object Val(object v, Dictionary<object, object> map)
		{
			// A null field of a serializable class stays null in the copy, while Unity's
			// serializer fills such a field with a new instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object u) return map.TryGetValue(u, out var m) ? m : u;
			// A plain object reached twice maps to a single copy, so shared references survive the
			// clone, while Unity serializes such fields by value and gives each its own instance.
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Val(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) r.Add(Val(x, map));
				return r;
			}
			var o = Activator.CreateInstance(v.GetType(), true);
			map[v] = o;
			CopyFields(v, o, map);
			return o;
		}
	}
}
