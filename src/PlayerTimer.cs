/*
 * Drives a countdown ring for a player's turn. reset loads the full time from settings and pauses
 * the timer. run resets it, fades it in and starts it. Update lowers current each frame and maps
 * current/total onto the ring's fill. The setAs methods swap the ring sprite and text colours.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerTimer : MonoBehaviour {

	public Image timerCircle;
	public Sprite circleRed, circleBlue, circleGreen;

	public Text txt_timerFirst, txt_timerSecond;
	private float total, current;
	private string colorRed = "#F40000FF",
					colorBlue = "#16D8FBFF",
					colorGreen = "#00FD00FF",
					colorGray = "#929292FF";
	/// <summary>
	/// The timer starts paused, so nothing counts down until run or pause(false).
	/// </summary>
	private bool isPaused = true;

	void Start () {
		// The timer starts fully transparent with an empty ring, until myTurn(true) fades it in.
		GetComponent<CanvasGroup> ().alpha = 0;
		timerCircle.fillAmount = 0;
		timerCircle.sprite = circleGreen;
	}

	public void reset() {
		total = Vars.Instance.settings.TimerA;
		current = total;
		// Pausing here lets reset be called on its own without starting the countdown.
		pause (true);
		setAsGreen ();
		fillAmount (1);
	}

	public void run() {
		reset ();
		myTurn (true);
		isPaused = false;
	}

	public void setCurrentTime(float total, float current) {
		this.total = total;
		this.current = current;
	}

	/// <summary>
	/// Only the opacity changes. The countdown keeps running or stays paused as it was.
	/// </summary>
	public void myTurn(bool b) {
		if (b) {
			GetComponent<CanvasGroup> ().DOFade (1, 0.4f);
		} else {
			GetComponent<CanvasGroup> ().DOFade (0, 0.4f);
		}
	}

	void Update() {
		if (!isPaused) {
			current -= Time.deltaTime;
		}

		// This runs while paused too, so values from setCurrentTime show at once. current is not
		// clamped at zero, but Image clamps fillAmount to 0..1. With no total yet the ring is empty.
		timerCircle.fillAmount = total > 0 ? current / total : 0;
	}

	public void pause(bool p) {
		isPaused = p;
	}


	public void setAsGreen() {
		timerCircle.sprite = circleGreen;
		Color color;
		ColorUtility.TryParseHtmlString (colorGreen, out color);
		txt_timerFirst.color = color;
	}

	/// <summary>
	/// Blue and red both grey out the first text and colour only the second, while green colours
	/// only the first.
	/// </summary>
	public void setAsBlue() {
		timerCircle.sprite = circleBlue;

		Color color;
		ColorUtility.TryParseHtmlString (colorGray, out color);
		txt_timerFirst.color = color;

		ColorUtility.TryParseHtmlString (colorBlue, out color);
		txt_timerSecond.color = color;
	}

	public void setAsRed() {
		timerCircle.sprite = circleRed;

		Color color;
		ColorUtility.TryParseHtmlString (colorGray, out color);
		txt_timerFirst.color = color;

		ColorUtility.TryParseHtmlString (colorRed, out color);
		txt_timerSecond.color = color;
	}

	public void fillAmount(float a) {
		timerCircle.fillAmount = a;
	}
}
