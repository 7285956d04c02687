using UnityEngine;

public static class DisplayMetricsAndroid
{
	// A screen of 6.5 inches or more across the diagonal counts as a tablet; unknown dpi is a phone.
	public static bool IsTablet()
	{
		if (Screen.dpi <= 0)
			return false;
		float w = Screen.width / Screen.dpi, h = Screen.height / Screen.dpi;
		return Mathf.Sqrt(w * w + h * h) >= 6.5f;
	}
}
