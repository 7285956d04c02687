/*
 * Plays the board screen end to end against the scripted test server. Most facts log in as a guest
 * and join a game, then click UI objects by path and check sprites, texts and the shared Vars and
 * BoardScreenManager singletons. The server's commands act for the opponent and the backend,
 * sending chat, gifts, rolls, coin changes and game ends. Click and Until advance the engine until
 * the UI catches up. The singletons carry state from step to step, so the order of steps inside
 * each fact matters.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	static BoardScreenManager B => BoardScreenManager.Instance;
	static Vars V => Vars.Instance;
	static GameObject F(string n) => Engine.Find(n);
	static string Img(string n) => F(n)?.GetComponent<Image>().sprite?.name;
	static Button Row(string n) => F("list/" + n).GetComponent<Button>();
	static float Y(string n) => F(n).GetComponent<RectTransform>().anchoredPosition.y;

	static TestGame Join()
	{
		var g = new TestGame();
		Assert.True(g.GuestLogin());
		g.Server.Command("join");
		// Waits until the board screen is enabled and PulManager holds 30 puls, then lets half a
		// second pass before the fact acts.
		Assert.True(g.Until(() => B.isActiveAndEnabled && PulManager.Instance.puls.Count == 30));
		Engine.Run(0.5f);
		return g;
	}

	static void Click(TestGame g, string n)
	{
		// Until gives false on timeout, and the && then skips the click; the 0.4 s run afterwards
		// lets the UI react before the next assert.
		Assert.True(g.Until(() => F(n) != null) && Engine.Click(n));
		Engine.Run(0.4f);
	}

	[Fact]
	public void ChatAndGiftPanel()
	{
		using (var g = Join()) {
			Click(g, "btn_chat");
			// Without VIP the text input is locked: the lock icon shows and send is disabled, so
			// only emojis and phrases go out.
			Assert.NotNull(F("chat/lockIcon"));
			Assert.False(F("chat/btn_send").GetComponent<Button>().interactable);
			Click(g, "btn_emoji");
			Click(g, "emojis/list/emoji_2");
			Assert.Equal("emoji_2", Img("messages/list/ChatCellNew(Clone)/img"));
			Assert.Equal("emoji_2", Img("baloonMe/img"));
			Click(g, "btn_pharses");
			Click(g, "pharses/list/pharse_2");
			Assert.Equal("Good luck!", g.TextOf("baloonMe/txt"));
			Assert.Contains(B.chatGiftPanel.chatScroller.content.GetComponentsInChildren<Text>(), t => t.text == "Good luck!");

			// say sends opponent text; a #emo_ prefix becomes an emoji, so #emo_3 shows emoji_3,
			// and gift 32 shows the gift_2 sprite.
			g.Server.Command("say hello there");
			Assert.True(g.Until(() => g.TextOf("baloonOpp/txt") == "hello there"));
			g.Server.Command("say #emo_3");
			Assert.True(g.Until(() => Img("baloonOpp/img") == "emoji_3"));
			g.Server.Command("gift 32");
			Assert.True(g.Until(() => Img("baloonOpp/img") == "gift_2"));

			// A gift is bought and sent through the server: coins go down, the balance is spent again.
			double coins = V.myCoins;
			Click(g, "btn_gift");
			Click(g, "GiftCell(Clone)/btn_buy");
			Assert.True(g.Until(() => Img("baloonMe/img") == "gift_1" && V.myCoins == coins - 500));
			// The bought gift is product 31 (sprite gift_1) at 500 coins; sending it leaves a
			// balance of 0.
			Assert.Equal(0, V.myItems.Single(i => i.product_id == 31).balance);

			// A VIP may type text.
			V.vipExpireDate = DateTime.Now.AddDays(9).ToString("dd.MM.yyyy");
			Click(g, "btn_chat");
			Click(g, "ChatGiftPanel/btn_chat");
			Assert.Null(F("chat/lockIcon"));
			Assert.True(Engine.Type("inp_message", "hi all"));
			Assert.True(Engine.Click("chat/btn_send"));
			Assert.True(g.Until(() => g.TextOf("baloonMe/txt") == "hi all"));
		}
	}

	[Fact]
	public void OpponentInfoPanel()
	{
		using (var g = Join()) {
			var rt = B.playerInfo.GetComponent<RectTransform>();
			Click(g, "btn_info");
			// The info panel slides in and counts as fully shown once its anchored position
			// reaches zero.
			Assert.True(g.Until(() => rt.anchoredPosition == Vector2.zero));
			Assert.Equal("Robot", g.TextOf("PlayerInfo/txt_username"));
			Assert.Equal("100,000", g.TextOf("PlayerInfo/txt_coins"));
			Assert.Equal("1500", g.TextOf("PlayerInfo/txt_rating"));
			Assert.Equal("Robot_icon_design", Img("PlayerInfo/picture"));
			Click(g, "PlayerInfo/btn_close");
			Assert.True(g.Until(() => F("PlayerInfo") == null && F("BoardScreen/black") == null));
			Click(g, "btn_info");
			Click(g, "BoardScreen/black");
			Assert.True(g.Until(() => F("PlayerInfo") == null));
		}
	}

	[Fact]
	public void InGameStoreEquips()
	{
		using (var g = Join()) {
			g.Server.Command("roll 3 1 me");
			Assert.True(g.Until(() => V.myTurn));
			Click(g, "btn_store");
			Assert.False(Row("board_3").interactable);
			Assert.True(Row("dice_2").interactable);
			Click(g, "list/dice_2");
			Assert.True(g.Until(() => V.inUseDiceItem == 2));
			g.Server.Command("roll 2 5 me");
			// With dice_2 equipped, the dice faces take the gold_ sprites of the rolled values,
			// here 2 and 5.
			Assert.True(g.Until(() => Img("dice/diceA") == "gold_2" && Img("dice/diceB") == "gold_5"));

			g.Server.Command("coins 50000");
			Assert.True(g.Until(() => V.myCoins == 50000));
			Click(g, "btn_store");
			Click(g, "list/board_2");
			// board_2 costs 10,000 here: 50,000 drops to 40,000 as the skin is applied, and the
			// pieces get a matching black override sprite.
			Assert.True(g.Until(() => Img("zoom/board") == "board_2_skin" && V.myCoins == 40000));
			Assert.Equal("board_2_black", F("pieces/b6_0").GetComponent<Image>().overrideSprite.name);
		}
	}

	[Fact]
	public void GameEndResultsAndLobby()
	{
		using (var g = Join()) {
			const string P = "Popup_GameResults(Clone)/p/";
			g.Server.Command("end lose");
			Assert.True(g.Until(() => g.TextOf(P + "title/txt") == "You lost"));
			// A loss costs 100 coins, gives 1 XP and takes 12 rating, so 1500 becomes 1488.
			Assert.Equal("-100 coins", g.TextOf(P + "txt_message"));
			Assert.Equal("+1 XP points", g.TextOf(P + "xp/e"));
			Assert.Equal("-12 rating points lost", g.TextOf(P + "rating/e"));
			Assert.Equal("1488", g.TextOf(P + "rating/r/t"));
			// The opponent's rematch request; playing it starts a new game.
			string room = V.room.Name;
			Click(g, "rematch/btn_rematch");
			Assert.True(g.Until(() => V.room.Name != room && F("Popup_GameResults(Clone)") == null));
			// Five wins follow, the first on the rematch game and each later one after replay;
			// every win adds 2 XP.
			for (int i = 0; i < 5; i++) {
				if (i > 0)
					Click(g, P + "btn_replay");
				g.Server.Command("end win");
				Assert.True(g.Until(() => g.TextOf(P + "xp/e") == "+2 XP points"));
			}
			Assert.Equal("You win!", g.TextOf(P + "title/txt"));
			// XP is 1 from the loss plus 5 × 2, so 11. That passes level 1's 10, and the bar now
			// reads against level 2's 30.
			Assert.Equal("11 / 30", g.TextOf(P + "xp/t"));
			// The level-up popup is delayed: it is absent after 0.9 s and present once 1.1 s have
			// passed.
			Engine.Run(0.9f);
			Assert.Null(F("Popup_LevelUp(Clone)"));
			Engine.Run(0.2f);
			Assert.Equal("2", g.TextOf("Popup_LevelUp(Clone)/p/txt_level"));

			Click(g, P + "btn_exit");
			Assert.True(g.Until(() => MainScreenManager.Instance.isActiveAndEnabled && !B.gameObject.activeSelf && F("rematch") == null));
			Assert.Contains(g.Log, l => l.Contains("room removed"));
		}
	}

	[Fact]
	public void BottomNotifications()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			foreach (string n in new[] { "milestone 100 5000", "reward 3 20000", "leaderboard 5 9" }) {
				g.Server.Command("notify " + n);
				Engine.Run(0.5f);
			}
			Assert.Equal("+5,000", g.TextOf("milestone/txt_reward"));
			Assert.Equal("#3", g.TextOf("reward/txt_position"));
			Assert.Equal("#5", g.TextOf("leaderboard/txt_position"));
			// Position 5 from 9 is a rise of 4, shown with the up arrow.
			Assert.Equal("4", g.TextOf("leaderboard/txt_change"));
			Assert.NotNull(F("leaderboard/arrowUp"));
			Assert.True(Y("milestone") > Y("reward") && Y("reward") > Y("leaderboard"));
			// The commands went out 0.5 s apart. At 5.5 s the first notification is gone while the
			// second, aged 5 s, remains; by 6.7 s the later two have gone as well.
			Engine.Run(4);
			Assert.True(F("milestone") == null && F("reward") != null);
			Engine.Run(1.2f);
			Assert.True(F("reward") == null && F("leaderboard") == null);
		}
	}

	[Fact]
	public void MeshEffects()
	{
		using (var g = Join()) {
			var board = B.assets.board;
			// The board mesh is a single quad, 900 by 720 around its centre.
			Assert.Equal(4, board.vertices.Count);
			Assert.Equal(new Vector3(-450, -360), board.vertices[0].position);
			Assert.Equal(new Vector3(450, 360), board.vertices[2].position);

			Engine.Load("Popups/Popup_LevelUp", B.transform);
			Engine.Step(2);
			var v = F("Popup_LevelUp/p/title").GetComponent<Text>().vertices;
			Assert.Equal(4, v.Count);
			// The first two vertices carry different colours, so the effect does not colour the
			// title evenly.
			Assert.Equal(new Color32(255, 153, 0, 255), (Color32)v[0].color);
			Assert.Equal(new Color32(255, 230, 128, 255), (Color32)v[1].color);
		}
	}

	[Fact]
	public void StoreStatesFromMyItems()
	{
		using (var g = new TestGame()) {
			Assert.True(g.GuestLogin());
			Action open = () => { Click(g, "btn_menu"); Click(g, "store_icon"); };
			open();
			Assert.NotNull(F("list/luck_1/btn_buy"));
			Assert.NotNull(F("list/dice_1/btn_use"));
			Click(g, "list/luck_1");
			// Buying luck_1 adds product 21 to myItems with a balance of 5.
			Assert.True(g.Until(() => V.myItems.Any(i => i.product_id == 21 && i.balance == 5)));
			open();
			Assert.NotNull(F("list/luck_1/view_inUse"));
			// Clicking an item in use takes it off and swaps its view for a use button; this holds
			// after closing and reopening.
			Click(g, "list/luck_1");
			Assert.NotNull(F("list/luck_1/btn_use"));
			Click(g, "Store/btn_close");
			open();
			Assert.NotNull(F("list/luck_1/btn_use"));
			Assert.Equal("X5", g.TextOf("list/luck_1/txt_count"));
			Assert.NotNull(F("list/dice_2/btn_buy"));
		}
	}
}
