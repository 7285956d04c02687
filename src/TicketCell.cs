/*
 * Shows a live countdown to a ticket's start time. setStartTime stores the server time string and
 * schedules showTimeLeft right away and then once a second. Each call parses the string again and
 * writes "Expired" once the time has passed. Otherwise it shows whole days, if there are any, and
 * then hours:minutes:seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TicketCell : MonoBehaviour {
    public Image img_ticket;
    public Text lbl_name;
    public Text lbl_date;

    string starttime;

    public void setStartTime(string starttime) {
        this.starttime = starttime;

        InvokeRepeating("showTimeLeft", 0f, 1f);
    }

    void showTimeLeft() {
        DateTime ticketTime = Utils.DateParse_ServerTime(this.starttime);
        TimeSpan difference = ticketTime - DateTime.Now;

        string time = string.Empty;
        if (difference.TotalSeconds < 0) {
            lbl_date.text = "Expired";
            return;
        }

        if (difference.Days > 0) {
            // The "{s}" in the localized day word becomes "s" only when Days is above 1, so one
            // day stays singular.
            time += difference.Days + " " + LocalizedString.getText(Lang.Texts.day).Replace("{s}", difference.Days > 1 ? "s" : string.Empty) + " + ";
        }
        time += difference.Hours + ":" + Utils.pad(difference.Minutes) + ":" + Utils.pad(difference.Seconds);

        lbl_date.text = time;
    }
}
