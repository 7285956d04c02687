// Stand-in for Unity's UI Selectable, Button and InputField.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Selectable : UIBehaviour {
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
		public virtual bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData e) {
			// Any pointer button clicks here; Unity's Button reacts only to the left one.
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class InputField : Selectable {
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public SubmitEvent onEndEdit = new SubmitEvent();

		public string text {
			get => m_Text;
			set {
				value ??= "";
				if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
				if (textComponent != null) textComponent.text = value;
				if (placeholder != null) placeholder.enabled = value.Length == 0;
				m_Text = value;
			}
		}
	}
}
