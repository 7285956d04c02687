using UnityEngine;
using UnityEngine.UI;

public static class GrayScale
{
	// Greys every Image and Text under go (alpha kept) and makes its buttons not interactable.
	public static void grayScaleWithChildren(GameObject go)
	{
		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true)) {
			Color c = g.color;
			float l = (c.r * 0.299f + c.g * 0.587f + c.b * 0.114f) * 0.7f;
			g.color = new Color(l, l, l, c.a);
		}
		foreach (Button b in go.GetComponentsInChildren<Button>(true))
			b.interactable = false;
	}
}
