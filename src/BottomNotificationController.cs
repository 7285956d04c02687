/*
 * Single scene-wide controller that shows bottom notifications and stacks them on their left or
 * right side. Each `show*` method first configures its notification, then passes it to `show`.
 * `show` lifts same-side active ones and adds the new one to `activeNotifications`. The list
 * shrinks only when a notification's hide tween calls back into `onHideComplete`, which
 * deactivates it. `hideBack` reads that list to fade the shared backdrop once the last
 * notification is leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class BottomNotificationController : MonoBehaviour
{
    public Image back;

    public MilestoneNotification milestoneNotification;
    public LeaderboardRewardNotification leaderboardRewardNotification;
    public RematchNotification rematchNotification;
    public LeaderboardNotification leaderBoardNotification;

    static BottomNotificationController instance;
    /// <summary>
    /// Set in `Awake`, so it is null until this object has woken. Notifications call it from their
    /// animations.
    /// </summary>
    public static BottomNotificationController Instance
    {
        get
        {
            return instance;
        }
    }

    GameObject selectedNotification;
    bool showing = false;
    bool autoRemove = false;

    float speed = 0.3f;

    public List<BottomNotification> activeNotifications;

    private void Awake()
    {
        instance = this;

        // Only the milestone and leaderboard-reward notifications start hidden here.
        hideAll();
    }

    void hideAll()
    {
        leaderboardRewardNotification.gameObject.SetActive(false);
        milestoneNotification.gameObject.SetActive(false);
    }

    public void showMilestoneNotification(int milestone, int reward)
    {
        milestoneNotification.setup(milestone, reward);
        show(milestoneNotification);
    }

    public void showLeaderboardRewardNotification(int position, int reward)
    {
        leaderboardRewardNotification.setup(position, reward);
        show(leaderboardRewardNotification);
    }

    public void showRematchNotification(UnityAction onClick)
    {
        rematchNotification.addListener(onClick);
        // The rematch notification stacks on the right side, apart from the left-side ones.
        rematchNotification.onTheRight = true;
        show(rematchNotification);
    }

    public void showLeaderboardNotification(int position, int oldPosition)
    {
        leaderBoardNotification.setup(position, oldPosition);
        show(leaderBoardNotification);
    }

    public void hideRematchNotification()
    {
        rematchNotification.hide();
    }

    void show(BottomNotification go)
    {
        if (activeNotifications == null)
        {
            // The list is created lazily if the inspector left it null.
            activeNotifications = new List<BottomNotification>();
        }
        // One still showing stays where it is.
        if (activeNotifications.Contains(go))
        {
            return;
        }

        foreach (BottomNotification active in activeNotifications)
        {
            // Only same-side notifications move. Each is lifted by the new one's height; for
            // example, 80 units moves one at y=100 to 180.
            if (active.onTheRight == go.onTheRight)
            {
                active.moveUp(go.GetComponent<RectTransform>().rect.height);
            }
        }

        activeNotifications.Add(go);
        go.show(onShowComplete,onHideComplete);
    }

    /// <summary>
    /// Removing the notification here, after its hide tween, lets the same notification be shown
    /// again later.
    /// </summary>
    void onHideComplete(BottomNotification go)
    {
        go.gameObject.SetActive(false);
        activeNotifications.Remove(go);
    }

    void onShowComplete(BottomNotification go)
    {
        
    }

    public void showBack()
    {
        
    }

    /// <summary>
    /// A count of 1 means the notification now hiding is the last one, because it stays in the list
    /// until its hide tween completes.
    /// </summary>
    public void hideBack()
    {
        if (activeNotifications.Count == 1)
        {
            back.DOFade(0, speed);
        }
        
    }
}
