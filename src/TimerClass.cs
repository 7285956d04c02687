using System;
using UnityEngine;

// One named timer of Timer: ticks while its game object is active.
public class TimerClass
{
	public string timerName;
	public float startTime;
	public Action<int> onTick;
	public GameObject gameObject;
	public bool snapOnSeconds;
	public bool isTournamentTimer;

	public TimerClass(string timerName, float startTime, Action<int> onTick, GameObject go, bool snapOnSeconds)
	{
		this.timerName = timerName;
		this.startTime = startTime;
		this.onTick = onTick;
		gameObject = go;
		this.snapOnSeconds = snapOnSeconds;
	}
}
