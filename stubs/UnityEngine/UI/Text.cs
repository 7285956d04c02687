// Stand-in for Unity's UI Text (keeps text, size, colour; preferred size estimated from the characters).
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI {
	public class Text : Graphic {
		[SerializeField] protected string m_Text = "";
		public int fontSize = 14;

		public virtual string text { get => m_Text; set { if (m_Text == value) return; m_Text = value ?? ""; SetVerticesDirty(); } }

		string[] Lines => Regex.Replace(m_Text, "<[^>]*>", "").Split('\n');

		public float preferredWidth {
			// Unity measures glyphs; here each character is half fontSize wide.
			get { int n = 0; foreach (var l in Lines) n = Math.Max(n, l.Length); return n * fontSize * 0.5f; }
		}

		public float preferredHeight {
			get {
				float w = rectTransform != null ? rectTransform.rect.width : 0, n = 0;
				foreach (var l in Lines) n += w > 0 ? Math.Max(1, Mathf.Ceil(l.Length * fontSize * 0.5f / w)) : 1;
				return n * fontSize * 1.2f;
			}
		}
	}
}
