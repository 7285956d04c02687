/*
 * Each test launches the game through TestGame and follows it from start: asset download, retries
 * without internet, guest and Facebook login, ping and reconnection, notifications, language, the
 * escape key and error reporting. Most waits poll named objects with Until, and many checks look
 * for lines in g.Log, which gathers the output of both the engine and the server.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	static Vars V => Vars.Instance;
	static GameObject F(string n) => Engine.Find(n);
	/// <summary>
	/// Message label of the common popup; prefixed with a screen name it picks the popup on that
	/// screen.
	/// </summary>
	const string Msg = "Popup_NewBlack(Clone)/p/content/txt_message";
	/// <summary>
	/// The login popup counts as shown once its screen is logged and it sits at half the screen
	/// height, not merely once it exists.
	/// </summary>
	static bool LoginShown(TestGame g) => g.Log.Contains("GoogleAnalyticsV4: LogScreen Login") && GameManager.Instance.loginPopup.transform.position.y == Screen.height / 2f;
	static int Count(TestGame g, string s) => g.Log.Count(l => l.Contains(s));

	/// <summary>
	/// Waits for the object, clicks it, then runs half a second so the click's effects settle
	/// before the next check.
	/// </summary>
	static void Click(TestGame g, string n)
	{
		Assert.True(g.Until(() => F(n) != null) && Engine.Click(n));
		Engine.Run(0.5f);
	}

	/// <summary>
	/// Clears the variable in finally so a failed assertion cannot leak it into later tests.
	/// </summary>
	static void Env(string k, string v, Action a)
	{
		Environment.SetEnvironmentVariable(k, v);
		try { a(); } finally { Environment.SetEnvironmentVariable(k, null); }
	}

	[Fact]
	public void StartDownloadsStoreBundleOnceThenShowsLogin()
	{
		using (var g = new TestGame()) {
			Assert.True(g.Until(() => F("Popup_Loading(Clone)") != null, 1));
			Assert.True(g.Until(() => F("Popup_AssetsDownloading(Clone)") != null));
			Assert.Matches("^[0-9]+%$", g.TextOf("lbl_progress"));
			Assert.True(g.Until(() => LoginShown(g), 20));
			Assert.Equal(2, DorvitecStore.Instance.actualItemPackage.version);
			// Restart keeps the data folder, so the bundle downloaded above is not fetched again.
			g.Restart();
			bool shown = false;
			// shown is or-ed on every frame, so even a popup that appears for a single frame is
			// caught.
			Assert.True(g.Until(() => { shown |= F("Popup_AssetsDownloading(Clone)") != null; return LoginShown(g); }, 20));
			Assert.False(shown);
			Assert.Equal(2, DorvitecStore.Instance.actualItemPackage.version);
		}
	}

	[Fact]
	public void NoInternetAsksAndRetries()
	{
		Env("UNITY_INTERNET", "off", () => {
			using (var g = new TestGame()) {
				Assert.True(g.Until(() => F("btn_ok") != null));
				Assert.StartsWith("Cannot connect", g.TextOf(Msg));
				// The first retry runs with internet still off, so the question comes back; only
				// the second, after clearing the variable, gets through.
				Click(g, "btn_ok");
				Assert.True(g.Until(() => F("btn_ok") != null));
				Environment.SetEnvironmentVariable("UNITY_INTERNET", null);
				Click(g, "btn_ok");
				Assert.True(g.Until(() => LoginShown(g), 20));
			}
		});
	}

	[Fact]
	public void GuestRegistersOnceThenLogsInStraight()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			// On a first launch the server logs one login error, then registers the device as a
			// new guest with 10K coins at level 1.
			Assert.Equal(1, Count(g, "login error 2"));
			Assert.Contains("server: registered Guest1 (device)", g.Log);
			Assert.Equal("Guest1", g.TextOf("top/txt_name"));
			Assert.Equal("10K", g.TextOf("top/coins/txt_coins"));
			Assert.Equal("Level 1", g.TextOf("top/level/txt_level"));
			// The login saved in the data folder survives the restart, so the next guest login
			// needs neither the error nor a registration.
			g.Restart();
			Assert.True(g.GuestLogin());
			Assert.Equal(0, Count(g, "login error") + Count(g, "registered"));
			Assert.Equal("Guest1", g.TextOf("top/txt_name"));
		}
	}

	[Fact]
	public void FacebookLoginFromPopupAndFromGuest()
	{
		using (var g = new TestGame()) {
			Assert.True(g.Until(() => LoginShown(g), 20));
			Click(g, "LoginPopup/btn_facebook");
			Assert.True(g.LoggedIn());
			Assert.Contains("server: registered Deniz Yilmaz (facebook)", g.Log);
			Assert.Equal("Deniz Yilmaz", g.TextOf("top/txt_name"));
		}
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			// A guest links Facebook from the menu; afterwards the name changes and Utils.isGuest
			// is false.
			Click(g, "btn_menu");
			Click(g, "facebook_icon");
			Assert.True(g.Until(() => g.TextOf("top/txt_name") == "Deniz Yilmaz"));
			Assert.Contains("server: registered Deniz Yilmaz (facebook)", g.Log);
			Assert.False(Utils.isGuest());
		}
	}

	[Fact]
	public void PingPauseResumeAndLostConnection()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			Assert.True(g.Until(() => g.Log.Contains("SFS: extension pong"), V.settings.IdleTime + 1));
			// A clock off by a day is set right by the resync that pause and resume trigger.
			V.serverTimeDiff = TimeSpan.FromDays(1);
			Engine.Pause(true);
			Engine.Pause(false);
			Assert.True(g.Until(() => V.serverTimeDiff < TimeSpan.FromHours(1)));

			g.Server.Command("drop");
			Assert.True(g.Until(() => F("btn_ok") != null));
			GameObject lost = F("Popup_NewBlack(Clone)");
			// A short reconnect timer puts the retries inside the two-second run; two losses are
			// logged but the same popup stays, with no second one.
			V.reconnect_timer = 1;
			Engine.Run(2);
			Assert.Equal(2, Count(g, "connection lost"));
			Assert.True(lost != null && lost == F("Popup_NewBlack(Clone)"));
			Click(g, "btn_ok");
			Assert.True(g.LoggedIn());
			Assert.Equal(2, Count(g, "logged in as"));
			Engine.Run(1);
			Assert.Null(F("Popup_Loading(Clone)"));	// the reconnect finished within the loading popup's delay

			// No popup is clicked here: pause and resume alone bring the login back.
			g.Server.Command("drop");
			Assert.True(g.Until(() => !V.isLoggedIn));
			Engine.Pause(true);
			Engine.Pause(false);
			Assert.True(g.LoggedIn());

			g.Server.Command("join");	// lost in a game: the popup is on the board
			Assert.True(g.Until(() => BoardScreenManager.Instance.isActiveAndEnabled));
			g.Server.Command("drop");
			Assert.True(g.Until(() => F("BoardScreen/Popup_NewBlack(Clone)") != null));
			Click(g, "btn_ok");	// logged in again while the board is shown: the hidden main screen takes the login whole
			Assert.True(g.Until(() => V.isLoggedIn));
			Engine.Run(1);
			Assert.DoesNotContain(g.Log, l => l.Contains("Exception"));
			Assert.Null(F("Popup_Loading(Clone)"));
			Click(g, "btn_exit");
			Assert.Equal(4, F("dots").GetComponentsInChildren<Image>().Count(i => i.sprite != null));
		}
	}

	[Fact]
	public void NotificationsShowOnActiveScreen()
	{
		using (var g = new TestGame()) {
			Assert.True(g.Until(() => LoginShown(g), 20));
			// Sent while the login popup is up; the click is in the log by the time the guest
			// login completes.
			Engine.Send("AndroidManager", "fromNotification", "{\"cameFromNotification\":\"true\",\"notificationMessage\":\"Free coins!\"}");
			Assert.True(g.GuestLogin());
			Assert.Contains(g.Log, l => l.Contains("NotificationClick {Message: Free coins!}"));
			// The text after the {|} separator is the message shown in the popup of the active
			// screen.
			Engine.Send("AndroidManager", "pushNotificationReceived", "Backgammon{|}Friend online");
			Assert.True(g.Until(() => g.TextOf("MainScreen/" + Msg) == "Friend online"));
			Engine.Send("GameManager", "didReceiveLocalNotification", "{\"alert\":\"Bonus time\",\"lobby\":\"lobby_500\"}");
			Assert.True(g.Until(() => g.TextOf("MainScreen/" + Msg) == "Bonus time"));
			// On the default platform this remote notification changes nothing, so the last
			// message stays; under IPhonePlayer below it is shown.
			Engine.Send("GameManager", "didReceiveRemoteNotification", "{\"aps\":{\"alert\":\"iOS only\"}}");
			Engine.Run(1);
			Assert.Equal("Bonus time", g.TextOf(Msg));
			g.Server.Command("join");
			Assert.True(g.Until(() => V.board_initialized));
			Engine.Send("AndroidManager", "pushNotificationReceived", "Backgammon{|}In game");
			Assert.True(g.Until(() => g.TextOf("BoardScreen/" + Msg) == "In game"));
		}
		Env("UNITY_PLATFORM", "IPhonePlayer", () => {
			using (var g = new TestGame()) {
				Assert.True(g.GuestLogin());
				Engine.Send("GameManager", "didReceiveRemoteNotification", "{\"aps\":{\"alert\":\"Remote\"}}");
				Assert.True(g.Until(() => g.TextOf("MainScreen/" + Msg) == "Remote"));
			}
		});
	}

	[Fact]
	public void LanguageSwitchRefreshesHiddenTextsToo()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			// The login popup is closed, so the texts checked below are out of view when the
			// language changes.
			Assert.True(g.Until(() => F("LoginPopup") == null));
			Text title = GameManager.Instance.loginPopup.transform.Find("title").GetComponent<Text>();
			Text fb = GameManager.Instance.loginPopup.transform.Find("btn_facebook/label").GetComponent<Text>();
			Click(g, "btn_menu");
			Click(g, "language_icon");
			Assert.Equal("Haftalık", g.TextOf("tab1/label"));
			Assert.Equal("Tavlaya hoş geldin", title.text);
			Assert.Equal("Facebook ile bağlan", fb.text);
			Click(g, "btn_menu");
			Click(g, "language_icon");
			Assert.Equal("Weekly", g.TextOf("tab1/label"));
			Assert.Equal("Connect with Facebook", fb.text);
		}
	}

	[Fact]
	public void EscapeWhileDisconnectedAsksToQuit()
	{
		using (var g = new TestGame()) {
			Assert.True(g.Until(() => LoginShown(g), 20));
			// Before login, escape asks to quit; no only closes the question, while yes sets
			// QuitRequested.
			Engine.Key(KeyCode.Escape);
			Engine.Step(2);
			Assert.Equal("Do you want to quit the game?", g.TextOf(Msg));
			Click(g, "btn_no");
			Assert.True(g.Until(() => F("btn_yes") == null));
			Assert.False(Engine.QuitRequested);
			Engine.Key(KeyCode.Escape);
			Engine.Step(2);
			Click(g, "btn_yes");
			Assert.True(Engine.QuitRequested);
			Assert.True(g.GuestLogin());
			Engine.Key(KeyCode.Escape);
			Engine.Run(1);
			Assert.Null(F("btn_yes"));
		}
	}

	[Fact]
	public void ExceptionInCallbackReachesServer()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			// A payload without the separator throws IndexOutOfRangeException in the handler, and
			// the exception reaches the server as a syslog line naming the method.
			Engine.Send("AndroidManager", "pushNotificationReceived", "no separator");
			Assert.True(g.Until(() => g.Log.Any(l => l.StartsWith("server: syslog") && l.Contains("IndexOutOfRangeException") && l.Contains("AndroidManager.pushNotificationReceived"))));
		}
	}
}
