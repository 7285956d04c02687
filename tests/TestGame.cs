// Test helper: one fresh game per test. Clears the scene and the process-wide singletons, gives PlayerPrefs and the
// cache a new temporary folder, and runs the game-server stand-in on 127.0.0.1, as the host does.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public sealed class TestGame : IDisposable
{
	public readonly GameServer.Server Server = new GameServer.Server();
	public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

	public TestGame(bool load = true)
	{
		Engine.Reset();
		ClearStatics();
		Facebook.Unity.FB.LogOut();
		Directory.CreateDirectory(Data);
		Environment.SetEnvironmentVariable("UNITY_DATA", Data);
		Engine.Logged += Log.Add;
		Server.Printed += Log.Add;
		Server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE", Server.BaseUrl);
		if (load)
			Engine.Load("Game");
	}

	/// <summary>Runs frames until the condition holds; false when it never does within the seconds given.</summary>
	public bool Until(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds * 40; i++) {
			if (done())
				return true;
			Engine.Step();
		}
		return done();
	}

	public GameObject Find(string name)
	{
		return Engine.Find(name);
	}

	public string TextOf(string name)
	{
		GameObject go = Engine.Find(name);
		return go == null ? null : go.GetComponent<Text>().text;
	}

	public bool LoggedIn()
	{
		return Until(() => Vars.Instance.isLoggedIn && MainScreenManager.Instance != null && MainScreenManager.Instance.isActiveAndEnabled, 20);
	}

	public bool GuestLogin()
	{
		// The login popup is in the scene from the first frame; it is usable once the settings are in and it is shown.
		return Until(() => Log.Contains("GoogleAnalyticsV4: LogScreen Login") && Engine.Find("btn_guest") != null, 20) && Engine.Click("btn_guest") && LoggedIn();
	}

	static void ClearStatics()
	{
		foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
			if (t.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (f.IsLiteral || f.IsInitOnly)
					continue;
				if (f.FieldType == t || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
					f.SetValue(null, null);
				else if (f.GetValue(null) is IList list && !list.IsFixedSize)
					list.Clear();
				else if (f.GetValue(null) is IDictionary map)
					map.Clear();
			}
		}
	}

	/// <summary>Starts the game again on the same data folder and server, as the next launch on the phone.</summary>
	public void Restart()
	{
		Engine.Reset();
		ClearStatics();
		Log.Clear();
		Engine.Load("Game");
	}

	public void Dispose()
	{
		Engine.Logged -= Log.Add;
		Engine.Reset();
		Server.Stop();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
