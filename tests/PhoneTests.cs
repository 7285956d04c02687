/*
 * Exercises the native bridge in both directions. S delivers a message to a scene object as the
 * device would, and the checks read the result from Vars, the UI or the log, where outgoing device
 * calls appear with the android: prefix. Logged polls the log for up to 3 s, so asserting that a
 * line is absent costs the full wait. IosAnswers switches the platform through UNITY_PLATFORM and
 * resets it in finally, so other facts are unaffected.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The phone's native side calling in (send OBJECT METHOD ARG) and the bridge's calls out to the device.
public class PhoneTests
{
	const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg==";
	static Vars V => Vars.Instance;
	static AndroidManager A => AndroidManager.Instance;

	static TestGame Login()
	{
		var g = new TestGame();
		// A condition that never holds makes this a 3 s wait before logging in.
		g.Until(() => false, 3);
		Assert.True(g.GuestLogin());
		return g;
	}

	static void S(string m, string a = null, string obj = "AndroidManager")
	{
		Engine.Send(obj, m, a);
		// Two frames let the receiving handler's effects show before the caller checks them.
		Engine.Step(2);
	}

	static bool Logged(TestGame g, string s) => g.Until(() => g.Log.Any(l => l.Contains(s)), 3);

	// The profile popup's picture, the image a picker answers for.
	static Image Picture(TestGame g)
	{
		S("profile", null, "MainScreen");
		Assert.True(g.Until(() => UnityEngine.Object.FindObjectOfType<Popup_UserInfo>() != null));
		return UnityEngine.Object.FindObjectOfType<Popup_UserInfo>().user_picture;
	}

	[Fact]
	public void AndroidAnswers()
	{
		using (var g = Login()) {
			S("uniqueIDreceived", "dev-1");
			Assert.Equal("dev-1", V.androidUniqueID);
			S("gcmRegisterId", "T1");
			Assert.True(Logged(g, "server: push id T1"));
			// The False variant stores the id without passing it on to the server.
			S("gcmRegisterIdFalse", "T2");
			Assert.Equal("T2", V.pushRegisterId);
			Assert.False(Logged(g, "push id T2"));

			Image pic = Picture(g);
			// The answer carries the image data and the target image's name, split by {|}; the
			// picture then shows the 3-pixel-wide result.
			S("imagePicked", Png + "{|}" + pic.name);
			Assert.Equal(3, pic.overrideSprite.texture.width);
			S("pictureSend");
			// The server line quotes the length of the sent data, here the length of Png.
			Assert.True(Logged(g, "server: picture of Guest1 (" + Png.Length + " chars)"));

			// The VIP prices come from the device's product list, handed on once; an error closes the popups.
			S("vip", null, "MainScreen");
			Assert.True(g.Until(() => g.TextOf("btn_vip1/txt") == "$4.99"));
			S("productListResponse", "[{\"productId\":\"vip_10_0\",\"price\":\"$1\"}]");
			Assert.Equal("$4.99", g.TextOf("btn_vip1/txt"));
			S("productListError", "x");
			Assert.True(g.Until(() => g.Find("Popup_Vip(Clone)") == null));

			// Data and signature are split by {|}. The order is stored and reported as a
			// conversion with its id, but the server's reply does not complete it, so the player
			// is not made VIP.
			S("purchaseResponse", "{\"id\":10,\"orderId\":\"GPA.1\"}{|}SIG");
			Assert.True(g.Until(() => g.TextOf("txt_message") == "The payment was not completed."));
			Assert.Equal("SIG", V.lastSuccessfullPurchase.s);
			Assert.True(Logged(g, "reportConversion(\"10\")"));
			Assert.False(Utils.isVip());

			PopupManager.popup_loading(MainScreenManager.Instance.gameObject);
			Assert.True(g.Until(() => g.Find("Popup_Loading(Clone)") != null));
			S("purchaseCancelled", "unpaid");
			Assert.True(g.Until(() => g.Find("Popup_Loading(Clone)") == null));

			S("Message", "Hello there");
			Assert.True(g.Until(() => g.TextOf("txt_message") == "Hello there"));
			S("rateDialogClicked", "later");
			// The default of 5 confirms that later wrote a 0 instead of leaving the key unset.
			Assert.Equal(0, PlayerPrefs.GetInt("rated", 5));
			Assert.False(Logged(g, "openMarket()"));
			S("rateDialogClicked", "rate");
			Assert.Equal(1, PlayerPrefs.GetInt("rated"));
			Assert.True(Logged(g, "openMarket()"));
		}
	}

	[Fact]
	public void AndroidCallsOut()
	{
		using (var g = Login()) {
			const string Act = "android: com.unity3d.player.UnityPlayerActivity.";
			S("getUniqueID");
			// The call goes out, and the device's answer fills the unique id.
			Assert.True(Logged(g, Act + "getUniqueID()") && g.Until(() => !string.IsNullOrEmpty(V.androidUniqueID)));
			DateTime? got = null;
			A.showDatePicker(d => got = d);
			Assert.True(g.Until(() => got != null));
			Assert.Equal(DateTime.Today, got.Value.Date);
			A.showRateUsDialog("T", "M", "rate", "later", "cancel");
			A.pickImage("img1");
			A.setPrefs("k", "v");
			A.setAlarmPrefs("ap");
			A.setAlarm("10:00", "msg", "t", 7, "100");
			A.setDailyAlarm();
			A.openMarket();
			A.shareApplication();
			int troom = 0;
			A.buyProductForTournament("t_1", r => troom = r, 42);
			// Every argument appears quoted in the log, the number 7 included; setDailyAlarm sends
			// an empty argument and buyProduct a False flag.
			foreach (string c in new[] { "showRateUsDialog(\"T\", \"M\", \"rate\", \"later\", \"cancel\")", "pickImage(\"img1\")",
				"setPrefs(\"k\", \"v\")", "setAlarmPrefs(\"ap\")", "setAlarm(\"10:00\", \"msg\", \"t\", \"7\", \"100\")", "setDailyAlarm(\"\")",
				"openMarket()", "shareApplication(\"Dorvitec Backgammon\"", "buyProduct(\"t_1\", False)" })
				Assert.True(Logged(g, Act + c), c);
			// The tournament callback and room travel with the purchase to the server's answer.
			S("purchaseResponse", "{\"id\":5,\"orderId\":\"GPA.2\"}{|}S");
			// The tournament id given to buyProductForTournament is kept for the purchase, and the
			// failed answer hands the callback 0.
			Assert.Equal(42, V.buyTournamentId);
			Assert.True(Logged(g, "payment answered ok=False"));
			Assert.Equal(0, troom);
		}
	}

	[Fact]
	public void IosAnswers()
	{
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
		try {
			using (var g = Login()) {
				S("IosUniqueID", "ios-1", "GameManager");
				Assert.Equal("ios-1", V.iosUniqueID);
				S("IosDateSelected", "24/12/2024", "GameManager");
				Assert.True(Logged(g, "date selected: 24/12/2024"));
				S("IosDateSelected", "2024-12-24", "GameManager");
				// Another date form makes parsing throw a FormatException, which is logged and
				// sent to the server as a syslog.
				Assert.True(Logged(g, "server: syslog") && Logged(g, "FormatException"));
				Image pic = Picture(g);
				// Unlike the Android answer, this one separates the image name from the data with
				// a colon.
				S("IosUserImageLoaded", pic.name + ":" + Png, "GameManager");
				Assert.Equal(3, pic.overrideSprite.texture.width);
				Assert.Equal(Png, V.lastEncoded);
				Assert.DoesNotContain(g.Log, l => l.StartsWith("android:"));
			}
		} finally {
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		}
	}
}
