/*
 * Runs a two-page horizontal scroller with two page dots. The button flips pages, and a timer
 * flips them every 5 seconds. `onLeft` is shared between the button handler and the timed `slide`.
 * Each flip cancels the pending timer and sets a new one, so a manual flip restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BetViewSlider : MonoBehaviour
{
    public Button btn_changeBetView;
    public ScrollRect betViewScroller;
    public Image point1;
    public Image point2;

    public Sprite pointActive;
    public Sprite pointInactive;

    /// <summary>
    /// True while the scroller shows its first page (normalized position 0).
    /// </summary>
    bool onLeft = true;

    // Start is called before the first frame update
    void Start()
    {
        btn_changeBetView.onClick.RemoveAllListeners();
        btn_changeBetView.onClick.AddListener(changeClicked);
    }

    /// <summary>
    /// Each enable restarts on the left page with a fresh 5-second timer.
    /// </summary>
    void OnEnable()
    {
        onLeft = true;
        CancelInvoke("slide");
        Invoke("slide", 5f);

        betViewScroller.horizontalNormalizedPosition = 0;

        point1.sprite = pointActive;
        point2.sprite = pointInactive;
    }

    /// <summary>
    /// Exists so `Invoke` and `CancelInvoke` can target it by name. Renaming it would silently stop
    /// the automatic paging.
    /// </summary>
    void slide()
    {
        changeClicked();
    }

    void OnDisable()
    {
        // Stops the pending flip while the object is inactive; `OnEnable` sets up a new one.
        CancelInvoke("slide");
    }

    void changeClicked()
    {
        // Cancelling first keeps only one timer pending, whether the flip came from a click or
        // from the timer.
        CancelInvoke("slide");

        if (onLeft)
        {
            // Tweens over 0.3 seconds to the second page and swaps which dot is active.
            betViewScroller.DOHorizontalNormalizedPos(1, 0.3f);

            point1.sprite = pointInactive;
            point2.sprite = pointActive;
        }
        else
        {
            betViewScroller.DOHorizontalNormalizedPos(0, 0.3f);

            point1.sprite = pointActive;
            point2.sprite = pointInactive;
        }

        onLeft = !onLeft;

        Invoke("slide", 5f);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
