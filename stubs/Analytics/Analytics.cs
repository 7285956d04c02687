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
		public void StartSession(string iOSApiKey, string androidApiKey) { Debug.Log("Flurry: StartSession " + (Application.platform == RuntimePlatform.IPhonePlayer ? iOSApiKey : androidApiKey)); }
		public void LogEvent(string eventName) { Debug.Log("Flurry: LogEvent " + eventName); }
		public void LogEvent(string eventName, Dictionary<string, string> parameters) { Debug.Log("Flurry: LogEvent " + eventName + " " + Fabric.Answers.Answers.Text(parameters)); }
		public void LogUserID(string userId) { Debug.Log("Flurry: LogUserID " + userId); }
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
		internal static string Text<V>(IDictionary<string, V> d) { return d == null ? "" : "{" + string.Join(", ", d.Select(p => p.Key + ": " + p.Value)) + "}"; }
		static void Log(string what, Dictionary<string, object> attrs) { Debug.Log("Answers: " + what + " " + Text(attrs)); }
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) { Log("Custom " + eventName, customAttributes); }
		public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null) { Log("SignUp " + method + " " + success, customAttributes); }
		public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null) { Log("Login " + method + " " + success, customAttributes); }
		public static void LogShare(string method = null, string contentName = null, string contentType = null, string contentId = null, Dictionary<string, object> customAttributes = null) { Log("Share " + method + " " + contentName, customAttributes); }
		public static void LogInvite(string method = null, Dictionary<string, object> customAttributes = null) { Log("Invite " + method, customAttributes); }
		public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null) { Log("Purchase " + itemId + " " + price + " " + currency + " " + success, customAttributes); }
	}
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string androidTrackingCode, IOSTrackingCode, otherTrackingCode, productName, bundleIdentifier, bundleVersion;
	public int dispatchPeriod = 5;
	static GoogleAnalyticsV4 instance;

	void Awake() { if (instance == null) instance = this; }

	public static GoogleAnalyticsV4 getInstance()
	{
		if (instance == null) instance = FindObjectOfType<GoogleAnalyticsV4>() ?? new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();
		return instance;
	}

	void Log(string m) { Debug.Log("GoogleAnalyticsV4: " + m); }
	public void StartSession() { Log("StartSession"); }
	public void StopSession() { Log("StopSession"); }
	public void DispatchHits() { Log("DispatchHits"); }
	public void SetUserIDOverride(string userId) { Log("SetUserIDOverride " + userId); }
	public void LogScreen(string title) { Log("LogScreen " + title); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { Log("LogEvent " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value); }
	public void LogException(string exceptionDescription, bool isFatal) { Log("LogException " + exceptionDescription + " fatal=" + isFatal); }
	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) { Log("LogTiming " + timingCategory + " " + timingInterval + " " + timingName + " " + timingLabel); }
}
