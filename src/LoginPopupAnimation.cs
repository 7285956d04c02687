/*
 * Slides a login popup up from below the screen to its centre and back down. Start parks it below
 * the bottom edge, play raises it after a delay, and remove lowers it and then calls
 * removeComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoginPopupAnimation : MonoBehaviour {
	bool played = false;
	Vector3 position;
	Size size;

	void Awake() {
	}

	void Start() {
		this.position = GetComponent<RectTransform> ().position;
		size = Utils.sizeOf (gameObject);

		GetComponent<RectTransform> ().position = new Vector3 (Screen.width / 2, -(size.height / 2f), position.z);
	}

	public void play(float delay) {
		// A second play is ignored until removeComplete has cleared played after the exit slide.
		if (played)
			return;

		gameObject.SetActive (true);

		this.transform.DOMove (new Vector3 (Screen.width / 2, Screen.height/2, 0), 1f)
		.SetDelay (delay)
		.SetEase(Ease.InOutQuart);
		played = true;
	}

	public void remove() {
		this.transform.DOMoveY (-(size.height / 2f), 0.5f).OnComplete (removeComplete);
	}

	public void removeComplete() {
		played = false;
		this.gameObject.SetActive (false);
	}
}
