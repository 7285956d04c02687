// Stand-in for Unity's UI layout (LayoutElement, layout groups, ContentSizeFitter, ToggleGroup): children stacked along one axis from the top-left.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class LayoutElement : UIBehaviour {
		public float preferredWidth = -1, preferredHeight = -1;
	}

	public class ContentSizeFitter : UIBehaviour {
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;
	}

	public class ToggleGroup : UIBehaviour {
	}

	public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour {
		public float spacing;
		protected abstract int Axis { get; }

		void LateUpdate() { Rebuild(); }

		public void Rebuild() {
			var rt = transform as RectTransform;
			int a = Axis;
			float pos = 0;
			for (int i = 0; i < rt.childCount; i++) {
				var c = rt.GetChild(i) as RectTransform;
				var le = c?.GetComponent<LayoutElement>();
				if (c == null || !c.gameObject.activeSelf) continue;
				var s = c.rect.size;
				float p = le == null ? -1 : a == 0 ? le.preferredWidth : le.preferredHeight;
				if (p >= 0) s[a] = p;
				if (le != null && (a == 0 ? le.preferredHeight : le.preferredWidth) >= 0) s[1 - a] = a == 0 ? le.preferredHeight : le.preferredWidth;
				c.anchorMin = c.anchorMax = new Vector2(0, 1);
				c.sizeDelta = s;
				var at = new Vector2(c.pivot.x * s.x, (c.pivot.y - 1) * s.y);
				at[a] += a == 0 ? pos : -pos;
				c.anchoredPosition = at;
				pos += s[a] + spacing;
			}
			if (pos > 0) pos -= spacing;
			var f = GetComponent<ContentSizeFitter>();
			// Only the group's own axis is fitted, and MinSize acts as PreferredSize; Unity's
			// ContentSizeFitter handles each axis by its own mode.
			if (f != null && (a == 0 ? f.horizontalFit : f.verticalFit) != ContentSizeFitter.FitMode.Unconstrained) {
				var d = rt.sizeDelta;
				d[a] += pos - rt.rect.size[a];
				rt.sizeDelta = d;
			}
		}
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int Axis => 1; }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int Axis => 0; }
}
