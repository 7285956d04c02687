/*
 * Shows the tournament last-match popup; the close button, wired in Start, closes the popups
 * through PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_TournamentLastMatch : MonoBehaviour
{
    public TournamentTable tableObject;
    public Button btnClose;
    public Text lbl_title;

    // Use this for initialization
    void Start()
    {
        btnClose.onClick.AddListener(close);
    }

    public void show()
    {
        GetComponent<Popup>().show();
    }

    public void close()
    {
        PopupManager.closePops();
    }
}
