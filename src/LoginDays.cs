/*
 * Animates the login-bonus row: every 0.3 s one more day is marked, up to today, then a floating
 * bonus label rises and onComplete fires.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class LoginDays : MonoBehaviour {

	LoginBonusDay[] days;
	public AudioClip snd_complete;
	public AudioClip snd_current;
	public Text bonus;
	public int today = 0;
	public int[] multipliers = {1,2,3,4,5,6,7};
	int totalBonus = 0;
	int current = 0;
	UnityAction onComplete;

	// Use this for initialization
	void Awake () {
		bonus.gameObject.SetActive (false);

		days = GetComponentsInChildren<LoginBonusDay> ();

		for (int i=0; i<days.Length; i++) {
			// The title is the localized "day" word with "{s}" removed and capitalised, plus the
			// one-based index. The multiplier text is always the index followed by "x".
			days[i].txt_title.text = Utils.capitalize(LocalizedString.getText(Lang.Texts.day).Replace("{s}", string.Empty)) + " " + (i+1);
			days[i].txt_multiplier.text = (i+1)+"x";
		}

	}

	public void setMultipliers(){

	}

	public void setToday (int i, UnityAction complete) {
		this.snd_complete = Utils.loadSound ("coins");
		this.onComplete = complete;
		// i is one-based. For setToday(3), today is 2: days 0 and 1 are marked completed at 0.3 s
		// and 0.6 s, day 2 becomes current at 0.9 s, and completed runs at 1.4 s.
		today = i-1;

		// Centres the label horizontally on today's day by moving it left by half its own width.
		bonus.transform.localPosition = new Vector2(days[today].transform.localPosition.x-(bonus.GetComponent<RectTransform>().rect.width/2), days[today].transform.localPosition.y);

		current = 0;
		InvokeRepeating ("setDay",0.3f,0.3f);
	}

	public void setDay(){
		// This stops the ticks if today is beyond the last day.
		if (current == days.Length) {
			CancelInvoke("setDay");
			Invoke("completed",0.5f);
			return;
		}

		if (current < today) {
			days [current].changeState (LoginBonusDay.LoginDayState.COMPLETED);
			Utils.playSound (this.snd_current);
		}

		if (current == today) {
			days [current].changeState (LoginBonusDay.LoginDayState.CURRENT);
			Utils.playSound (this.snd_complete);

			// The label is made opaque at once, then fades out over 2 s while rising 50 units.
			bonus.DOFade (1, 0);
			bonus.gameObject.SetActive (true);
			bonus.DOFade (0, 2).SetEase (DG.Tweening.Ease.InCubic);
			bonus.transform.DOLocalMoveY (bonus.transform.localPosition.y + 50, 2f);

			CancelInvoke("setDay");
			Invoke("completed",0.5f);
		} else {
			current++;
		}
	}

	void completed(){
		// Cancelling again here covers the path where completed is reached from the end-of-row
		// check.
		CancelInvoke("setDay");
		if(onComplete != null)onComplete();
	}
}
