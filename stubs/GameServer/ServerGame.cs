// Stand-in for the game server's operator console: game room, notifications, tournaments.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace GameServer
{
	public partial class Server
	{
		bool over;

		// A game room against "Robot" (country RB), bet 100; replaces the one before.
		void NewGame()
		{
			if (game != null) cl.RemoveRoom(game);
			robot = Robot();
			over = false;
			game = Join("g_" + nextId, robot, "b", 100, "d", "00", "t", "");
			Print("server: game " + game.Name + " against Robot, bet 100");
		}

		void RoomVars(Room r, params object[] kv)
		{
			var names = new List<string>();
			for (int i = 0; i < kv.Length; i += 2)
			{
				r.SetVariable(new SFSRoomVariable((string)kv[i], kv[i + 1]));
				names.Add((string)kv[i]);
			}
			Ev(SFSEvent.ROOM_VARIABLES_UPDATE, "room", r, "changedVars", names);
		}

		SFSUser Robot()
		{
			var u = new SFSUser(nextId++, "Robot");
			u.SetVariable(new SFSUserVariable("name", "Robot"));
			u.SetVariable(new SFSUserVariable("country", "RB"));
			return u;
		}

		Room Join(string name, User other, params object[] kv)
		{
			var r = new SFSRoom(nextId++, name);
			for (int i = 0; i < kv.Length; i += 2) r.SetVariable(new SFSRoomVariable((string)kv[i], kv[i + 1]));
			r.AddUser(mine);
			if (other != null) r.AddUser(other);
			cl.AddRoom(r);
			cl.SetJoined(r);
			Ev(SFSEvent.ROOM_JOIN, "room", r);
			return r;
		}

		void Move(int from, int to)
		{
			if (game == null) return;
			Print("server: move " + from + " " + to);
			if (++used == (d1 == d2 ? 4 : 2)) RoomVars(game, "t", robot.Name);
		}

		void Need(bool b, string what)
		{
			if (!b) throw new Exception(what);
		}

		void Operator(string[] a)
		{
			string c = a.Length > 0 ? a[0] : "";
			int N(int i) => int.Parse(a[i]);
			if (c != "version" && c != "day" && !"join roll move say gift end notify users coins tournament drop advert".Split(' ').Contains(c)) c = "";
			else Need(c == "version" || c == "day" || cl != null && me != null, "no user logged in");
			switch (c)
			{
				case "join":
					NewGame();
					break;
				case "roll":
					Need(game != null, "no game");
					d1 = N(1); d2 = N(2); used = 0;
					RoomVars(game, "d", "" + d1 + d2, "t", a.Length > 3 && a[3] == "opp" ? robot.Name : mine.Name);
					break;
				case "move":
					Need(game != null, "no game");
					Ext("move", O("from", N(1), "to", N(2), "u", robot.Name), game);
					break;
				case "say":
					Need(game != null, "no game");
					Ev(SFSEvent.PUBLIC_MESSAGE, "room", game, "sender", robot, "message", string.Join(" ", a.Skip(1)), "data", new SFSObject());
					break;
				case "gift":
					Need(game != null, "no game");
					Ext("vp", O("c", "s", "pid", N(1), "ok", true, "sender", robot.Name), game);
					break;
				case "end":
					Need(game != null, "no game");
					bool win = a[1] == "win";
					int xp = win ? 2 : 1, dr = win ? 12 : -12, won = (win ? 1 : -1) * game.GetVariable("b").GetIntValue();
					me.xp += xp; me.r += dr; me.puan += won;
					if (win) me.wins++; else me.loses++;
					Ext("end", O("w", win ? mine.Name : robot.Name, "xp", xp, "r", me.r, "or", me.r - dr, "puan", won), game);
					Changed("puan", "xp", "r");
					// The robot always asks for a rematch; the player's rematch then starts a new game.
					over = true;
					Ext("rematch", O("u", robot.Name), game);
					break;
				case "notify":
					Ext("notify", O("type", a[1], "a", N(2), "b", N(3)));
					break;
				case "users":
					var o = new SFSObject();
					foreach (var r in lobbies)
					{
						int n = rnd.Next(5, 500);
						r.UserCount = n;
						o.PutSFSObject(r.Name, O("users", n));
					}
					Ext("userCounts", o);
					break;
				case "coins":
					me.puan = double.Parse(a[1]);
					Changed("puan");
					break;
				case "tournament":
					Tournament(a[1], string.Join(" ", a.Skip(2)));
					break;
				case "drop":
					cl.Drop();
					cl = null;
					game = null;
					break;
				case "advert":
					Ext("advert", O("url", a[1], "title", "Advert", "link", a.Length > 2 ? a[2] : a[1]));
					break;
				case "day": // a day passes: each user's next login is the next day's first
					foreach (var u in users) u.lastLogin = u.lastLogin.AddDays(-1);
					Print("server: a day passed");
					break;
				case "version":
					version = a[1];
					Print("server: version " + version);
					break;
				default:
					Print("server: commands: join, roll D1 D2 [me|opp], move FROM TO, say TEXT, gift PID, end win|lose, notify milestone|reward|leaderboard A B, users, coins N, tournament join|lastmatch|winner, drop, advert URL [LINK], version V, day");
					break;
			}
		}

		// "winner PRIZE TEXT" adds an extra prize (od) that needs the winner's address (na 1).
		void Tournament(string what, string prize)
		{
			if (tour == null || what == "join")
				tour = Join("t_" + nextId, null, "ts", 0, "p", mine.Name, "pr", 10000.0, "na", 0);
			if (what == "lastmatch") RoomVars(tour, "ts", 1);
			if (what == "winner")
			{
				if (prize != "") RoomVars(tour, "od", prize, "na", 1);
				RoomVars(tour, "ts", 2, "w", mine.Name);
				me.puan += 10000;
				Changed("puan");
			}
		}
	}
}
