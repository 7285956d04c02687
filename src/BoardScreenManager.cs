/*
 * Runs one backgammon game on screen and keeps its state in the shared Vars singleton. openGame
 * has to come first: it sets board_initialized, without which roomVarsUpdated ignores dice
 * updates, and it zeroes turnNumber so the next roll is treated as the opening roll. Each roll
 * goes from roomVarsUpdated through a DiceManager animation into turnStarted, which gives the dice
 * to PulManager and switches the timers. pieceMove spends one die per move, sends the move to the
 * server and ends the turn when nothing is left to play. gameEnded shows the result popup, and
 * closeBoard clears the flags and returns to the main screen.
 */
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game screen: board, pieces, dice, timers, chat and gifts. Slots are in order 1..24; I play the right side (black).
public class BoardScreenManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it points at the last BoardScreenManager that woke.
	/// </summary>
	static BoardScreenManager instance;
	public static BoardScreenManager Instance { get { return instance; } }

	public Slot[] slots;
	public Button btn_swapzar, btn_chat, btn_store, btn_info, btn_exit;
	public GameObject black;
	public BoardAssets assets;
	public PlayerTimer timerMe, timerOpp;
	public PlayerInfoInGame playerInfo;
	public ChatGiftPanel chatGiftPanel;
	public ChatMessageBaloon baloonMe, baloonOpp;
	public PinchZoom pinchZoom;
	public Text txt_myName, txt_oppName, txt_bet;
	public Image img_opp;

	UnityAction blackHide;
	bool darkNumbers;
	string oppUser = string.Empty;

	void Awake()
	{
		instance = this;
		// Slot numbers come from array order, 1 to slots.Length, and each slot's label shows its
		// number.
		for (int i = 0; i < slots.Length; i++) {
			slots[i].slotNo = i + 1;
			Text t = slots[i].GetComponentInChildren<Text>();
			if (t != null)
				t.text = (i + 1).ToString();
		}
	}

	void Start()
	{
		btn_swapzar.onClick.AddListener(() => DiceManager.Instance.swapDices());
		btn_chat.onClick.AddListener(() => chatGiftPanel.show());
		btn_store.onClick.AddListener(() => DorvitecStore.Instance.show(gameObject));
		btn_info.onClick.AddListener(infoClicked);
		btn_exit.onClick.AddListener(() => GameManager.Instance.backToLobby());
		Button b = black.GetComponent<Button>();
		if (b != null)
			b.onClick.AddListener(blackClicked);
		black.SetActive(false);
		// The board hides itself at start unless Vars already marks a game as open.
		if (!Vars.Instance.board_initialized)
			gameObject.SetActive(false);
	}

	public void openGame(Room room)
	{
		Vars v = Vars.Instance;
		// Game flags are reset here. The old rating is kept so it can be compared with the rating
		// after the game.
		v.room = v.lastJoinedRoom = room;
		v.board_initialized = v.gameStarted = v.checking_turns = v.reclickEnable = true;
		v.gameEnd = v.myTurn = v.automove_rurnning = false;
		v.turnNumber = 0;
		v.oldRating = v.myRating;
		// Without a room variable "b", the bet left over from before is shown unchanged.
		if (room.ContainsVariable("b"))
			v.bet = room.GetVariable("b").GetIntValue();
		txt_bet.text = Utils.numberFormat(v.bet);
		// The opponent is the first user who is not me. The shown name falls back to the login
		// name when the user has no "name" variable.
		User opp = room.UserList.Find(u => !u.IsItMe);
		oppUser = opp == null ? string.Empty : opp.Name;
		v.oppname = opp != null && opp.ContainsVariable("name") ? opp.GetVariable("name").GetStringValue() : oppUser;
		txt_oppName.text = v.oppname;
		txt_myName.text = v.myName;
		// Country "RB" gets the robot icon.
		if (opp != null && opp.ContainsVariable("country") && opp.GetVariable("country").GetStringValue() == "RB")
			img_opp.sprite = Utils.loadSprite("Robot_icon_design");

		MainScreenManager.Instance.gameObject.SetActive(false);
		gameObject.SetActive(true);
		pinchZoom.transform.localScale = Vector3.one;
		PulManager.Instance.setupPuls();
		changeInUseBoard();
		changeInUseDices();
		DiceManager.Instance.setLeftDiceItem(DorvitecStore.Instance.actualItemPackage.getStandartDice());
		DiceManager.Instance.removeDices();
		btn_swapzar.gameObject.SetActive(false);
		chatGiftPanel.clearChats();
		chatGiftPanel.addSendListener(sendChat);
		Utils.playSound(GameManager.Instance.sound_startgame);
	}

	// "d" changed: a roll for the "t" player; the first roll of a game is the opening roll, won by the "t" player.
	public void roomVarsUpdated(Room room, List<string> changedVars)
	{
		// Updates are ignored unless the board is open, "d" is among the changed variables and the
		// room has a "t" (dice owner) variable.
		if (!Vars.Instance.board_initialized || !changedVars.Contains("d") || !room.ContainsVariable("t"))
			return;
		// Commas are removed, so "3,5" becomes "35" and gives d1 = 3, d2 = 5. A string shorter
		// than two characters, or with a leading character below '1', is dropped.
		string d = room.GetVariable("d").GetStringValue().Replace(",", "");
		if (d.Length < 2 || d[0] < '1' || d[1] < '1')
			return;
		int d1 = d[0] - '0', d2 = d[1] - '0';
		Vars v = Vars.Instance;
		v.dice_owner = room.GetVariable("t").GetStringValue();
		bool mine = v.dice_owner == GameManager.Instance.sfs.MySelf.Name;
		v.dice1 = d1;
		v.dice2 = d2;
		v.myTurn = false;
		v.checking_turns = true;
		DiceManager dm = DiceManager.Instance;
		dm.OnAnimationStart();
		// The post-increment makes only the first accepted roll after openGame the opening roll.
		// There the higher die goes second when the roll is mine and first otherwise: my roll of 5
		// and 2 plays (2, 5), the opponent's plays (5, 2).
		if (v.turnNumber++ == 0) {
			int hi = Mathf.Max(d1, d2), lo = Mathf.Min(d1, d2);
			// For the opening roll and my own rolls, turnStarted waits for the animation to
			// finish. For an opponent's roll it runs at once.
			dm.playFirstDices(mine ? lo : hi, mine ? hi : lo, () => turnStarted(mine));
		} else if (mine) {
			dm.playRight(d1, d2, () => turnStarted(true));
		} else {
			dm.playLeft(d1, d2);
			turnStarted(false);
		}
	}

	/// <summary>
	/// myTurn becomes true only here, after any animation, so moves cannot start while the dice are
	/// still rolling.
	/// </summary>
	void turnStarted(bool mine)
	{
		Vars v = Vars.Instance;
		v.myTurn = mine;
		v.checking_turns = v.automove_rurnning = false;
		PulManager pm = PulManager.Instance;
		// The dice list is cleared on every turn, so during the opponent's turn PulManager holds
		// no dice of mine.
		pm.dice.Clear();
		(mine ? timerMe : timerOpp).run();
		stopTimer(mine ? timerOpp : timerMe);
		if (!mine) {
			btn_swapzar.gameObject.SetActive(false);
			return;
		}
		// My dice are loaded. If PulManager finds no legal move, the turn ends immediately.
		pm.setDice(v.dice1, v.dice2);
		DiceManager.Instance.setDicesNotPlayed();
		if (!pm.hasAnyMove())
			endMyTurn();
	}

	void stopTimer(PlayerTimer t)
	{
		t.pause(true);
		t.myTurn(false);
	}

	/// <summary>
	/// Ends my turn locally only: it marks the dice as played and stops my timer, and sends nothing
	/// to the server.
	/// </summary>
	void endMyTurn()
	{
		Vars.Instance.myTurn = false;
		PulManager.Instance.dice.Clear();
		DiceManager.Instance.setDicesPlayed();
		stopTimer(timerMe);
	}

	// to 0 from a tap: the board picks the target (the front die first, see swapDices). Each move of mine goes to the server.
	public void pieceMove(Pul pul, int from, int to, bool dragged, bool opponent)
	{
		PulManager pm = PulManager.Instance;
		if (opponent) {
			pm.applyMove(pul, to);
			Utils.playSound(GameManager.Instance.sound_pul);
			return;
		}
		DiceManager dm = DiceManager.Instance;
		if (!dragged)
			to = pm.tapTarget(from, dm.swapped ? dm.dice2Value : dm.dice1Value);
		int die = to < 0 ? 0 : pm.dieFor(from, to);
		pm.normalizeSlotTextColors();
		if (die == 0) {
			pm.movePulToSlot(pul, from, true);
			return;
		}
		pm.useDie(die);
		pm.applyMove(pul, to);
		Utils.playSound(GameManager.Instance.sound_pul);
		SFSObject o = new SFSObject();
		o.PutInt("from", from);
		o.PutInt("to", to);
		Utils.sendExtRequest("move", o);
		if (pm.dice.Count == 0 || !pm.hasAnyMove())
			endMyTurn();
		else if (pm.dice.Count <= 2)
			dm.setDicePlayed(die);
	}

	public void opponentMoved(int from, int to)
	{
		// The opponent's piece is the last white piece on the source slot. If that slot has no
		// white piece, nothing happens.
		List<Pul> l = PulManager.Instance.getPulsOfSlot(from).FindAll(p => p.color == Constants.PUL_WHITE);
		if (l.Count > 0)
			pieceMove(l[l.Count - 1], from, to, false, true);
	}

	public void gameEnded(ISFSObject p)
	{
		Vars v = Vars.Instance;
		bool win = p.GetUtfString("w") == GameManager.Instance.sfs.MySelf.Name;
		v.gameEnd = true;
		v.myTurn = false;
		v.lastgame_isWinner = win;
		// Ratings change only when the result carries "or" or "r"; otherwise the values set
		// earlier stay.
		if (p.ContainsKey("or"))
			v.oldRating = p.GetInt("or");
		if (p.ContainsKey("r"))
			v.myRating = p.GetInt("r");
		stopTimer(timerMe);
		stopTimer(timerOpp);
		if (win)
			Utils.playSound(GameManager.Instance.sound_win);
		// Coins come from "puan", defaulting to 0. Only a positive amount gets a plus: 50 gives
		// "+50 coins", -20 gives "-20 coins", and 0 gives "0 coins".
		int coins = p.ContainsKey("puan") ? p.GetInt("puan") : 0;
		GameResults gr = new GameResults { isWinner = win, message = (coins > 0 ? "+" : "") + coins + " " + LocalizedString.getText(Lang.Texts.coins) };
		Popup_GameResults pop = PopupManager.popup_gameResults(gr, gameObject);
		// Replay closes the popup and asks the server for a rematch with an empty object.
		pop.btn_replay.onClick.AddListener(() => { pop.close(); Utils.sendExtRequest("rematch", new SFSObject()); });
		pop.btn_exit.onClick.AddListener(() => { pop.close(); GameManager.Instance.backToLobby(); });
	}

	public void closeBoard()
	{
		Vars v = Vars.Instance;
		// Clearing board_initialized makes later dice updates ignored. blackClicked runs any
		// pending hide action before the board goes away.
		v.board_initialized = v.gameStarted = v.myTurn = false;
		v.turnNumber = 0;
		if (black.activeSelf)
			blackClicked();
		DiceManager.Instance.removeDices();
		gameObject.SetActive(false);
		MainScreenManager.Instance.gameObject.SetActive(true);
		MainScreenManager.Instance.myVarsUpdated();
	}

	void infoClicked()
	{
		SFSObject o = new SFSObject();
		// Asks for the opponent's profile by user name, which is empty when no opponent was found.
		o.PutUtfString("u", oppUser);
		Utils.sendExtRequest("info", o);
	}

	void sendChat(string msg)
	{
		if (!string.IsNullOrEmpty(msg))
			GameManager.Instance.sfs.Send(new PublicMessageRequest(msg));
	}

	public void showBlack(UnityAction hide)
	{
		// Only one hide action is held. A second showBlack replaces the first.
		blackHide = hide;
		black.SetActive(true);
	}

	public void blackClicked()
	{
		black.SetActive(false);
		// The action is cleared before it is called, so if it calls showBlack again, the new
		// action is kept.
		UnityAction a = blackHide;
		blackHide = null;
		if (a != null)
			a();
	}

	public void changeInUseDices()
	{
		DorvitecStoreItemPackage pk = DorvitecStore.Instance.actualItemPackage;
		DorvitecStoreItem it = pk.getItemByID(Vars.Instance.inUseDiceItem);
		// Falls back to the standard dice when the in-use item is missing or is not in the DICES
		// category.
		DiceManager.Instance.setRightDiceItem(it != null && it.category == DorvitecStoreItem.Category.DICES ? it : pk.getStandartDice());
	}

	// The board skin: board and piece sprites, and light or dark slot numbers to match its text colour.
	public void changeInUseBoard()
	{
		DorvitecStoreItem it = DorvitecStore.Instance.actualItemPackage.getBoardItemByID(Vars.Instance.inUseBoardItem);
		DorvitecStoreBoardItem bi = it == null ? null : it.GetComponent<DorvitecStoreBoardItem>();
		darkNumbers = false;
		if (bi != null) {
			Color c = bi.color_text;
			// A text colour whose channels sum below 1.5 counts as dark. For example, (0.2, 0.2,
			// 0.2) sums to 0.6 and gives dark slot numbers.
			darkNumbers = c.r + c.g + c.b < 1.5f;
			Image bo = bi.boardObject == null ? null : bi.boardObject.GetComponentInChildren<Image>();
			if (bo != null)
				assets.board.sprite = bo.sprite;
			assets.pul_dark.sprite = bi.black;
			assets.pul_light.sprite = bi.white;
			foreach (Pul p in PulManager.Instance.puls)
				p.GetComponent<Image>().overrideSprite = p.color == Constants.PUL_BLACK ? bi.black : bi.white;
		}
		foreach (Slot s in slots) {
			SwitchTextColor sw = s.GetComponentInChildren<SwitchTextColor>();
			if (sw == null)
				continue;
			if (darkNumbers)
				sw.switchToDarkColor();
			else
				sw.switchToLightColor();
		}
	}

	public Color colorForSlotNumber()
	{
		SwitchTextColor sw = slots[0].GetComponentInChildren<SwitchTextColor>();
		// The colour is read from the first slot's switcher, or white when that slot has none.
		return sw == null ? Color.white : darkNumbers ? sw.darkColor : sw.lightColor;
	}

	public void connectionLost()
	{
		PopupManager.popup_messageWithButton(LocalizedString.getText(Lang.Texts.noServerConnection), GameManager.Instance.connectionLostResume, GameManager.Instance.connectionLostResume, gameObject);
	}

	public void giftReceived(DorvitecStoreItem item)
	{
		baloonOpp.show(string.Empty, item.icon.sprite);
	}

	public void giftSended(DorvitecStoreItem item)
	{
		baloonMe.show(string.Empty, item.icon.sprite);
	}

	public void pushNotificationReceived(string title, string message, string lobby)
	{
		PopupManager.popup_message(message, gameObject);
	}
}
