// Stand-in for the SmartFoxServer socket: the client reaches an in-process zone registered at host:port.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Server
{
	// Implemented by the game-server stand-in; all calls on the engine's main thread.
	public interface IZone
	{
		void OnConnect(SmartFox client);
		void OnLogin(SmartFox client, string userName, string password, string zoneName, ISFSObject parameters);
		void OnExtension(SmartFox client, string cmd, ISFSObject parameters, Room room);
		void OnLeaveRoom(SmartFox client, Room room);
		void OnPublicMessage(SmartFox client, string message, Room room, ISFSObject parameters);
		void OnDisconnect(SmartFox client);
	}

	public static class Zones
	{
		static readonly Dictionary<string, IZone> zones = new Dictionary<string, IZone>();
		static string Key(string host, int port) { return (host ?? "").ToLowerInvariant() + ":" + port; }
		public static void Register(string host, int port, IZone z) { lock (zones) zones[Key(host, port)] = z; }
		public static void Unregister(string host, int port) { lock (zones) zones.Remove(Key(host, port)); }
		public static IZone Find(string host, int port) { IZone z; lock (zones) return zones.TryGetValue(Key(host, port), out z) ? z : null; }
	}
}
