using UnityEngine.UI;
using UnityEngine.Events;

// The opponent asks for a rematch; the button runs the given action and hides the notification.
public class RematchNotification : BottomNotification
{
	public Button btn_rematch;

	public void addListener(UnityAction onClick)
	{
		btn_rematch.onClick.RemoveAllListeners();
		btn_rematch.onClick.AddListener(onClick);
		btn_rematch.onClick.AddListener(hide);
	}

	// The controller hides it after every game; when it is not showing there is nothing to hide.
	protected override void hideAnimation()
	{
		if (gameObject.activeSelf && onHideComplete != null)
			base.hideAnimation();
	}
}
