using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using SimpleJSON;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Facebook.Unity;

// Helpers shared by the scripts: platform, formatting, resources, image cache and server requests.
public static class Utils
{
	static readonly string[] dateFormats = { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };

	public static void Log(string msg)
	{
		Debug.Log(msg);
	}

	public static bool isAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool isIos()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool isEditor()
	{
		return Application.platform.ToString().EndsWith("Editor");
	}

	// The Facebook canvas (WebGL) build, which signs in through the page instead of the SDK.
	public static bool forFacebook()
	{
		return Application.platform.ToString() == "WebGLPlayer";
	}

	public static bool isGuest()
	{
		return Vars.Instance.guestLogin;
	}

	public static bool isInternetAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static string getVersion()
	{
		return Application.version;
	}

	// What the server gets as the client type: 1 Android, 2 iOS, 0 other.
	public static int GetPlatformCode()
	{
		return isIos() ? 2 : isAndroid() ? 1 : 0;
	}

	// The old id is the engine's device id; the new one is the phone's own id once its plug-in has sent it.
	public static string getDeviceUniqueIdentifier(bool isNew)
	{
		string id = !isNew ? null : isIos() ? Vars.Instance.iosUniqueID : isAndroid() ? Vars.Instance.androidUniqueID : null;
		return string.IsNullOrEmpty(id) ? SystemInfo.deviceUniqueIdentifier : id;
	}

	// A server date ("dd.MM.yyyy" or "yyyy-MM-dd", with or without time) turned into device time.
	public static DateTime DateParse_ServerTime(string s)
	{
		return DateTime.ParseExact(s, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None) - Vars.Instance.serverTimeDiff;
	}

	// "00.00.0000" or no date means no VIP.
	public static bool isVip()
	{
		try {
			return DateParse_ServerTime(Vars.Instance.vipExpireDate) > DateTime.Now;
		} catch (Exception) {
			return false;
		}
	}

	public static double getPuanVariable(User user)
	{
		return user.GetVariable("puan").GetDoubleValue();
	}

	// 950 stays 950, 1500 gives 1.5K, 2340000 gives 2.3M (cut to one decimal, not rounded).
	public static string numberFormat(double n)
	{
		string[] units = { "", "K", "M", "B" };
		int u = 0;
		while (Math.Abs(n) >= 1000 && u < 3) {
			n /= 1000;
			u++;
		}
		return (Math.Floor(n * 10 + 1e-6) / 10).ToString("0.#", CultureInfo.InvariantCulture) + units[u];
	}

	// 1234567 gives "1,234,567".
	public static string thousandSeperator(double n)
	{
		return n.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string pad(int n)
	{
		return n.ToString("00");
	}

	public static string capitalize(string s)
	{
		return string.IsNullOrEmpty(s) ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);
	}

	// Turkish keeps its dotted and dotless i apart: i gives İ, ı gives I.
	public static string toUpperCase(string s)
	{
		if (LocalizedString.defaultLanguage == LocalizedString.Languages.tr)
			s = s.Replace('i', 'İ').Replace('ı', 'I');
		return s.ToUpperInvariant();
	}

	public static T[] RandomizeArray<T>(T[] array)
	{
		T[] a = (T[])array.Clone();
		for (int i = a.Length - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			T t = a[i];
			a[i] = a[j];
			a[j] = t;
		}
		return a;
	}

	public static string countryNameByCode(string code)
	{
		if (string.IsNullOrEmpty(code) || Vars.Instance.countryNames == null)
			return code;
		JSONNode name = Vars.Instance.countryNames[code];
		return name == null ? code : name.Value;
	}

	// Facebook users' pictures come from the Graph API by their id (the login name after a partner prefix),
	// guests' from the game server.
	public static string profilePictureUrl(string ut, string username, int size)
	{
		string id = username == null ? string.Empty : username.Substring(username.IndexOf('_') + 1);
		if (ut == "guest")
			return "https://www.game-server.example/pictures/" + id + ".png";
		return "https://graph.facebook.com/" + id + "/picture?width=" + size + "&height=" + size;
	}

	// World size of a UI object from its corners.
	public static Size sizeOf(GameObject go)
	{
		Vector3[] c = new Vector3[4];
		go.GetComponent<RectTransform>().GetWorldCorners(c);
		return new Size { width = Mathf.Abs(c[2].x - c[0].x), height = Mathf.Abs(c[1].y - c[0].y) };
	}

	public static string getPopupName(string name)
	{
		return name.Replace("(Clone)", string.Empty);
	}

	public static GameObject addGameObject(string prefab, GameObject parent)
	{
		GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab), parent.transform);
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static void destroyAllChildren(GameObject go)
	{
		destroyAllChildren(go.transform);
	}

	public static void destroyAllChildren(Transform t)
	{
		for (int i = 0; i < t.childCount; i++)
			UnityEngine.Object.Destroy(t.GetChild(i).gameObject);
	}

	// Adds a T to destination with the public fields of original.
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		T copy = destination.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			f.SetValue(copy, f.GetValue(original));
		return copy;
	}

	public static Sprite loadSprite(string name)
	{
		return Resources.Load<Sprite>(name);
	}

	public static AudioClip loadSound(string name)
	{
		return Resources.Load<AudioClip>(name);
	}

	// Plays through an AudioSource on the GameManager unless the sound is turned off.
	public static void playSound(AudioClip clip)
	{
		if (clip == null || Vars.Instance.soundOff || GameManager.Instance == null)
			return;
		AudioSource source = GameManager.Instance.GetComponent<AudioSource>();
		if (source == null)
			source = GameManager.Instance.gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(clip);
	}

	public static void gc()
	{
		GC.Collect();
	}

	public static void gcc()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	// Image cache: files in persistentDataPath named by a hash of the URL, sprites kept in Vars.cachedSprites.
	public static string urlToFilename(string url)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url))) + ".png";
	}

	public static void cacheImageFile(Texture2D tex, string fname)
	{
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fname), tex.EncodeToPNG());
	}

	public static Texture2D getCacheImageFile(string fname)
	{
		string path = Path.Combine(Application.persistentDataPath, fname);
		if (!File.Exists(path))
			return null;
		Texture2D tex = new Texture2D(1, 1);
		tex.LoadImage(File.ReadAllBytes(path));
		return tex;
	}

	public static void cacheSpriteToMem(Sprite sprite)
	{
		Vars.Instance.cachedSprites.RemoveAll(s => s == null || s.name == sprite.name);
		Vars.Instance.cachedSprites.Add(sprite);
	}

	public static Sprite getSpriteFromMem(string name)
	{
		return Vars.Instance.cachedSprites.Find(s => s != null && s.name == name);
	}

	// Extension requests go to the zone; while disconnected they are dropped with a log line.
	public static void sendExtRequest(string cmd, ISFSObject parameters)
	{
		SmartFox sfs = GameManager.Instance == null ? null : GameManager.Instance.sfs;
		if (sfs != null && sfs.IsConnected)
			sfs.Send(new ExtensionRequest(cmd, parameters));
		else
			Log("Not connected, " + cmd + " not sent");
	}

	public static void sendSysLog(string title, Exception ex)
	{
		SFSObject sfso = new SFSObject();
		sfso.PutUtfString("syslog", "yes");
		sfso.PutUtfString("log", title + "\n" + ex);
		sfso.PutUtfString("device", SystemInfo.deviceModel);
		sfso.PutUtfString("os", SystemInfo.operatingSystem);
		sendExtRequest("setUserVar", sfso);
	}

	public static void sendPushRegisterId()
	{
		SFSObject sfso = new SFSObject();
		sfso.PutUtfString("regid", Vars.Instance.pushRegisterId);
		sfso.PutInt("o", GetPlatformCode());
		sendExtRequest("setUserVar", sfso);
	}

	// Sends the picture the player picked (base64) as the profile picture.
	public static void pictureSend()
	{
		if (string.IsNullOrEmpty(Vars.Instance.lastEncoded))
			return;
		SFSObject sfso = new SFSObject();
		sfso.PutUtfString("picture", Vars.Instance.lastEncoded);
		sendExtRequest("setUserVar", sfso);
	}

	// A store purchase goes to the server with its data and signature; the server checks it and answers.
	public static void buySuccess(Purchase_sfs pr)
	{
		Vars.Instance.lastSuccessfullPurchase = pr;
		Vars.Instance.buyProductClicked = false;
		if (pr.tournamentBuySuccess != null) {
			Vars.Instance.tournamentBuySuccess = pr.tournamentBuySuccess;
			Vars.Instance.buyTournamentId = pr.troomid;
		}
		SFSObject sfso = new SFSObject();
		sfso.PutUtfString("cmd", "payment");
		sfso.PutInt("product_id", pr.productId);
		sfso.PutUtfString("request_id", pr.request_id);
		sfso.PutUtfString("version", pr.version);
		sfso.PutInt("p", pr.p);
		sfso.PutUtfString("o", pr.o);
		sfso.PutUtfString("s", pr.s);
		sendExtRequest("Api", sfso);
	}

	public static void checkForPublishPermission()
	{
		AccessToken at = AccessToken.CurrentAccessToken;
		Vars.Instance.hasPublishPermission = at != null && at.Permissions != null && at.Permissions.Contains("publish_actions");
	}

	// What MainScreenManager.shareOnFacebook posts next.
	public static void createFBShareObject(Constants.ShareType type)
	{
		SFSObject sfso = new SFSObject();
		sfso.PutUtfString("type", type.ToString());
		sfso.PutInt("value", Vars.Instance.dailyBonusForLoginBonus);
		Vars.Instance.lastFBShareObject = sfso;
	}

	public static void startGoogleAnalytics()
	{
		if (!forFacebook())
			GoogleAnalyticsV4.getInstance().StartSession();
	}

	public static void LogEvent_GA(string category, string action, string label, long value)
	{
		if (!forFacebook())
			GoogleAnalyticsV4.getInstance().LogEvent(category, action, label, value);
	}
}
