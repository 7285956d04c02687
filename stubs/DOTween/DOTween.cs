// Stand-in for DOTween (DG.Tweening): tweens interpolate frame by frame on the engine clock with real easing curves.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T v);

	public enum Ease { Unset, Linear, OutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, OutElastic, InBack, OutBack }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

	public class Tween {
		internal object target;
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete, onUpdate;
		internal Func<Action<float>> setup;
		Action<float> apply;
		bool alive = true;

		public bool IsActive() => alive;

		public void Kill(bool complete = false) {
			if (!alive) return;
			alive = false;
			if (complete) { (apply ??= setup())(1); onComplete?.Invoke(); }
		}

		internal void Step(float dt) {
			if (target is UnityEngine.Object o && o == null) { alive = false; return; }
			elapsed += dt;
			if (elapsed < delay) return;
			apply ??= setup();
			float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
			apply(Eval(ease, t));
			onUpdate?.Invoke();
			if (t >= 1 && alive) { alive = false; onComplete?.Invoke(); }
		}

		static float Pow(float t, int p) => (float)Math.Pow(t, p);

		public static float Eval(Ease e, float t) {
			const float s = 1.70158f, PI = Mathf.PI;
			switch (e) {
				case Ease.Linear: return t;
				case Ease.OutSine: return Mathf.Sin(t * PI / 2);
				case Ease.OutElastic: return t <= 0 || t >= 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * 2 * PI / 3) + 1;
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			}
			int k = e - Ease.InQuad;
			if (k < 0 || k > 11) k = 1;
			int p = 2 + k / 3;
			switch (k % 3) {
				case 0: return Pow(t, p);
				case 1: return 1 - Pow(1 - t, p);
				default: return t < 0.5f ? Pow(2, p - 1) * Pow(t, p) : 1 - Pow(2 - 2 * t, p) / 2;
			}
		}
	}

	public class Tweener : Tween { }

	public static class DOTween {
		static List<Tween> all = new List<Tween>();
		static int last;

		// The engine clock going back means Engine.Reset ran: the old scene's tweens go.
		static void Check() { if (Time.frameCount < last) all.Clear(); last = Time.frameCount; }

		internal static Tweener Make(object target, float duration, Func<Action<float>> setup) {
			Check();
			var t = new Tweener { target = target, duration = duration, setup = setup };
			all.Add(t);
			Engine.FrameUpdate -= Tick;
			Engine.FrameUpdate += Tick;
			return t;
		}

		static void Tick() {
			Check();
			foreach (var t in all.ToArray()) {
				if (!t.IsActive()) continue;
				try { t.Step(Time.deltaTime); } catch (Exception e) { t.Kill(); Debug.LogException(e); }
			}
			all.RemoveAll(t => !t.IsActive());
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			Make(null, duration, () => { float a = getter(); return k => setter(a + (endValue - a) * k); });
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
		public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
		public static T SetTarget<T>(this T t, object o) where T : Tween { t.target = o; return t; }
		public static T OnComplete<T>(this T t, TweenCallback c) where T : Tween { t.onComplete = c; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback c) where T : Tween { t.onUpdate = c; return t; }
	}

	public static class ShortcutExtensions {
		static float L(float a, float b, float k) => a + (b - a) * k;
		static Tweener Vec(Transform t, float d, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
			DOTween.Make(t, d, () => { var a = get(); var b = end(a); return k => set(Vector3.LerpUnclamped(a, b, k)); });

		/// <summary>
		/// Every shortcut here ignores the snapping flag; in DOTween, true rounds the tweened
		/// values to whole numbers.
		/// </summary>
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float d, bool snapping = false) =>
			Vec(t, d, () => t.anchoredPosition, v => t.anchoredPosition = v, a => end);
		public static Tweener DOAnchorPosY(this RectTransform t, float end, float d, bool snapping = false) =>
			Vec(t, d, () => t.anchoredPosition, v => t.anchoredPosition = v, a => new Vector3(a.x, end));
		public static Tweener DOMove(this Transform t, Vector3 end, float d, bool snapping = false) =>
			Vec(t, d, () => t.position, v => t.position = v, a => end);
		public static Tweener DOMoveY(this Transform t, float end, float d, bool snapping = false) =>
			Vec(t, d, () => t.position, v => t.position = v, a => new Vector3(a.x, end, a.z));
		public static Tweener DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) =>
			Vec(t, d, () => t.localPosition, v => t.localPosition = v, a => new Vector3(end, a.y, a.z));
		public static Tweener DOLocalMoveY(this Transform t, float end, float d, bool snapping = false) =>
			Vec(t, d, () => t.localPosition, v => t.localPosition = v, a => new Vector3(a.x, end, a.z));
		public static Tweener DOScale(this Transform t, Vector3 end, float d) =>
			Vec(t, d, () => t.localScale, v => t.localScale = v, a => end);
		public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);

		public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) =>
			DOTween.Make(t, d, () => {
				var a = t.rotation.eulerAngles;
				var delta = end - a;
				if (mode == RotateMode.Fast)
					for (int i = 0; i < 3; i++) delta[i] -= 360 * Mathf.Floor((delta[i] + 180) / 360);
				return k => t.rotation = Quaternion.Euler(a + delta * k);
			});

		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
			DOTween.Make(t, d, () => {
				var a = t.localScale;
				return k => { float s = Mathf.Sin(k * vibrato * Mathf.PI) * (1 - k); t.localScale = a + punch * (s < 0 ? s * elasticity : s); };
			}).SetEase(Ease.Linear);

		/// <summary>
		/// Resolution and mode are ignored, and each waypoint segment gets an equal share of the
		/// time. DOTween instead moves along a path at a speed set by segment lengths.
		/// </summary>
		public static Tweener DOLocalPath(this Transform t, Vector3[] path, float d, PathType type = PathType.Linear, PathMode mode = PathMode.Full3D, int resolution = 10) =>
			DOTween.Make(t, d, () => {
				var p = new List<Vector3> { t.localPosition };
				p.AddRange(path);
				int n = p.Count - 1;
				return k => {
					if (n < 1) return;
					float f = k * n;
					int i = Math.Min((int)f, n - 1);
					float u = f - i;
					Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, n)];
					t.localPosition = type == PathType.Linear ? Vector3.LerpUnclamped(p1, p2, u)
						: 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
				};
			});

		public static Tweener DOFade(this Graphic g, float end, float d) =>
			DOTween.Make(g, d, () => { float a = g.color.a; return k => { var c = g.color; c.a = L(a, end, k); g.color = c; }; });
		public static Tweener DOFade(this CanvasGroup g, float end, float d) =>
			DOTween.Make(g, d, () => { float a = g.alpha; return k => g.alpha = L(a, end, k); });
		public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float end, float d, bool snapping = false) =>
			DOTween.Make(s, d, () => { float a = s.horizontalNormalizedPosition; return k => s.horizontalNormalizedPosition = L(a, end, k); });
	}
}
