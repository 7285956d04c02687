// Stand-in for the SmartFoxServer 2X client requests (Sfs2X.Requests); SmartFox.Send hands them to the zone.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public interface IRequest { }

	public class LoginRequest : IRequest
	{
		public readonly string UserName, Password, ZoneName;
		public readonly ISFSObject Params;
		public LoginRequest(string userName, string password = "", string zoneName = "", ISFSObject parameters = null)
		{
			UserName = userName; Password = password; ZoneName = zoneName; Params = parameters;
		}
	}

	public class ExtensionRequest : IRequest
	{
		public readonly string Cmd;
		public readonly ISFSObject Params;
		public readonly Room Room;
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false)
		{
			// useUDP is ignored here, while the SmartFoxServer 2X client sends the request over
			// UDP when it is true.
			Cmd = extCmd; Params = parameters ?? new SFSObject(); Room = room;
		}
	}

	public class LeaveRoomRequest : IRequest
	{
		public readonly Room Room;
		public LeaveRoomRequest(Room theRoom = null) { Room = theRoom; }
	}

	public class PublicMessageRequest : IRequest
	{
		public readonly string Message;
		public readonly ISFSObject Params;
		public readonly Room Room;
		public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null)
		{
			Message = message; Params = parameters; Room = targetRoom;
		}
	}
}
