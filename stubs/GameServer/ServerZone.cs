// Stand-in for the game's SmartFox zone and its extension (plain rules, one game room at a time).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace GameServer
{
	public partial class Server : Sfs2X.Server.IZone
	{
		static readonly int[] Bets = { 100, 500, 1000, 5000 };
		SmartFox cl;
		U me;
		SFSUser mine, robot;
		List<Room> lobbies;
		Room game, tour;
		int nextId = 100, d1, d2, used;
		readonly Random rnd = new Random();

		static Dictionary<string, object> A(params object[] kv)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
			return d;
		}

		void Ev(string type, params object[] kv) => cl?.Deliver(type, A(kv));

		void Ext(string cmd, ISFSObject p, Room r = null) => Ev(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", p, "sourceRoom", r);

		static SFSObject O(params object[] kv)
		{
			var o = new SFSObject();
			for (int i = 0; i < kv.Length; i += 2)
			{
				string k = (string)kv[i];
				switch (kv[i + 1])
				{
					case int v: o.PutInt(k, v); break;
					case bool v: o.PutBool(k, v); break;
					case ISFSObject v: o.PutSFSObject(k, v); break;
					default: o.PutUtfString(k, kv[i + 1]?.ToString()); break;
				}
			}
			return o;
		}

		public void OnConnect(SmartFox client)
		{
			cl = client;
		}

		public void OnDisconnect(SmartFox client)
		{
			if (client == cl) { cl = null; game = null; tour = null; }
		}

		public void OnLogin(SmartFox client, string userName, string password, string zoneName, ISFSObject p)
		{
			lock (L)
			{
				cl = client;
				string fb = userName.Contains('_') ? userName.Substring(userName.IndexOf('_') + 1) : userName;
				U u = userName == "guest" ? ByUid(p.GetUtfString("uid")) ?? ByUid(p.GetUtfString("uid_new")) : ByFb(fb);
				if (u == null)
				{
					Ev(SFSEvent.LOGIN_ERROR, "errorMessage", "User not registered", "errorCode", (short)2);
					return;
				}
				me = u;
				if (lobbies != null) foreach (var r in lobbies) client.RemoveRoom(r);
				mine = new SFSUser(u.id, u.name);
				DailyBonus(u);
				Vars(mine, u, "name", "mstatus", "puan", "xp", "r");
				client.SetMySelf(mine);
				lobbies = new List<Room>();
				foreach (int b in Bets)
				{
					var r = new SFSRoom(nextId++, "lobby_" + b);
					r.SetVariable(new SFSRoomVariable("s", 1));
					r.SetVariable(new SFSRoomVariable("b", b));
					client.AddRoom(r);
					lobbies.Add(r);
				}
				Ev(SFSEvent.LOGIN, "user", mine, "data", LoginData(u), "zone", zoneName);
			}
		}

		void DailyBonus(U u)
		{
			var today = DateTime.Today;
			if (u.lastLogin.Date == today) { u.dbTotal = 0; return; }
			u.dbDay = u.lastLogin.Date == today.AddDays(-1) ? Math.Min(u.dbDay + 1, 5) : 1;
			u.lastLogin = DateTime.Now;
			u.dbTotal = Set("dailybonus_base") * Mult(u.dbDay);
			u.puan += u.dbTotal;
		}

		int Mult(int day) => (int)settings["dailybonus_multipliers"][day - 1];

		SFSObject LoginData(U u)
		{
			var items = new JsonArray(u.items.Select(kv => (JsonNode)new JsonObject { ["product_id"] = kv.Key, ["balance"] = kv.Value }).ToArray());
			return O("items", items.ToJsonString(), "prices", System.IO.File.ReadAllText(Data("prices.json")),
				"db_day", u.dbDay, "db_amount", Set("dailybonus_base"), "db_total", u.dbTotal, "friends", 0,
				"collect", Math.Max(0, (int)(u.collectAt - DateTime.Now).TotalSeconds), "vip", u.vip > DateTime.Now ? u.vip.ToString("dd.MM.yyyy") : "00.00.0000",
				"tickets", "[{\"tid\":1,\"tournament_name\":\"Weekend Cup\",\"start_date\":\"" + u.reg.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss") + "\"}]", "products", Products());
		}

		static string Products() => "[{\"id\":\"10\",\"grup\":\"vip\",\"status\":\"1\",\"isoffer\":\"0\"},{\"id\":\"11\",\"grup\":\"vip\",\"status\":\"1\",\"isoffer\":\"0\"},{\"id\":\"12\",\"grup\":\"vip\",\"status\":\"1\",\"isoffer\":\"0\"}]";

		// Sets the named user variables from the account and tells the client which changed.
		void Vars(User su, U u, params string[] names)
		{
			foreach (string n in names)
			{
				object v = n switch { "name" => u.name, "mstatus" => u.ms, "puan" => u.puan, "xp" => u.xp, "r" => u.r, _ => null };
				su.SetVariable(new SFSUserVariable(n, v));
			}
		}

		void Changed(params string[] names)
		{
			if (mine == null) return;
			Vars(mine, me, names);
			Ev(SFSEvent.USER_VARIABLES_UPDATE, "user", mine, "changedVars", names.ToList());
		}

		public void OnExtension(SmartFox client, string cmd, ISFSObject p, Room room)
		{
			lock (L)
			{
				if (me == null) return;
				switch (cmd)
				{
					case "getDate":
						Ext(cmd, O("date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
						break;
					case "setUserVar":
						if (p.ContainsKey("syslog")) Print("server: syslog " + p.GetUtfString("log"));
						else if (p.ContainsKey("checkpuan")) Changed("puan");
						else if (p.ContainsKey("checklog")) Print("server: log " + p.GetUtfString("logname") + " " + p.GetUtfString("details"));
						else if (p.ContainsKey("regid")) Print("server: push id " + p.GetUtfString("regid"));
						else if (p.ContainsKey("picture")) Print("server: picture of " + me.name + " (" + p.GetUtfString("picture").Length + " chars)");
						else Ext("pong", O("ok", true));
						break;
					case "vp": Vp(p.GetUtfString("c"), p.GetInt("pid")); break;
					case "collect":
						int k = rnd.Next(1, 11) * 1000;
						me.puan += k;
						me.collectAt = DateTime.Now.AddSeconds(Set("collect_seconds"));
						Ext(cmd, O("bonus", k, "seconds", Set("collect_seconds")));
						Changed("puan");
						break;
					case "adsBonus":
						me.puan += double.Parse((string)settings["ads_bonus"]);
						Ext(cmd, O("ok", true));
						Changed("puan");
						break;
					case "info":
						string n = p.GetUtfString("u");
						Ext(cmd, O("member", Profile(users.FirstOrDefault(v => v.name == n), n)));
						break;
					case "move": Move(p.GetInt("from"), p.GetInt("to")); break;
					case "rematch":
						if (game == null) break;
						Ext(cmd, O("u", me.name), game);
						if (over) NewGame();
						break;
					case "FbPost": Print("server: facebook post token received"); break;
					case "Api": Ext(cmd, O("cmd", p.GetUtfString("cmd"), "ok", false)); break;
					default: Print("server: unknown cmd " + cmd); break;
				}
			}
		}

		string Profile(U u, string n)
		{
			var o = new JsonObject
			{
				["name"] = u?.name ?? n, ["username"] = u?.fb ?? u?.name ?? "robot", ["ut"] = u?.fb != null ? "fb" : "guest",
				["country"] = u?.country ?? "RB", ["coins"] = (u?.puan ?? 100000).ToString(), ["rating"] = (u?.r ?? 1500).ToString(),
				["register_date"] = (u?.reg ?? DateTime.Today).ToString("dd.MM.yyyy"), ["wins"] = (u?.wins ?? 0).ToString(), ["loses"] = (u?.loses ?? 0).ToString(),
				["total_games"] = ((u?.wins ?? 0) + (u?.loses ?? 0)).ToString(), ["wins_rate"] = (u == null || u.wins + u.loses == 0 ? 0 : 100 * u.wins / (u.wins + u.loses)).ToString(),
				["vip_enddate"] = u != null && u.vip > DateTime.Now ? u.vip.ToString("dd.MM.yyyy") : "00.00.0000", ["t_won"] = "0", ["xp"] = (u?.xp ?? 0).ToString()
			};
			return o.ToJsonString();
		}

		void Vp(string c, int pid)
		{
			var pr = JsonNode.Parse(System.IO.File.ReadAllText(Data("prices.json"))).AsArray().FirstOrDefault(x => (int)x["id"] == pid);
			int price = pr == null ? 0 : (int)pr["price"], qty = pr == null ? 1 : (int)pr["qty"];
			me.items.TryGetValue(pid, out int bal);
			bool ok = c == "b" ? me.puan >= price : bal > 0;
			if (!ok || pr == null) { Ext("vp", O("c", c, "pid", pid, "ok", false)); return; }
			if (c == "b") { me.puan -= price; me.items[pid] = bal + qty; }
			else me.items[pid] = bal - 1;
			if (c == "s")
			{
				if (game == null) { me.items[pid] = bal; Ext("vp", O("c", c, "pid", pid, "ok", false)); return; }
				Ext("vp", O("c", c, "pid", pid, "ok", true, "sender", me.name), game);
				return;
			}
			Ext("vp", O("c", c, "pid", pid, "ok", true));
			if (c == "b") Changed("puan");
		}

		public void OnLeaveRoom(SmartFox client, Room room)
		{
			lock (L)
			{
				if (room == null || room != game && room != tour) return;
				if (room == game) game = null; else tour = null;
				Ev(SFSEvent.ROOM_REMOVE, "room", room);
				client.RemoveRoom(room);
			}
		}

		public void OnPublicMessage(SmartFox client, string message, Room room, ISFSObject p)
		{
			lock (L) Ev(SFSEvent.PUBLIC_MESSAGE, "room", room ?? game, "sender", mine, "message", message, "data", p);
		}
	}
}
