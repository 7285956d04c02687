using System;
using System.Globalization;
using UnityEngine;

// Client settings served by /settings/main.php; the defaults let the game start without that server.
[Serializable]
public class Settings
{
	public string Host = "127.0.0.1";
	public int Port = 9933;
	public string Zone = "Backgammon";
	public int HttpPort = 8080;
	public bool Debug;
	public bool UseBlueBox;
	public string sv = "1";
	public string assets_url = "https://www.game-server.example/assets/";
	public string version = "";
	public string ads_bonus = "500";
	public int TimerA = 60;
	public int IdleTime = 30;
	public int PingPongCheckInterval = 60;
	public int UpdateInterval = 60;
	public int dailybonus_fb = 100;
	public int[] dailybonus_multipliers = { 1, 2, 3, 4, 5 };
	public int[] Milestones;
	public string lastUpdate = "2017-01-01 00:00:00";

	// Throws on a malformed lastUpdate, which makes the caller fall back to stored settings.
	public DateTime LastUpdate
	{
		get { return DateTime.ParseExact(lastUpdate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
	}

	public string toString()
	{
		return JsonUtility.ToJson(this);
	}
}
