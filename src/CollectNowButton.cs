/*
 * Shows a countdown on the collect button until a stored end time, using realtime so it ignores
 * time scale. startCountdown registers a "collectBonus" timer whose ticks write h:mm:ss; Update
 * deletes that timer and restores the label once the end time passes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The main screen's collect-now button: while isCountdown its label counts down, through Timer "collectBonus", to the next collect.
public class CollectNowButton : MonoBehaviour
{
	public bool isCountdown;
	public Text txt_label;
	string label;
	float endTime;

	public void startCountdown(int seconds)
	{
		// The original label is saved on the first call only, so later calls restore that same
		// text.
		if (label == null)
			label = txt_label.text;
		endTime = Time.realtimeSinceStartup + seconds;
		isCountdown = seconds > 0;
		if (isCountdown)
			GameManager.Instance.timer.addTimer("collectBonus", onTick, gameObject, false);
		else
			txt_label.text = label;
	}

	void onTick(int elapsed)
	{
		TimeSpan t = TimeSpan.FromSeconds(Mathf.Max(0, Mathf.CeilToInt(endTime - Time.realtimeSinceStartup)));
		txt_label.text = string.Format("{0:0}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
	}

	void Update()
	{
		if (isCountdown && Time.realtimeSinceStartup >= endTime) {
			isCountdown = false;
			GameManager.Instance.timer.deleteTimer("collectBonus");
			txt_label.text = label;
		}
	}
}
