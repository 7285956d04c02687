// Stand-in for the Unity player loop: scene, lifecycle, clock, invokes, coroutines, logging; the API the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
namespace UnityEngine
{
	public static partial class Engine
	{
		internal class Inv { public MonoBehaviour b; public string m; public float due, rate; }
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Inv> invokes = new List<Inv>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(float at, Action a)> later = new List<(float, Action)>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		/// <summary>
		/// Every frame advances the clock by exactly this step times Time.timeScale, however long
		/// the frame took in real time, whereas Unity's frame time follows the real frame duration.
		/// </summary>
		internal const float dt = 0.025f;
		internal static float time, utime, fixedAcc;
		internal static int frame;
		static int logDepth;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool Paced, QuitRequested;
		public static int WwwInFlight;
		public static float ScrollDelta;
		public static Vector3 MousePosition = Centre;	// the pointer rests mid-screen
		static Vector3 Centre => new Vector3(Screen.width / 2, Screen.height / 2, 0);
		public static event Action FrameUpdate, FrameEnd;
		public static event Action<string> Logged;

		public static void Reset()
		{
			foreach (var g in roots.ToArray()) Kill(g);
			roots.Clear(); doomed.Clear(); invokes.Clear(); coroutines.Clear(); keys.Clear();
			lock (later) later.Clear();
			Input.now.Clear(); Input.prev.Clear(); Input.scroll = ScrollDelta = 0; MousePosition = Centre;
			time = utime = fixedAcc = 0; frame = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
			Application.logCallbacks.Clear(); Prefabs.templates.Clear(); Prefabs.assets.Clear();
			QuitRequested = false;
			Facebook.Unity.FB.IsInitialized = false; ChartboostSDK.Chartboost.cached.Clear();
		}

		public static GameObject Load(string prefab, Transform parent = null)
		{
			var t = Resources.Load<GameObject>(prefab);
			if (t == null) { Debug.LogError("No prefab " + prefab); return null; }
			var g = (GameObject)Prefabs.Clone(t, parent, false, false, t.name);
			g.SetActive(true);
			return g;
		}

		public static void Later(Action a) => Later(0, a);
		public static void Later(float seconds, Action a) { lock (later) later.Add((utime + seconds, a)); }
		public static void Key(KeyCode k) => keys.Add(k);
		public static void Run(float seconds) => Step((int)Math.Ceiling(seconds / dt - 1e-4));

		public static void Step(int frames = 1)
		{
			for (int n = 0; n < frames; n++)
			{
				var sw = Stopwatch.StartNew();
				frame++; float d = dt * Time.timeScale; time += d; utime += dt;
				Input.prev = Input.now; Input.now = new HashSet<KeyCode>(keys); keys.Clear();
				Input.scroll = ScrollDelta; ScrollDelta = 0;
				List<Action> due;
				lock (later) { due = later.Where(l => l.at <= utime).Select(l => l.a).ToList(); later.RemoveAll(l => l.at <= utime); }
				foreach (var a in due) Guard(a);
				foreach (var b in Behaviours()) if (b.on && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
				var bs = Behaviours();
				for (fixedAcc += d; fixedAcc >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0; fixedAcc -= Time.fixedDeltaTime) Each(bs, "FixedUpdate");
				Each(bs, "Update");
				// Tweens step in the Update phase, as DOTween's own component does: before invoked methods and coroutines.
				Guard(() => FrameUpdate?.Invoke());
				foreach (var i in invokes.ToArray())
				{
					if (time < i.due || !invokes.Contains(i)) continue;
					if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
					if (i.b.destroyed) { invokes.Remove(i); continue; }
					if (Method(i.b.GetType(), i.m) == null) Debug.LogError($"Trying to Invoke method: {i.b.GetType().Name}.{i.m} couldn't be called.");
					else Call(i.b, i.m);
				}
				CoPass();
				Each(bs, "LateUpdate");
				Guard(() => FrameEnd?.Invoke());
				while (doomed.Count > 0) { var l = doomed.ToArray(); doomed.Clear(); foreach (var o in l) Kill(o); }
				coroutines.RemoveAll(c => c.done);
				if (Paced || WwwInFlight > 0) { var w = 25 - (int)sw.ElapsedMilliseconds; if (w > 0) Thread.Sleep(w); }
			}
		}

		static List<Behaviour> Behaviours() => All().SelectMany(g => g.comps.OfType<Behaviour>()).ToList();
		static void Each(List<Behaviour> bs, string m) { foreach (var b in bs) if (b.on && b.started && !b.destroyed) Call(b, m); }
		static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

		internal static MethodInfo Method(Type t, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((t, name), out var m)) return m;
				for (var x = t; x != null && m == null; x = x.BaseType)
					m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(k => k.Name == name);
				return methods[(t, name)] = m;
			}
		}

		internal static void Call(Behaviour b, string name, object arg = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return;
			try
			{
				var ps = m.GetParameters();
				var r = m.Invoke(b, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				// Any method called this way that returns an IEnumerator runs as a coroutine,
				// Update included; Unity does this for Start but reports an error for an Update
				// written as a coroutine.
				if (r is IEnumerator e && b is MonoBehaviour mb) StartCo(mb, e);
			}
			catch (Exception e) { Report(e); }
		}

		internal static void Refresh(GameObject g) { foreach (var x in g.Tree(true).ToArray()) foreach (var b in x.comps.OfType<Behaviour>().ToArray()) Refresh(b); }
		internal static void Refresh(Behaviour b)
		{
			if (b.destroyed || b.go == null || b.go.destroyed) return;
			bool act = b.go.activeInHierarchy;
			if (act && !b.awoken) { b.awoken = true; Call(b, "Awake"); act = b.go.activeInHierarchy; }
			bool want = act && b.en && !b.destroyed;
			if (want != b.on) { b.on = want; Call(b, want ? "OnEnable" : "OnDisable"); }
			if (!act && b is MonoBehaviour m) m.StopAllCoroutines();
		}

		internal static void Kill(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				var all = g.Tree(true).ToArray();
				foreach (var x in all) foreach (var b in x.comps.OfType<Behaviour>().ToArray()) if (b.on) { b.on = false; Call(b, "OnDisable"); }
				foreach (var x in all) foreach (var c in x.comps.ToArray()) Gone(c);
				foreach (var x in all) x.destroyed = true;
				var t = g.transform;
				if (t.p != null) t.p.kids.Remove(t); else roots.Remove(g);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is Behaviour b && b.on) { b.on = false; Call(b, "OnDisable"); }
				Gone(c);
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void Gone(Component c)
		{
			if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
			c.destroyed = true;
			invokes.RemoveAll(i => i.b == (object)c);
			foreach (var k in coroutines) if (k.owner == (object)c) k.done = true;
		}

		internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e)
		{
			if (e == null) return null;
			if (!b.go.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{b.name}' is inactive!"); return null; }
			var c = new Coroutine { owner = b, e = e };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			c.frame = frame;
			bool more;
			try { more = c.e.MoveNext(); } catch (Exception x) { Report(x); more = false; }
			if (!more || c.done) { c.done = true; foreach (var pc in coroutines.ToArray()) if (pc.wait == c && !pc.done) Advance(pc); return; }
			var y = c.e.Current;
			if (y is IEnumerator ie && !(y is IYieldWait)) y = StartCo(c.owner, ie);
			if (y is WaitForSeconds w) c.until = time + w.s;
			c.wait = y;
		}
		static void CoPass()
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.frame < frame && Ready(c.wait, c)) Advance(c);
		}
		static bool Ready(object w, Coroutine c)
		{
			switch (w)
			{
				case WaitForSeconds _: return time >= c.until - 1e-5f;
				case Coroutine k: return k.done;
				case IYieldWait y: return !y.KeepWaiting;
				case null: return true;
			}
			var p = w.GetType().GetProperty("keepWaiting") ?? w.GetType().GetProperty("isDone");
			if (p == null || p.PropertyType != typeof(bool)) return true;
			return (bool)p.GetValue(w) == (p.Name == "isDone");
		}

		internal static void Emit(string msg, string stack, LogType t)
		{
			if (logDepth > 2) return;
			logDepth++;
			try
			{
				Logged?.Invoke(t == LogType.Log ? msg : t + ": " + msg);
				foreach (var cb in Application.logCallbacks.ToArray()) try { cb(msg, stack ?? "", t); } catch { }
			}
			finally { logDepth--; }
		}
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Emit($"{e.GetType().Name}: {e.Message}", e.StackTrace, LogType.Exception);
		}

		public static IEnumerable<GameObject> All() => roots.Where(g => !g.destroyed).ToArray().SelectMany(g => g.Tree(true));
		public static string PathOf(GameObject g) => g.transform.p == null ? g.name : PathOf(g.transform.p.go) + "/" + g.name;
		public static GameObject Find(string nameOrPath) => All().FirstOrDefault(g => g.activeInHierarchy && (g.name == nameOrPath || (PathOf(g) is var p && (p == nameOrPath || p.EndsWith("/" + nameOrPath)))));
		public static void Pause(bool p) { foreach (var b in Behaviours()) if (b is MonoBehaviour && b.go.activeInHierarchy) Call(b, "OnApplicationPause", p); }
		public static void Send(string obj, string method, string arg)
		{
			var g = GameObject.Find(obj);
			if (g == null) Debug.LogError($"SendMessage: object {obj} not found!");
			else g.SendMessage(method, arg);
		}
	}
}
