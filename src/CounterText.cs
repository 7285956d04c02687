/*
 * Counts the number in a Text from one value to another in steps, ticking a sound every 0.1 s
 * until the end value is reached and then calling the given action.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CounterText : MonoBehaviour {

	int start;
	int end;
	int step;
	public int current;
	public Text text;

	UnityAction onComplete;

	public AudioClip snd_count;

	public float speed = 0.02f;

	// Use this for initialization
	void Awake () {
		text = GetComponent <Text> ();

		try {
			current = int.Parse (text.text);
		} catch (Exception) {
		}

		snd_count = Utils.loadSound ("tip");
	}
	
	public void count (int from, int to, int step, float delay, UnityAction complete = null) {
		onComplete = complete;
		// The Text is fetched again so count works even before Awake has run.
		text = GetComponent <Text> ();

		start = from;
		end = to;
		this.step = step;
		current = from;

		text.text = "" + current;

		// A delay of 0 starts both repeats after speed seconds.
		InvokeRepeating ("changeText", delay == 0 ? speed : delay, speed);
		InvokeRepeating ("playSound", delay == 0 ? speed : delay, 0.1f);
	}

	private void playSound () {
		if (current == end) {
			CancelInvoke ("playSound");
			return;
		}
		Utils.playSound (snd_count);
	}

	private void changeText () {
		if (current == end) {
			CancelInvoke ("changeText");
			CancelInvoke ("playSound");

			if (onComplete != null) {
				onComplete ();
			}
			return;
		}

		// Steps toward end and clamps to it: counting 0 to 25 by 10 shows 10, 20 and 25, and the
		// next tick stops both repeats and calls onComplete.
		if (current > end) {
			current-=step;
			if (current < end) {
				current = end;
			}
		}

		if (current < end) {
			current+=step;
			if (current > end) {
				current = end;
			}
		}

		text.text = string.Empty + current;
	}
}
