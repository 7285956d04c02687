using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests
{
	const string K = Constants.PUL_BLACK, W = Constants.PUL_WHITE;
	static PulManager P => PulManager.Instance;
	static DiceManager D => DiceManager.Instance;
	static BoardScreenManager B => BoardScreenManager.Instance;
	static Vars V => Vars.Instance;
	static Vector2 At(string n) => Engine.Find(n).GetComponent<RectTransform>().anchoredPosition;
	static Vector2 A => D.diceA.GetComponent<RectTransform>().anchoredPosition;
	static Vector2 Bd => D.diceB.GetComponent<RectTransform>().anchoredPosition;
	static float Alpha(DiceNew d) => d.image.color.a;

	static TestGame Join()
	{
		var g = new TestGame();
		Assert.True(g.Until(() => g.Log.Contains("GoogleAnalyticsV4: LogScreen Login") && Engine.Find("LoginPopup").transform.position.y > 539));	// slid in
		Assert.True(g.GuestLogin());
		g.Server.Command("join");
		Assert.True(g.Until(() => B.isActiveAndEnabled && P.puls.Count == 30));
		return g;
	}

	// Rolls for me and waits until my turn is on and the dice are still.
	static void Roll(TestGame g, string dice)
	{
		g.Server.Command("roll " + dice + " me");
		Assert.True(g.Until(() => !V.myTurn) && g.Until(() => V.myTurn && V.reclickEnable && !V.automove_rurnning));
	}

	// Taps (or drags, with x,y) a piece, then waits out the re-click lock.
	static void Move(string piece, float x = -1, float y = 0)
	{
		Assert.True(x < 0 ? Engine.Click(piece) : Engine.Drag(piece, x, y));
		Engine.Run(0.6f);
	}

	[Fact]
	public void JoinRollsSwapAndTimer()
	{
		using (var g = Join()) {
			var want = new Dictionary<int, int> { { 24, 2 }, { 13, 5 }, { 8, 3 }, { 6, 5 } };
			foreach (var kv in want) {
				Assert.Equal(kv.Value, P.count(kv.Key, K));
				Assert.Equal(kv.Value, P.count(25 - kv.Key, W));
			}
			foreach (var p in P.puls) {
				var c = new Vector3[4];
				P.getSlot(p.slotNo).GetComponent<RectTransform>().GetWorldCorners(c);
				Assert.InRange(p.transform.position.x, c[0].x, c[3].x);
				Assert.InRange(p.transform.position.y, c[0].y, c[1].y);
			}
			Assert.Equal("Robot", g.TextOf("opp/txt_name"));
			Assert.Equal("Robot_icon_design", Engine.Find("opp/img").GetComponent<Image>().sprite.name);

			// The opening roll comes out of the centre, then goes to the winner's (my) side.
			g.Server.Command("roll 3 5 me");
			Assert.True(g.Until(() => Engine.Find("dice/diceA") != null));
			Assert.True(A.y < -250 && Bd.y > 250);
			Assert.True(g.Until(() => A == At("end_C_A_1") && Bd == At("end_C_B_1")));
			Assert.False(V.myTurn);
			Assert.True(g.Until(() => A == At("end_R_A_1") && Bd == At("end_R_B_1") && V.myTurn));
			Assert.NotNull(Engine.Find("btn_swapzar"));

			// My timer ring shows and runs down; the opponent's stays hidden.
			Engine.Run(1);
			float f = B.timerMe.timerCircle.fillAmount;
			Engine.Run(1);
			Assert.InRange(f - B.timerMe.timerCircle.fillAmount, 0.02f, 0.05f);
			Assert.Equal(1, B.timerMe.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(0, B.timerOpp.GetComponent<CanvasGroup>().alpha);

			Assert.True(Engine.Click("btn_swapzar"));
			Engine.Run(0.4f);
			Assert.True(A == At("end_R_B_1") && Bd == At("end_R_A_1"));
			Assert.True(Engine.Click("btn_swapzar"));
			Engine.Run(0.4f);
			Assert.True(A == At("end_R_A_1"));

			// The opponent's roll goes to the left; the timers change hands.
			g.Server.Command("roll 4 2 opp");
			Assert.True(g.Until(() => A.x < -380));
			Assert.True(g.Until(() => A == At("end_L_A_1") && Bd == At("end_L_B_1")));
			Engine.Run(0.5f);
			Assert.Equal(0, B.timerMe.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(1, B.timerOpp.GetComponent<CanvasGroup>().alpha);
			Assert.Null(Engine.Find("btn_swapzar"));
		}
	}

	[Fact]
	public void PieceMoves()
	{
		using (var g = Join()) {
			Roll(g, "3 5");
			// Drag from 13 to 11: 10 and 8 are green, 11 turns yellow; the drop there snaps back.
			var seen = new List<string>();
			Action look = () => seen.Add(string.Join(",", B.slots.Select(s => s.GetComponentInChildren<Text>().color is var c && c == Color.green ? "g" + s.slotNo : c == Color.yellow ? "y" + s.slotNo : null).Where(x => x != null)));
			Engine.FrameUpdate += look;
			Move("b13_4", 260, 340);
			Engine.FrameUpdate -= look;
			Assert.Contains("g8,g10", seen);
			Assert.Contains("g8,g10,y11", seen);
			Assert.Equal(5, P.count(13, K));
			Assert.Equal(new Vector3(200, 620, 0), Engine.Find("b13_4").transform.position);
			Assert.All(B.slots, s => Assert.Equal(B.colorForSlotNumber(), s.GetComponentInChildren<Text>().color));

			// A drop on green moves, by the 5; that die greys out.
			Move("b13_4", 440, 340);
			Assert.Equal(4, P.count(8, K));
			Assert.Contains("server: move 13 8", g.Log);
			Assert.True(Alpha(D.diceB) == 0.5f && Alpha(D.diceA) == 1);
			// A tap moves by the 3 and ends my turn.
			Move("b6_4");
			Assert.Equal(1, P.count(3, K));
			Assert.Contains("server: move 6 3", g.Log);
			Assert.False(V.myTurn);
			Assert.Equal(0.5f, Alpha(D.diceA));

			// The opponent's moves; meanwhile neither white nor black pieces take input.
			g.Server.Command("roll 3 1 opp");
			Engine.Run(1.5f);
			g.Server.Command("move 1 4");
			g.Server.Command("move 17 18");
			Engine.Run(0.5f);
			Assert.Equal(1, P.count(4, W));
			Assert.Equal(1, P.count(18, W));
			Move("b8_3");
			Move("w4_0", 590, 340);
			Assert.Equal(4, P.count(8, K));
			Assert.Equal(1, P.count(4, W));

			// A lone white piece is hit to the bar.
			Roll(g, "2 1");
			Assert.Equal(new List<int> { 4, 5 }, P.legalTargets(6));
			Move("b6_3");
			Assert.Equal(0, P.count(4, W));
			Assert.Equal(1, P.count(0, W));
			Assert.Equal(1, P.count(4, K));
			Move("w0_0");
			Assert.Equal(1, P.count(0, W));
		}
	}

	[Fact]
	public void MoveRules()
	{
		using (var g = Join()) {
			// Opening roll: the opponent's win puts the dice on the left, mine on the right.
			g.Server.Command("roll 3 5 opp");
			Assert.True(g.Until(() => A == At("end_L_A_1") && Bd == At("end_L_B_1"), 5));
			Assert.False(V.myTurn);
			Roll(g, "6 5");
			Assert.Equal(At("end_R_A_1"), A);
			// 24-5=19 is closed (five white pieces); 18, 7 and 8 are open.
			Assert.Equal(new List<int> { 18 }, P.legalTargets(24));
			Assert.Equal(new List<int> { 7, 8 }, P.legalTargets(13));
			Move("b24_1");
			Assert.Equal(1, P.count(18, K));

			// Doubles give four moves.
			Roll(g, "2 2");
			for (int i = 0; i < 4; i++) {
				Assert.True(V.myTurn);
				Move("b13_0");
			}
			Assert.False(V.myTurn);
			Assert.Equal(4, P.count(11, K));

			// All black home: bearing off takes a piece off the board.
			foreach (var p in P.puls.Where(p => p.color == K && p.slotNo > 6).ToList())
				P.movePulToSlot(p, 5, false);
			Roll(g, "6 4");
			// 6 bears off by the 6; 5 may not while 6 is held, and 5-4=1 is closed.
			Assert.Equal(new List<int> { 0, 2 }, P.legalTargets(6));
			Assert.Empty(P.legalTargets(5));
			Move("b6_4");
			Assert.Equal(1, P.puls.Count(p => p.toplanmis));
			Assert.Contains("server: move 6 0", g.Log);
		}
	}

	[Fact]
	public void WheelZoomsTheBoard()
	{
		using (var g = Join()) {
			var z = B.pinchZoom.transform;
			Engine.Scroll(1);
			Engine.Step();
			Assert.Equal(1.1f, z.localScale.x, 3);
			Assert.Equal(new Vector3(545, 540, 0), z.position);
			Engine.Scroll(-1);
			Engine.Step();
			Assert.Equal(1f, z.localScale.x, 3);
		}
	}
}
