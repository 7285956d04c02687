/*
 * Offers several ways to get free coins, one button each, and greys out any that cannot be used.
 * init must run to wire the buttons. Each usable button gets one click handler, and disableButton
 * greys it and strips its listeners, so each option works once per popup. While the main screen's
 * collect button is counting down, a repeating onTick shows the remaining time from the shared
 * "collectBonus" timer instead of enabling collect.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Popup_FreeCoins : MonoBehaviour
{
    public Button btn_watchVideo;
    public Button btn_inviteFriends;
    public Button btn_collect;
    public Button btn_daily;
    public Text txt_watchVideoCoins;
    public Text txt_watchVideoButton;
    public Text txt_freecoins;


    private TimeSpan totalDuration;
    private TimeSpan duration;

    public void close()
    {
        if (GetComponentInParent<Popup>() != null)
            PopupManager.closePops();
    }

    public void addListener(UnityAction onClose)
    {
        GetComponentInParent<Popup>().onClose = onClose;
    }


    void Start()
    {
        GetComponent<Popup>().show();
    }

    public void init()
    {
        // double.Parse throws a FormatException on a non-numeric ads_bonus setting; the parsed
        // value is shown with thousand separators and the coins word.
        txt_watchVideoCoins.text = Utils.thousandSeperator(double.Parse(Vars.Instance.settings.ads_bonus)) + " " + LocalizedString.getText(Lang.Texts.coins);
        txt_watchVideoButton.text = LocalizedString.getText(Lang.Texts.watchVideo);

        if(!Vars.Instance.hasDailyLoginBonus)
        {
            disableButton(btn_daily);
        } else
        {
            btn_daily.onClick.AddListener(dailyBonusClicked);
        }

        // The countdown state is read from the main screen's collect button, and the remaining
        // time is measured from Vars.Instance.collectBonusSeconds.
        if (MainScreenManager.Instance.btn_collectNow.isCountdown)
        {
            startTimer(TimeSpan.FromSeconds(Vars.Instance.collectBonusSeconds));
            disableButton(btn_collect);
        }
        else
        {
            txt_freecoins.text = Utils.toUpperCase(LocalizedString.getText(Lang.Texts.freeCoins));
            btn_collect.onClick.AddListener(collectClicked);
        }

        if (!Vars.Instance.hasRewardedVideo)
        {
            disableButton(btn_watchVideo);
        } else
        {
            btn_watchVideo.onClick.AddListener(watchVideoClicked);
        }

        if (Utils.isGuest())
        {
            disableButton(btn_inviteFriends);
        }
        else
        {
            btn_inviteFriends.onClick.AddListener(inviteClicked);
        }
    }

    /// <summary>
    /// Greying is only visual; removing the listeners is what stops further clicks.
    /// </summary>
    void disableButton(Button btn)
    {
        GrayScale.grayScaleWithChildren(btn.gameObject);
        btn.onClick.RemoveAllListeners();
    }

    void inviteClicked()
    {
        Vars.Instance.inviteCompleted = true;
        MainScreenManager.Instance.inviteFriendsClicked();
        disableButton(btn_inviteFriends);
    }

    void watchVideoClicked()
    {
        MainScreenManager.Instance.showRewardedVideo();
        disableButton(btn_watchVideo);
    }

    void collectClicked()
    {
        // The popup is closed before the main screen handles the collect.
        close();
        MainScreenManager.Instance.collectNowClicked();
        disableButton(btn_collect);
    }

    /// <summary>
    /// onTick runs at once and then every second until the countdown ends or the component is
    /// destroyed.
    /// </summary>
    public void startTimer(TimeSpan timeSpan)
    {
        totalDuration = timeSpan;

        InvokeRepeating("onTick", 0, 1);
    }

    private void onTick()
    {
        // Elapsed seconds come from the game-wide named timer, not from this component.
        int elaped = GameManager.Instance.timer.getTimerElapsed("collectBonus");

        duration = totalDuration.Subtract(TimeSpan.FromSeconds(elaped));
        // Days are not shown; for 1 hour, 5 minutes and 3 seconds the label reads 1:05:03.
        txt_freecoins.text = string.Format("{0:0}:{1:00}:{2:00}", duration.Hours, duration.Minutes, duration.Seconds);

        // At zero the ticks stop, the timer is deleted and the label reverts, though the collect
        // button stays disabled.
        if (duration.TotalSeconds <= 0)
        {
            CancelInvoke("onTick");
            GameManager.Instance.timer.deleteTimer("collectBonus");
            txt_freecoins.text = Utils.toUpperCase(LocalizedString.getText(Lang.Texts.freeCoins));
        }
    }

    void dailyBonusClicked()
    {
        disableButton(btn_daily);
        // The flag is checked again, so the wheel opens only while a daily login bonus is still
        // available.
        if (Vars.Instance.hasDailyLoginBonus)
            MainScreenManager.Instance.showWheel(true);
    }

    void Update()
    {
        
    }
}
