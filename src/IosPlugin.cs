using System;
using System.Collections;
using UnityEngine;

// The iOS native bridge: the date picker's answer and picture loading, answered as "objectName:base64".
public static class IosPlugin
{
	public static Action<DateTime> dateSelectListener = d => Debug.Log("date selected: " + d.ToString("dd/MM/yyyy"));

	public static void LoadImage(string url, string objectName)
	{
		GameManager.Instance.StartCoroutine(load(url, objectName));
	}

	static IEnumerator load(string url, string objectName)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
			GameManager.Instance.IosImageLoaded(objectName + ":" + Convert.ToBase64String(www.bytes));
	}
}
