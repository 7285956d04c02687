// Stand-in for Unity's UI Graphic, mesh effects and VertexHelper (quad built once a frame after a change).
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public struct UIVertex {
		public Vector3 position, normal;
		public Color32 color;
		public Vector2 uv0;
		public override string ToString() => position + " " + color;
	}

	public class VertexHelper {
		List<UIVertex> verts = new List<UIVertex>();
		List<int> tris = new List<int>();
		public int currentVertCount => verts.Count;
		public void Clear() { verts.Clear(); tris.Clear(); }
		public void PopulateUIVertex(ref UIVertex v, int i) { v = verts[i]; }
		public void SetUIVertex(UIVertex v, int i) { verts[i] = v; }
		public void AddVert(UIVertex v) { verts.Add(v); }
		public void AddTriangle(int a, int b, int c) { tris.Add(a); tris.Add(b); tris.Add(c); }
		public void GetUIVertexStream(List<UIVertex> s) { s.Clear(); foreach (int i in tris) s.Add(verts[i]); }
		public void AddUIVertexStream(List<UIVertex> v, List<int> t) { verts.AddRange(v); tris.AddRange(t); }
		public void FillMesh(List<UIVertex> v, List<int> t) { v.Clear(); v.AddRange(verts); t.Clear(); t.AddRange(tris); }
	}

	public abstract class BaseMeshEffect : UIBehaviour {
		public Graphic graphic => GetComponent<Graphic>();
		protected virtual void OnEnable() { graphic?.SetVerticesDirty(); }
		protected virtual void OnDisable() { graphic?.SetVerticesDirty(); }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public abstract class Graphic : UIBehaviour {
		[SerializeField] protected Color m_Color = Color.white;
		public bool raycastTarget = true;
		[NonSerialized] public List<UIVertex> vertices = new List<UIVertex>();
		[NonSerialized] public List<int> indices = new List<int>();
		[NonSerialized] bool dirty;
		[NonSerialized] Tween fade;

		public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
		public RectTransform rectTransform => transform as RectTransform;

		protected virtual void OnEnable() { SetAllDirty(); }
		public virtual void SetAllDirty() { SetVerticesDirty(); }
		public virtual void SetVerticesDirty() {
			// Nothing is rebuilt unless a BaseMeshEffect sits on the object, whereas Unity
			// rebuilds every dirty graphic.
			if (dirty || GetComponent<BaseMeshEffect>() == null) return;
			dirty = true;
			Engine.FrameEnd += Rebuild;
		}

		void Rebuild() {
			Engine.FrameEnd -= Rebuild;
			dirty = false;
			if (this == null || !IsActive()) return;
			var vh = new VertexHelper();
			Rect r = rectTransform.rect;
			Vector2[] c = { r.min, new Vector2(r.xMin, r.yMax), r.max, new Vector2(r.xMax, r.yMin) };
			// Every graphic gets one quad over its rect, where Unity builds glyph or sprite
			// geometry.
			for (int i = 0; i < 4; i++) vh.AddVert(new UIVertex { position = c[i], color = color, uv0 = new Vector2(i < 2 ? 0 : 1, i == 1 || i == 2 ? 1 : 0), normal = Vector3.forward });
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
			foreach (var fx in GetComponents<BaseMeshEffect>())
				if (fx.enabled) fx.ModifyMesh(vh);
			vh.FillMesh(vertices, indices);
		}

		/// <summary>
		/// Unlike Unity, which fades the CanvasRenderer and leaves color alone, this tweens color.a
		/// itself.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
			fade?.Kill();
			if (duration <= 0) { var k = color; k.a = alpha; color = k; return; }
			fade = DOTween.To(() => color.a, a => { var k = color; k.a = a; color = k; }, alpha, duration).SetEase(Ease.Linear).SetTarget(this);
		}
	}
}
