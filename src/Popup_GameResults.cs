/*
 * Fills the end-of-game results popup for a win or a loss and awards experience. setup picks the
 * sprites, title and background from GameResults.isWinner and sets earnedXP to 2 for a win or 1
 * for a loss. It adds that XP to Vars.Instance.myXp and, when the level rose, schedules the
 * level-up popup one second later. show and close only open and close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_GameResults : MonoBehaviour
{
    public Text txt_message;
    public Button btn_replay;
    public Button btn_exit;
    public BadgeXP badgeXP;
    public LeaderboardNotification badgeLeaderboard;
    public BadgeRating badgeRating;

    public Image titleBackground;
    public Text txt_title;
    public Image icon;

    public Sprite titleBack_win;
    public Sprite titleBack_lost;
    public Sprite icon_win;
    public Sprite icon_lost;

    public GameObject backgroundRed;
    public GameObject backgroundGreen;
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

        backgroundGreen.SetActive(gr.isWinner);
        backgroundRed.SetActive(!gr.isWinner);

        if (gr.isWinner)
        {
            titleBackground.sprite = titleBack_win;
            icon.sprite = icon_win;
            txt_title.text = LocalizedString.getText(Lang.Texts.youWin);
            txt_message.text = gr.message;
            gr.earnedXP = 2;
        }
        else
        {
            titleBackground.sprite = titleBack_lost;
            icon.sprite = icon_lost;
            txt_title.text = LocalizedString.getText(Lang.Texts.youLost);
            txt_message.text = gr.message;
            gr.earnedXP = 1;
        }

        // The level is read before and after adding XP, so the level-up popup is queued only when
        // this game crosses a level boundary.
        int oldLevel = LevelCalculator.getMyLevel().level;
        Vars.Instance.myXp += gr.earnedXP;
        if (oldLevel < LevelCalculator.getMyLevel().level)
            Invoke("levelUp", 1);

        // The badges are set up after XP is added, and gr already carries the overwritten
        // earnedXP.
        badgeXP.setup(gr);
        badgeRating.setup();
    }

    public void show()
    {
        GetComponent<Popup>().show();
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
