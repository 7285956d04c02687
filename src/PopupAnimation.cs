using UnityEngine;
using DG.Tweening;

/// <summary>
/// Animates a popup's panel in and out. By default it grows from zero scale with an elastic ease
/// and leaves by moving up past the top of the screen. In "new black" mode it slides up from below
/// and leaves by sliding up again. The loading popup instead fades out its parent CanvasGroup.
/// </summary>
public class PopupAnimation : MonoBehaviour
{
    bool played = false;
    private bool isNewBlack = false;

    private void Awake()
    {
        transform.localScale = new Vector3(0, 0, 1);

        played = false;
    }
    private void Start()
    {
    }

    public void show(bool newBlack)
    {
        // isNewBlack is stored before the played check, so remove uses the most recent mode even
        // when a second show is ignored.
        this.isNewBlack = newBlack;
        if (played) return;
        played = true;

        if (!newBlack) {
            transform.DOScale(new Vector3(1, 1, 1), Vars.Instance.animation_popup_duration)
                .SetEase(Ease.OutElastic);
        } else {
            transform.localScale = new Vector3 (1, 1, 1);
            gameObject.anchoredPosition (0, -Screen.height);
            gameObject.rectTransform ()
				.DOAnchorPosY (0, Vars.Instance.animation_popup_duration_newblack)
                .SetEase(Ease.OutBack);
        }

    }

    public void remove(TweenCallback removeComplete)
    {
        var rect = GetComponent<RectTransform>();
        var worldCorners = new Vector3[4];
        rect.GetWorldCorners(worldCorners);
        // Corners 0 and 1 are bottom-left and top-left, so this is the panel's height in world
        // space.
        var height = Mathf.Abs(worldCorners[0].y - worldCorners[1].y);

        var name = GetComponentInParent<Popup>().popupName();

        if (name != PopupManager.POPUP_LOADING)
        {
            if (!isNewBlack) {
                // Placing the centre half a height above the screen puts the bottom edge exactly
                // at the top. For example, height 400 on a 1920 screen moves the centre to y=2120.
                transform
                    .DOMoveY(Screen.height + height / 2, 0.2f)
                    .OnComplete(removeComplete);
            } else {
                gameObject.rectTransform ()
                .DOAnchorPosY (Screen.height, Vars.Instance.animation_popup_duration_newblack)
                .SetEase(Ease.InBack)
                .OnComplete (removeComplete);
            }
        }
        else
        {
            GetComponentInParent<CanvasGroup>().DOFade(0, 0.2f)
                .OnComplete(removeComplete);
        }

    }
}
