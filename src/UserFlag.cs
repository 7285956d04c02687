using UnityEngine;
using UnityEngine.UI;

// The Image on this object shows a country's flag; hidden when Flags has none for it.
public class UserFlag : MonoBehaviour
{
	public void setFlagImage(string country)
	{
		Image img = GetComponent<Image>();
		Sprite sp = Flags.Instance != null && country != null ? Flags.Instance.getFlag(country) : null;
		img.sprite = sp;
		img.enabled = sp != null;
	}
}
