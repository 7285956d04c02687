/*
 * Turns SmartFox client events into shared game state and screen changes. Handlers read each
 * event's Params, store results on the Vars singleton, and pass display work to the board, main
 * screen, popup and notification managers. Rooms are told apart by name and variables: a "t_"
 * prefix marks a tournament, a variable "s" marks a default room, and any other room is a game
 * room. Extension answers are dispatched by command name, and each one resets
 * GameManager.lastPingPong.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using SimpleJSON;
using UnityEngine;

// The SmartFox event handlers that GameManager.addListeners registers; each does its event's work.
public class SmartFoxEvents
{
	static SmartFoxEvents instance;
	/// <summary>
	/// Created on first access; later calls return the same object.
	/// </summary>
	public static SmartFoxEvents Instance { get { return instance ?? (instance = new SmartFoxEvents()); } }

	/// <summary>
	/// JsonUtility cannot parse a top-level array, so arr wraps the text as field a of this class.
	/// </summary>
	[Serializable] class L<T> { public T[] a; }

	// A JSON array sent as text under key k, read through JsonUtility.
	static T[] arr<T>(ISFSObject d, string k)
	{
		// A missing key, a null or an empty string gives an empty array. Otherwise "[1,2]" becomes
		// {"a":[1,2]} and a is returned; malformed text makes JsonUtility throw.
		string s = d.ContainsKey(k) ? d.GetUtfString(k) : null;
		return string.IsNullOrEmpty(s) ? new T[0] : JsonUtility.FromJson<L<T>>("{\"a\":" + s + "}").a;
	}

	static void log(string s) { Debug.Log("SFS: " + s); }

	/// <summary>
	/// A game room is neither a tournament (t_ prefix) nor a default room (variable s).
	/// </summary>
	static bool isGameRoom(Room r) { return !r.Name.StartsWith("t_") && !r.ContainsVariable("s"); }

	// The screen on top: the board while a game is open, otherwise the main screen.
	static GameObject screen { get { return BoardScreenManager.Instance.gameObject.activeSelf ? BoardScreenManager.Instance.gameObject : MainScreenManager.Instance.gameObject; } }

	/// <summary>
	/// These handlers only write to the log and change no state.
	/// </summary>
	public void onConnectionAttemp(BaseEvent e) { log("connection attempt"); }
	public void onUserEnterRoom(BaseEvent e) { log("user " + ((User)e.Params["user"]).Name + " entered " + ((Room)e.Params["room"]).Name); }
	public void onObjectMessage(BaseEvent e) { log("object message"); }
	public void onGroupSubscribed(BaseEvent e) { log("group subscribed"); }
	public void onGroupUnsubscribed(BaseEvent e) { log("group unsubscribed"); }
	public void onGroupSubscribeError(BaseEvent e) { log("group subscribe error"); }
	public void OnConnectionRetry(BaseEvent e) { log("connection retry"); }
	public void OnConnectionResume(BaseEvent e) { log("connection resume"); }
	public void onSocketError(BaseEvent e) { log("socket error " + e.Params["errorMessage"]); }

	public void onConnection(BaseEvent e)
	{
		// A failed attempt takes the connection-lost path, so it shares the single-message rule.
		if ((bool)e.Params["success"]) {
			log("connected");
			GameManager.Instance.onConnection(e);
		} else {
			log("connection failed");
			onConnectionLost(e);
		}
	}

	// Shown once until a reconnect clears Vars.connectionLostShown.
	public void onConnectionLost(BaseEvent e)
	{
		log("connection lost");
		Vars v = Vars.Instance;
		// Cleared on every call, even when the message is suppressed below.
		v.isLoggedIn = false;
		if (v.connectionLostShown)
			return;
		v.connectionLostShown = true;
		// The board handles the loss when it is active and enabled; otherwise the main screen
		// does.
		if (BoardScreenManager.Instance.isActiveAndEnabled)
			BoardScreenManager.Instance.connectionLost();
		else
			MainScreenManager.Instance.connectionLost();
	}

	public void onLogin(BaseEvent e)
	{
		Vars v = Vars.Instance;
		GameManager gm = GameManager.Instance;
		ISFSObject d = (ISFSObject)e.Params["data"];
		// Captured before it is cleared below, so loggedIn can still tell a relogin from a first
		// login.
		bool relogin = v.relogin;
		log("logged in as " + ((User)e.Params["user"]).Name);
		v.isLoggedIn = v.loggedIn = true;
		v.relogin = v.connectionLostShown = false;
		v.username = ((User)e.Params["user"]).Name;
		gm.lastPingPong = 0;
		List<Room> rooms = new List<Room>();
		// Only rooms carrying variable s become the default rooms.
		foreach (Room r in gm.sfs.RoomList)
			if (r.ContainsVariable("s"))
				rooms.Add(r);
		v.defaultRooms = rooms.ToArray();
		// A missing or empty key gives an empty array rather than an error.
		v.myItems = arr<Vars.MyItem>(d, "items");
		v.storePrices = arr<StoreItem>(d, "prices");
		v.myTickets = new List<TournamentTicket>(arr<TournamentTicket>(d, "tickets"));
		v.db_day = d.GetInt("db_day");
		v.dailyBonusForLoginBonus = d.GetInt("db_amount");
		v.totalDailyBonus = d.GetInt("db_total");
		v.friends_count = d.GetInt("friends");
		// The daily login bonus counts as available only when the total is positive.
		v.hasDailyLoginBonus = v.totalDailyBonus > 0;
		v.collectBonusSeconds = d.GetInt("collect");
		v.vipExpireDate = d.GetUtfString("vip");
		// Falls back to an empty JSON array, so the purchaser registers no products instead of
		// reading a missing key.
		v.products = JSON.Parse(d.ContainsKey("products") ? d.GetUtfString("products") : "[]");
		// Only on iOS, and only when none exists yet, so a relogin reuses the existing purchaser.
		if (Utils.isIos() && v.purchaser == null)
			v.purchaser = new Purchaser();
		// The reply arrives as the getDate case of onExtensionResponse, which sets serverTimeDiff.
		Utils.sendExtRequest("getDate", new SFSObject());
		gm.updateMyCoins();
		if (gm.loginPopup != null && gm.loginPopup.gameObject.activeSelf)
			gm.loginPopup.remove();
		PopupManager.closePops();
		MainScreenManager.Instance.loggedIn(relogin);
	}

	public void onLoginError(BaseEvent e)
	{
		log("login error " + e.Params["errorCode"] + " " + e.Params["errorMessage"]);
		GameManager.Instance.onLoginError(e);
		// Joining with an empty string turns the code into text whatever its type. Code 2 shows no
		// message; any other code closes the removable popups and shows the server's text.
		if ("" + e.Params["errorCode"] != "2") {
			PopupManager.closePops();
			PopupManager.popup_message("" + e.Params["errorMessage"], GameManager.Instance.gameObject);
		}
	}

	public void onUserVarsUpdate(BaseEvent e)
	{
		// Only my own variable changes refresh the coin display.
		if (((User)e.Params["user"]).IsItMe)
			GameManager.Instance.updateMyCoins();
	}

	public void onJoin(BaseEvent e)
	{
		Room r = (Room)e.Params["room"];
		log("joined " + r.Name);
		// Every joined room is recorded, including default rooms that match neither branch.
		Vars.Instance.lastJoinedRoom = r;
		// Tournament names are tested first; isGameRoom would reject them anyway.
		if (r.Name.StartsWith("t_")) {
			Vars.Instance.tournament_room = r;
			MainScreenManager.Instance.showTournament(r);
		} else if (isGameRoom(r)) {
			Vars.Instance.room = r;
			// Removable popups close before the board opens, so none of them stay over it.
			PopupManager.closePops();
			BoardScreenManager.Instance.openGame(r);
		}
	}

	public void onJoinError(BaseEvent e)
	{
		log("join error " + e.Params["errorMessage"]);
		PopupManager.closePops();
		PopupManager.popup_message("" + e.Params["errorMessage"], screen);
	}

	public void onRoomVarsUpdate(BaseEvent e)
	{
		Room r = (Room)e.Params["room"];
		List<string> changed = new List<string>();
		// Changed variable names become strings so the handlers can test them with Contains.
		foreach (object o in (IEnumerable)e.Params["changedVars"])
			changed.Add("" + o);
		// Default rooms fall through both branches and are ignored.
		if (r.Name.StartsWith("t_"))
			tournamentVars(r, changed);
		else if (isGameRoom(r))
			BoardScreenManager.Instance.roomVarsUpdated(r, changed);
	}

	// Tournament state "ts": 0 waiting, 1 last match, 2 finished with winner "w".
	void tournamentVars(Room r, List<string> changed)
	{
		MainScreenManager m = MainScreenManager.Instance;
		Vars.Instance.tournament_room = r;
		// Every tournament room must carry ts, because it is read before checking what changed.
		int ts = r.GetVariable("ts").GetIntValue();
		// An update that leaves ts unchanged, or sets it to 0, only refreshes the view. Example: a
		// change to w alone while ts is 2 refreshes the view and does not show the winner again.
		if (!changed.Contains("ts") || ts == 0) {
			m.showTournament_delayed(r);
		} else if (ts == 1) {
			Popup_TournamentLastMatch p = PopupManager.popup_tournamentLastMatch(m.gameObject);
			p.lbl_title.text = LocalizedString.getText("Last match|Son maç");
			p.show();
		} else if (ts == 2) {
			// A missing w gives an empty winner name, which is passed as both name arguments.
			string w = r.ContainsVariable("w") ? r.GetVariable("w").GetStringValue() : string.Empty;
			PopupManager.popup_tournamentWinner(m.gameObject).setData(w, w, r, m.shareOnFacebook,
				() => PopupManager.popup_message(LocalizedString.getText("We will contact you about your prize.|Ödülünüz için sizinle iletişime geçeceğiz."), m.gameObject));
		}
	}

	public void onRoomRemoved(BaseEvent e)
	{
		Room r = (Room)e.Params["room"];
		log("room removed " + r.Name);
		// Only the tournament reference is cleared; Vars.room is left as it is.
		if (Vars.Instance.tournament_room == r)
			Vars.Instance.tournament_room = null;
	}

	public void onExtensionResponse(BaseEvent e)
	{
		string cmd = (string)e.Params["cmd"];
		ISFSObject p = (ISFSObject)e.Params["params"];
		Vars v = Vars.Instance;
		MainScreenManager m = MainScreenManager.Instance;
		// Any answer shows the server is alive.
		GameManager.Instance.lastPingPong = 0;
		// An answer without ok counts as success; only an explicit false fails.
		bool ok = !p.ContainsKey("ok") || p.GetBool("ok");
		switch (cmd) {
		case "getDate":
			// Server time minus local time, parsed with the invariant culture. Example: a server
			// clock 10 seconds ahead gives +10 seconds.
			v.serverTimeDiff = DateTime.Parse(p.GetUtfString("date"), System.Globalization.CultureInfo.InvariantCulture) - DateTime.Now;
			break;
		case "vp":
			vp(p.GetUtfString("c"), p.GetInt("pid"), ok, p);
			break;
		case "collect":
			// Both values are stored before collectAnswered runs, so it reads the new ones.
			v.collectNowBonus = p.GetInt("bonus");
			v.collectBonusSeconds = p.GetInt("seconds");
			m.collectAnswered();
			break;
		case "adsBonus":
			// The amount shown comes from settings, not from the reply.
			if (ok)
				PopupManager.popup_message(string.Format(LocalizedString.getText("You earned {0} coins!|{0} altın kazandınız!"), v.settings.ads_bonus), screen);
			break;
		case "info":
			JSONNode member = JSON.Parse(p.GetUtfString("member"));
			v.info_member = member;
			// On the board the info goes to the player panel; elsewhere a user-info popup opens on
			// the main screen.
			if (BoardScreenManager.Instance.gameObject.activeSelf)
				BoardScreenManager.Instance.playerInfo.show(member);
			else
				PopupManager.popup_userInfo(m.gameObject).setup(member);
			break;
		case "move":
			// Moves sent under my own username are skipped; only the opponent's are replayed.
			if (p.GetUtfString("u") != v.username)
				BoardScreenManager.Instance.opponentMoved(p.GetInt("from"), p.GetInt("to"));
			break;
		case "end":
			BoardScreenManager.Instance.gameEnded(p);
			break;
		case "rematch":
			// Accepting sends a rematch request with no parameters.
			if (p.GetUtfString("u") != v.username)
				BottomNotificationController.Instance.showRematchNotification(() => Utils.sendExtRequest("rematch", new SFSObject()));
			break;
		case "notify":
			notify(p.GetUtfString("type"), p.GetInt("a"), p.GetInt("b"));
			break;
		case "userCounts":
			GameManager.Instance.userCountsChanged(e);
			break;
		case "advert":
			// title and link are optional and passed as null when absent.
			m.showAdvert(p.GetUtfString("url"), p.ContainsKey("title") ? p.GetUtfString("title") : null, p.ContainsKey("link") ? p.GetUtfString("link") : null);
			break;
		case "Api":
			// Any payment answer closes the loading popup; only a failure adds a message.
			PopupManager.closeLoading();
			log("payment answered ok=" + ok);
			if (!ok)
				PopupManager.popup_message(LocalizedString.getText("The payment was not completed.|Ödeme tamamlanmadı."), screen);
			break;
		default:
			// Commands with no case of their own are only logged.
			log("extension " + cmd);
			break;
		}
	}

	// vp answers: c=b buy, c=u use (both go to the store's pending listener), c=s a gift sent in the game room.
	void vp(string c, int pid, bool ok, ISFSObject p)
	{
		DorvitecStore st = DorvitecStore.Instance;
		// Gift-send answers never reach the store listener, and a failed send shows nothing.
		if (c == "s") {
			if (ok)
				ChatGiftPanel.Instance.useSendgift(pid, p.GetUtfString("sender"));
			return;
		}
		// A failed buy offers to buy coins; a failed use shows nothing.
		if (!ok) {
			if (c == "b")
				PopupManager.popup_notEnoughCoins(LocalizedString.getText(Lang.Texts.youDontHaveCoins), MainScreenManager.Instance.buyNowClicked, null, screen);
			return;
		}
		// item is null when pid is not in the package, and that case goes on to the listener.
		DorvitecStoreItem item = st.actualItemPackage.getItemByID(pid);
		// A gift bought from the gift panel is sent at once.
		if (c == "b" && item != null && item.isGift) {
			SFSObject s = new SFSObject();
			s.PutUtfString("c", "s");
			s.PutInt("pid", pid);
			Utils.sendExtRequest("vp", s);
		} else if (st.buyUseSuccessListener != null) {
			st.buyUseSuccessListener(pid);
		}
	}

	void notify(string type, int a, int b)
	{
		BottomNotificationController n = BottomNotificationController.Instance;
		// Types other than these three show nothing.
		if (type == "milestone")
			n.showMilestoneNotification(a, b);
		else if (type == "reward")
			n.showLeaderboardRewardNotification(a, b);
		else if (type == "leaderboard")
			n.showLeaderboardNotification(a, b);
	}

	public void onPublicMessage(BaseEvent e)
	{
		bool me = ((User)e.Params["sender"]).IsItMe;
		string msg = (string)e.Params["message"];
		BoardScreenManager b = BoardScreenManager.Instance;
		// Turning chat off drops only the opponent's messages; my own still show.
		if (!me && Vars.Instance.chatOff)
			return;
		// The chat panel may be absent; the balloon is shown either way.
		if (ChatGiftPanel.Instance != null)
			ChatGiftPanel.Instance.addMessage(me, msg);
		(me ? b.baloonMe : b.baloonOpp).show(msg);
	}
}
