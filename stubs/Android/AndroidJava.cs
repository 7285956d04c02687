// Stand-in for Unity's Android bridge (AndroidJavaClass/Object/Proxy) with the phone's activity behind UnityPlayer.currentActivity.
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Purchasing;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
		// The Java side calls an interface method: the C# method of that name, private ones too.
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (args?.Length ?? 0));
			if (m == null) throw new Exception("No such proxy method: " + javaInterface + "." + methodName);
			return m.Invoke(this, args) as AndroidJavaObject;
		}
	}

	public class AndroidJavaObject
	{
		protected readonly string className;
		readonly object[] ctorArgs;
		internal bool device;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			ctorArgs = args ?? new object[0];
			device = Application.platform == RuntimePlatform.Android;
			Log("new " + className, ctorArgs);
		}

		static void Log(string what, object[] args) { Debug.Log("android: " + what + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is string ? "\"" + a + "\"" : a?.ToString() ?? "null")) + ")"); }
		static void Reply(string method, string arg) { Engine.Later(() => Engine.Send("AndroidManager", method, arg)); }

		/// <summary>
		/// Calls no Java method, unlike Unity. Only on an Android player are the known calls
		/// answered, with canned replies sent later to AndroidManager.
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			Log(className + "." + methodName, args);
			if (device) Answer(methodName, args ?? new object[0]);
		}
		public T GetStatic<T>(string fieldName)
		{
			// Every static field apart from currentActivity reads as default here, where Unity
			// reads the Java field.
			if (device && className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			return default(T);
		}

		// What the phone does for the calls the game makes; the rest only log.
		void Answer(string m, object[] a)
		{
			if (className == "android.app.DatePickerDialog" && m == "show") {
				var listener = ctorArgs.OfType<AndroidJavaProxy>().First();
				var ymd = ctorArgs.OfType<int>().ToArray();
				Engine.Later(() => listener.Invoke("onDateSet", new object[] { new AndroidJavaObject("android.widget.DatePicker"), ymd[0], ymd[1], ymd[2] }));
				return;
			}
			switch (m) {
			case "runOnUiThread": var r = (AndroidJavaRunnable)a[0]; Engine.Later(() => r()); break;
			// These ids are made up once and kept in PlayerPrefs, not read from the phone.
			case "getUniqueID": Reply("uniqueIDreceived", Kept("android_id", () => Guid.NewGuid().ToString("N").Substring(0, 16))); break;
			case "getGcmRegisterId": Reply("gcmRegisterId", Kept("gcm_token", () => "APA91b" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"))); break;
			case "isFromNotification":
				Reply("fromNotification", JsonSerializer.Serialize(new { cameFromNotification = "false", notificationMessage = "", notificationBonus = "false", notificationRedirect = "" }));
				break;
			case "getProducts":
				var skus = (a[0] as string ?? "").Split(new[] { ',', ';', ' ', '[', ']', '"' }, StringSplitOptions.RemoveEmptyEntries);
				var known = StoreCatalog.Load();
				Reply("productListResponse", "[" + string.Join(",", skus.Where(known.ContainsKey).Select(s => known[s].GetRawText())) + "]");
				break;
			case "buyProduct": Reply("purchaseCancelled", "unpaid: billing is not available"); break;
			}
		}

		// A device value kept in PlayerPrefs, made once.
		static string Kept(string key, Func<string> make)
		{
			key = "device." + key;
			if (!PlayerPrefs.HasKey(key)) PlayerPrefs.SetString(key, make());
			return PlayerPrefs.GetString(key);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
