/*
 * Checks the main screen, side menu, store, free-coins popup and daily wheel after a guest login,
 * reading state from Vars and the MainScreenManager singleton. Time moves only when the fact moves
 * it: Engine.Step advances one frame, Engine.Run a span of seconds, and g.Until polls a condition
 * up to a timeout. The asserted timings are therefore windows around those steps. Ticks samples
 * the wheel arrow frame by frame to compare how fast it turns early and late.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainScreenTests
{
	static string Spr(string n) => Engine.Find(n).GetComponent<Image>().sprite.name;
	static int Dot() => Engine.Find("dots").GetComponentsInChildren<Image>().ToList().FindIndex(i => i.sprite.name == "dot_active");

	// Rising edges of the wheel arrow (its ticks) over the given seconds.
	static int Ticks(Transform a, float s)
	{
		int n = 0;
		float last = a.eulerAngles.z;
		bool up = false;
		// Runs s × 40 frames, so 1 s is 40 steps. A frame rises when the angle grew by over half a
		// degree, and only the first of a run of rising frames counts: angles 0, 1, 2, 2, 3 give
		// two ticks.
		for (int i = 0; i < s * 40; i++) {
			Engine.Step();
			float z = a.eulerAngles.z;
			if (z > last + 0.5f && !up)
				n++;
			up = z > last + 0.5f;
			last = z;
		}
		return n;
	}

	[Fact]
	public void MainScreenShowsLobbiesBetsTabsTicketsAndLevel()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			MainScreenManager m = MainScreenManager.Instance;
			Assert.Equal("Level 1", g.TextOf("txt_level"));
			// A condition that never holds turns Until into a plain 0.1 s wait.
			g.Until(() => false, 0.1f);
			Assert.Equal("3", g.TextOf("badge/n"));
			// The bet view flips on click and again by itself 5 s later.
			Engine.Click("btn_change");
			Assert.Equal("dot_active", Spr("betView/p2"));
			// The view is still on p2 at 4.9 s and on p1 by 5.1 s, so the automatic flip falls
			// inside that window.
			Engine.Run(4.9f);
			Assert.Equal("dot_active", Spr("betView/p2"));
			Engine.Run(0.2f);
			Assert.Equal("dot_active", Spr("betView/p1"));
			// Lobby pages: user counts from the server, dragging pages moves the dots, a page opens the title bar.
			g.Server.Command("users");
			// The fact waits on lobby_5000 and then reads lobby_500, relying on the one users
			// answer to fill both.
			Assert.True(g.Until(() => g.TextOf("lobby_5000/lbl_users") != ""));
			Assert.Matches(@"^\d+ players$", g.TextOf("lobby_500/lbl_users"));
			Assert.Equal(0, Dot());
			// Each drag gets 0.5 s to settle; the first moves the active dot to the second page
			// and the second brings it back.
			Engine.Drag("lobbies", 100, 740);
			Engine.Run(0.5f);
			Assert.Equal(1, Dot());
			Engine.Drag("lobbies", 1000, 740);
			Engine.Run(0.5f);
			Assert.Equal(0, Dot());
			Engine.Click("lobby_500");
			Engine.Step();
			Assert.Equal("500", g.TextOf("titleBar/lbl_title"));
			Assert.Equal(g.TextOf("lobby_500/lbl_users"), g.TextOf("titleBar/lbl_info"));
			Engine.Click("titleBar/btn_close");
			Engine.Step(2);
			Assert.Null(g.Find("titleBar"));
			// Tabs: pressed, selected and locked looks.
			Assert.Equal("tab_selected", Spr("tab1"));
			Engine.Click("tab2");
			Assert.Equal("tab_selected", Spr("tab2"));
			Assert.Equal("tab_normal", Spr("tab1"));
			// Pointer down shows the selected look even on an unselected tab; pointer up drops it
			// back to normal, since tab2 holds the selection.
			m.tab1.OnPointerDown(null);
			Assert.Equal("tab_selected", Spr("tab1"));
			m.tab1.OnPointerUp(null);
			Assert.Equal("tab_normal", Spr("tab1"));
			// Once locked, a click gives the locked sprite, the lock icon and an info child.
			m.tab1.locked(true);
			Engine.Click("tab1");
			Assert.Equal("tab_locked", Spr("tab1"));
			Assert.Equal("lock_icon", Spr("tab1/icon"));
			Assert.NotNull(g.Find("tab1/info"));
			// The coin shine replays at new spots after each clip end.
			Transform shine = g.Find("shine").transform;
			Vector3 last = shine.localPosition;
			int moves = 0;
			for (int i = 0; i < 600; i++) {
				Engine.Step();
				if (shine.localPosition != last) {
					moves++;
					last = shine.localPosition;
				}
			}
			Assert.True(moves >= 2);
			// The ticket counts down to its start (2 h after registering), then shows Expired.
			Assert.Matches(@"^1:5\d:\d\d$", g.TextOf("TicketCell(Clone)/lbl_date"));
			Vars.Instance.serverTimeDiff = TimeSpan.FromHours(3);
			Engine.Run(1.1f);
			Assert.Equal("Expired", g.TextOf("TicketCell(Clone)/lbl_date"));
			// A won game's 2 XP fill a fifth of level 1's bar.
			g.Server.Command("join");
			g.Server.Command("end win");
			Assert.True(g.Until(() => Vars.Instance.myXp == 2));
			Engine.Click("btn_exit");
			Assert.True(g.Until(() => m.isActiveAndEnabled));
			// 48, within 1, is that fifth, so the full bar is 240 wide.
			Assert.Equal(48f, m.levelProgress.progres.sizeDelta.x, 1);
		}
	}

	[Fact]
	public void SideMenuOpensClosesAndOpensEachPart()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			SideMenu s = MainScreenManager.Instance.sideMenu;
			Engine.Click("btn_menu");
			Engine.Run(0.5f);
			Assert.True(s.isMenuOpen);
			Assert.Equal(1f, s.GetComponent<CanvasGroup>().alpha);
			Assert.Equal("back_icon", Spr("btn_menu/Image"));
			Assert.Equal("Connect with Facebook", g.TextOf("facebook_icon/label"));
			// Clicking the SideMenu object itself closes the menu: the menu child is gone and the
			// icon turns back to Menu_icon.
			Engine.Click("SideMenu");
			Engine.Run(0.5f);
			Assert.Null(g.Find("SideMenu/menu"));
			Assert.Equal("Menu_icon", Spr("btn_menu/Image"));
			// Each entry must open its own part and close the menu; the entry name is passed as
			// the failure message.
			foreach (var (e, part) in new[] { ("store_icon", "list/dice_2"), ("coins_icon", "Popup_FreeCoins(Clone)"), ("vip_icon", "Popup_Vip(Clone)"), ("profile_icon", "Popup_UserInfo(Clone)") }) {
				Engine.Click("btn_menu");
				Assert.True(Engine.Click(e), e);
				Assert.True(g.Until(() => g.Find(part) != null), e);
				Assert.False(s.isMenuOpen);
			}
			Engine.Click("btn_menu");
			Engine.Click("language_icon");
			Assert.Equal("Haftalık", g.TextOf("tab1/label"));
		}
	}

	[Fact]
	public void StoreBuysUsesAndUnequipsOrOffersCoins()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			// Waits for any earlier Store to be gone before opening a new one, then for its rows;
			// the && chain stops at the first step that fails.
			Func<bool> open = () => g.Until(() => g.Find("Store") == null) && Engine.Click("btn_menu") && Engine.Click("store_icon") && g.Until(() => g.Find("list/dice_2") != null);
			Assert.True(open());
			// The downloaded catalogue (v2: Ruby Dice, Royal Board) without its gifts, at the server's prices.
			Assert.Equal(8, g.Find("Store/scroll/list").transform.childCount);
			Assert.Equal("20000", g.TextOf("list/dice_3/btn_buy/txt_price"));
			double coins = Vars.Instance.myCoins;
			Engine.Click("list/dice_2");
			Assert.True(g.Until(() => Vars.Instance.myCoins == coins - 5000));
			Assert.Equal("dice_2", Spr("ItemHalo/icon"));
			Assert.True(open());
			Assert.NotNull(g.Find("list/dice_2/view_inUse"));
			// An item in use toggles: one click unequips it to a use button, the next equips it
			// again.
			Engine.Click("list/dice_2");
			Assert.NotNull(g.Find("list/dice_2/btn_use"));
			Engine.Click("list/dice_2");
			Assert.Equal(2, Vars.Instance.inUseDiceItem);
			Assert.True(open());
			Engine.Click("list/board_3");
			// An unaffordable item shows a message whose buy-coins button leads on to the
			// free-coins popup.
			Assert.Equal("You don't have enough coins.", g.TextOf("txt_message"));
			Engine.Click("btn_buy_coins");
			Assert.True(g.Until(() => g.Find("Popup_FreeCoins(Clone)") != null));
		}
	}

	[Fact]
	public void FreeCoinsVideoCollectAndDaily()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			Func<bool> open = () => Engine.Click("btn_menu") && Engine.Click("coins_icon") && g.Find("Popup_FreeCoins(Clone)") != null;
			Assert.True(open());
			Assert.False(g.Find("btn_inviteFriends").GetComponent<Button>().interactable);
			Engine.Click("btn_daily");
			Assert.NotNull(g.Find("Popup_Wheel(Clone)/p/titleDaily"));
			double coins = Vars.Instance.myCoins;
			Engine.Click("btn_watchVideo");
			Assert.True(g.Until(() => Vars.Instance.myCoins == coins + 1000));
			Assert.True(g.Until(() => g.TextOf("txt_message") == "You earned 1000 coins!"));
			Assert.True(open());
			coins = Vars.Instance.myCoins;
			Engine.Click("Popup_FreeCoins(Clone)/p/btn_collect");
			Assert.NotNull(g.Find("titleMega"));
			// The collect pays collectNowBonus, which must be positive, and then the button counts
			// down from just under an hour.
			Assert.True(g.Until(() => Vars.Instance.collectNowBonus > 0 && Vars.Instance.myCoins == coins + Vars.Instance.collectNowBonus));
			Assert.True(g.Until(() => g.TextOf("btn_collectNow/label").StartsWith("0:59:")));
			Assert.True(g.Until(() => g.Find("titleMega") == null, 15));
			Engine.Click("btn_collectNow");
			Engine.Step();
			Assert.Matches(@"^0:59:\d\d$", g.TextOf("Popup_FreeCoins(Clone)/p/btn_collect/txt"));
		}
	}

	[Fact]
	public void DailyWheelSpinsToTheBonusTicksSlowerAndCloses()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			Assert.True(g.Until(() => g.Find("btn_spin") != null));
			Popup_Wheel w = g.Find("Popup_Wheel(Clone)").GetComponent<Popup_Wheel>();
			int bonus = Vars.Instance.dailyBonusForLoginBonus;
			// The sorted prizes must be the tenths of the bonus under integer division; for 1000
			// that is 100, 200 … 1000.
			Assert.Equal(Enumerable.Range(1, 10).Select(i => i * bonus / 10), w.prizesInt.Select(int.Parse).OrderBy(i => i));
			Engine.Click("btn_spin");
			// Ticks in the first second are compared with ticks over 1.5 s after a further 2 s.
			// The later count must be lower but not zero, so the wheel has slowed and is still
			// turning.
			int early = Ticks(w.arrow.transform, 1);
			Ticks(w.arrow.transform, 2);
			int late = Ticks(w.arrow.transform, 1.5f);
			Assert.True(early > late && late > 0, early + " " + late);
			Assert.True(g.Until(() => w.highlight.color.a == 1, 3));
			// The bonus's label stands under the arrow (its text sits low in its rect, so 180 degrees turned).
			Text t = w.circleBase.GetComponentsInChildren<Text>().First(x => x.text == "\n\n" + Utils.numberFormat(bonus));
			Assert.Equal(180f, t.transform.eulerAngles.z, 1);
			Assert.True(g.Until(() => g.Find("Popup_Wheel(Clone)") == null, 5));
			Assert.True(g.Until(() => g.Find("Popup_DailyBonus(Clone)") != null, 2));
		}
	}
}
