// Stand-in for the player's touches and keys on the UI: click, type, drag, wheel, and a printout of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
	public static partial class Engine {
		static void Do(Action a) { try { a(); } catch (Exception x) { Debug.LogException(x); } }

		// Enabled components of go that implement T.
		static List<T> On<T>(GameObject go) where T : class =>
			go.GetComponents<Component>().Where(c => c is T && !(c is Behaviour b && !b.isActiveAndEnabled)).Cast<T>().ToList();

		// The handlers of the nearest object, go or one of its parents, that has any.
		static List<T> Up<T>(GameObject go) where T : class {
			for (var t = go.transform; t != null; t = t.parent) {
				var l = On<T>(t.gameObject);
				if (l.Count > 0) return l;
			}
			return new List<T>();
		}

		public static bool Click(string name) {
			var go = Find(name);
			if (go == null) return false;
			// The target is found by name, not by a raycast, so an object covered by another still
			// gets the events, unlike with Unity's EventSystem.
			var c = Up<IPointerClickHandler>(go);
			var b = c.OfType<Button>().FirstOrDefault();
			if (b != null && !b.IsInteractable()) return false;
			var e = new PointerEventData { position = go.transform.position };
			foreach (var h in Up<IPointerDownHandler>(go)) Do(() => h.OnPointerDown(e));
			foreach (var h in Up<IPointerUpHandler>(go)) Do(() => h.OnPointerUp(e));
			foreach (var h in c) Do(() => h.OnPointerClick(e));
			return c.Count > 0;
		}

		public static bool Type(string name, string text) {
			var f = Find(name)?.GetComponent<InputField>();
			if (f == null || !f.IsActive() || !f.IsInteractable()) return false;
			Do(() => { f.text = text; f.onEndEdit.Invoke(f.text); });
			return true;
		}

		public static bool Drag(string name, float x, float y) {
			var go = Find(name);
			if (go == null) return false;
			var drag = Up<IDragHandler>(go);
			var begin = Up<IBeginDragHandler>(go);
			var end = Up<IEndDragHandler>(go);
			if (drag.Count + begin.Count + end.Count == 0) return false;
			Vector2 a = go.transform.position, b = new Vector2(x, y);
			var e = new PointerEventData { position = a };
			var up = Up<IPointerUpHandler>(go);
			foreach (var h in Up<IPointerDownHandler>(go)) Do(() => h.OnPointerDown(e));
			foreach (var h in begin) Do(() => h.OnBeginDrag(e));
			for (int i = 1; i <= 10; i++) {
				var p = Vector2.Lerp(a, b, i / 10f);
				e.delta = p - e.position;
				e.position = p;
				foreach (var h in drag) if (h as Object != null) Do(() => h.OnDrag(e));
				Step();
			}
			foreach (var h in end) if (h as Object != null) Do(() => h.OnEndDrag(e));
			foreach (var h in up) if (h as Object != null) Do(() => h.OnPointerUp(e));
			return true;
		}

		public static void Scroll(float d) {
			ScrollDelta = d;
			var e = new PointerEventData { scrollDelta = new Vector2(0, d) };
			// The wheel event goes to every active scroll handler in the scene, where Unity's
			// EventSystem sends it only to the object under the pointer or its nearest handling
			// parent.
			foreach (var h in All().Where(g => g.activeInHierarchy).SelectMany(On<IScrollHandler>).ToList()) Do(() => h.OnScroll(e));
		}

		public static string Show(string name = null) {
			var root = name == null ? null : Find(name);
			if (name != null && root == null) return name + ": not found\n";
			var sb = new StringBuilder();
			foreach (var go in All()) {
				if (!go.activeInHierarchy || root != null && !Under(go.transform, root.transform)) continue;
				sb.Append(PathOf(go));
				foreach (var c in go.GetComponents<Component>()) {
					if (c is Behaviour bh && !bh.enabled) continue;
					switch (c) {
						case InputField f: sb.Append(" input \"" + f.text + "\"" + (f.interactable ? "" : " [off]")); break;
						case Text t: sb.Append(" \"" + t.text.Replace("\n", "\\n") + "\""); break;
						case Image i: if (i.overrideSprite != null) sb.Append(" <" + i.overrideSprite.name + ">"); break;
						case Selectable s: if (!s.interactable) sb.Append(" [off]"); break;
						case CanvasGroup g: if (g.alpha < 1) sb.Append(" alpha " + g.alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)); break;
					}
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}

		static bool Under(Transform t, Transform root) {
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}
	}
}
