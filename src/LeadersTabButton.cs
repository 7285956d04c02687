/*
 * A tab button that swaps its background and icon sprites among normal, selected and locked sets.
 * Pointer down and up give pressed feedback, and a click runs onClick and then marks the tab
 * selected unless it is locked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LeadersTabButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public Image icon;
	public Text label;
	public Sprite normalBackground;
	public Sprite selectedBackground;
	public Sprite lockedBackground;
	public Sprite normalIcon;
	public Sprite selectedIcon;
	public Sprite lockedIcon;
	public Image lockedInfoIcon;
	public Button button;
	public UnityAction onClick;
	Color normalLabelColor = Color.white;
	Color lockedLabelColor = Color.grey;

	public bool isLocked;

	// Use this for initialization
	void Awake () {
		button = GetComponent<Button> ();
		// Clearing listeners first means clicked is the only handler, even if others were wired in
		// the inspector.
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (clicked);
	}

	void clicked() {
		// onClick runs even while locked, so the owner can still react to a locked tab. Only the
		// sprites stay unchanged.
		if (onClick != null)
			onClick.Invoke ();

		if(!isLocked)
			selected (true);
	}

	public void selected(bool b) {
		if (b) {
			button.image.sprite = selectedBackground;
			// When a sprite is missing, the current icon is kept.
			if(selectedIcon != null)
				icon.sprite = selectedIcon;
		} else {
			button.image.sprite = normalBackground;
			if(normalIcon != null)
				icon.sprite = normalIcon;
		}
	}

	public void locked(bool b) {
		isLocked = b;
		// Unlocking hides the info icon, clears the flag and restores the label colour; the sprites
		// stay locked until selected() is called.
		lockedInfoIcon.gameObject.SetActive (isLocked);

		if (isLocked) {
			button.image.sprite = lockedBackground;
			icon.sprite = lockedIcon;
			label.color = lockedLabelColor;
		} else {
			label.color = normalLabelColor;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (!isLocked) {
			button.image.sprite = selectedBackground;
			if (selectedIcon != null)
				icon.sprite = selectedIcon;
		}
	}

	/// <summary>
	/// Pointer up restores the normal sprites. The click event follows pointer up, so clicked then
	/// switches the tab back to selected.
	/// </summary>
	public void OnPointerUp (PointerEventData eventData)
	{
		if (!isLocked) {
			button.image.sprite = normalBackground;
			if (normalIcon != null)
				icon.sprite = normalIcon;
		}
	}

}
