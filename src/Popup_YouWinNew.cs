/*
 * Shows a results popup with an XP badge and, when the results ask for it, opens the level-up
 * popup one second later. close also hides the rematch notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_YouWinNew : MonoBehaviour
{
    public Text textObject;
    public Button btn_replay;
    public Button btn_exit;
    public BadgeXP badgeXP;
    public LeaderboardNotification badgeLeaderboard;
    public BadgeRating badgeRating;

    GameResults gr;

    public bool isLevelUp = true;

    public void showButtons(bool show)
    {
        btn_replay.gameObject.SetActive(show);
        btn_exit.gameObject.SetActive(show);
    }

    void Start()
    {
    }

    public void setup(GameResults gr)
    {
        this.gr = gr;

        badgeXP.setup(gr);
    }

    public void show()
    {
        // show reads gr.isLevelUp, so setup must run first or gr is null.
        GetComponent<Popup>().show();

        if (gr.isLevelUp)
            Invoke("levelUp", 1);
    }

    void levelUp()
    {
        PopupManager.popup_levelUp("44", "61000", BoardScreenManager.Instance.gameObject);
    }

    public void close()
    {
        PopupManager.closePops();

        BottomNotificationController.Instance.hideRematchNotification();
    }
}
