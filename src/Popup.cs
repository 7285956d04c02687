using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

/// <summary>
/// A modal popup that fades in a semi-transparent background and hands the slide or scale motion to
/// a child PopupAnimation. Removal runs that animation, then deactivates and destroys the object
/// and tells PopupManager and MainScreenManager it is gone. onClose runs once during removal.
/// </summary>
public class Popup : MonoBehaviour
{

	public bool canRemove;


    private float fadeDuration = 0.3f;
    protected bool played;
    public string type = string.Empty;
    public UnityAction onClose;

    public bool disableExitAnimation;

    protected bool isNewBlack;

    /// <summary>
    /// Awake hides the background at once. Any child button named "btn_close" is wired to close
    /// popups through PopupManager.
    /// </summary>
    private void Awake()
    {
       
        GetComponent<Image>().CrossFadeAlpha(0f, 0f, true);
        played = false;

        var closeBtn = GetComponentsInChildren<Button>().FirstOrDefault(obj => obj.name == "btn_close");
        if (closeBtn != null)
        {
            closeBtn.onClick.AddListener(() => PopupManager.closePops());
        }
    }

    private void Start()
    {

    }

	public string popupName() {
		return name.Replace ("(Clone)", string.Empty);
	}

    public void show(bool overlay)
    {
		// canRemove is set even when the popup has already been shown.
		canRemove = true;

        if (played) return;
        GetComponent<Image>().CrossFadeAlpha(0.8f, fadeDuration, true);
        played = true;
        // An overlay popup stacks on the ones already open. Otherwise PopupManager.closeFirstPops
        // runs first.
        if (!overlay)
        {
            PopupManager.closeFirstPops();
        }
        GetComponentInChildren<PopupAnimation>().show(isNewBlack);
    }

	public void show()
	{
		canRemove = true;

		if (played) return;
		GetComponent<Image>().CrossFadeAlpha(0.8f, fadeDuration, true);
		played = true;
		// Unlike show(bool), this overload always closes the earlier popups and tolerates a
		// missing PopupAnimation.
		PopupManager.closeFirstPops();

		PopupAnimation pop = GetComponentInChildren<PopupAnimation> ();

		if (pop != null) {
			pop.show(isNewBlack);
		}
	}

    public void remove()
    {
        try
        {
            if (!disableExitAnimation)
            {
                GetComponentInChildren<PopupAnimation>().remove(removeComplete);
                GetComponent<Image>().CrossFadeAlpha(0f, fadeDuration, true);
            }
            else
            {
                removeComplete();
            }
        }
        catch (Exception)
        {
            // Reached when the exit animation throws, e.g. with no PopupAnimation child. The popup
            // is then removed at once, with onClose and popupClosed as after the animation.
            removeComplete();
        }
    }

    public void removeCompleteImmediately()
    {
        // Here onClose runs before the object is deactivated, the reverse of removeComplete.
        if (onClose != null) onClose();
		gameObject.SetActive (false);
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so the same gameObject reference can still
        // be passed to PopupManager here.
        PopupManager.popupRemoved(gameObject);
        MainScreenManager.Instance.popupClosed(Utils.getPopupName(name));
    }

    private void removeComplete()
    {
        gameObject.SetActive(false);

        if (onClose != null) onClose();
        Destroy(gameObject);
        PopupManager.popupRemoved(gameObject);
        MainScreenManager.Instance.popupClosed(Utils.getPopupName(name));
    }
}
