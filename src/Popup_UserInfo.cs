/*
 * setup fills the labels from one JSON member record, loads the profile picture and shows the
 * popup; a null record leaves the popup hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class Popup_UserInfo : MonoBehaviour
{
	public Text lbl_name;
	public Text lbl_date;
	public Image user_picture;
	public Text lbl_coins;
	public Text lbl_totalgames;
	public Text lbl_wins;
	public Text lbl_losses;
	public Text lbl_winsrate;

	void Start()
	{
	}

    public void setup(JSONNode member)
    {
		if (member == null) {
			return;
		}

        lbl_date.text = member["register_date"];
        lbl_name.text = member["name"];
        lbl_losses.text = member["loses"];
        // "coins" must hold an integer string, because int.Parse throws on anything else. Since
        // show runs last, the popup then stays hidden.
        lbl_coins.text = Utils.thousandSeperator(int.Parse(member["coins"]));
        lbl_winsrate.text = member["wins_rate"] + "%";
        lbl_totalgames.text = member["total_games"];
        lbl_wins.text = member["wins"];

        // Gives the image a unique object name before the download is aimed at it.
        user_picture.name = System.Guid.NewGuid().ToString();
        GameManager.Instance.downloadImage(Utils.profilePictureUrl(member["ut"], member["username"], 180), user_picture, false, false);

        GetComponent<Popup>().show();
    }
}
