/*
 * Each test builds a fresh TestGame in a using block, so Dispose resets the engine and stops the
 * server even when an assertion fails. Time moves only through Engine.Step, Engine.Run and Until,
 * which polls a condition between frames, and checks read the Vars singleton and the text of
 * objects found by path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Language, levels, number formats, Timer and CounterText, in the game as it runs.
public class RulesTests
{
	/// <summary>
	/// A property, so each use reads Vars.Instance of the game running now, where a static field in
	/// this class could keep the instance of an earlier game.
	/// </summary>
	static Vars V => Vars.Instance;

	[Fact]
	public void LanguageSwitchesEveryText()
	{
		// Set before TestGame loads the scene so the game starts in Turkish, and cleared in
		// finally so later tests start with the default.
		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "Turkish");
		try {
			using (var g = new TestGame()) {
				Assert.True(g.Until(() => g.Find("btn_facebook") != null));
				// Held across the switches below to show that a text whose view is not on screen
				// is refreshed as well.
				Text hidden = Engine.All().First(o => Engine.PathOf(o).EndsWith("tournament/info")).GetComponent<Text>();
				Assert.Equal("TR", V.defaultLanguageString);
				Assert.Equal("Facebook ile bağlan", g.TextOf("btn_facebook/label"));
				foreach (string lang in new[] { "EN", "TR", "EN" }) {
					GameManager.Instance.switchLanguage();
					bool en = lang == "EN";
					Assert.Equal(lang, V.defaultLanguageString);
					Assert.Equal(en ? "Connect with Facebook" : "Facebook ile bağlan", g.TextOf("btn_facebook/label"));
					Assert.Equal(en ? "Tournament" : "Turnuva", hidden.text); // on a hidden view too
					Assert.Equal(en ? "Close" : "Kapat", LocalizedString.getText(Lang.Texts.close));
					// A key absent from the tables comes back unchanged in either language.
					Assert.Equal("Only", LocalizedString.getText("Only"));
				}
			}
		} finally {
			Environment.SetEnvironmentVariable("UNITY_LANGUAGE", null);
		}
	}

	[Fact]
	public void LevelEdgesAndCoinFormats()
	{
		using (var g = new TestGame()) {
			// The condition never holds, so this just runs three seconds of frames.
			g.Until(() => false, 3);
			Assert.True(g.GuestLogin());
			RectTransform back = g.Find("level/back").GetComponent<RectTransform>(), bar = g.Find("level/back/bar").GetComponent<RectTransform>();
			// Levels start at 0, 10, 30 and 60 xp, and the bar fills by progress within the level:
			// xp 20 in level 2 (10 to 29) gives (20 - 10) / 20 = .5, and xp 59 in level 3 gives
			// 29/30.
			foreach (var (xp, level, part) in new[] { (0, 1, 0f), (9, 1, .9f), (10, 2, 0f), (20, 2, .5f), (29, 2, .95f), (30, 3, 0f), (59, 3, 29 / 30f), (60, 4, 0f) }) {
				V.myXp = xp;
				MainScreenManager.Instance.myVarsUpdated();
				Assert.Equal("Level " + level, g.TextOf("txt_level"));
				Assert.Equal(part * back.rect.width, bar.sizeDelta.x, 2);
			}
			V.totalDailyBonus = 0; // the daily bonus taken, the coins shown are the balance
			// Abbreviations cut rather than round: 999999 shows 999.9K and 2399999 shows 2.3M, a
			// whole thousand drops its decimal, and amounts below 1000 show in full.
			foreach (var (n, s) in new[] { (0, "0"), (950, "950"), (1000, "1K"), (1500, "1.5K"), (999999, "999.9K"), (2399999, "2.3M"), (1234567890, "1.2B") }) {
				g.Server.Command("coins " + n);
				Assert.True(g.Until(() => g.TextOf("txt_coins") == s), n + " shows " + g.TextOf("txt_coins"));
			}
			Engine.Send("MainScreen", "profile", null);
			Assert.True(g.Until(() => g.TextOf("lbl_coins") == "1,234,567,890"));
		}
	}

	[Fact]
	public void TicketTimeIsPadded()
	{
		using (var g = new TestGame()) {
			Engine.Step();
			Text Cell(TimeSpan left)
			{
				// The start time is written in server time, local now plus serverTimeDiff, in the
				// format given to setStartTime.
				TicketCell c = Utils.addGameObject("TicketCell", GameManager.Instance.gameObject).GetComponent<TicketCell>();
				c.setStartTime((DateTime.Now + V.serverTimeDiff + left).ToString("dd.MM.yyyy HH:mm:ss"));
				return c.lbl_date;
			}
			Text one = Cell(new TimeSpan(1, 3, 5, 10)), two = Cell(new TimeSpan(2, 0, 0, 43)), gone = Cell(TimeSpan.FromSeconds(-5));
			Engine.Step(2);
			// The shown time is one second below the offset given; hours are unpadded, minutes and
			// seconds have two digits, and Day becomes Days above one.
			Assert.Equal("1 Day + 3:05:09", one.text);
			Assert.Equal("2 Days + 0:00:42", two.text);
			Assert.Equal("Expired", gone.text);
		}
	}

	[Fact]
	public void TimerElapsedTicksAndDelete()
	{
		using (var g = new TestGame()) {
			Engine.Step();
			Timer t = GameManager.Instance.timer;
			var ticks = new List<int>();
			GameObject a = new GameObject("a"), b = new GameObject("b");
			// The last argument is snapOnSeconds; with false the callback gets the whole seconds
			// passed, once each second.
			t.addTimer("a", ticks.Add, a, false);
			int other = 0;
			t.addTimer("b", s => other++, b, true);
			Engine.Run(2.5f);
			Assert.Equal(2, t.getTimerElapsed("a"));
			Assert.Equal(new[] { 0, 1 }, ticks); // once a whole second, the seconds since the start
			Assert.True(other > 50); // snapOnSeconds ticks every fixed step
			a.SetActive(false);
			Engine.Run(1);
			Assert.Equal(2, ticks.Count);
			a.SetActive(true);
			t.addTimer("a", ticks.Add, a, false); // the same name starts again
			Assert.Equal(0, t.getTimerElapsed("a"));
			Engine.Run(1.5f);
			Assert.Equal(1, t.getTimerElapsed("a"));
			t.deleteTimer("a");
			int n = ticks.Count;
			Engine.Run(2);
			Assert.Equal(0, t.getTimerElapsed("a"));
			Assert.Equal(n, ticks.Count);
			int count = t.timerCount;
			// Destroying an owner drops its timer within the next run, so the count falls by one.
			UnityEngine.Object.Destroy(b);
			Engine.Run(1.5f);
			Assert.Equal(count - 1, t.timerCount);
		}
	}

	[Fact]
	public void CounterCountsUpAndDownToItsEnd()
	{
		using (var g = new TestGame()) {
			GameObject go = new GameObject("counter", typeof(Text));
			go.GetComponent<Text>().text = "42";
			// Added after the text is set, so current starts at 42, read from that text.
			CounterText c = go.AddComponent<CounterText>();
			Assert.Equal(42, c.current);
			foreach (var (from, to, delay) in new[] { (0, 1000, 0f), (500, 0, 0.5f) }) {
				var seen = new List<int>();
				int done = 0;
				c.count(from, to, 123, delay, () => done++);
				for (int i = 0; i < 200; i++) {
					Engine.Step();
					seen.Add(int.Parse(c.text.text));
				}
				Assert.Equal(to, seen.Last());
				Assert.Equal(1, done);
				Assert.All(seen, v => Assert.InRange(v, Math.Min(from, to), Math.Max(from, to)));
				// The values pass 123 away from the start: 0 + 123 going up, 500 - 123 = 377 going
				// down.
				Assert.Contains(from < to ? 123 : 377, seen);
				// With a half-second delay the sixteenth frame still shows the start value.
				if (delay > 0)
					Assert.Equal(from, seen[15]);
			}
		}
	}
}
