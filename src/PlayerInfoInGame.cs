/*
 * Shows a player's profile card, which slides in from above or below the screen. Start parks the
 * card just off screen and deactivates it. show fills the texts and images from a JSON user node,
 * slides the card to its anchor and asks BoardScreenManager to show the black backdrop with hide
 * as its callback. hide slides the card back to where Start parked it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerInfoInGame : MonoBehaviour
{
	/// <summary>
	/// When true, the card parks one height below its anchor, and when false one height above it.
	/// </summary>
	public bool bottom;

	public Button btn_close;

	public Text txt_tournamentWins;
	public Text txt_playerSince;
	public Text txt_vipExpire;
	public Text txt_coins;
	public Text txt_rating;
	public Text txt_totalGames;
	public Text txt_wins;
	public Text txt_losses;
	public Text txt_winsRate;
	public Text txt_username;
	public Text txt_country;

	public UserFlag flag;
	public Image picture;
	public Image vipIcon;

	void Start ()
	{
		btn_close.onClick.RemoveAllListeners ();
		btn_close.onClick.AddListener(closeClicked);

		// The offset is the card's own sizeDelta height, so a 300-high card parks at y=300, or at
		// y=-300 when bottom is set, which puts it just out of its anchored spot.
		if (!bottom) {
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, GetComponent<RectTransform> ().sizeDelta.y);
		} else {
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -GetComponent<RectTransform> ().sizeDelta.y);
		}

		this.gameObject.SetActive (false);

	}

	public void show (SimpleJSON.JSONNode user) {
		gameObject.SetActive (true);
		Debug.Log (user.ToJSON(0));
		// The VIP badge and expiry text show only when vip_enddate differs from the literal
		// "00.00.0000".
		bool vip = user["vip_enddate"].Value != "00.00.0000";


		txt_playerSince.text = user ["register_date"].Value;
		txt_vipExpire.text = vip ? user ["vip_enddate"].Value : "-";
		txt_coins.text = Utils.thousandSeperator(user ["coins"].AsDouble);
		// This placeholder is overwritten below by the rating field.
		txt_rating.text = "-";
		txt_totalGames.text = user ["total_games"].Value;
		txt_wins.text = user ["wins"].Value;
		txt_losses.text = user ["loses"].Value;
		txt_winsRate.text = user ["wins_rate"].Value + "%";
		txt_username.text = user ["name"].Value;
		txt_country.text = Utils.countryNameByCode (user ["country"].Value);

		flag.setFlagImage (user ["country"].Value);
		txt_rating.text = user ["rating"].Value;

		txt_tournamentWins.text = user ["t_won"].Value;

		// Players whose country code is "RB" get a bundled robot sprite instead of a downloaded
		// profile picture.
		if (user ["country"].Value == "RB") {
			picture.sprite = Utils.loadSprite ("Robot_icon_design");
		} else {
			GameManager.Instance.downloadImage (Utils.profilePictureUrl(user ["ut"], user ["username"], 180), picture, false, false);
		}

		vipIcon.gameObject.SetActive (vip);

		transform.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.3f);

		// hide is passed as the backdrop's callback, so dismissing the black layer also slides the
		// card away.
		BoardScreenManager.Instance.showBlack (hide);
	}

	void closeClicked() {
		// Closing goes through the board manager's blackClicked instead of calling hide directly.
		BoardScreenManager.Instance.blackClicked ();
	}

	public void hide()
	{
		if (!bottom) {
			GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, GetComponent<RectTransform> ().sizeDelta.y), 0.3f)
			.OnComplete (() => gameObject.SetActive (false));
		} else {
			GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, -GetComponent<RectTransform> ().sizeDelta.y), 0.3f)
			.OnComplete (() => gameObject.SetActive (false));
		}
	}
}
