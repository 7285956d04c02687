// Stand-in for the analytics SDKs (Flurry, Fabric Answers, Google Analytics V4): each call writes a log line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		static T instance;
		public static T Instance
		{
			get {
				if (instance == null) instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}

	public sealed class Flurry : MonoSingleton<Flurry>
	{
		/// <summary>
		/// Starts no Flurry session, unlike the SDK. On any platform but iPhone, the Android key is
		/// the one logged.
		/// </summary>
		public void StartSession(string iOSApiKey, string androidApiKey) { Debug.Log("Flurry: StartSession " + (Application.platform == RuntimePlatform.IPhonePlayer ? iOSApiKey : androidApiKey)); }
	}

	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled) { Debug.Log("FlurryAndroid: SetLogEnabled " + enabled); }
	}

	public static class FlurryIOS
	{
		public static void SetDebugLogEnabled(bool enabled) { Debug.Log("FlurryIOS: SetDebugLogEnabled " + enabled); }
	}
}

namespace Fabric.Answers
{
	public static class Answers
	{
		static void Log(string what, Dictionary<string, object> d) { Debug.Log("Answers: " + what + " " + (d == null ? "" : "{" + string.Join(", ", d.Select(p => p.Key + ": " + p.Value)) + "}")); }
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) { Log("Custom " + eventName, customAttributes); }
		/// <summary>
		/// Records nothing with Answers, unlike the real SDK, which sends the event.
		/// </summary>
		public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null) { Log("SignUp " + method + " " + success, customAttributes); }
	}
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	static GoogleAnalyticsV4 instance;

	void Awake() { if (instance == null) instance = this; }

	public static GoogleAnalyticsV4 getInstance()
	{
		if (instance == null) instance = FindObjectOfType<GoogleAnalyticsV4>() ?? new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();
		return instance;
	}

	void Log(string m) { Debug.Log("GoogleAnalyticsV4: " + m); }
	/// <summary>
	/// Opens no Google Analytics session and sends no hits, unlike the real plugin.
	/// </summary>
	public void StartSession() { Log("StartSession"); }
	public void LogScreen(string title) { Log("LogScreen " + title); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { Log("LogEvent " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value); }
}
