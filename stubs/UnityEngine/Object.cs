// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string n;
		public virtual string name { get => n; set => n = value; }
		static bool Alive(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object x ? this == x : o is null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => $"{name} ({GetType().FullName})";
		public static void Destroy(Object o)
		{
			if (Alive(o) && !Engine.doomed.Contains(o)) Engine.doomed.Add(o);
		}
		public static T Instantiate<T>(T o, Transform parent, bool worldPositionStays = false) where T : Object => (T)Prefabs.Clone(o, parent, worldPositionStays);
		public static T Instantiate<T>(T o, Vector3 pos, Quaternion rot, Transform parent = null) where T : Object
		{
			var c = Prefabs.Clone(o, parent, false);
			var t = c is GameObject g ? g.transform : ((Component)c).transform;
			t.position = pos; t.rotation = rot;
			return (T)c;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type t) => Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).FirstOrDefault(t.IsInstanceOfType);
	}


	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, asset;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false) { foreach (var t in types) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			this.name = name; this.asset = asset;
			// Every object here gets a RectTransform, while in Unity a new GameObject gets a plain
			// Transform and only UI objects carry a RectTransform.
			Attach(new RectTransform());
			if (!asset) Engine.roots.Add(this);
		}
		internal void Attach(Component c) { c.go = this; comps.Add(c); }
		public Transform transform => (Transform)comps[0];
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !destroyed && (transform.p is null ? !asset : transform.p.go.activeInHierarchy);
		// As Unity's component queries see a prefab asset: active by its own flags, though it is in no scene.
		bool activeInTree => asset ? self && !destroyed && (transform.p is null || transform.p.go.activeInTree) : activeInHierarchy;
		public void SetActive(bool v) { if (self == v) return; self = v; Engine.Refresh(this); }
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in r.types) if (GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (c is Behaviour b) Engine.Refresh(b);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => comps.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
		internal IEnumerable<GameObject> Tree(bool inactive)
		{
			if (!inactive && !activeInTree) yield break;
			yield return this;
			foreach (var k in transform.kids.ToArray()) foreach (var g in k.go.Tree(inactive)) yield return g;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (var t = transform; t != null; t = t.p)
				if (includeInactive || t.go.activeInTree) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool any = false;
			foreach (var c in comps.OfType<MonoBehaviour>().ToArray())
				if (!c.destroyed && Engine.Method(c.GetType(), m) != null) { any = true; Engine.Call(c, m, arg); }
			if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {m} has no receiver!");
		}
		public static GameObject Find(string name) => Engine.Find(name);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool en = true;
		internal bool awoken, on, started;
		public bool enabled { get => en; set { if (en == value) return; en = value; Engine.Refresh(this); } }
		public bool isActiveAndEnabled => on;
	}

	public class YieldInstruction { }
	public interface IYieldWait { bool KeepWaiting { get; } }
	public abstract class CustomYieldInstruction : IEnumerator, IYieldWait
	{
		public abstract bool keepWaiting { get; }
		public bool KeepWaiting => keepWaiting;
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string m, float t) => Engine.invokes.Add(new Engine.Inv { b = this, m = m, due = Time.time + t, rate = -1 });
		public void InvokeRepeating(string m, float t, float rate) => Engine.invokes.Add(new Engine.Inv { b = this, m = m, due = Time.time + t, rate = rate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.b == (object)this);
		public void CancelInvoke(string m) => Engine.invokes.RemoveAll(i => i.b == (object)this && i.m == m);
		public Coroutine StartCoroutine(IEnumerator e) => Engine.StartCo(this, e);
		public void StopAllCoroutines() => Engine.coroutines.ForEach(c => { if (c.owner == (object)this) c.done = true; });
	}
}
