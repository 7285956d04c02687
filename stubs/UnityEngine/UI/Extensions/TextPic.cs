// Stand-in for the UI Extensions TextPic: a Text whose <a href=...> links raise onHrefClick when clicked.
using System;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions {
	public class TextPic : Text, IPointerClickHandler {
		[Serializable] public class HrefClickEvent : UnityEvent<string> { }
		public HrefClickEvent onHrefClick = new HrefClickEvent();

		public void OnPointerClick(PointerEventData e) {
			var m = Regex.Match(text, "<a href=\"?([^\">]+)\"?>");
			if (m.Success) onHrefClick.Invoke(m.Groups[1].Value);
		}
	}
}
