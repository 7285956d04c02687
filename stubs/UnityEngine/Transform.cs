// Stand-in for Unity's Transform and RectTransform (engine not available here).
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		[SerializeField] internal Vector3 lp, ls = Vector3.one;
		[SerializeField] internal Quaternion lr = Quaternion.identity;
		public bool hasChanged = true;
		public Transform parent { get => p; set => SetParent(value); }
		public int childCount => kids.Count;
		public Transform GetChild(int i) => kids[i];
		public void SetParent(Transform np, bool worldPositionStays = true)
		{
			if (np == p) return;
			Vector3 wp = position, sc = lossyScale; Quaternion wr = rotation;
			if (p != null) p.kids.Remove(this); else Engine.roots.Remove(go);
			p = np;
			if (np != null) np.kids.Add(this); else if (!go.asset) Engine.roots.Add(go);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(D(sc.x, ps.x), D(sc.y, ps.y), D(sc.z, ps.z));
			}
			hasChanged = true;
			Engine.Refresh(go);
		}
		static float D(float a, float b) => b == 0 ? 0 : a / b;
		public virtual Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
		public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
		public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
		public Vector3 position { get => p == null ? localPosition : p.TransformPoint(localPosition); set => localPosition = p == null ? value : p.InverseTransformPoint(value); }
		public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		public Vector3 eulerAngles => rotation.eulerAngles;
		/// <summary>
		/// Scales multiply per axis with rotation ignored; Unity folds rotation in, so a rotated
		/// child of a non-uniformly scaled parent gets a different value.
		/// </summary>
		public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
		public Vector3 TransformPoint(Vector3 v) { var r = localPosition + lr * Vector3.Scale(ls, v); return p == null ? r : p.TransformPoint(r); }
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			if (p != null) w = p.InverseTransformPoint(w);
			var d = Quaternion.Inverse(lr) * (w - localPosition);
			return new Vector3(D(d.x, ls.x), D(d.y, ls.y), D(d.z, ls.z));
		}
		public void SetSiblingIndex(int i)
		{
			// Root objects keep their order here, whereas Unity reorders them in the scene.
			if (p == null) return;
			p.kids.Remove(this);
			p.kids.Insert(Mathf.Clamp(i, 0, p.kids.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public Transform Find(string path)
		{
			var t = this;
			foreach (var s in path.Split('/')) { t = t.kids.FirstOrDefault(k => k.go.name == s); if (t == null) return null; }
			return t;
		}
	}

	public sealed class RectTransform : Transform
	{
		static readonly Vector2 half = new Vector2(0.5f, 0.5f);
		[SerializeField] internal Vector2 amin = half, amax = half, ap, sd = new Vector2(100, 100), pv = half;
		Vector2 Set(ref Vector2 f, Vector2 v) { hasChanged = true; return f = v; }
		public Vector2 anchorMin { get => amin; set => Set(ref amin, value); }
		public Vector2 anchorMax { get => amax; set => Set(ref amax, value); }
		public Vector2 anchoredPosition { get => ap; set => Set(ref ap, value); }
		public Vector2 sizeDelta { get => sd; set => Set(ref sd, value); }
		public Vector2 pivot { get => pv; set => Set(ref pv, value); }
		Rect PRect => p is RectTransform r ? r.rect : new Rect(0, 0, Screen.width, Screen.height);
		Vector2 Size => sd + Vector2.Scale(PRect.size, amax - amin);
		public Rect rect { get { var s = Size; return new Rect(-pv.x * s.x, -pv.y * s.y, s.x, s.y); } }
		Vector2 AnchorRef { get { var r = PRect; return r.position + Vector2.Scale(r.size, amin + Vector2.Scale(amax - amin, pv)); } }
		public override Vector3 localPosition
		{
			get { var r = AnchorRef + ap; return new Vector3(r.x, r.y, lp.z); }
			set { ap = (Vector2)value - AnchorRef; lp.z = value.z; hasChanged = true; }
		}
		public void GetWorldCorners(Vector3[] c)
		{
			var r = rect;
			c[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); c[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			c[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); c[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}
