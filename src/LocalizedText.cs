using UnityEngine;
using UnityEngine.UI;

// Shows the Lang.Texts entry named key in this object's Text, in the current language.
public class LocalizedText : MonoBehaviour
{
	public string key;

	void OnEnable()
	{
		refresh();
	}

	public void refresh()
	{
		var field = string.IsNullOrEmpty(key) ? null : typeof(Lang.Texts).GetField(key);
		Text text = GetComponent<Text>();
		if (field != null && text != null)
			text.text = LocalizedString.getText((string)field.GetValue(null));
	}
}
