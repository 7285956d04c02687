/*
 * Shows the tournament waiting-for-opponent popup; the close button, wired in Start, closes the
 * popups through PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_TournamentWaitingOpponent : MonoBehaviour
{
    public TournamentTable[] tableObjects;
    public Button btnClose;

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
