using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lang;

// Opens the Popups/<Name> prefabs under a screen and keeps the open ones, oldest first.
// A popup with canRemove false (set by the popup itself) stays when the others close.
public static class PopupManager
{
	public const string POPUP_LOADING = "Popup_Loading";
	static List<Popup> pops = new List<Popup>();

	static List<Popup> live()
	{
		pops.RemoveAll(p => p == null);
		return new List<Popup>(pops);
	}

	static void close(Popup p)
	{
		pops.Remove(p);
		p.remove();
	}

	public static T open<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = Object.Instantiate(Resources.Load<GameObject>("Popups/" + name), parent.transform);
		go.SetActive(true);
		Popup popup = go.GetComponent<Popup>();
		popup.canRemove = true;
		pops.Add(popup);
		return go.GetComponent<T>();
	}

	public static void closePops()
	{
		foreach (Popup p in live())
			if (p.canRemove)
				close(p);
	}

	// Closes all but the newest, which is the one being shown.
	public static void closeFirstPops()
	{
		List<Popup> l = live();
		for (int i = 0; i < l.Count - 1; i++)
			if (l[i].canRemove)
				close(l[i]);
	}

	public static void closeLastPops()
	{
		List<Popup> l = live();
		if (l.Count > 0)
			close(l[l.Count - 1]);
	}

	public static void closeLoading()
	{
		foreach (Popup p in live())
			if (p.popupName() == POPUP_LOADING)
				close(p);
	}

	public static void popupRemoved(GameObject go)
	{
		pops.RemoveAll(p => p == null || p.gameObject == go);
	}

	public static Popup popup_loading(GameObject parent)
	{
		return popup_loading(Texts.pleaseWait, false, parent);
	}

	// text is an "English|Türkçe" pair.
	public static Popup popup_loading(string text, bool overlay, GameObject parent)
	{
		Popup p = open<Popup>(POPUP_LOADING, parent);
		Text label = p.GetComponentInChildren<Text>();
		if (label != null)
			label.text = LocalizedString.getText(text);
		p.show(overlay);
		return p;
	}

	// Message popups (Popup_NewBlack). A button closes the popups, then runs its listener.
	static Popup_NewBlack message(string msg, GameObject parent)
	{
		Popup_NewBlack p = open<Popup_NewBlack>("Popup_NewBlack", parent);
		p.txt_message.text = msg;
		return p;
	}

	// addButton hides the template after cloning it, so it is shown again for each further button.
	static void button(Popup_NewBlack p, string text, UnityAction listener)
	{
		p.buttonPrefab.SetActive(true);
		p.addButton(LocalizedString.getText(text), () => {
			p.onClose = null;
			closePops();
			if (listener != null)
				listener();
		});
		// Named after its English label (btn_ok, btn_yes, btn_no), so each button can be told apart.
		Transform area = p.buttonArea.transform;
		area.GetChild(area.childCount - 1).name = "btn_" + text.Split('|')[0].ToLower().Replace(' ', '_');
	}

	public static Popup_NewBlack popup_message(string msg, GameObject parent)
	{
		Popup_NewBlack p = message(msg, parent);
		button(p, Texts.ok, null);
		return p;
	}

	// onClose runs when the popup is closed by its close button.
	public static Popup_NewBlack popup_messageWithButton(string msg, UnityAction onOk, UnityAction onClose, GameObject parent)
	{
		Popup_NewBlack p = message(msg, parent);
		button(p, Texts.ok, onOk);
		p.addCloseListener(onClose);
		return p;
	}

	public static Popup_NewBlack popup_messageWithButton_noExitAnimation(string msg, UnityAction onOk, UnityAction onClose, GameObject parent)
	{
		Popup_NewBlack p = popup_messageWithButton(msg, onOk, onClose, parent);
		p.disableExitAnimation = true;
		return p;
	}

	public static Popup_NewBlack popup_messageWithTwoButton(string msg, UnityAction onYes, UnityAction onNo, GameObject parent)
	{
		Popup_NewBlack p = message(msg, parent);
		button(p, Texts.yes, onYes);
		button(p, Texts.no, onNo);
		return p;
	}

	public static Popup_NewBlack popup_notEnoughCoins(string msg, UnityAction onBuy, UnityAction onClose, GameObject parent)
	{
		Popup_NewBlack p = message(msg, parent);
		p.setIcon("warning", "coins_icon");
		button(p, Texts.buyCoins, onBuy);
		p.addCloseListener(onClose);
		return p;
	}

	// Shown over the other popups; it closes itself after a few seconds.
	public static Popup_LevelUp popup_levelUp(string level, string reward, GameObject parent)
	{
		Popup_LevelUp p = open<Popup_LevelUp>("Popup_LevelUp", parent);
		p.init(level, int.Parse(reward));
		return p;
	}

	public static Popup_AssetsDownloading popup_assetsDownloading(GameObject parent)
	{
		Popup_AssetsDownloading p = open<Popup_AssetsDownloading>("Popup_AssetsDownloading", parent);
		p.init(false);
		return p;
	}

	// The popups below show themselves, in Start or in the setup method that the caller runs
	// (init, setUp, setup, setImage, setData, show, generate).
	public static Popup_DailyBonus popup_dailyBonus(GameObject parent)
	{
		return open<Popup_DailyBonus>("Popup_DailyBonus", parent);
	}

	public static Popup_Wheel popup_wheel(GameObject parent)
	{
		return open<Popup_Wheel>("Popup_Wheel", parent);
	}

	public static Popup_FreeCoins popup_freeCoins(GameObject parent)
	{
		return open<Popup_FreeCoins>("Popup_FreeCoins", parent);
	}

	public static Popup_Vip popup_vip(GameObject parent)
	{
		return open<Popup_Vip>("Popup_Vip", parent);
	}

	public static Popup_GameResults popup_gameResults(GameResults gr, GameObject parent)
	{
		Popup_GameResults p = open<Popup_GameResults>("Popup_GameResults", parent);
		p.setup(gr);
		p.show();
		return p;
	}

	public static Popup_UserInfo popup_userInfo(GameObject parent)
	{
		return open<Popup_UserInfo>("Popup_UserInfo", parent);
	}

	public static Popup_Advert popup_advert(GameObject parent)
	{
		return open<Popup_Advert>("Popup_Advert", parent);
	}

	public static Popup_Update popup_update(GameObject parent)
	{
		return open<Popup_Update>("Popup_Update", parent);
	}

	public static Popup_Update_Optional popup_update_optional(GameObject parent)
	{
		return open<Popup_Update_Optional>("Popup_Update_Optional", parent);
	}

	public static Popup_TournamentWinner popup_tournamentWinner(GameObject parent)
	{
		return open<Popup_TournamentWinner>("Popup_TournamentWinner", parent);
	}

	public static Popup_TournamentLastMatch popup_tournamentLastMatch(GameObject parent)
	{
		return open<Popup_TournamentLastMatch>("Popup_TournamentLastMatch", parent);
	}

	// Asked again on each tournament tick: the open one is kept.
	public static Popup_TournamentWaitingOpponent popup_tournamentWaitingOpponent(GameObject parent)
	{
		Popup old = live().Find(x => x.popupName() == "Popup_TournamentWaitingOpponent");
		return old != null ? old.GetComponent<Popup_TournamentWaitingOpponent>() : open<Popup_TournamentWaitingOpponent>("Popup_TournamentWaitingOpponent", parent);
	}
}
