// Stand-in for Unity's UI ScrollRect (content moved by drags, wheel and normalized positions; clamped, no inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true;
		public float scrollSensitivity = 1;

		RectTransform View => viewport != null ? viewport : content.parent as RectTransform;

		// Distance from the view's lower-left to the content's lower-left, and the room to scroll, on one axis.
		float Min(int a, out float room) {
			content.GetComponent<HorizontalOrVerticalLayoutGroup>()?.Rebuild();
			float vs = View.rect.size[a], cs = content.rect.size[a];
			room = cs - vs;
			float lo = content.anchorMin[a], hi = content.anchorMax[a], pv = content.pivot[a];
			return (lo + (hi - lo) * pv) * vs + content.anchoredPosition[a] - pv * cs;
		}

		float Get(int a) { float m = Min(a, out float room); return room <= 0 ? (0 > m ? 1 : 0) : (0 - m) / room; }

		void Set(int a, float v) {
			float m = Min(a, out float room);
			if (room <= 0) return;
			var p = content.anchoredPosition;
			p[a] += -v * room - m;
			content.anchoredPosition = p;
		}

		public float horizontalNormalizedPosition { get => Get(0); set => Set(0, value); }
		public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }
		public Vector2 normalizedPosition {
			get => new Vector2(Get(0), Get(1));
			set { Set(0, value.x); Set(1, value.y); }
		}

		void Move(Vector2 d) {
			for (int a = 0; a < 2; a++) {
				if (!(a == 0 ? horizontal : vertical) || d[a] == 0) continue;
				var p = content.anchoredPosition;
				p[a] += d[a];
				content.anchoredPosition = p;
				if (Get(a) < 0) Set(a, 0);
				if (Get(a) > 1) Set(a, 1);
			}
		}

		public virtual void OnBeginDrag(PointerEventData e) { }
		/// <summary>
		/// Unlike Unity, which drags only with the left button, any button drags here, and the raw
		/// screen delta moves the content with no conversion to the view's local space or scale.
		/// </summary>
		public virtual void OnDrag(PointerEventData e) { if (IsActive()) Move(e.delta); }
		public virtual void OnEndDrag(PointerEventData e) { }

		public virtual void OnScroll(PointerEventData e) {
			if (!IsActive()) return;
			var d = e.scrollDelta;
			d.y = -d.y;
			if (vertical && !horizontal) { if (Mathf.Abs(d.x) > Mathf.Abs(d.y)) d.y = d.x; d.x = 0; }
			if (horizontal && !vertical) { if (Mathf.Abs(d.y) > Mathf.Abs(d.x)) d.x = d.y; d.y = 0; }
			Move(d * scrollSensitivity);
		}
	}
}
