/*
 * Shows the daily bonus breakdown as a chain of animations, then lets the player collect the coins
 * and close. Start fills the labels from the shared Vars state. It nests completion callbacks so
 * the daily count, the login-day marker, the friends bonus pop and the total count run one after
 * another, and collect is enabled only at the end. Collecting rewires that same button to close,
 * plays coin particles when there is a total and a particle object, and then clears the stored
 * total through closePopup and close. Vars.Instance.dailyBonusPopupActive is set true in Start and
 * false in close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Popup_DailyBonus : MonoBehaviour
{
    public bool showCoins;
    public CoinsParticles coinsParticles;

    private MainDelegate closeListener;

    public CounterText totalBonus;
    public CounterText dailyBonus;

    public Text friendsBonus;
    public Text totalFriends;

    public Button btn_collect;
    public Button btn_invite;

    public CheckBox chk_share;
    public LoginDays loginDays;

    AudioClip snd_complete;
    AudioClip snd_coins;
    public GameObject friendBonusRow;
    public GameObject totalBonusBadge;

    public GameObject friendBonusContainer;
    public Text friendBonusPop;
    public Text totalBonusPop;

    public int totalBonusValue;
    public int dailyBonusValue;
    public int totalFriendsValue;
    

    /// <summary>
    /// The stored total is zeroed and the main screen told before any sharing or closing, so the
    /// main screen sees the emptied total. The Facebook share runs only while the share box is
    /// ticked, and Start ticks it by default.
    /// </summary>
    public void close()
    {
        // clear
        Vars.Instance.totalDailyBonus = 0;
        MainScreenManager.Instance.myVarsUpdated();
        Vars.Instance.dailyBonusPopupActive = false;

        if (chk_share.selected)
        {
            Utils.createFBShareObject(Constants.ShareType.DAILY_BONUS);
            MainScreenManager.Instance.shareOnFacebook();
        }

        // The listener and closePops run only when a Popup sits on this object or one of its
        // parents.
        if (GetComponentInParent<Popup>() != null)
        {
            if (closeListener != null)
                closeListener();

            PopupManager.closePops();
        }
    }

    /// <summary>
    /// Replaces, rather than adds to, the parent Popup's close action; with no Popup above, the
    /// assignment throws a NullReferenceException.
    /// </summary>
    public void addListener(UnityAction onClose)
    {
        GetComponentInParent<Popup>().onClose = onClose;
    }

    void Start()
    {
        // Guests get neither the friends row nor the share box.
        if(Utils.isGuest())
        {
            friendBonusRow.SetActive(false);
            chk_share.gameObject.SetActive(false);

        } else
        {
            friendBonusRow.SetActive(true);
            chk_share.gameObject.SetActive(true);
        }

        Vars.Instance.dailyBonusPopupActive = true;
        btn_invite.onClick.AddListener(inviteClicked);

        int currentDay = Vars.Instance.db_day;
        // Day 0 is read as day 1 so the index currentDay - 1 is never negative; for example, day 3
        // reads dailybonus_multipliers[2].
        if (currentDay == 0)
            currentDay = 1;

        int friend_count = Vars.Instance.friends_count;
        int friend_bonus = Vars.Instance.settings.dailybonus_fb;
        int daily_multiplier = Vars.Instance.settings.dailybonus_multipliers[currentDay - 1];

        dailyBonusValue = Vars.Instance.dailyBonusForLoginBonus;

        totalBonusPop.text = totalBonusValue + "";
        totalFriends.text = friend_count + " " + LocalizedString.getText(Lang.Texts.friendsMultiple) + " x";
        friendsBonus.text = friend_bonus + "";
        friendBonusPop.text = "+" + (friend_count * friend_bonus).ToString();
        loginDays.bonus.text = "x" + daily_multiplier.ToString();

        totalBonusValue = Vars.Instance.totalDailyBonus;

        GetComponent<Popup>().show();


        snd_complete = Utils.loadSound("win");
        snd_coins = Utils.loadSound("coins");
        chk_share.setSelected(true);
        // Collect stays locked until the last callback of the chain below.
        btn_collect.interactable = false;


        // Resets the total display to 0 before the daily count starts the chain.
        totalBonus.count(0, 0, 1, 0f, null);
        dailyBonus.count(0, dailyBonusValue, 123, 0.5f, () => {

            loginDays.setToday(currentDay, () => {
                dailyBonus.text.text = dailyBonus.text.text + " x " + daily_multiplier;

                if(!Utils.isGuest())
                {
                    friendBonusContainer.SetActive(true);
                    friendBonusContainer.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1.5f, 5, 1);
                    Utils.playSound(snd_coins);


                    // Alpha is set to 1 instantly so the pop is fully visible when its two-second
                    // fade and 50-unit upward drift begin.
                    friendBonusPop.DOFade(1, 0);
                    friendBonusPop.gameObject.SetActive(true);

                    friendBonusPop.DOFade(0, 2).SetEase(Ease.InCubic);
                    friendBonusPop.transform.DOLocalMoveY(friendBonusPop.transform.localPosition.y + 50, 2f);
                }

                

                totalBonus.count(0, totalBonusValue, 1232, 0f, () =>
                {
                    Utils.playSound(snd_complete);
                    totalBonusBadge.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1.5f, 5, 1);
                    btn_collect.interactable = true;
                });
            });

        });

        // collect clicked
        btn_collect.onClick.AddListener(collectClicked);

        // Hidden at the end of Start; the friends container and pop are switched back on from the
        // animation chain, for non-guests only.
        friendBonusPop.gameObject.SetActive(false);
        totalBonusPop.gameObject.SetActive(false);
        friendBonusContainer.SetActive(false);
    }

    private void inviteClicked()
    {
        // Keeps the popup from being removed while the invite flow runs; collectClicked sets this
        // back to true.
        GetComponent<Popup>().canRemove = false;
        MainScreenManager.Instance.inviteFriendsClicked();
    }

    void collectClicked()
    {
        btn_collect.interactable = false;

        if(coinsParticles != null)
        {
            // With a particle object present, the total display counts down from the stored total
            // to 0 while the coins fly.
            totalBonus.count(Vars.Instance.totalDailyBonus, 0, 1233, 0f, null);
        }

        GetComponent<Popup>().canRemove = true;
        btn_collect.GetComponentInChildren<Text>().text = LocalizedString.getText(Lang.Texts.close);
        btn_collect.interactable = true;
        // After this swap a second press calls close directly, even while particles are still
        // running.
        btn_collect.onClick.RemoveAllListeners();
        btn_collect.onClick.AddListener(close);

        

        if (Vars.Instance.totalDailyBonus > 0 && coinsParticles != null)
        {
            // The particle count uses integer division by 1000, so 2500 coins give 2 and any total
            // under 1000 gives 0.
            coinsParticles.run(Vars.Instance.totalDailyBonus / 1000, () => {
                closePopup();
            });
        } else
        {
            closePopup();
        }
    }

    void closePopup()
    {
        // Reached after the particles finish, or straight from collectClicked when there is no
        // total or no particle object.
        Vars.Instance.totalDailyBonus = 0;
        MainScreenManager.Instance.myVarsUpdated();
        close();
    }
}
