// Stand-in for the SmartFoxServer 2X client API (Sfs2X.dll): events queued, dispatched in ProcessEvents.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Server;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox
	{
		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly List<BaseEvent> queue = new List<BaseEvent>();
		IZone zone;

		public ConfigData Config { get; private set; }
		public bool IsConnected { get; private set; }
		public string CurrentZone { get; private set; }
		public User MySelf { get; set; }
		public Room LastJoinedRoom { get; set; }
		public List<Room> JoinedRooms { get; } = new List<Room>();
		public List<Room> RoomList { get; } = new List<Room>();

		public void Connect() { Connect(Config); }
		public void Connect(ConfigData cfg)
		{
			if (IsConnected) { Log("Already connected"); return; }
			Config = cfg;
			zone = cfg == null ? null : Zones.Find(cfg.Host, cfg.Port);
			if (zone == null) {
				Queue(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", false }, { "errorMessage", "Connection failed: no server at " + cfg?.Host + ":" + cfg?.Port } });
				return;
			}
			IsConnected = true;
			Queue(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", true } });
			zone.OnConnect(this);
		}

		public void Disconnect()
		{
			if (!IsConnected) return;
			var z = zone;
			Lost("manual");
			z.OnDisconnect(this);
		}

		public void Send(IRequest request)
		{
			if (!IsConnected) { Log("You are not connected. Request cannot be sent: " + request?.GetType().Name); return; }
			// Only these four request types reach the zone, and any other request is silently
			// dropped, unlike the SDK, which sends every request to the server.
			switch (request) {
			case LoginRequest l:
				CurrentZone = string.IsNullOrEmpty(l.ZoneName) ? Config.Zone : l.ZoneName;
				zone.OnLogin(this, l.UserName, l.Password, CurrentZone, l.Params);
				break;
			case ExtensionRequest e: zone.OnExtension(this, e.Cmd, e.Params, e.Room); break;
			case LeaveRoomRequest lr:
				var r = lr.Room ?? LastJoinedRoom;
				if (r == null) { Log("LeaveRoomRequest: no room joined"); return; }
				zone.OnLeaveRoom(this, r);
				SetLeft(r);
				break;
			case PublicMessageRequest p:
				var pr = p.Room ?? LastJoinedRoom;
				if (pr == null || string.IsNullOrEmpty(p.Message)) { Log("PublicMessageRequest: no room joined or empty message"); return; }
				zone.OnPublicMessage(this, p.Message, pr, p.Params);
				break;
			}
		}

		public void ProcessEvents()
		{
			BaseEvent[] events;
			lock (queue) { events = queue.ToArray(); queue.Clear(); }
			foreach (var e in events) {
				List<EventListenerDelegate> ls;
				if (!listeners.TryGetValue(e.Type, out ls)) continue;
				foreach (var l in ls.ToArray()) {
					try { l(e); } catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
				}
			}
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			List<EventListenerDelegate> ls;
			if (!listeners.TryGetValue(eventType, out ls)) listeners[eventType] = ls = new List<EventListenerDelegate>();
			if (!ls.Contains(listener)) ls.Add(listener);
		}
		public void RemoveAllEventListeners() { listeners.Clear(); }

		// Server-side members, used by the game-server stand-in.
		public void Deliver(string eventType, Dictionary<string, object> args) { Queue(eventType, args); }
		public void SetMySelf(User u) { MySelf = u; if (u != null) u.IsItMe = true; }
		public void SetJoined(Room r)
		{
			AddRoom(r);
			if (!JoinedRooms.Contains(r)) JoinedRooms.Add(r);
			LastJoinedRoom = r;
		}
		public void SetLeft(Room r)
		{
			JoinedRooms.Remove(r);
			if (LastJoinedRoom == r) LastJoinedRoom = JoinedRooms.LastOrDefault();
		}
		public void AddRoom(Room r) { if (!RoomList.Contains(r)) RoomList.Add(r); }
		public void RemoveRoom(Room r) { RoomList.Remove(r); SetLeft(r); }
		public void Drop() { if (IsConnected) Lost("unknown"); }

		void Lost(string reason)
		{
			IsConnected = false;
			zone = null;
			MySelf = null;
			LastJoinedRoom = null;
			JoinedRooms.Clear();
			RoomList.Clear();
			Queue(SFSEvent.CONNECTION_LOST, new Dictionary<string, object> { { "reason", reason } });
		}
		void Queue(string type, Dictionary<string, object> args) { lock (queue) queue.Add(new SFSEvent(type, args)); }
		void Log(string msg) { UnityEngine.Debug.LogWarning("[SFS] " + msg); }
	}
}

namespace Sfs2X.Util
{
	public class ConfigData
	{
		public string Host = "127.0.0.1";
		public int Port = 9933;
		public string Zone;
		public int HttpPort = 8080;
		public bool Debug;
		public bool UseBlueBox = true;
	}
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	// Event arguments: a missing key reads as null, as in the SDK's Hashtable.
	public class EventParams : Dictionary<string, object>
	{
		public EventParams(IDictionary<string, object> d) : base(d ?? new Dictionary<string, object>()) { }
		public new object this[string key] { get { object v; return TryGetValue(key, out v) ? v : null; } set { base[key] = value; } }
	}

	public class BaseEvent
	{
		public BaseEvent(string type, IDictionary<string, object> args) { Type = type; Params = new EventParams(args); }
		public string Type { get; set; }
		public EventParams Params { get; set; }
		public override string ToString() { return Type + " " + string.Join(", ", Params.Select(p => p.Key + "=" + p.Value)); }
	}

	public class SFSEvent : BaseEvent
	{
		public SFSEvent(string type, IDictionary<string, object> args) : base(type, args) { }
		public const string CONNECTION = "connection", CONNECTION_LOST = "connectionLost", CONNECTION_RETRY = "connectionRetry",
			CONNECTION_RESUME = "connectionResume", CONNECTION_ATTEMPT_HTTP = "connectionAttemptHttp", SOCKET_ERROR = "socketError",
			LOGIN = "login", LOGIN_ERROR = "loginError", ROOM_JOIN = "roomJoin", ROOM_JOIN_ERROR = "roomJoinError",
			ROOM_REMOVE = "roomRemove", ROOM_VARIABLES_UPDATE = "roomVariablesUpdate", USER_ENTER_ROOM = "userEnterRoom",
			USER_VARIABLES_UPDATE = "userVariablesUpdate", EXTENSION_RESPONSE = "extensionResponse", OBJECT_MESSAGE = "objectMessage",
			PUBLIC_MESSAGE = "publicMessage", ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe",
			ROOM_GROUP_UNSUBSCRIBE = "roomGroupUnsubscribe", ROOM_GROUP_SUBSCRIBE_ERROR = "roomGroupSubscribeError";
	}
}
