/*
 * Runs the game's startup, login and server connection from a single Unity component, reachable
 * through a static instance. On Facebook builds Start calls getSettings directly. On other builds
 * Awake initialises the Facebook SDK, and its InitCallback goes through checkForInternet to
 * getSettings. The fetched settings pass through settingsReceived and checkForStoreAssets, which
 * may download a store asset bundle before startGame. startGame builds the SmartFox ConfigData and
 * registers listeners, then starts the Facebook or guest login that ends in sfs.Connect and
 * LoginSfs. Update pumps SmartFox events every frame, and a one-second repeating timer drives idle
 * pings, reconnect countdowns and tournament refreshes; shared state lives in Vars.Instance and in
 * the sfs and cfg fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using DG.Tweening;

using SimpleJSON;

using ChartboostSDK;
using Facebook.Unity;

/// <summary>
/// Scene component that also serves as the global access point: Awake stores this object in the
/// static instance, so every other caller must run after Awake.
/// </summary>
public class GameManager : MonoBehaviour {

	public string PARTNER_ID;
	public string appName;
	public string fb_link;
	/// <summary>
	/// Incremented once per second by tmr_ServerTime. A reconnect starts only on the tick where it
	/// exactly equals the configured PingPongCheckInterval, so starting at 1000 keeps it past any
	/// smaller interval until something else lowers it.
	/// </summary>
	public int lastPingPong = 1000;
	/// <summary>
	/// Number of timer ticks between tournament refreshes; tmr_ServerTime overwrites it with 1 in
	/// the editor.
	/// </summary>
	public int trefreshTime = 10;

	public ItemHalo itemHalo;
	public Timer timer;

	public Tutorials tutorials;

	/// <summary>
	/// Static copy of tablet, written only when refresh runs.
	/// </summary>
	public static bool IsTablet;

	public bool tablet;

	public AudioClip sound_zar;
	public AudioClip sound_pul;
	public AudioClip sound_take;
	public AudioClip sound_drop;
	public AudioClip sound_beep;
	public AudioClip sound_double;
	public AudioClip sound_applause;
	public AudioClip sound_surebitiyor;
	public AudioClip sound_startgame;
	public AudioClip sound_win;

	/// <summary>
	/// Seconds counter in tmr_ServerTime that wraps back to 0 on reaching 60.
	/// </summary>
	private int refreshcnt = 0;


	private static GameManager instance = null;

	/// <summary>
	/// Built by addSmartFoxListeners from the loaded settings and reused by every later Connect
	/// call, so it must exist before a guest or Facebook connect.
	/// </summary>
	private ConfigData cfg;
	/// <summary>
	/// Parsed Graph API profile of the logged-in Facebook user; LoginSfs and onLoginError read its
	/// id and profile fields.
	/// </summary>
	private JSONNode FACEBOOK_ME;

	/// <summary>
	/// Created in the constructor so it is non-null before Awake runs; connectionLostResume
	/// replaces it with a fresh client.
	/// </summary>
	public SmartFox sfs;

	private StreamWriter m_Writer;
	private int m_ExceptionCount;
	public StreamWriter writer;

	/// <summary>
	/// True from Start until the login popup is shown or a SmartFox login is sent;
	/// checkForLoginProcess reads it after 30 seconds.
	/// </summary>
	private bool loginProcessWorking;
	public int trefresh_tmr;

	public string ITUNES_ID = "YOUR_ITUNES_APP_ID";

	/// <summary>
	/// Store link built by appending ITUNES_ID to the fixed scheme and path.
	/// </summary>
	public string ITUNES_URL {
		get {
			return "itms://itunes.apple.com/app/id" + ITUNES_ID;
		}
	}

	public static GameManager Instance {
		get {
			return instance;
		}
	}

	public GameManager()
	{
		setSmartfox ();
	}

	private void setSmartfox()
	{
		this.sfs = new SmartFox ();
	}

	/// <summary>
	/// Waits first, so the loading popup appears only if the login is still pending after the
	/// delay. It attaches to the board screen when that is active and to the main screen otherwise.
	/// </summary>
	private IEnumerator showLoadingWithDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		if (Vars.Instance.isLoggedIn)
			yield break;
		if (BoardScreenManager.Instance.isActiveAndEnabled)
			PopupManager.popup_loading (BoardScreenManager.Instance.gameObject);
		else
			PopupManager.popup_loading(MainScreenManager.Instance.gameObject);
	}

	/// <summary>
	/// Recovers a dropped connection. With no internet it hands the loss to whichever screen is
	/// active. With internet it marks a relogin, then drops the old client's listeners and timer
	/// and connects a new client.
	/// </summary>
	public void connectionLostResume()
	{
		if (!Utils.isInternetAvailable ()) {
			Vars.Instance.connectionLostShown = false;
			if (BoardScreenManager.Instance.isActiveAndEnabled) {
				BoardScreenManager.Instance.connectionLost ();
			} else {
				MainScreenManager.Instance.connectionLost ();
			}
		} else {
			Vars.Instance.connectionLostShown = false;
			Vars.Instance.relogin = true;
			Vars.Instance.isLoggedIn = false;
			// A Facebook user whose profile was never fetched cannot log in, because LoginSfs
			// needs facebook_me["id"], so the reconnect is abandoned.
			if (Vars.Instance.guestLogin == false) {
				if (facebook_me == null || facebook_me ["id"] == null) {
					return;
				}
			}

			StartCoroutine (showLoadingWithDelay(0.5f));
			// removeListeners also cancels tmr_ServerTime, and addSmartFoxListeners restarts it,
			// so the timer follows the new client.
			removeListeners ();
			try {
				// A new SmartFox client is built and reconnected with the last cfg, so cfg must
				// already be set by addSmartFoxListeners. The catch block removes what this added
				// and repeats the same steps once, and a second failure propagates.
				sfs = null;
				setSmartfox ();
				addSmartFoxListeners ();
				sfs.Connect (cfg);
			} catch (Exception ex) {
				Debug.Log (ex.StackTrace);
				removeListeners ();
				sfs = null;
				setSmartfox ();
				addSmartFoxListeners ();
				sfs.Connect (cfg);
			}
		}
	}

	/// <summary>
	/// Packs the purchase into an "Api" extension request tagged with cmd "payment"; any reply is
	/// handled by the extension-response listener.
	/// </summary>
	public void sendPurchaseToSFS(Purchase_sfs pr)
	{
		SFSObject sfso = new SFSObject ();
		sfso.PutUtfString ("cmd", "payment");
		sfso.PutInt ("product_id", pr.productId);
		sfso.PutUtfString ("request_id", pr.request_id);
		sfso.PutUtfString ("version", pr.version);
		Utils.sendExtRequest ("Api", sfso);
		Utils.Log ("PAYMENT SENDED");
	}

	/// <summary>
	/// Three separate try blocks let a missing or malformed field in one part leave the other parts
	/// running. In the first block NotificationMessage is set before bool.Parse. If
	/// notificationBonus is absent or not "true"/"false", Parse throws, and CameFromNotification
	/// keeps its previous value.
	/// </summary>
	private void iosNotificationReceived(JSONNode push)
	{
		try {
			Vars.Instance.NotificationMessage = push["alert"].Value;
			Vars.Instance.NotificationBonus = bool.Parse(push["notificationBonus"].Value);
			Vars.Instance.CameFromNotification = true;
		} catch (Exception ex) {
		}

		try {
			// Lobby values starting with "t_" leave the redirect fields untouched. Other values
			// count as a redirect only when longer than one character, so "x" clears
			// redirectFromNotification.
			if (!push["lobby"].Value.StartsWith("t_")) {
				Vars.Instance.redirectFromNotification = false;
				Vars.Instance.NotificationRedirect = push["lobby"].Value;
				if (Vars.Instance.NotificationRedirect != null && Vars.Instance.NotificationRedirect.Length > 1)
					Vars.Instance.redirectFromNotification = true;
			}
		} catch (Exception ex) {
		}

		try {
			// Forwards the notification only to a connected, logged-in client: to the board when
			// it is initialised, otherwise to the main screen if that is active.
			if (instance.sfs.IsConnected && instance.sfs.MySelf != null) {
				if (Vars.Instance.board_initialized)
				{
					BoardScreenManager.Instance.pushNotificationReceived (appName,push["alert"].Value,push["lobby"].Value);
				} 
				else if (MainScreenManager.Instance.isActiveAndEnabled)
				{
					MainScreenManager.Instance.pushNotificationReceived (appName,push["alert"].Value,push["lobby"].Value);
				}
			}
		} catch (Exception ex) {
		}
	}

	public void didReceiveLocalNotification (string message)
	{
		resetIosNotifications ();
		JSONNode push = JSON.Parse (message);
		iosNotificationReceived (push);
	}

	public void checkLocalNotifications()
	{
	}

	public void setAlarms()
	{
	}

	public void setIosAlarm(DateTime fireDate, string msg, bool bonus, string lobby)
	{
	}

	public void resetIosNotifications()
	{
	}

	public void ResetAppBadgeIcon()
	{
	}

	/// <summary>
	/// A remote push payload carries its fields under "aps", so only that node is passed on.
	/// </summary>
	public void didReceiveRemoteNotification (string message)
	{
		if (!Utils.isIos ())
			return;

		JSONNode push = JSON.Parse (message);
		iosNotificationReceived (push ["aps"]);
	}

	public void iosRemoteNotificationOpen (string message)
	{
		if (!Utils.isIos ())
			return;
	}

	public void rateDialogClicked(string i)
	{
		MainScreenManager.Instance.rateDialogClicked (i);
	}

	public void checkRemoteNotifications()
	{
		if (!Utils.isIos ())
			return;
	}
		
	/// <summary>
	/// On pause, any drag in progress is finished and game time is frozen. On resume, time is
	/// restored and the client either reconnects or sends a "getDate" request on the live
	/// connection.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{		
		isPaused = pauseStatus;
		if (isPaused)
		{
			if (PulManager.Instance.isDragging) {
				PulManager.Instance.finishDragging ();
			}
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = 1.0f;
			if (!sfs.IsConnected)
				connectionLostResume();
			else
			{
				SFSObject sfso = new SFSObject();
				Utils.sendExtRequest("getDate",sfso);
			}
				
			if (Utils.isIos())
				ResetAppBadgeIcon ();
		}
	}


	public float secondsBeforePause;
	public bool isPaused;
	public bool pauseStatus;

	public LoginPopupAnimation loginPopup;

	void Awake()
	{
		instance = this;
		if (!Vars.Instance.timeIsSetted)
		{
			// Estimates the moment the app started, which is now minus realtimeSinceStartup plus
			// one second. For example, 12.5 s after startup this gives now minus 11.5 s.
			// timeIsSetted makes this happen once.
			Vars.Instance.awakeTime = System.DateTime.Now.AddSeconds(-(Time.realtimeSinceStartup)+1);
			Vars.Instance.timeIsSetted = true;
		}
		Input.multiTouchEnabled = false;

		// Routes every log message to HandleException, which reports only exceptions.
		Application.RegisterLogCallback (HandleException);

		if (Application.systemLanguage == SystemLanguage.Turkish) {
			LocalizedString.changeLanguage(LocalizedString.Languages.tr);
		} else {
			LocalizedString.changeLanguage(LocalizedString.Languages.en);
		}

		// Only non-Facebook builds initialise the SDK here; InitCallback then starts the internet
		// check and settings load.
		if (!Utils.forFacebook())
			Facebook.Unity.FB.Init(this.InitCallback, this.OnHideUnity);
	}
	/// <summary>
	/// Toggles between Turkish and English and refreshes every localized text under this object.
	/// The true argument also reaches inactive children, so hidden screens are updated too.
	/// </summary>
	public void switchLanguage()
	{
		if (LocalizedString.defaultLanguage == LocalizedString.Languages.tr) {
			LocalizedString.changeLanguage(LocalizedString.Languages.en);
		} else {
			LocalizedString.changeLanguage(LocalizedString.Languages.tr);
		}

		foreach (LocalizedText text in this.GetComponentsInChildren<LocalizedText> (true))
			text.refresh ();

		foreach (LocalizedTextSwitcher text in this.GetComponentsInChildren<LocalizedTextSwitcher> (true))
			text.refresh ();
	}

	/// <summary>
	/// Turns each logged exception into a report with the screen state, the last room, the version
	/// and the stack trace. It sends the report through sfs.Send as a setUserVar request with the
	/// syslog flag.
	/// </summary>
	void HandleException(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception) {
			string version = Utils.getVersion();
			string log = string.Empty;
			log += "Boardscreen active: "+BoardScreenManager.Instance.isActiveAndEnabled + "\n";
			log += "Boardscreen initialized: "+Vars.Instance.board_initialized+"\n";
			if (sfs.LastJoinedRoom == null) {
				log += "LastJoinedRoom: null\n";
			} else {
				log += "LastJoinedRoom: "+sfs.LastJoinedRoom.Name+"\n";
			}
			if (sfs.MySelf == null) {
				log += "Myself: null\n";
			}
			log += "version: "+version;
			log += "\n"+condition;
			log += "\n"+stackTrace;

			SFSObject sfso = new SFSObject();
			sfso.PutUtfString("syslog","yes");
			sfso.PutUtfString("log",log);
			sfso.PutUtfString("device",SystemInfo.deviceModel);
			sfso.PutUtfString("os",SystemInfo.operatingSystem);
			sfs.Send(new ExtensionRequest("setUserVar",sfso));
		}
	}
	/// <summary>
	/// Runs 30 seconds after Start. It shows the login popup when no login step has finished yet,
	/// and it always shows it on Facebook builds.
	/// </summary>
	private void checkForLoginProcess()
	{
		if (loginProcessWorking || Utils.forFacebook()) {
			showLoginPopup(0f);
		}
	}
	public void IosUniqueID(string response)
	{
		Vars.Instance.iosUniqueID = response;
	}

	// Use this for initialization
	void Start () {
		tutorials.gameObject.SetActive (false);
		// Caps rendering at 40 fps, which also sets how often Update and the GC check in it run.
		Application.targetFrameRate = 40;

		Chartboost.cacheRewardedVideo (CBLocation.Default); 

		Analytics.FlurryAndroid.SetLogEnabled (true);
		Analytics.FlurryIOS.SetDebugLogEnabled (true);

		// Analytics starts only for partner ids "0" and "1"; any other id starts no session.
		if (PARTNER_ID == "0")
			Analytics.MonoSingleton<Analytics.Flurry> .Instance.StartSession ("YOUR_FLURRY_API_KEY_1", "YOUR_FLURRY_API_KEY_2");
		else if (PARTNER_ID == "1")
			Analytics.MonoSingleton<Analytics.Flurry> .Instance.StartSession ("YOUR_FLURRY_API_KEY_3", "YOUR_FLURRY_API_KEY_4");


		// GetInt returns 0 for a missing key, so a fresh install shows both tutorials.
		Vars.Instance.showTutorials = PlayerPrefs.GetInt (Constants.PREFS_TUTORIAL_SHOWED) == 0;
		Vars.Instance.showTutorials_leaderboard = PlayerPrefs.GetInt (Constants.PREFS_TUTORIAL_LEADERBOARD_SHOWED) == 0;

		if (Vars.Instance.showTutorials || Vars.Instance.showTutorials_leaderboard) {
			Vars.Instance.tutorialsWillShowOnOpen = true;
		}


		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Utils.startGoogleAnalytics ();

		loginProcessWorking = true;
		// Runs the fallback check by method name, 30 seconds after startup.
		Invoke ("checkForLoginProcess", 30);

		string firstRun = PlayerPrefs.GetString ("firstRun");
		// GetString returns an empty string for a missing key, so the first-run events fire once
		// until prefs are cleared.
		if (firstRun == null || firstRun == string.Empty) {
			Fabric.Answers.Answers.LogCustom ("First Run");
			PlayerPrefs.SetString ("firstRun", "true");
			Utils.LogEvent_GA ("App", "First Run", "First Run", 1);
		}

		PopupManager.popup_loading ("Please wait|Lütfen bekleyin", false, this.gameObject);

		AudioListener.volume = 1f;

		Vars.Instance.countryNames = JSON.Parse (Constants.countryNames);

		tablet = DisplayMetricsAndroid.IsTablet ();

		if (allTextObjects == null)
			allTextObjects = new List<TextObject> ();
		
		// Records each Text's ratio of font size to width so that refresh can rescale it later.
		// For example, size 30 at width 300 stores 0.1, and a later width of 400 gives size 40.
		UnityEngine.UI.Text[] textEntries = this.GetComponentsInChildren<UnityEngine.UI.Text> ();

		foreach (var t in textEntries) {
			TextObject obj = new TextObject ();
			obj.textComponent = t;
			obj.fontAspect = t.fontSize / t.rectTransform.rect.width;
			allTextObjects.Add (obj);
		}

		checkLocalNotifications ();
		checkRemoteNotifications ();

		// Facebook builds skip SDK init and the internet check and load settings immediately.
		if (Utils.forFacebook())
			getSettings ();
	}

	/// <summary>
	/// Sends the current access token only when publish permission was granted; any failure, such
	/// as a missing token, is dropped silently.
	/// </summary>
	public void sendTokenForPost()
	{
		try {
			if (Vars.Instance.hasPublishPermission)
			{
				AccessToken at = AccessToken.CurrentAccessToken;
				String token = at.TokenString;
				SFSObject sfso = new SFSObject ();
				sfso.PutUtfString("token",token);
				Utils.sendExtRequest ("FbPost", sfso);
			}
		} catch (Exception ex) {
		}
	}

	void onPageChanged(int page)
	{
	}

	/// <summary>
	/// Scheduled by startGame one second after listeners are added: it fetches the profile if
	/// already logged in, otherwise it shows the login popup.
	/// </summary>
	private void checkForFBLogin()
	{
		if (FB.IsLoggedIn)
		{
			Utils.Log ("FB is logged in check");
			getFBUser ();
		}
		else
		{
			Utils.Log ("FB Not LoggedIn show Login Popup");
			showLoginPopup (0);
		}
	}

	/// <summary>
	/// Clearing loginProcessWorking stops the 30-second check from reopening the popup, except on
	/// Facebook builds where that check ignores the flag.
	/// </summary>
	public void showLoginPopup(float delay)
	{
		loginProcessWorking = false;
		PopupManager.closePops ();
		if (!Utils.forFacebook())
			GoogleAnalyticsV4.getInstance().LogScreen("Login");
		loginPopup.play(delay);
	}

	/// <summary>
	/// Requests the profile fields that onLoginError and LoginSfs read later; the result arrives in
	/// UserCallBack, and a thrown error falls back to the login popup.
	/// </summary>
	private void getFBUser()
	{
		try {
			FB.API ("me?fields=id,name,first_name,last_name,email,timezone,gender,link,locale,verified,location", HttpMethod.GET, UserCallBack);
		}
		catch(Exception ex)
		{
			Utils.Log ("FB Api ERROR");
			showLoginPopup(0);
		}
	}

	/// <summary>
	/// On non-Facebook builds, if the SDK is not yet initialised, it is initialised again. Its
	/// callback goes back through checkForInternet and getSettings, so that path reaches startGame
	/// a second time.
	/// </summary>
	private void startGame()
	{
		if (Utils.forFacebook ()) {
			addSmartFoxListeners();
			showLoginPopup (0f);
			return;
		}

		if (Utils.isAndroid ())
		{
			AndroidManager.Instance.init ();
		}

		if (FB.IsInitialized) {
			addSmartFoxListeners ();
			Invoke ("checkForFBLogin", 1f);
		} else {
			FB.Init(this.InitCallback, this.OnHideUnity);
		}
	}

	/// <summary>
	/// Decides whether to fetch fresh settings or use the copy stored in PlayerPrefs, then
	/// continues to settingsReceived or straight to startGame.
	/// </summary>
	private void getSettings()
	{
		bool needUpdate = false;
		string settingsStr = PlayerPrefs.GetString (Constants.DEFAULT_SETTINGS);

		if (settingsStr != null && settingsStr.Length > 3) {
			Settings actualSetting = JsonUtility.FromJson<Settings> (settingsStr);

			if (actualSetting.lastUpdate == null || actualSetting.lastUpdate.Length < 3)
				needUpdate = true;
			else {
				// Stored settings count as stale when older than UpdateInterval minutes. For
				// example, 90 minutes old with a 60-minute interval refetches. A negative age,
				// from the clock moving back, also refetches.
				TimeSpan diff = System.DateTime.Now.Subtract (actualSetting.LastUpdate);

				if (diff.TotalMinutes > actualSetting.UpdateInterval || diff.TotalSeconds < 0)
					needUpdate = true;
			}
		} else {
			settingsStr = new Settings().toString();
			needUpdate = true;
		}
		settingsStr = new Settings().toString();
		needUpdate = true;
		if (Utils.isEditor ()) {
			needUpdate = true;
		}

		Settings test = JsonUtility.FromJson<Settings> (settingsStr);
		// Settings JSON without Milestones forces a fetch.
		if (test.Milestones == null)
			needUpdate = true;

		if (needUpdate) {
			// The response, or the literal "error" on failure, goes to settingsReceived.
			this.getUrlContent_async ("https://www.game-server.example/settings/main.php", settingsReceived);
		} else {
			Vars.Instance.settings = JsonUtility.FromJson<Settings> (settingsStr);
			startGame ();
		}
	}

	/// <summary>
	/// Parses and persists fetched settings. Text that fails to parse, including the "error" string
	/// from WaitForRequest, falls back to the stored copy or to defaults. Either way it continues
	/// to checkForStoreAssets.
	/// </summary>
	private void settingsReceived(string obj)
	{
		try {
			Vars.Instance.settings = JsonUtility.FromJson<Settings> (obj);
			DateTime last = Vars.Instance.settings.LastUpdate;
			PlayerPrefs.SetString (Constants.DEFAULT_SETTINGS, JsonUtility.ToJson (Vars.Instance.settings));
		} catch (Exception ex)
		{
			Utils.sendSysLog ("SETTINGS ERROR", ex);
			string settingsStr = PlayerPrefs.GetString (Constants.DEFAULT_SETTINGS);
			if (settingsStr != null && settingsStr.Length >= 3) {
				Vars.Instance.settings = JsonUtility.FromJson<Settings> (settingsStr);
			} else {
				Vars.Instance.settings = new Settings ();
				DateTime last = Vars.Instance.settings.LastUpdate;
			}
		}
		checkForStoreAssets ();
	}

	/// <summary>
	/// Compares the settings' store version with the loaded item package. int.Parse throws if sv is
	/// not numeric. On a match the game starts at once; otherwise the bundle is loaded first.
	/// </summary>
	private void checkForStoreAssets()
	{
		if(int.Parse(Vars.Instance.settings.sv) != DorvitecStore.Instance.actualItemPackage.version)
		{
			string platform = Utils.isIos () ? "ios" : "android";
			if (Utils.isEditor ())
				platform = "android";

			string newPackageUrl = Vars.Instance.settings.assets_url + platform + "/pashastore.bundle";
			// CleanCache removes every cached asset bundle, not only this one, and runs only when
			// the wanted version is absent.
			if (!Caching.IsVersionCached(newPackageUrl, int.Parse(Vars.Instance.settings.sv))) {
				Caching.CleanCache ();
			}

			StartCoroutine(loadDorvitecStoreAssetBundle(delegate {
				startGame();
			}));
		}
		else
		{
			startGame ();
		}
	}

	/// <summary>
	/// Polls the download once per frame. The progress popup is created only after progress rises
	/// above zero, so a cache hit that finishes at once shows nothing. Progress 0.456 displays as
	/// "46%".
	/// </summary>
	IEnumerator loadDorvitecStoreAssetBundle(UnityAction assetsLoaded)
	{
		string platform = Utils.isIos () ? "ios" : "android";
		if (Utils.isEditor ())
			platform = "android";
		string url = Vars.Instance.settings.assets_url + platform + "/pashastore.bundle";

		Popup_AssetsDownloading popup = null;

		using (WWW www = WWW.LoadFromCacheOrDownload (url, int.Parse (Vars.Instance.settings.sv))) {
			while (!www.isDone)
			{
				if (www.progress * 100 > 0)
				{
					if (popup == null)
						popup = PopupManager.popup_assetsDownloading (gameObject);
					popup.lbl_progress.text = ((int)Mathf.Round (www.progress * 100)).ToString () + "%";
				}
				yield return null;
			}

			if (www.error != null) {
				// Throwing inside the coroutine ends it, so assetsLoaded and the startGame it
				// wraps do not run.
				throw new System.Exception ("WWW download had an error:" + www.error + " - " + www.url);
			}
			AssetBundle bundle = www.assetBundle;

			// The bundle must contain a GameObject named "DorvitecStoreItems" carrying the package
			// component; otherwise the cast or lookup fails.
			GameObject itemPackage = (GameObject)bundle.LoadAsset ("DorvitecStoreItems");
			DorvitecStore.Instance.actualItemPackage = itemPackage.GetComponent<DorvitecStoreItemPackage> ();
			assetsLoaded ();
		}
	}

	/// <summary>
	/// Retry loop: with no connection it shows a message whose retry goes through
	/// checkForInternetInvoke, then showLoading after 0.5 s, then this check again after 2 s. On
	/// Android the second button quits; elsewhere both buttons retry.
	/// </summary>
	private void checkForInternet()
	{
		if (Utils.isInternetAvailable ()) {
			getSettings ();
		} else {
			loginProcessWorking = false;
			if (Utils.isAndroid())
				PopupManager.popup_messageWithButton_noExitAnimation (LocalizedString.getText (Lang.Texts.noServerConnection), checkForInternetInvoke, quitApplication, this.gameObject);
			else
				PopupManager.popup_messageWithButton (LocalizedString.getText (Lang.Texts.noServerConnection), checkForInternetInvoke, checkForInternetInvoke, this.gameObject);
			
		}
	}
	private void checkForInternetInvoke()
	{
		Invoke ("showLoading", 0.5f);
	}
	private void showLoading()
	{
		PopupManager.popup_loading (this.gameObject);
		Invoke ("checkForInternet", 2f);
	}

	public void quitApplication()
	{
		Application.Quit ();
	}
		
	/// <summary>
	/// Only error code 2 is handled. It starts registration by posting an XML profile, which for
	/// guests has empty fields and for Facebook users has XML-escaped profile values, and continues
	/// in registerReturn.
	/// </summary>
	public void onLoginError(BaseEvent evt)
	{
		int errorCode = int.Parse(string.Empty + evt.Params["errorCode"]);
		string request = string.Empty;
		if (errorCode == 2) {
			if (Vars.Instance.guestClicked) {
				request = "<request>" + 
					"<uid>" + Utils.getDeviceUniqueIdentifier(false) + "</uid>" +
					"<uid_new>" + Utils.getDeviceUniqueIdentifier(true) + "</uid_new>" +
					"<pid>" + PARTNER_ID + "</pid>" +
					"<fb_id>guest</fb_id>" +
					"<email></email>"+
					"<name></name>"+
					"<first_name></first_name>"+
					"<last_name></last_name>"+
					"<link></link>"+
					"<gender></gender>"+
					"<locale></locale>"+
					"<location></location>"+
					"<timezone></timezone>"+
					"<verified></verified>"+
					"</request>";
			} else {
				request = "<request>" + 
					"<uid>" + Utils.getDeviceUniqueIdentifier(false) + "</uid>" +
					"<uid_new>" + Utils.getDeviceUniqueIdentifier(true) + "</uid_new>" +
					"<pid>" + PARTNER_ID + "</pid>" +
					"<fb_id>" + SecurityElement.Escape((string)facebook_me["id"]) + "</fb_id>" +
					"<email>" + SecurityElement.Escape((string)facebook_me["email"]) + "</email>"+
					"<name>" + SecurityElement.Escape((string)facebook_me["name"]) + "</name>"+
					"<first_name>" + SecurityElement.Escape((string)facebook_me["first_name"]) + "</first_name>"+
					"<last_name>" + SecurityElement.Escape((string)facebook_me["last_name"]) + "</last_name>"+
					"<link>" + SecurityElement.Escape((string)facebook_me["link"]) + "</link>"+
					"<gender>" + SecurityElement.Escape((string)facebook_me["gender"]) + "</gender>"+
					"<locale>" + SecurityElement.Escape((string)facebook_me["locale"]) + "</locale>"+
					"<location>" + SecurityElement.Escape((string)facebook_me["location"]["name"]) + "</location>"+
					"<timezone>" + SecurityElement.Escape((string)facebook_me["timezone"]) + "</timezone>"+
					"<verified>"+(facebook_me["verified"].Value == "true" ? "1" : "0")+"</verified>"+
					"</request>";
			}

			// Removes every occurrence of the text "null" anywhere in the request, including
			// inside real values.
			request = request.Replace ("null", string.Empty);

			// The XML is URL-escaped and passed as the query data of the api call.
			string posteddata = "cmd=checkuser&data=" + WWW.EscapeURL(request);
			getUrlXMLContent_async (posteddata, registerReturn);
		}
	}
	public void checkPuan()
	{
		SFSObject sfso = new SFSObject();
		sfso.PutUtfString ("checkpuan", "yes");
		Utils.sendExtRequest ("setUserVar", sfso);
	}
	/// <summary>
	/// After registration, with any response, it marks tutorials to show and logs analytics,
	/// swallowing errors. It then connects, using Connect without a config, or logs in directly if
	/// already connected.
	/// </summary>
	private void registerReturn(string response)
	{
		Vars.Instance.showTutorials = true;

		string fb_id = string.Empty;
		string fb_name = string.Empty;

		try {
			if (Vars.Instance.guestClicked) {
				fb_id = "guest";
				fb_name = "guest";
			} else {
				fb_id = (string)facebook_me["id"];
				fb_name = (string)facebook_me["name"];
			}

			Fabric.Answers.Answers.LogSignUp ("Register", true, new Dictionary<string, object>() {
				{"Response",response},
				{"fb_id",fb_id},
				{"Name",fb_name}
			});
			Utils.LogEvent_GA ("Register", "Reguster", (Utils.isGuest() ? "Guest" : "User"), 1);
		} catch (Exception ex) {
		}
		if (!sfs.IsConnected) {
			sfs.Connect ();
		}
		else
			LoginSfs (Vars.Instance.guestClicked);
	}

	/// <summary>
	/// Needs Vars.Instance.settings loaded, since the connection config is copied from it.
	/// </summary>
	public void addSmartFoxListeners()
	{
		cfg = new ConfigData ();
		cfg.Host = Vars.Instance.settings.Host;
		cfg.Zone = Vars.Instance.settings.Zone;
		cfg.Port = Vars.Instance.settings.Port;
		cfg.HttpPort = Vars.Instance.settings.HttpPort;
		cfg.Debug = Vars.Instance.settings.Debug;
		cfg.UseBlueBox = Vars.Instance.settings.UseBlueBox;

		addListeners ();
	}

	public void removeListeners()
	{
		CancelInvoke ("tmr_ServerTime");
		sfs.RemoveAllEventListeners ();
	}

	/// <summary>
	/// Every handler lives in SmartFoxEvents. The trailing InvokeRepeating starts the one-second
	/// timer, and calling this again without removeListeners adds a second running timer.
	/// </summary>
	public void addListeners()
	{
		sfs.AddEventListener(SFSEvent.CONNECTION_ATTEMPT_HTTP, new EventListenerDelegate (SmartFoxEvents.Instance.onConnectionAttemp));
		sfs.AddEventListener (SFSEvent.USER_ENTER_ROOM, new EventListenerDelegate(SmartFoxEvents.Instance.onUserEnterRoom));
		sfs.AddEventListener (SFSEvent.CONNECTION, new EventListenerDelegate (SmartFoxEvents.Instance.onConnection));
		sfs.AddEventListener (SFSEvent.CONNECTION_LOST, new EventListenerDelegate (SmartFoxEvents.Instance.onConnectionLost));
		sfs.AddEventListener (SFSEvent.LOGIN, new EventListenerDelegate (SmartFoxEvents.Instance.onLogin));
		sfs.AddEventListener (SFSEvent.LOGIN_ERROR, new EventListenerDelegate (SmartFoxEvents.Instance.onLoginError));
		sfs.AddEventListener (SFSEvent.USER_VARIABLES_UPDATE, new EventListenerDelegate (SmartFoxEvents.Instance.onUserVarsUpdate));
		sfs.AddEventListener (SFSEvent.ROOM_JOIN, new EventListenerDelegate (SmartFoxEvents.Instance.onJoin));
		sfs.AddEventListener (SFSEvent.ROOM_JOIN_ERROR, new EventListenerDelegate (SmartFoxEvents.Instance.onJoinError));
		sfs.AddEventListener (SFSEvent.ROOM_VARIABLES_UPDATE, new EventListenerDelegate (SmartFoxEvents.Instance.onRoomVarsUpdate));
		sfs.AddEventListener (SFSEvent.ROOM_REMOVE, new EventListenerDelegate (SmartFoxEvents.Instance.onRoomRemoved));
		sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate (SmartFoxEvents.Instance.onExtensionResponse));
		sfs.AddEventListener (SFSEvent.OBJECT_MESSAGE, new EventListenerDelegate (SmartFoxEvents.Instance.onObjectMessage));
		sfs.AddEventListener (SFSEvent.PUBLIC_MESSAGE, new EventListenerDelegate (SmartFoxEvents.Instance.onPublicMessage));
		sfs.AddEventListener (SFSEvent.ROOM_GROUP_SUBSCRIBE, new EventListenerDelegate(SmartFoxEvents.Instance.onGroupSubscribed));
		sfs.AddEventListener (SFSEvent.ROOM_GROUP_UNSUBSCRIBE, new EventListenerDelegate(SmartFoxEvents.Instance.onGroupUnsubscribed));
		sfs.AddEventListener (SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, new EventListenerDelegate(SmartFoxEvents.Instance.onGroupSubscribeError));
		sfs.AddEventListener (SFSEvent.CONNECTION_RETRY, new EventListenerDelegate(SmartFoxEvents.Instance.OnConnectionRetry));
		sfs.AddEventListener (SFSEvent.CONNECTION_RESUME, new EventListenerDelegate(SmartFoxEvents.Instance.OnConnectionResume));
		sfs.AddEventListener (SFSEvent.SOCKET_ERROR, new EventListenerDelegate(SmartFoxEvents.Instance.onSocketError));

		InvokeRepeating ("tmr_ServerTime", 1, 1);
	}

	public void onConnection(BaseEvent evt)
	{
		LoginSfs (Vars.Instance.guestLogin);
	}

	/// <summary>
	/// Builds the login parameters: platform code, version, language, partner id and device ids.
	/// The Facebook token is added only with publish permission and a non-guest login, and "mlb"
	/// only when the notification carried a bonus.
	/// </summary>
	private void LoginSfs(bool isGuest)
	{
		loginProcessWorking = false;
		bool cameFromNotification = Vars.Instance.CameFromNotification;
		Vars.Instance.CameFromNotification = cameFromNotification;
		bool bonus = Vars.Instance.NotificationBonus;

		try {
			if (cameFromNotification)
			{
				Dictionary<string,object> dest = new Dictionary<string, object>();
				dest.Add("Message",Vars.Instance.NotificationMessage);
				Fabric.Answers.Answers.LogCustom("NotificationClick",dest);
				Utils.LogEvent_GA ("Notification Click", "Notification", Vars.Instance.NotificationMessage, 1);
			}
		} catch (Exception ex) {
		}
		int platformCode = Utils.GetPlatformCode();

		string localString = LocalizedString.defaultLanguage.ToString();
		SFSObject sfso = new SFSObject ();
		sfso.PutUtfString ("ct", platformCode.ToString ());
		sfso.PutUtfString ("v", Utils.getVersion ());
		sfso.PutUtfString ("l", localString);
		sfso.PutUtfString ("pid", PARTNER_ID);
		sfso.PutUtfString ("uid", Utils.getDeviceUniqueIdentifier (false));
		sfso.PutUtfString ("uid_new", Utils.getDeviceUniqueIdentifier (true));
		if (Vars.Instance.hasPublishPermission && !isGuest)
		{
			AccessToken at = AccessToken.CurrentAccessToken;
			String token = at.TokenString;
			sfso.PutUtfString ("fbt", token);
		}
		if (bonus) {
			sfso.PutBool ("mlb", bonus);
		}

		string userName = string.Empty;
		if (isGuest)
			userName = "guest";
		else {
			userName = facebook_me ["id"].Value;
			// Partner ids other than "0" prefix the Facebook id, so partner "3" with id "123" logs
			// in as "3_123".
			if (PARTNER_ID != "0")
				userName = PARTNER_ID+"_"+userName;
		}
		// The version string is passed in the password position of the login request, with an
		// empty zone name.
		sfs.Send (new LoginRequest (userName, Utils.getVersion (), string.Empty, sfso));
	}

	/// <summary>
	/// Sets both guest flags and connects with the stored cfg; the login itself is sent once the
	/// connection event arrives.
	/// </summary>
	public void LoginAsGuestClicked()
	{
		PopupManager.popup_loading("Guest Login|Konuk olarak giriş yapılıyor",false, this.gameObject);
		Vars.Instance.guestClicked = true;
		Vars.Instance.guestLogin = true;
		sfs.Connect (cfg);
	}

	/// <summary>
	/// Width ratio against 1090 pixels; for example, a 1920-pixel screen gives about 1.76.
	/// </summary>
	public float getWidthAspect()
	{
		return (float)Screen.width/1090;
	}
	public float getHeightAspect()
	{
		return (float)Screen.height/1080;
	}

	/// <summary>
	/// Runs once per second while listeners are registered and drives the ping check, tournament
	/// refresh, reconnect countdown and idle ping.
	/// </summary>
	private void tmr_ServerTime() {

		lastPingPong++;
		if (lastPingPong == Vars.Instance.settings.PingPongCheckInterval) {
			connectionLostResume ();
		}

		trefresh_tmr ++;
		if (Utils.isEditor ())
			trefreshTime = 1;
		if (trefresh_tmr >= trefreshTime) {
			trefresh_tmr = 0;
			if (Utils.isEditor () && MainScreenManager.Instance.isActiveAndEnabled && MainScreenManager.Instance.isTournamentShown) {
				Vars.Instance.tournamentUpdated = true;
				MainScreenManager.Instance.showTournament_delayed (Vars.Instance.tournament_room);
			}
			// The tournament list refreshes only while the main screen shows it, no board is open,
			// the room's "ts" is below 2 and "p" exists. "ts" is read before "p" is checked.
			if (Vars.Instance.tournament_room != null && !Vars.Instance.board_initialized
				&& Vars.Instance.tournament_room.GetVariable("ts").GetIntValue() < 2
				&& MainScreenManager.Instance.isActiveAndEnabled
				&& MainScreenManager.Instance.isTournamentShown
				&& Vars.Instance.tournament_room.ContainsVariable("p"))
			{
				MainScreenManager.Instance.showTournament_delayed (Vars.Instance.tournament_room);
			}
		}

		serveridlecnt++;

		refreshcnt ++;

		// A countdown set elsewhere. For example, from 3 it reaches 0 on the third tick, reports a
		// lost connection and skips the rest of that tick.
		if (Vars.Instance.reconnect_timer > 0) {
			Vars.Instance.reconnect_timer--;
			if (Vars.Instance.reconnect_timer == 0) {
				SmartFoxEvents.Instance.onConnectionLost (null);
				return;
			}
		}
			
		if (refreshcnt == 60) {
			refreshcnt = 0;
		}

		// Equality check: the ping fires on the tick where the counter reaches IdleTime. sendPing
		// resets it only when connected, so after a failed ping the counter runs past IdleTime
		// until resetIdle is called.
		if (serveridlecnt == Vars.Instance.settings.IdleTime) {
			sendPing ();
		}
	}

	public void sendPing()
	{
		int platformCode = Utils.GetPlatformCode ();
		if (sfs != null && sfs.IsConnected) {
			SFSObject sfso = new SFSObject ();
			sfso.PutUtfString ("v", Utils.getVersion ());
			sfso.PutInt ("o", platformCode);
			Utils.sendExtRequest ("setUserVar", sfso);

			resetIdle ();
		}
		else
		{
			Utils.Log ("SEND PING ERROR: "+serveridlecnt);
		}
	}
	/// <summary>
	/// Starts at 1, so the first ping comes one tick sooner than IdleTime counted from zero.
	/// </summary>
	private int serveridlecnt = 1;

	public void resetIdle()
	{
		serveridlecnt = 0;
	}

	/// <summary>
	/// Both branches continue to checkForInternet; the login state is only logged here.
	/// </summary>
	private void InitCallback ()
	{
		if (FB.IsLoggedIn) {
			Utils.Log ("FB is logged in");
		} else {
			Utils.Log ("FB is not logged in");
		}
		checkForInternet ();
	}

	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}

	bool userRetrived = true;

	/// <summary>
	/// A guest session is disconnected and its listeners and timer removed before switching to
	/// Facebook; loginClicked runs one second later.
	/// </summary>
	public void loginWithFacebook()
	{
		if (Utils.isGuest ()) {
			removeListeners ();
			sfs.Disconnect ();
		}
		Vars.Instance.guestLogin = false;
		Vars.Instance.guestClicked = false;
		PopupManager.popup_loading ("Connecting with facebook|Facebook ile giriş yapılıyor", false, MainScreenManager.Instance.gameObject);
		Invoke ("loginClicked", 1f);
	}

	public void loginClicked()
	{
		if (FB.IsLoggedIn) {
			Utils.Log ("FB is logged in");
			getFBUser ();
		} else {
			Utils.Log ("FB is not logged in");
			List<string> permissions = new List<string>();
			permissions.Add ("public_profile");
			permissions.Add ("email");
			permissions.Add ("user_friends");
			permissions.Add ("user_location");
			permissions.Add ("user_birthday");
			FB.LogInWithReadPermissions (permissions, AuthCallback);
		}
	}

	/// <summary>
	/// Stops with the popups closed on an SDK error or on a token without permissions; otherwise it
	/// refreshes the publish-permission flag and continues to authResults.
	/// </summary>
	void AuthCallback (ILoginResult result) {
		AccessToken at = AccessToken.CurrentAccessToken;
		if (result.Error != null) {
			Utils.Log ("FB login error");
			PopupManager.closePops ();
			return;
		} if (at == null || at.Permissions == null) {
			Utils.Log ("Token Error");
			PopupManager.closePops();
			return;
		} 
		Utils.checkForPublishPermission ();

		authResults();
	}

	/// <summary>
	/// Unlike AuthCallback, it continues to authResults even after an error, and FB.IsLoggedIn
	/// decides the outcome.
	/// </summary>
	void AuthCallback2 (ILoginResult result) {
		if (result.Error != null) {
			Utils.Log ("FB login error");
		}

		authResults();
	}

	void authResults()
	{
		if (FB.IsLoggedIn) {
			Utils.Log ("FB is logged in authcallback");
			getFBUser ();
		} else {
			Utils.Log ("User cancelled login");
			PopupManager.closePops ();
		}
	}

	/// <summary>
	/// A Graph error logs the user out and returns to the login popup. A success stores the
	/// profile, re-registers listeners (restarting the timer) and connects with cfg; LoginSfs
	/// follows the connection.
	/// </summary>
	void UserCallBack(IGraphResult result)
	{
		if (result.Error != null && result.Error != string.Empty) {
			Utils.Log ("USERCALLBACK ERROR: "+result.Error);
			FB.LogOut ();
			showLoginPopup (0);
		} else {
			string apiResponse = result.RawResult;
			facebook_me = JSON.Parse (apiResponse);
			removeListeners ();
			addListeners ();
			sfs.Connect (cfg);
		}
	}

	public JSONNode facebook_me
	{
		get
		{
			return FACEBOOK_ME;
		}
		set
		{
			FACEBOOK_ME = value;
		}
	}

	private void DeepLinkCallback(IAppLinkResult result)
	{
		if (!String.IsNullOrEmpty (result.Url)) {
			int idStart = new System.Uri(result.Url).Query.IndexOf("request_ids");
			if (idStart != -1) {
			}
		}
	}

	/// <summary>
	/// Expects day/month/year with slashes; ParseExact throws on any other shape.
	/// </summary>
	public void IosDateSelected(string dateString)
	{
		DateTime parsedDate = DateTime.ParseExact (dateString, "dd/MM/yyyy", null);
		IosPlugin.dateSelectListener (parsedDate);
	}

	/// <summary>
	/// The message is "objectName:base64" split at the first colon; a message without a colon fails
	/// at parts[1].
	/// </summary>
	public void IosUserImageLoaded(string response)
	{
		IosImageLoaded (response);
		char[] delimiters = new char[] { ':' };
		string[] parts = response.Split(delimiters, 2);
		Vars.Instance.lastEncoded = parts [1];
	}

	/// <summary>
	/// Decodes the image for the object named before the first colon, returning quietly if decoding
	/// fails. The name matches the GUID that downloadImage gave the Image, so the sprite reaches
	/// the right component.
	/// </summary>
	public void IosImageLoaded(string response)
	{
		char[] delimiters = new char[] { ':' };
		string[] parts = response.Split(delimiters, 2);

		Byte[] bytes = null;

		try
		{
			bytes = Convert.FromBase64String(parts[1]);
		}
		catch (System.Exception ex) {
		}

		if (bytes == null)
			return;

		Texture2D tex = new Texture2D (1, 1);
		tex.LoadImage (bytes);
		Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f),100f);
		GameObject obj = GameObject.Find (parts [0]);
		if (obj != null) {
			Image imageObj = obj.GetComponent<Image>();
			if(imageObj != null)
			{
				imageObj.overrideSprite = sprite;
			}
		}
	}

	/// <summary>
	/// Tries the memory cache, then the file cache, then a download. The Image is renamed to a
	/// fresh GUID so that the iOS plugin callback can find it by name.
	/// </summary>
	public void downloadImage(string url,Image imageObj, bool cache = false, bool cacheToMem = false)
	{
		if (url == "robot") {
			imageObj.sprite = Utils.loadSprite ("Robot_icon_design");
			return;
		}
		if (imageObj != null)
			imageObj.name = Guid.NewGuid ().ToString ();

		string fname = Utils.urlToFilename (url);

		if (cacheToMem) {
			Sprite sp = Utils.getSpriteFromMem (fname);
			if (sp != null) {
				imageObj.sprite = sp;
				return;
			}
		}

		if (cache) {
			Texture2D tex_cache = Utils.getCacheImageFile (fname);
			if (tex_cache != null) {
				Sprite sprite = Sprite.Create (tex_cache, new Rect (0, 0, tex_cache.width, tex_cache.height), new Vector2 (0.5f, 0.5f), 100f);
				if (imageObj != null) {
					imageObj.sprite = sprite;
				}
				return;
			}
		}

		if (imageObj != null && Application.platform == RuntimePlatform.IPhonePlayer) {
			// With caching on iOS, this call has no Image, so it skips the native loader and
			// starts the coroutine download that writes the file cache, while the plugin loads the
			// visible image.
			if (cache)
				this.downloadImage (url, null, true, false);
			IosPlugin.LoadImage (url,imageObj.name);
		} else {

			StartCoroutine (
				downloadImg(url, imageObj, cache, cacheToMem)
			);
		}
	}

	void GetPicture(IGraphResult result) {
		if (result.Error == null) {
		}
	}

	private IEnumerator downloadImg(string url,Image imageObj, bool cache, bool cacheToMem)
	{
		// The 150x150 size is a placeholder; LoadImageIntoTexture resizes the texture to the
		// downloaded image, and the memory sprite, file cache and displayed sprite all share it.
		Texture2D texture = new Texture2D(150, 150, TextureFormat.ARGB32, false);
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null) {
			www.LoadImageIntoTexture (texture);
			if (cacheToMem) {
				Sprite sprite_mem = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 100f);
				sprite_mem.name = Utils.urlToFilename (url);
				Utils.cacheSpriteToMem (sprite_mem);
			}
			if (cache) {
				Utils.cacheImageFile (texture, Utils.urlToFilename (url));
			}
			if (imageObj != null) {
				Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 100f);
				imageObj.sprite = sprite;
				Utils.gc ();
			}
			Destroy (www.texture);
			www.Dispose ();
		}
		www.Dispose ();
	}

	/// <summary>
	/// Needs both "name" and "mstatus" on the user. xp is read only while myXp is 0. An exception
	/// part-way, such as a missing "r", leaves earlier fields updated and is swallowed.
	/// </summary>
	public void updateMyCoins()
	{
		if (Instance.sfs == null || Instance.sfs.MySelf == null || !Instance.sfs.MySelf.ContainsVariable ("name") || !Instance.sfs.MySelf.ContainsVariable("mstatus"))
			return;
		try {
			Vars.Instance.myName = Instance.sfs.MySelf.GetVariable ("name").GetStringValue ();
			Vars.Instance.myCoins = Utils.getPuanVariable (Instance.sfs.MySelf);
			Vars.Instance.myStatus = Instance.sfs.MySelf.GetVariable ("mstatus").GetIntValue ();
			if (MainScreenManager.Instance.txt_coins != null)
				MainScreenManager.Instance.txt_coins.text = Utils.numberFormat (Vars.Instance.myCoins);
			if(Vars.Instance.myXp == 0)
			    Vars.Instance.myXp = Instance.sfs.MySelf.GetVariable ("xp").GetIntValue ();
			Vars.Instance.myRating = Instance.sfs.MySelf.GetVariable ("r").GetIntValue ();
			if (MainScreenManager.Instance.isActiveAndEnabled)
				MainScreenManager.Instance.myVarsUpdated ();
		} catch (Exception ex) {
		}
	}

	private List<TextObject> allTextObjects;

	/// <summary>
	/// Rescales only texts whose transform changed since the last pass, using the ratio recorded in
	/// Start, then clears hasChanged so each change is handled once.
	/// </summary>
	public void refresh()
	{
		IsTablet = this.tablet;
		if (allTextObjects != null) {
			foreach (var obj in allTextObjects) {
				if (obj.textComponent.transform.hasChanged) {
					obj.textComponent.fontSize = (int)(obj.textComponent.rectTransform.rect.width * obj.fontAspect);
					obj.textComponent.transform.hasChanged = false;
				}
			}
		}

	}

	/// <summary>
	/// Removes popups whose root is active while their "popup" child is inactive. A popup without
	/// that child throws, and the catch ends the pass for the remaining popups.
	/// </summary>
	private void fixPopups()
	{
		try {
			Popup[] popups = this.GetComponentsInChildren<Popup> ();
			if (popups != null && popups.Length > 0) {
				foreach (var p in popups) {
					GameObject mainObj = p.transform.Find ("popup").gameObject;
					if (p.isActiveAndEnabled && mainObj != null && !mainObj.activeSelf)
						p.removeCompleteImmediately ();
				}
			}
		} catch (Exception ex) {
		}
	}

	// Update is called once per frame
	void Update () {
		// At 40 fps this runs about every 25 seconds.
		if (Time.frameCount % 1000 == 0)
			Utils.gcc ();

		fixPopups ();

		// SmartFox events queue until ProcessEvents dispatches them here on the main thread, so
		// listeners run only during Update.
		if (sfs != null)
			sfs.ProcessEvents ();
		// The back key offers to quit only while disconnected.
		if (sfs == null || !sfs.IsConnected) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				quitRequest ();
			}
		}
	}

	public void getUrlContent_async(string urlstring, Action<string> callback)
	{
		WWW www = new WWW(urlstring);
		StartCoroutine(WaitForRequest(www, callback));

	}

	public void getUrlXMLContent_async(string urlstring, Action<string> callback)
	{
		urlstring = "https://www.game-server.example/api/?"+urlstring;
		WWW www = new WWW(urlstring);
		StartCoroutine(WaitForRequest(www, callback));

	}
	/// <summary>
	/// Callers receive either the body text or the literal "error", so every callback has to treat
	/// "error" as a failure value.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www, Action<string> callback)
	{
		yield return www;

		if (www.error == null) {
			callback (www.text);
		} else {
			callback ("error");
		}    
	}

	void quitRequest()
	{
		PopupManager.closePops ();
		PopupManager.popup_messageWithTwoButton (LocalizedString.getText (Lang.Texts.quitRequest), quitApplication, closePopup, MainScreenManager.Instance.gameObject);
	}
	void closePopup()
	{
		PopupManager.closePops ();
	}

	/// <summary>
	/// Collects user counts only for rooms whose "s" variable is 1. Hashtable.Add throws if two
	/// such rooms share a name.
	/// </summary>
	public void userCountsChanged(BaseEvent evt)
	{
		SFSObject sfso = (SFSObject)evt.Params["params"];
		Hashtable counts = new Hashtable ();
		foreach (Room r in Vars.Instance.defaultRooms) {
			if (r.GetVariable ("s").GetIntValue () == 1) {
				counts.Add (r.Name, sfso.GetSFSObject(r.Name).GetInt ("users"));
			}
		}

		if (MainScreenManager.Instance.isActiveAndEnabled) {
			MainScreenManager.Instance.onUserCountChange (counts);
		}
	}

	public void backToLobby()
	{
		// The user-variable listener is added again before leaving the room.
		sfs.AddEventListener (SFSEvent.USER_VARIABLES_UPDATE, new EventListenerDelegate (SmartFoxEvents.Instance.onUserVarsUpdate));

		sfs.Send(new LeaveRoomRequest());
		BoardScreenManager.Instance.closeBoard();
	}

	/// <summary>
	/// Missing keys read as 0, so sound, music and chat default to on.
	/// </summary>
	public void getPlayerPrefs()
	{
		Vars.Instance.soundOff = PlayerPrefs.GetInt ("sound") == 1;
		Vars.Instance.musicOff = PlayerPrefs.GetInt ("music") == 1;
		Vars.Instance.chatOff = PlayerPrefs.GetInt ("chat") == 1;
	}

	/// <summary>
	/// Valid boards are 1 to 4. Any other stored value, including 0 for a missing key, is reset to
	/// 1 and returns true. A stored 7 becomes "board1" and returns true; a stored 3 gives "board3"
	/// and returns false.
	/// </summary>
	public bool needSelectBoard()
	{
		bool retVal = false;
		int board = PlayerPrefs.GetInt ("selectedBoard");

		if (board <= 0 || board > 4) {
			board = 1;
			PlayerPrefs.SetInt("selectedBoard", 1);
			retVal = true;
		}
		Vars.Instance.activeBoard = "board" + board;
		return retVal;
	}
}
