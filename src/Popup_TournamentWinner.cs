/*
 * Fills a tournament-winner popup from the room's variables and connects its buttons to the
 * caller's callbacks. setData reads the coin prize from "pr", an optional extra prize text from
 * "od", and an "na" flag that picks the claim or the share button. Start shows the popup and
 * points any child button named btn_close at close. close calls the claim callback only when "na"
 * was 1, so dismissing that popup in any way also triggers the claim.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;

public class Popup_TournamentWinner : MonoBehaviour
{
	public Text lbl_name;
	public Text lbl_prize;
	public Button btn_share;
	public Button btn_claim;
	public Image userImage;
	bool hasPrize = false;
	bool needAddress = false;

	UnityAction onShare;
	UnityAction onClaim;

	public void showButtons(bool show)
	{
		btn_share.gameObject.SetActive(show);
		btn_claim.gameObject.SetActive(show);
	}


	public void setData(string username, string url, Room troom, UnityAction onShare, UnityAction onClaim)
	{
		this.onShare = onShare;
		this.onClaim = onClaim;
		btn_claim.onClick.AddListener(claimClicked);
		btn_share.onClick.AddListener(shareClicked);
		hasPrize = false;
		needAddress = false;
		lbl_name.text = username;
		// The double prize is truncated to int before it is formatted. When "od" exists this text
		// is replaced below by the "od" text with this coin line appended.
		lbl_prize.text = Utils.numberFormat((int)troom.GetVariable("pr").GetDoubleValue()) + " " + LocalizedString.getText(Lang.Texts.coins);
		if (troom.ContainsVariable("od")) {
			lbl_prize.text = troom.GetVariable("od").GetStringValue()+ "\n+ " + Utils.numberFormat((int)troom.GetVariable("pr").GetDoubleValue()) + " " + LocalizedString.getText(Lang.Texts.coins);
			hasPrize = true;
		}

		if (troom.ContainsVariable("na") && troom.GetVariable("na").GetIntValue() == 1) {
			needAddress = true;
		}

		GameManager.Instance.downloadImage(Utils.profilePictureUrl(string.Empty, url, 180), userImage, false, false);

		if (needAddress) {
			btn_share.gameObject.SetActive(false);
			btn_claim.gameObject.SetActive(true);
		} else {
			btn_claim.gameObject.SetActive(false);
			btn_share.gameObject.SetActive(true);
		}

		// This runs after the choice above, so a guest with no address needed ends up with neither
		// button visible.
		if (Utils.isGuest()) {
			btn_share.gameObject.SetActive(false);
		}

	}

	void shareClicked()
	{
		if (onShare != null) {
			onShare();
		}
		GetComponent<Popup>().remove();
	}

	void claimClicked()
	{
		close();
	}

	void Start()
	{
		GetComponent<Popup>().show();
        Button closeButton = GetComponentsInChildren<Button>().FirstOrDefault(obj => (obj.name == "btn_close"));
        if (closeButton != null)
        {
            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(() => {
                close();
            });
        }
	}

	public void close()
	{
		if (needAddress) {
			if (onClaim != null) {
				onClaim();
			}
		}
		GetComponent<Popup>().remove();
	}
	
}
