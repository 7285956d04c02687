/*
 * Caches the Text component in Awake and switches its colour between two colours set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchTextColor : MonoBehaviour {
	public Color lightColor;
	public Color darkColor;
	Text text;

	void Awake()
	{
		text = GetComponent<Text>();
	}

	public void switchToLightColor()
	{
		text.color = lightColor;
	}

	public void switchToDarkColor()
	{
		text.color = darkColor;
	}
}
