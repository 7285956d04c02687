// Stand-in for Unity's Application, Screen, SystemInfo, Time, Input, Debug, PlayerPrefs and JsonUtility (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage { Arabic = 1, Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static List<LogCallback> logCallbacks = new List<LogCallback>();
		public static void RegisterLogCallback(LogCallback h) { if (h != null) logCallbacks.Add(h); }
		static string Env(string k) => Environment.GetEnvironmentVariable(k);
		/// <summary>
		/// Taken from the UNITY_PLATFORM environment variable, falling back to Android, while Unity
		/// reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => Enum.TryParse(Env("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android;
		/// <summary>
		/// Read from UNITY_LANGUAGE with English as the fallback, rather than from the operating
		/// system as in Unity.
		/// </summary>
		public static SystemLanguage systemLanguage => Enum.TryParse(Env("UNITY_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
		/// <summary>
		/// Gives only NotReachable or LAN reachability, chosen by UNITY_INTERNET, and never reports
		/// a carrier network as Unity can.
		/// </summary>
		public static NetworkReachability internetReachability => (Env("UNITY_INTERNET") ?? "on").ToLowerInvariant() is "off" or "0" or "false" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath
		{
			get
			{
				var d = Env("UNITY_DATA");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "backgammon");
				Directory.CreateDirectory(d);
				return d;
			}
		}
		static string App(string k)
		{
			var f = Path.Combine(Engine.ResourcesRoot, "app.json");
			if (!File.Exists(f)) return "";
			using var d = JsonDocument.Parse(File.ReadAllText(f));
			return d.RootElement.TryGetProperty(k, out var v) ? v.GetString() : "";
		}
		public static string version => App("version");
		public static string bundleIdentifier => App("bundleIdentifier");
		public static int targetFrameRate = -1;
		/// <summary>
		/// Only logs the URL, while Unity opens it in the browser or app that handles it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
		public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class Screen
	{
		/// <summary>
		/// Width, height and dpi are fixed values here, while Unity reports the real display.
		/// </summary>
		public static int width => 1090;
		public static int height => 1080;
		public static float dpi => 320;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				var f = "/etc/machine-id";
				var s = File.Exists(f) ? File.ReadAllText(f).Trim() : Environment.MachineName;
				return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
			}
		}
		public static string deviceModel => RuntimeInformation.OSArchitecture + " " + Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
	}

	public static class Time
	{
		public static float deltaTime => Engine.dt * timeScale;
		public static float time => Engine.time;
		public static float realtimeSinceStartup => Engine.utime;
		public static int frameCount => Engine.frame;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public struct Touch { public Vector2 position, deltaPosition; }

	public static class Input
	{
		internal static HashSet<KeyCode> now = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		internal static float scroll;
		public static bool GetKeyDown(KeyCode k) => now.Contains(k) && !prev.Contains(k);
		public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
		public static Vector3 mousePosition => Engine.MousePosition;
		/// <summary>
		/// Every axis name except the scroll wheel gives 0 here, while Unity reads axes set up in
		/// its input settings, such as Horizontal.
		/// </summary>
		public static float GetAxis(string n) => n == "Mouse ScrollWheel" ? scroll : 0;
		/// <summary>
		/// Always 0 and GetTouch returns an empty Touch, so touch input never happens here, unlike
		/// Unity on touch devices.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int i) => default;
		public static bool multiTouchEnabled = true;
	}

	public enum KeyCode
	{
		None = 0, Escape = 27, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Debug
	{
		public static void Log(object m) => Engine.Emit(m?.ToString() ?? "Null", null, LogType.Log);
		public static void LogWarning(object m) => Engine.Emit(m?.ToString() ?? "Null", null, LogType.Warning);
		public static void LogError(object m) => Engine.Emit(m?.ToString() ?? "Null", null, LogType.Error);
		public static void LogException(Exception e) => Engine.Report(e);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> d;
		static string at;
		static Dictionary<string, string> D
		{
			get
			{
				var f = File();
				if (d == null || at != f) { at = f; d = System.IO.File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(f)) : new Dictionary<string, string>(); }
				return d;
			}
		}
		static string File() => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		/// <summary>
		/// Each Set writes the whole file to disk at once, while Unity holds changes until Save is
		/// called or the application quits.
		/// </summary>
		static void Put(string k, string v) { D[k] = v; Save(); }
		static string Get(string k, char t) => D.TryGetValue(k, out var v) && v[0] == t ? v.Substring(2) : null;
		public static void SetInt(string k, int v) => Put(k, "i:" + v);
		public static void SetString(string k, string v) => Put(k, "s:" + v);
		public static int GetInt(string k, int def = 0) => Get(k, 'i') is string s ? int.Parse(s) : def;
		public static string GetString(string k, string def = "") => Get(k, 's') ?? def;
		public static bool HasKey(string k) => D.ContainsKey(k);
		public static void Save() => System.IO.File.WriteAllText(File(), JsonSerializer.Serialize(D));
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions opt = new JsonSerializerOptions
		{
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString
		}, pretty = new JsonSerializerOptions(opt) { WriteIndented = true };
		static void FieldsOnly(JsonTypeInfo ti)
		{
			if (ti.Kind != JsonTypeInfoKind.Object) return;
			ti.Properties.Clear();
			for (var t = ti.Type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
					var p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = f.GetValue; p.Set = f.SetValue;
					ti.Properties.Add(p);
				}
		}
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type t) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, t, opt);
		public static string ToJson(object o, bool prettyPrint = false) => o == null ? "" : JsonSerializer.Serialize(o, o.GetType(), prettyPrint ? pretty : opt);
	}
}
