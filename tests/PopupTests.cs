/*
 * Walks through the popups of the main screen, each fact starting with a guest login. Shown waits
 * for an object, then steps two frames so its Start has run before texts are read. Saw waits up to
 * 2 s for a log line and on failure throws with the last 15 lines. Menu, Spin and Collect chain
 * the side menu and the daily wheel into the bonus popup, while server commands push days,
 * adverts, versions and tournaments.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
	static Vars V => Vars.Instance;
	static bool On(string n) => Engine.Find(n) != null;
	static string Spr(string n) => Engine.Find(n).GetComponent<Image>().sprite?.name;
	static void Saw(TestGame g, string s)
	{
		if (!g.Until(() => g.Log.Any(l => l.Contains(s)), 2))
			throw new Exception("no log " + s + ":\n" + string.Join("\n", g.Log.TakeLast(15)));
	}

	// Waits for the object, then lets its Start run.
	static bool Shown(TestGame g, string n, float s = 10)
	{
		bool b = g.Until(() => On(n), s);
		Engine.Step(2);
		return b;
	}

	static TestGame Login()
	{
		var g = new TestGame();
		g.Until(() => false, 3);
		Assert.True(g.GuestLogin());
		return g;
	}

	static void Menu(TestGame g, string entry)
	{
		g.Until(() => false, 1);
		Assert.True(Engine.Click("btn_menu"));
		Assert.True(Shown(g, entry, 2) && Engine.Click(entry));
	}

	// Spins the daily wheel; the bonus popup then counts until collect turns on.
	static void Spin(TestGame g)
	{
		Assert.True(Shown(g, "btn_spin", 5) && Engine.Click("btn_spin") && Shown(g, "Popup_DailyBonus(Clone)", 15));
		// The bonus popup counts up before collect becomes interactable, which may take up to 30
		// s.
		Assert.True(g.Until(() => On("btn_collect") && Engine.Find("btn_collect").GetComponent<Button>().interactable, 30));
	}

	static void Collect(TestGame g)
	{
		Assert.True(Engine.Click("btn_collect"));
		// A Coin clone must appear within 2 s of collecting, and the popup must close within 10 s.
		Assert.True(g.Until(() => On("Coin(Clone)"), 2));
		Assert.True(g.Until(() => !On("Popup_DailyBonus(Clone)"), 10));
	}

	[Fact]
	public void DailyBonusOnLogin()
	{
		using (var g = Login()) {
			Spin(g);
			Assert.Equal("1000 x 1", g.TextOf("p/dailyBonus"));
			Assert.Equal("1000", g.TextOf("badge/totalBonus"));
			Assert.Equal("Day_Current", Spr("days/d1"));
			Assert.False(On("Popup_DailyBonus(Clone)/p/friends") || On("chk_share"));
			// Day 1 pays 1000 × 1, so 10K becomes 11K.
			Assert.Equal("10K", g.TextOf("txt_coins"));
			Collect(g);
			Assert.Equal("11K", g.TextOf("txt_coins"));
			// The next day, switched to Facebook: day 1 done, day 2 today, friends bonus and share.
			g.Server.Command("day");
			Menu(g, "facebook_icon");
			Spin(g);
			Assert.Equal("Day_Completed", Spr("days/d1"));
			Assert.Equal("Day_Current", Spr("days/d2"));
			Assert.Equal("1000 x 2", g.TextOf("p/dailyBonus"));
			Assert.Equal("2000", g.TextOf("badge/totalBonus"));
			// No friends times 500 adds nothing, so the total is 11,000 + 2 × 1000 = 13K.
			Assert.Equal("0 friends x", g.TextOf("friends/totalFriends"));
			Assert.Equal("500", g.TextOf("friends/friendsBonus"));
			Assert.True(On("chk_share"));
			Collect(g);
			Saw(g, "share: ");
			Assert.Equal("13K", g.TextOf("txt_coins"));
		}
	}

	[Theory]
	[InlineData("Android", "buyProduct(\"vip_{0}_0\"")]
	[InlineData("IPhonePlayer", "purchase failed: vip_{0}_0")]
	public void VipBuyIsUnpaid(string platform, string answer)
	{
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
		try {
			using (var g = Login()) {
				Menu(g, "vip_icon");
				Assert.True(g.Until(() => g.TextOf("btn_vip1/txt") == "$4.99", 3));
				Assert.Equal("$19.99", g.TextOf("btn_vip6/txt"));
				Assert.Equal("$34.99", g.TextOf("btn_vip12/txt"));
				foreach (var m in new[] { 1, 6, 12 }) {
					Assert.True(Engine.Click("btn_vip" + m));
					// Buttons 1, 6 and 12 map to ids 10, 11 and 12, which are filled into the
					// platform's expected answer.
					int id = m == 1 ? 10 : m == 6 ? 11 : 12;
					Saw(g, string.Format(answer, id));
					// Half a second later, no loading popup may remain.
					g.Until(() => false, 0.5f);
					Assert.False(On("Popup_Loading(Clone)"));
				}
				// No purchase completes, so the expiry value and the coins stay as they were.
				Assert.Equal("00.00.0000", V.vipExpireDate);
				Assert.Equal(11000, V.myCoins);
			}
		} finally {
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		}
	}

	[Fact]
	public void ProfileShowsNameCoinsDiceStatsAndPicture()
	{
		using (var g = Login()) {
			Menu(g, "profile_icon");
			Assert.True(g.Until(() => On("Popup_UserInfo(Clone)")));
			Image pic = Engine.Find("Popup_UserInfo(Clone)").GetComponent<Popup_UserInfo>().user_picture;
			Assert.True(g.Until(() => pic.sprite != null));
			Assert.Equal(2, pic.sprite.texture.width);
			Assert.Equal("Guest1", g.TextOf("p/lbl_name"));
			Assert.Equal(DateTime.Today.ToString("dd.MM.yyyy"), g.TextOf("p/lbl_date"));
			Assert.Equal("11,000", g.TextOf("p/lbl_coins"));
			Assert.Equal("0%", g.TextOf("p/lbl_winsrate"));
			// The stats rows named 33 and 66 show the dice3 and dice6 faces.
			Assert.Equal("dice3", Spr("stats/33/a"));
			Assert.Equal("dice6", Spr("stats/66/b"));
		}
	}

	[Fact]
	public void AdvertLaterDontShowCheckItOut()
	{
		using (var g = Login()) {
			Func<string, bool> advert = a => { g.Server.Command("advert " + a); return Shown(g, "Popup_Advert(Clone)", 3); };
			Assert.True(advert("https://ads.example/1.png"));
			Assert.Equal("Advert", g.TextOf("Popup_Advert(Clone)/p/header/title"));
			Assert.True(Engine.Click("btn_later") && g.Until(() => !On("Popup_Advert(Clone)"), 2));
			// An advert dismissed with later is not shown again for the same image, while a new
			// image still is.
			Assert.False(advert("https://ads.example/1.png"));
			Assert.True(advert("https://ads.example/2.png"));
			// Ticking the box before closing also blocks that image from then on.
			Assert.True(Engine.Click("Popup_Advert(Clone)/p/chk") && Engine.Click("Popup_Advert(Clone)/p/btn_close"));
			Assert.True(g.Until(() => !On("Popup_Advert(Clone)"), 2));
			Assert.False(advert("https://ads.example/2.png"));
			// A second address after the image becomes the target of check-it-out.
			Assert.True(advert("https://ads.example/3.png https://shop.example/offer"));
			// An image a little wider than tall, with its header, still fits 80% of the canvas both ways.
			var pop = Engine.Find("Popup_Advert(Clone)").GetComponent<Popup_Advert>();
			pop.setImage(Sprite.Create(new Texture2D(1000, 915), new Rect(0, 0, 1000, 915), Vector2.zero), null);
			Vector2 size = pop.container.GetComponent<RectTransform>().sizeDelta;
			// The bounds 872 and 864 are the two 80% limits; the 1000 by 915 image must be scaled
			// down to fit with its header.
			Assert.True(size.x <= 872 && size.y <= 864, size.x + " x " + size.y);
			Assert.True(Engine.Click("btn_checkitout"));
			Saw(g, "Application.OpenURL https://shop.example/offer");
			Assert.True(g.Until(() => !On("Popup_Advert(Clone)"), 2));
		}
	}

	static TestGame Start(string version)
	{
		// The version is set on the server before the Game scene loads, so the login already sees
		// a newer version.
		var g = new TestGame(false);
		g.Server.Command("version " + version);
		Engine.Load("Game");
		Assert.True(g.GuestLogin());
		Assert.True(g.Until(() => V.newVersionAvailable));
		Engine.Step(2);
		Assert.Equal("Version " + version + " is available. Please update.", g.TextOf("txt"));
		return g;
	}

	[Fact]
	public void UpdateRequiredAndOptional()
	{
		// 2.0 forces the update: OK opens the market, the popup stays and the daily wheel is held
		// back.
		using (var g = Start("2.0")) {
			Assert.True(Engine.Click("Popup_Update(Clone)/p/btn_ok"));
			Saw(g, "openMarket()");
			g.Until(() => false, 3);
			Assert.True(On("Popup_Update(Clone)"));
			Assert.False(On("Popup_Wheel(Clone)"));
		}
		// 1.1 only suggests the update: cancel clears the flag, the wheel shows, and a later
		// Facebook login does not raise the popup again.
		using (var g = Start("1.1")) {
			Assert.True(Engine.Click("Popup_Update_Optional(Clone)/p/btn_cancel"));
			Assert.False(V.newVersionAvailable);
			Assert.True(Shown(g, "Popup_Wheel(Clone)", 3));
			Assert.False(On("Popup_Update_Optional(Clone)"));
			Menu(g, "facebook_icon");
			Saw(g, "logged in as Deniz Yilmaz");
			g.Until(() => false, 3);
			Assert.False(On("Popup_Update_Optional(Clone)") || V.newVersionAvailable);
		}
	}

	[Fact]
	public void TournamentWaitingLastMatchWinner()
	{
		using (var g = Login()) {
			const string wait = "Popup_TournamentWaitingOpponent(Clone)", win = "Popup_TournamentWinner(Clone)";
			g.Server.Command("tournament join");
			Assert.True(Shown(g, wait));
			Assert.StartsWith("Waiting for an opponent", g.TextOf("titleBar/lbl_info"));
			// Closing the waiting popup hides it only for a while; it is back within 11 s.
			Assert.True(Engine.Click("btnClose") && g.Until(() => !On(wait), 2));
			Assert.True(Shown(g, wait, 11));
			g.Server.Command("tournament lastmatch");
			Assert.True(Shown(g, "Popup_TournamentLastMatch(Clone)"));
			g.Server.Command("tournament winner");
			Assert.True(Shown(g, win));
			Assert.Equal("Guest1", g.TextOf("p/lbl_name"));
			Assert.Equal("10K coins", g.TextOf("p/lbl_prize"));
			// A plain coin prize offers a guest neither share nor claim.
			Assert.False(On("btn_share") || On("btn_claim"));
			Assert.True(Engine.Click(win + "/p/btn_close") && g.Until(() => !On(win), 2));
			g.Server.Command("tournament winner Tablet");
			Assert.True(Shown(g, win));
			Assert.Equal("Tablet\n+ 10K coins", g.TextOf("p/lbl_prize"));
			// Claiming an item prize opens Popup_NewBlack.
			Assert.True(Engine.Click("btn_claim"));
			Assert.True(Shown(g, "Popup_NewBlack(Clone)", 2));
			// A Facebook user may share a prize that needs no address.
			Menu(g, "facebook_icon");
			Saw(g, "logged in as Deniz Yilmaz");
			g.Server.Command("tournament join");
			g.Server.Command("tournament winner");
			Assert.True(Shown(g, "btn_share") && Engine.Click("btn_share"));
			Saw(g, "share: ");
		}
	}
}
