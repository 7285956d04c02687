// Stand-in for the game's web and SmartFox servers (plain rules, in memory, on 127.0.0.1).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		class U
		{
			public int id, xp, r = 1500, ms = 1, wins, loses, dbDay, dbTotal;
			public string name, fb, uid, country = "TR";
			public double puan = 10000;
			public Dictionary<int, int> items = new Dictionary<int, int>();
			public DateTime vip, reg = DateTime.Now, lastLogin, collectAt;
		}

		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAADklEQVR4nGP4DwUMMAYAj4IP8TylVlEAAAAASUVORK5CYII=");
		readonly object L = new object();
		readonly List<U> users = new List<U>();
		HttpListener web;
		JsonNode settings;
		string version;
		int sfsPort;
		public string BaseUrl { get; private set; }
		public event Action<string> Printed;
		StringBuilder cmdOut;

		static int FreePort()
		{
			var t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		static string Data(string f) => Path.Combine(AppContext.BaseDirectory, "stubs", "GameServer", f);

		public void Start()
		{
			settings = JsonNode.Parse(File.ReadAllText(Data("settings.json")));
			version ??= (string)settings["version"];
			for (int i = 0; web == null; i++)
			{
				int port = FreePort();
				var w = new HttpListener();
				w.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try { w.Start(); web = w; BaseUrl = "http://127.0.0.1:" + port + "/"; }
				catch (HttpListenerException) { if (i > 5) throw; }
			}
			sfsPort = FreePort();
			Sfs2X.Server.Zones.Register("127.0.0.1", sfsPort, this);
			new Thread(Serve) { IsBackground = true, Name = "GameServer web" }.Start();
		}

		public void Stop()
		{
			Sfs2X.Server.Zones.Unregister("127.0.0.1", sfsPort);
			try { web?.Close(); } catch (Exception) { }
			web = null;
		}

		// During an operator command the lines go to its result only (the host prints that), else to Printed.
		void Print(string s)
		{
			if (cmdOut != null) cmdOut.AppendLine(s);
			else Printed?.Invoke(s);
		}

		void Serve()
		{
			var w = web;
			while (w.IsListening)
			{
				HttpListenerContext c;
				try { c = w.GetContext(); } catch (Exception) { return; }
				new Thread(() => Handle(c)) { IsBackground = true }.Start();
			}
		}

		void Handle(HttpListenerContext c)
		{
			var o = c.Response;
			try
			{
				string p = c.Request.Url.AbsolutePath.ToLowerInvariant();
				byte[] b;
				if (p.EndsWith("/settings/main.php")) { b = Encoding.UTF8.GetBytes(SettingsText()); o.ContentType = "application/json"; }
				else if (p.StartsWith("/api")) b = Encoding.UTF8.GetBytes(Api(c.Request.QueryString));
				else if (p.StartsWith("/assets/") && p.EndsWith("/pashastore.bundle"))
				{
					// Sent in four parts with pauses, as over a phone network.
					b = File.ReadAllBytes(Data("pashastore.bundle"));
					o.ContentLength64 = b.Length;
					int n = (b.Length + 3) / 4;
					for (int i = 0; i < b.Length; i += n)
					{
						Thread.Sleep(150);
						o.OutputStream.Write(b, i, Math.Min(n, b.Length - i));
						o.OutputStream.Flush();
					}
					o.Close();
					return;
				}
				else if (p.EndsWith(".png") || p.EndsWith(".jpg") || p.Contains("/picture")) { b = Png; o.ContentType = "image/png"; }
				else { o.StatusCode = 404; b = new byte[0]; }
				o.ContentLength64 = b.Length;
				o.OutputStream.Write(b, 0, b.Length);
				o.Close();
			}
			catch (Exception) { try { o.Abort(); } catch (Exception) { } }
		}

		string SettingsText()
		{
			lock (L)
			{
				settings["Host"] = "127.0.0.1";
				settings["Port"] = sfsPort;
				settings["assets_url"] = BaseUrl + "assets/";
				settings["version"] = version;
				settings["lastUpdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				return settings.ToJsonString();
			}
		}

		int Set(string k) => (int)settings[k];

		static string Tag(string x, string t)
		{
			var m = Regex.Match(x, "<" + t + ">(.*?)</" + t + ">", RegexOptions.Singleline);
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : "";
		}

		// cmd=checkuser registers the device (guest) or the Facebook id; a guest device that signs in
		// with Facebook keeps its account.
		string Api(NameValueCollection q)
		{
			if (q["cmd"] != "checkuser") return "<response><status>0</status></response>";
			string x = q["data"] ?? "", uid = Tag(x, "uid"), fb = Tag(x, "fb_id"), name = Tag(x, "name");
			lock (L)
			{
				bool guest = fb == "" || fb == "guest";
				U u = guest ? ByUid(uid) : ByFb(fb) ?? users.FirstOrDefault(v => v.fb == null && v.uid == uid);
				if (u == null)
					users.Add(u = new U { id = users.Count + 1, uid = uid });
				if (!guest) { u.fb = fb; u.name = name != "" ? name : "Player" + u.id; }
				u.name ??= "Guest" + u.id;
				string m = "server: registered " + u.name + (guest ? " (device)" : " (facebook)");
				UnityEngine.Engine.Later(() => Print(m));	// printed on the main thread, as the zone's lines are
			}
			return "<response><status>1</status></response>";
		}

		U ByUid(string uid) => uid == "" ? null : users.FirstOrDefault(v => v.uid == uid);
		U ByFb(string fb) => fb == "" ? null : users.FirstOrDefault(v => v.fb == fb);

		public string Command(string line)
		{
			lock (L)
			{
				cmdOut = new StringBuilder();
				try { Operator(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
				catch (Exception e) { Print("server: error: " + e.Message); }
				string s = cmdOut.ToString();
				cmdOut = null;
				return s;
			}
		}
	}
}
