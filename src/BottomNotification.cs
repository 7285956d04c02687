/*
 * Base class for a notification that slides up from the bottom, stays for 5 seconds and slides
 * back out. The controller passes two callbacks that the show and hide tweens call when they
 * finish. Subclasses can override `autohide` and the two animations. `moveUp` lifts a visible
 * notification to make room for one stacked below it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BottomNotification : MonoBehaviour
{

    protected Action<BottomNotification> onHideComplete;
    protected Action<BottomNotification> onShowComplete;

    /// <summary>
    /// Start y of the current `moveUp` tween. Zero means no move is in progress, so the current
    /// position is read again.
    /// </summary>
    protected float newY;

    public bool onTheRight;
    protected float speed = 0.3f;

    /// <summary>
    /// The callbacks are stored before the animation starts, because the tween completions call
    /// them.
    /// </summary>
    public virtual void show(Action<BottomNotification> onShowComplete, Action<BottomNotification> onHideComplete)
    {
        this.onHideComplete = onHideComplete;
        this.onShowComplete = onShowComplete;
        gameObject.SetActive(true);
        showAnimation();

        // hide cancels the auto-hide timer, so an earlier hide does not run twice.
        Invoke("autohide", 5f);
    }

    protected virtual void autohide()
    {
        hide();
    }

    /// <summary>
    /// For example, at y=100 with move=80 the notification tweens to 180. Then `newY` is reset to 0
    /// so the next move reads the position again.
    /// </summary>
    public void moveUp(float move)
    {
        if (newY == 0)
        {
            newY = GetComponent<RectTransform>().anchoredPosition.y;
        }

        GetComponent<RectTransform>().DOAnchorPosY(newY + move, speed).SetEase(Ease.OutBack).OnComplete(delegate () { newY = 0; });
    }

    protected virtual void showAnimation()
    {
        // The visible resting height is y=100. The show callback runs only after the tween ends.
        GetComponent<RectTransform>().DOAnchorPosY(100, speed).SetEase(Ease.OutBack).OnComplete(delegate () { onShowComplete(this); });
        BottomNotificationController.Instance.showBack();
    }

    public void hide()
    {
        CancelInvoke("autohide");
        hideAnimation();
    }

    protected virtual void hideAnimation()
    {
        // Slides to y=-90. The owner deactivates the object only in the hide callback, after the
        // tween finishes.
        GetComponent<RectTransform>().DOAnchorPosY(-90, speed).SetEase(Ease.OutBack).OnComplete(delegate () { onHideComplete(this); });
        BottomNotificationController.Instance.hideBack();
    }
}
