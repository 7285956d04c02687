// Stand-in for Unity's UI Image (sprite, override sprite, colour, type and fill settings).
namespace UnityEngine.UI {
	public class Image : Graphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] float m_FillAmount = 1;
		[System.NonSerialized] Sprite m_Override;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool preserveAspect;

		public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetVerticesDirty(); } }
		public Sprite overrideSprite { get => m_Override != null ? m_Override : m_Sprite; set { m_Override = value; SetVerticesDirty(); } }
		public Type type { get => m_Type; set { m_Type = value; SetVerticesDirty(); } }
		public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }

		public void SetNativeSize() {
			var s = overrideSprite;
			// Unity also collapses anchorMax onto anchorMin; here only sizeDelta changes.
			if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}
}
