using System;
#if NETFX_CORE
using Windows.Data.Xml.Dom;
using Windows.Storage;
#endif
using UnityEngine;
using System.Collections.Generic;

public class Timer : MonoBehaviour {
    List<TimerClass> timerList;
    public int timerCount;

    void Start() {
        timerList = new List<TimerClass>();
    }

    public int getTimerElapsed(string timerName) {
        for (int i = 0; i < timerList.Count; i++) {
            if (timerList[i].timerName == timerName) {
                return (int)(Time.realtimeSinceStartup - timerList[i].startTime);
            }
        }
        return 0;
    }

    /// <summary>
    /// This will add a timer in list. onTick is a delegate of type Action, which has parameter int this int parameter will return a running time of timer which started with the name given.
    /// </summary>
    /// <param name="timerName">Timer name.</param>
    /// <param name="onTick">On tick.</param>
    public TimerClass addTimer(string timerName, Action<int> onTick, GameObject go, bool snapOnSeconds, bool isTournamentTimer = false) {
        bool isAdded = false;
        TimerClass timerClassToAdd = null;
        for (int i = 0; i < timerList.Count; i++) {
            if (timerList[i].timerName == timerName) {
                isAdded = true;
                timerList[i] = new TimerClass(timerName, Time.realtimeSinceStartup, onTick, go, snapOnSeconds);
                if (isTournamentTimer) {
                    timerList[i].isTournamentTimer = true;
                }
                timerClassToAdd = timerList[i];
            }
        }
        if (!isAdded) {
            timerClassToAdd = new TimerClass(timerName, Time.realtimeSinceStartup, onTick, go, snapOnSeconds);
            if (isTournamentTimer) {
                timerClassToAdd.isTournamentTimer = true;
            }
            timerList.Add(timerClassToAdd);
        }

        return timerClassToAdd;
    }

    /// <summary>
    /// This will delete the timer by the name given.
    /// </summary>
    /// <param name="timerName">Timer name.</param>
    public void deleteTimer(string timerName) {
        foreach (TimerClass eachTimer in timerList) {
            if (timerName == eachTimer.timerName) {
                timerList.Remove(eachTimer);
                break;
            }
        }
    }

    int lastSecond = 0;

    void FixedUpdate() {
        timerCount = timerList.Count;
        if (!GameManager.Instance.isPaused && Time.timeScale != 1) {
            Time.timeScale = 1;
        }
        if ((int)Math.Floor(Time.realtimeSinceStartup) > lastSecond) {
            lastSecond = (int)Math.Floor(Time.realtimeSinceStartup);
            for (int i = 0; i < timerList.Count; i++) {
                if (timerList[i].isTournamentTimer) {
                    if (Vars.Instance.tournamentSeconds.ContainsKey(int.Parse(timerList[i].timerName))) {
                        --Vars.Instance.tournamentSeconds[int.Parse(timerList[i].timerName)];
                    } else {
                        timerList.RemoveAt(i);
                        i--;
                    }
                } else if (timerList[i].gameObject == null) {
                    timerList.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < timerList.Count; i++) {
                if (timerList[i].gameObject != null && timerList[i].gameObject.activeInHierarchy) {
                    timerList[i].onTick((int)(Time.realtimeSinceStartup - timerList[i].startTime));
                }
            }
        }

        for (int i = 0; i < timerList.Count; i++) {
            if (timerList[i].gameObject != null && timerList[i].gameObject.activeInHierarchy && timerList[i].snapOnSeconds) {
                timerList[i].onTick((int)(Time.realtimeSinceStartup - timerList[i].startTime));
            }
        }
    }
}
