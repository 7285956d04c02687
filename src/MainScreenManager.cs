/*
 * Drives the lobby screen from the shared Vars singleton. loggedIn fills the name, coins, lobby
 * pages, tickets and collect countdown, and on a first login it chooses between an update prompt
 * and the daily wheel. The free-coin wheel runs in two steps: showWheel sends "collect", then
 * collectAnswered stops the wheel at the returned bonus and restarts the countdown. A single black
 * overlay holds at most one pending tap action. A completed rewarded video asks the server for
 * "adsBonus", and chat codes map back to emoji sprites or phrases by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using ChartboostSDK;
using Facebook.Unity;

// The lobby screen: name, coins, level, lobby pages, tickets, free coins, side menu and the startup popups.
public class MainScreenManager : MonoBehaviour
{
	public static MainScreenManager Instance;

	public Text txt_name;
	public Text txt_coins;
	public LevelProgress levelProgress;
	public PagedScroller lobbyPages;
	public TitleBar titleBar;
	public GameObject tournamentView;
	public CoinShine coinShine;
	public Badge badge;
	public LeadersTabButton tab1;
	public LeadersTabButton tab2;
	public GameObject ticketsList;
	public GameObject black;
	public CollectNowButton btn_collectNow;
	public SideMenu sideMenu;
	public bool isTournamentShown;
	/// <summary>
	/// Makes sure the update prompt is offered at most once per instance.
	/// </summary>
	bool updateAsked;
	/// <summary>
	/// Set when the lobby pages were rebuilt while hidden, so they are laid out on the next
	/// OnEnable.
	/// </summary>
	bool pagesChanged;

	UnityAction blackListener;
	Popup_Wheel wheel;
	SideMenuButton fbEntry;
	/// <summary>
	/// Each menu label is stored with its "English|Türkçe" pair, so a language switch can
	/// re-translate it.
	/// </summary>
	List<KeyValuePair<Text, string>> menuTexts = new List<KeyValuePair<Text, string>>();

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		black.GetComponent<Button>().onClick.AddListener(blackClicked);
		black.SetActive(false);
		btn_collectNow.GetComponent<Button>().onClick.AddListener(collectNowClicked);
		// Selecting one tab deselects the other. The first tab starts selected.
		tab1.onClick = () => tab2.selected(false);
		tab2.onClick = () => tab1.selected(false);
		tab1.selected(true);
		hideTournament();
		menu("store_icon", Lang.Texts.store, () => DorvitecStore.Instance.show(gameObject));
		menu("coins_icon", Lang.Texts.freeCoins, freeCoins);
		menu("vip_icon", Lang.Texts.vip, vip);
		menu("profile_icon", Lang.Texts.profile, profile);
		menu("language_icon", Lang.Texts.language, () => { GameManager.Instance.switchLanguage(); sideMenuOpened(); myVarsUpdated(); });
		fbEntry = menu("facebook_icon", Lang.Texts.facebookLogin, GameManager.Instance.loginWithFacebook);
		sideMenuOpened();
		sideMenu.show();
		// Subscribed here and removed in OnDestroy, so a destroyed screen is not called back.
		Chartboost.didCompleteRewardedVideo += videoCompleted;
		coinShine.shine();
	}

	// Lobby pages built while the board was shown are laid out when the main screen shows again.
	void OnEnable()
	{
		if (pagesChanged)
			lobbies();
	}

	void OnDestroy()
	{
		Chartboost.didCompleteRewardedVideo -= videoCompleted;
	}

	SideMenuButton menu(string icon, string title, UnityAction a)
	{
		SideMenuButton b = sideMenu.addButton(icon, LocalizedString.getText(title), a);
		b.name = icon;
		menuTexts.Add(new KeyValuePair<Text, string>(b.label, title));
		return b;
	}

	// After a login: the view, lobby pages, tickets, collect countdown; a first login also shows the startup popups.
	public void loggedIn(bool relogin)
	{
		Vars v = Vars.Instance;
		myVarsUpdated();
		sideMenuOpened();
		lobbies();
		// The ticket list is rebuilt from scratch on every login, so cells do not pile up.
		Utils.destroyAllChildren(ticketsList);
		foreach (TournamentTicket t in v.myTickets) {
			TicketCell c = Utils.addGameObject("TicketCell", ticketsList).GetComponent<TicketCell>();
			c.lbl_name.text = t.tournament_name;
			c.setStartTime(t.start_date);
		}
		if (v.collectBonusSeconds > 0)
			btn_collectNow.startCountdown(v.collectBonusSeconds);
		// A relogin stops here, so the version prompt and the daily wheel appear only on a first
		// login.
		if (relogin)
			return;
		Version now, latest;
		// Both versions must parse as System.Version and the server's must be newer. A new major
		// version, such as 1.4 to 2.0, shows the required update popup; a minor one, such as 1.4
		// to 1.5, shows the optional popup whose "later" leads to the daily wheel. Otherwise the
		// daily wheel is checked directly.
		if (!updateAsked && Version.TryParse(Utils.getVersion(), out now) && Version.TryParse("" + v.settings.version, out latest) && latest > now) {
			v.newVersionAvailable = updateAsked = true;
			string msg = string.Format(LocalizedString.getText("Version {0} is available. Please update.|{0} sürümü çıktı. Lütfen güncelleyin."), latest);
			if (latest.Major > now.Major) {
				Popup_Update u = PopupManager.popup_update(gameObject);
				u.textObject.text = msg;
				u.AddListeners(openMarket);
			} else {
				Popup_Update_Optional u = PopupManager.popup_update_optional(gameObject);
				u.textObject.text = msg;
				u.AddListeners(openMarket);
				u.AddLaterListener(dailyWheel);
			}
		} else {
			dailyWheel();
		}
	}

	void dailyWheel()
	{
		// The wheel opens one second later, and only while a daily login bonus is pending.
		if (Vars.Instance.hasDailyLoginBonus)
			Invoke("showDailyWheel", 1f);
	}

	void showDailyWheel()
	{
		showWheel(true);
	}

	void openMarket()
	{
		if (Utils.isAndroid())
			AndroidManager.Instance.openMarket();
		else
			Application.OpenURL(GameManager.Instance.ITUNES_URL);
	}

	// One page per default room: the layout's first child is the first page, the others are its clones.
	void lobbies()
	{
		Transform content = lobbyPages.GetComponentInChildren<HorizontalOrVerticalLayoutGroup>(true).transform;
		Room[] rooms = Vars.Instance.defaultRooms;
		for (int i = 0; i < rooms.Length; i++) {
			// Existing pages are reused in order, and missing ones are cloned from the first page.
			// Pages beyond the room count are left as they are.
			GameObject page = i < content.childCount ? content.GetChild(i).gameObject : Instantiate(content.GetChild(0).gameObject, content);
			Room r = rooms[i];
			page.name = r.Name;
			Text[] texts = page.GetComponentsInChildren<Text>(true);
			// The first Text shows the room's formatted bet, or the room name when there is no
			// "b".
			texts[0].text = r.ContainsVariable("b") ? Utils.numberFormat(r.GetVariable("b").GetIntValue()) : r.Name;
			Button b = page.GetComponent<Button>();
			if (b != null) {
				// Old listeners are removed so that rebuilding does not stack handlers. n is
				// copied for each page so every button keeps its own index.
				b.onClick.RemoveAllListeners();
				int n = i;
				b.onClick.AddListener(() => openLobby(r, n));
			}
		}
		// While the pages are hidden the refresh is put off until OnEnable.
		pagesChanged = !lobbyPages.isActiveAndEnabled;
		if (!pagesChanged)
			lobbyPages.refresh();
	}

	void openLobby(Room r, int n)
	{
		Vars.Instance.lobbyname = r.Name;
		titleBar.roomname = r.Name;
		titleBar.gameObject.SetActive(true);
		// The page is found by the room name given to it in lobbies. Its first Text is the title
		// and its second the info line.
		Text[] t = page(r.Name).GetComponentsInChildren<Text>(true);
		titleBar.changeTitleName(t[0].text);
		// Index 0 gets the main sprite, 1 the masters sprite, and any other the high-rollers
		// sprite.
		titleBar.changeTitleImage(n == 0 ? titleBar.sprite_main : n == 1 ? titleBar.sprite_masters : titleBar.sprite_highRollers);
		titleBar.lbl_info.text = t[1].text;
	}

	Transform page(string name)
	{
		return lobbyPages.GetComponentInChildren<HorizontalOrVerticalLayoutGroup>(true).transform.Find(name);
	}

	public void onUserCountChange(Hashtable counts)
	{
		// Counts are keyed by room name. A name with no matching page is skipped, and a match
		// turns the second Text into, for example, "12 players".
		foreach (DictionaryEntry c in counts) {
			Transform p = page((string)c.Key);
			if (p != null)
				p.GetComponentsInChildren<Text>(true)[1].text = c.Value + " " + LocalizedString.getText("players|oyuncu");
		}
	}

	public void myVarsUpdated()
	{
		Vars v = Vars.Instance;
		txt_name.text = v.myName;
		// A daily bonus not yet collected on its popup is left out until then.
		txt_coins.text = Utils.numberFormat(v.myCoins - v.totalDailyBonus);
		levelProgress.updateProgress();
		v.hasRewardedVideo = Chartboost.hasRewardedVideo(CBLocation.Default);
		// The badge counts up to three things: a pending daily bonus, a collect that is ready (no
		// countdown) and an available video. For example, 1 + 1 + 0 gives 2.
		badge.number = (v.hasDailyLoginBonus ? 1 : 0) + (btn_collectNow.isCountdown ? 0 : 1) + (v.hasRewardedVideo ? 1 : 0);
	}

	public void sideMenuOpened()
	{
		foreach (KeyValuePair<Text, string> t in menuTexts)
			t.Key.text = LocalizedString.getText(t.Value);
		if (fbEntry != null)
			fbEntry.gameObject.SetActive(Utils.isGuest());
	}

	public void showBlack(UnityAction onClick)
	{
		// Holds only one pending action, and the action is cleared before it is called, the same
		// as on the board screen.
		blackListener = onClick;
		black.SetActive(true);
	}

	public void blackClicked()
	{
		black.SetActive(false);
		UnityAction a = blackListener;
		blackListener = null;
		if (a != null)
			a();
	}

	public void backClicked(float delay)
	{
		Invoke("hideTournament", delay);
	}

	void hideTournament()
	{
		isTournamentShown = false;
		titleBar.gameObject.SetActive(false);
		if (tournamentView != null)
			tournamentView.SetActive(false);
	}

	public void showTournament(Room r)
	{
		isTournamentShown = true;
		if (tournamentView != null)
			tournamentView.SetActive(true);
		titleBar.gameObject.SetActive(true);
		titleBar.roomname = r.Name;
		titleBar.changeTitleName(LocalizedString.getText("Tournament|Turnuva"));
		titleBar.changeTitleImage(titleBar.sprite_tournaments);
		showTournament_delayed(r);
	}

	// Refreshes the tournament view; while it waits (ts 0) the waiting popup is (re)opened.
	public void showTournament_delayed(Room r)
	{
		if (r == null || !isTournamentShown)
			return;
		Vars.Instance.tournamentUpdated = false;
		// ts 0 shows "waiting" with the current time, ts 1 shows the last match, and any other
		// value shows finished.
		int ts = r.GetVariable("ts").GetIntValue();
		titleBar.lbl_info.text = ts == 0 ? LocalizedString.getText("Waiting for an opponent|Rakip bekleniyor") + " " + DateTime.Now.ToString("HH:mm:ss") : ts == 1 ? LocalizedString.getText("Last match|Son maç") : LocalizedString.getText("Finished|Bitti");
		if (ts == 0)
			PopupManager.popup_tournamentWaitingOpponent(gameObject).show();
	}

	public void connectionLost()
	{
		PopupManager.closePops();
		PopupManager.popup_messageWithButton(LocalizedString.getText(Lang.Texts.noServerConnection), GameManager.Instance.connectionLostResume, GameManager.Instance.connectionLostResume, gameObject);
	}

	public void popupClosed(string name)
	{
		// Forgetting the closed wheel makes collectAnswered skip it.
		if (name == "Popup_Wheel")
			wheel = null;
		myVarsUpdated();
	}

	void freeCoins()
	{
		PopupManager.popup_freeCoins(gameObject).init();
	}

	public void buyNowClicked()
	{
		PopupManager.closePops();
		// The free-coins popup opens half a second after the other popups close.
		Invoke("freeCoins", 0.5f);
	}

	void vip()
	{
		Popup_Vip p = PopupManager.popup_vip(gameObject);
		if (Utils.isAndroid())
			AndroidManager.Instance.getProducts("vip_10_0,vip_11_0,vip_12_0", p.setUp);
		else
			p.setUp(Utils.isIos() && Vars.Instance.StoreProducts != null ? Vars.Instance.products : null);
	}

	void profile()
	{
		SFSObject o = new SFSObject();
		o.PutUtfString("u", Vars.Instance.myName);
		Utils.sendExtRequest("info", o);
	}

	public void collectNowClicked()
	{
		// While the countdown runs, a tap opens free coins instead of the wheel.
		if (btn_collectNow.isCountdown)
			freeCoins();
		else
			showWheel(false);
	}

	// Daily: spins on tap to the login bonus, then the daily bonus popup. Otherwise the wheel spins freely until the collect answer.
	public void showWheel(bool daily)
	{
		Vars v = Vars.Instance;
		wheel = PopupManager.popup_wheel(gameObject);
		wheel.setType(daily ? "daily" : "mega");
		if (daily) {
			// The daily wheel gets its bonus up front. After it closes, the daily bonus popup
			// follows half a second later, and that popup clears hasDailyLoginBonus.
			wheel.generate(false, null, v.dailyBonusForLoginBonus);
			wheel.onClose(() => Invoke("dailyBonusPopup", 0.5f));
		} else {
			// The mega wheel spins with no known result. The "collect" answer reaches
			// collectAnswered, which stops it at collectNowBonus.
			wheel.generate(true, myVarsUpdated, 0);
			Utils.sendExtRequest("collect", new SFSObject());
		}
		myVarsUpdated();
	}

	void dailyBonusPopup()
	{
		Vars.Instance.hasDailyLoginBonus = false;
		PopupManager.popup_dailyBonus(gameObject);
	}

	public void collectAnswered()
	{
		if (wheel != null)
			wheel.stopAt(Vars.Instance.collectNowBonus);
		if (Vars.Instance.collectBonusSeconds > 0)
			btn_collectNow.startCountdown(Vars.Instance.collectBonusSeconds);
		myVarsUpdated();
	}

	public void showRewardedVideo()
	{
		Chartboost.showRewardedVideo(CBLocation.Default);
	}

	void videoCompleted(CBLocation l, int reward)
	{
		// The next video is cached, and the server is asked for the reward. The reward argument is
		// not used.
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		Utils.sendExtRequest("adsBonus", new SFSObject());
	}

	public void inviteFriendsClicked()
	{
		// Guests cannot send invites.
		if (Utils.isGuest())
			return;
		FB.AppRequest(LocalizedString.getText("Come and play backgammon with me!|Benimle tavla oynamaya gel!"), null, null, null, null, string.Empty, "Backgammon",
			r => Debug.Log("invite: " + r.RawResult));
	}

	public void shareOnFacebook()
	{
		// Uses the server's share link if one is set, otherwise the game's Facebook link. Nothing
		// is shared for guests or when neither link exists.
		string link = string.IsNullOrEmpty(Vars.Instance.shareLink) ? GameManager.Instance.fb_link : Vars.Instance.shareLink;
		if (Utils.isGuest() || string.IsNullOrEmpty(link))
			return;
		var share = Vars.Instance.lastFBShareObject;
		// The stored share object is used for one share and then cleared.
		Vars.Instance.lastFBShareObject = null;
		string text = share == null ? string.Empty : string.Format(LocalizedString.getText("I got {0} coins of daily bonus!|{0} altın günlük bonus kazandım!"), share.GetInt("value"));
		FB.ShareLink(new Uri(link), GameManager.Instance.appName, text, null, r => Debug.Log("share: " + r.RawResult));
	}

	public void pushNotificationReceived(string title, string message, string lobby)
	{
		PopupManager.popup_message(message, gameObject);
	}

	// Answers of the rate dialog: "rate" opens the store, "later" asks again later, "cancel" never.
	public void rateDialogClicked(string i)
	{
		// "later" stores 0; "rate" and "cancel" store 1.
		PlayerPrefs.SetInt("rated", i == "later" ? 0 : 1);
		if (i == "rate")
			openMarket();
	}

	public void redirectToLink(string link)
	{
		PopupManager.closePops();
		// Popups are closed in every case, but only a link starting with "http" is opened.
		if (link.StartsWith("http"))
			Application.OpenURL(link);
	}

	public Sprite emoticonForChatMessage(string msg)
	{
		if (msg == null || !msg.StartsWith(Constants.EMOJI_PREFIX))
			return null;
		// "#emo_smile" gives the code "smile", which matches a sprite named like "emoji_smile".
		string code = msg.Substring(Constants.EMOJI_PREFIX.Length);
		foreach (EmojiPackage p in DorvitecStore.Instance.actualItemPackage.getEmojiPackages())
			foreach (Sprite s in p.emojis)
				if (s != null && part(s.name) == code)
					return s;
		return null;
	}

	public string pharsesForChatMessage(string msg)
	{
		if (msg == null || !msg.StartsWith(Constants.PHARSES_PREFIX))
			return null;
		string code = msg.Substring(Constants.PHARSES_PREFIX.Length);
		foreach (LocalizedTextSwitcher l in DorvitecStore.Instance.actualItemPackage.getPharses())
			if (part(l.name) == code)
				return l.txt;
		return null;
	}

	// The code in a catalogue name: the second underscore-separated piece, as the chat panel sends it.
	static string part(string name)
	{
		string[] p = name.Split('_');
		// A name with no underscore gives null, so it never matches a code.
		return p.Length > 1 ? p[1] : null;
	}

	// An advert image is shown unless the player chose "don't show" for it or "later" today.
	public void showAdvert(string url, string title, string link)
	{
		Vars v = Vars.Instance;
		// Skipped when "don't show" is stored as 1, or when "later" was stored with today's UTC
		// date in the "d" format. A date from any other day lets the advert show again.
		if (PlayerPrefs.GetInt("dontshow:" + url) == 1 || PlayerPrefs.GetString("showLater:" + url) == DateTime.UtcNow.ToString("d"))
			return;
		v.advertUrl = url;
		v.advertTitle = title;
		v.advertRedirectLink = link;
		StartCoroutine(loadAdvert(url, link));
	}

	IEnumerator loadAdvert(string url, string link)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null) {
			Texture2D t = www.texture;
			// The whole texture becomes a sprite with a centred pivot at 100 pixels per unit. On a
			// download error nothing is shown.
			PopupManager.popup_advert(gameObject).setImage(Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f), link);
		}
	}
}
