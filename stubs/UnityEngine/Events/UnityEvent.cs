// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, persistent calls).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a);

	[Serializable]
	public class PersistentCall {
		public Object target;
		public string methodName;
		public string argument;

		/// <summary>
		/// Finds the method by name and converts the stored string argument again on every invoke,
		/// while Unity binds each persistent call to a typed argument mode (void, int, float,
		/// string, bool, object or the event's own argument).
		/// </summary>
		public void Invoke(object[] args) {
			if (target == null) return;
			foreach (var m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
				if (m.Name != methodName) continue;
				var ps = m.GetParameters();
				if (ps.Length > 1) continue;
				try {
					if (ps.Length == 0) m.Invoke(target, null);
					else if (argument == null && args.Length == 1 && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0]))) m.Invoke(target, args);
					else m.Invoke(target, new[] { Convert(argument, ps[0].ParameterType) });
				} catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return;
			}
			Debug.LogError("Missing method " + methodName + " on " + target.name);
		}

		static object Convert(string s, Type t) {
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (s == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(bool)) return s == "1" || s.ToLowerInvariant() == "true";
			return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public abstract class UnityEventBase {
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();
		[NonSerialized] protected List<Delegate> calls;

		public void AddPersistentListener(Object target, string method, string arg) {
			persistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = arg });
		}
		protected void Add(Delegate d) { (calls ??= new List<Delegate>()).Add(d); }
		protected void Remove(Delegate d) { calls?.Remove(d); }
		public void RemoveAllListeners() { calls?.Clear(); }
		protected List<Delegate> Fire(params object[] args) {
			foreach (var p in persistentCalls.ToArray()) p.Invoke(args);
			return calls == null ? new List<Delegate>() : new List<Delegate>(calls);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction a) { Add(a); }
		public void RemoveListener(UnityAction a) { Remove(a); }
		public void Invoke() { foreach (UnityAction d in Fire()) d(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> a) { Add(a); }
		public void RemoveListener(UnityAction<T0> a) { Remove(a); }
		public void Invoke(T0 a) { foreach (UnityAction<T0> d in Fire(a)) d(a); }
	}
}
