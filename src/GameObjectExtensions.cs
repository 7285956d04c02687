/*
 * Shortcuts to a GameObject's RectTransform, for reading it or setting its anchored position.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static RectTransform rectTransform(this GameObject go)
	{
		return go.GetComponent<RectTransform>();
	}

	public static void anchoredPosition(this GameObject go, float x, float y)
	{
		go.rectTransform().anchoredPosition = new Vector2(x, y);
	}
}
