using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Shows an advert image inside a Popup, scaled to the screen and wired to its buttons. setImage
/// fits the image, sets the title and connects the checkbox and buttons, which write PlayerPrefs
/// keys built from the advert URL. close runs the registered listener and closes popups through
/// PopupManager.
/// </summary>
public class Popup_Advert : MonoBehaviour
{
	public Image image, header;
	public GameObject container;
	public CheckBox checkbox;
	public Button btn_later, btn_checkitout;
	public Text title;

	UnityEngine.Events.UnityAction closeListener;


	public void close() {
		// Nothing happens, not even closeListener, unless a Popup exists on this object or a
		// parent.
		if (GetComponentInParent<Popup>() != null) {

			if (closeListener != null) {
				closeListener ();
			}

			PopupManager.closePops ();
		}
	}

	public void onClose(UnityEngine.Events.UnityAction onClose) {
		this.closeListener = onClose;
	}

	void Start () {
		// This expects a Popup component on the same object.
		GetComponent<Popup> ().show ();
	}

	public void setImage(Sprite sp, string redirectLink) {
		Debug.Log ("TITLE: " + Vars.Instance.advertTitle);

		if (!string.IsNullOrEmpty (Vars.Instance.advertTitle)) {
			title.text = Vars.Instance.advertTitle;
		} else {			
			title.text = string.Empty;
		}

		float imageWidth = sp.texture.width;
		// The header's height is counted as part of the image, so the fitted box leaves room for
		// it.
		float imageHeight = sp.texture.height + header.GetComponent<RectTransform> ().sizeDelta.y;

		RectTransform canvas = GetComponent<RectTransform> ();

		// The area is 80% of this popup's own rect in each direction.
		float canvasW = canvas.rect.width * 0.8f;
		float canvasH = canvas.rect.height * 0.8f;

		RectTransform containerTransform = container.GetComponent<RectTransform> ();

		// Images wider than that area, in proportion, fit 80% of the width, others 80% of the
		// height, keeping the ratio. E.g. 1000x500 on a 1000-wide canvas becomes 800x400.
		if (imageWidth / imageHeight > canvasW / canvasH) {
			imageHeight = canvasW * imageHeight / imageWidth;
			imageWidth = canvasW;
		} else {
			imageWidth = canvasH * imageWidth / imageHeight;
			imageHeight = canvasH;
		}

		containerTransform.sizeDelta = new Vector2 (imageWidth, imageHeight);
		this.image.sprite = sp;

		checkbox.onChangeListener (delegate (bool b) {
			// The flag is stored per advert URL, 1 when checked and 0 when unchecked.
			PlayerPrefs.SetInt ("dontshow:" + Vars.Instance.advertUrl, b ? 1 : 0);
		});

		btn_later.onClick.AddListener (() => {
			// The stored value is today's UTC date in the short "d" format, which depends on the
			// current culture.
			PlayerPrefs.SetString("showLater:" + Vars.Instance.advertUrl, System.DateTime.UtcNow.ToString("d"));
			close();
		});

		// Without a link, the check-it-out button gets no listener from this method.
		if (redirectLink != null) {
			btn_checkitout.onClick.AddListener (() => {			
				MainScreenManager.Instance.redirectToLink(redirectLink);
			});
		}
	}
}
