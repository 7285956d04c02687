// Stand-in for SmartFoxServer 2X entities (Sfs2X.Entities, Sfs2X.Entities.Variables): users, rooms, their variables.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	// Shared variable store of users and rooms; a variable set to null is removed.
	public abstract class VariableHolder<V> where V : UserVariable
	{
		readonly Dictionary<string, V> vars = new Dictionary<string, V>();
		public V GetVariable(string name) { V v; return name != null && vars.TryGetValue(name, out v) ? v : null; }
		public bool ContainsVariable(string name) { return name != null && vars.ContainsKey(name); }
		public void SetVariable(V v) { if (v.IsNull()) vars.Remove(v.Name); else vars[v.Name] = v; }
	}

	/// <summary>
	/// User, Room, UserVariable and RoomVariable are interfaces in the SmartFoxServer 2X client
	/// API; here they are abstract classes that hold the data.
	/// </summary>
	public abstract class User : VariableHolder<UserVariable>
	{
		public int Id { get; protected set; }
		public string Name { get; protected set; }
		public bool IsItMe { get; set; }
		public override string ToString() { return "[User: " + Name + ", Id: " + Id + "]"; }
	}

	public class SFSUser : User
	{
		public SFSUser(int id, string name) { Id = id; Name = name; }
	}

	public abstract class Room : VariableHolder<RoomVariable>
	{
		readonly List<User> users = new List<User>();
		int count = -1;
		public int Id { get; protected set; }
		public string Name { get; set; }
		public int UserCount { get { return count >= 0 ? count : users.Count; } set { count = value; } }
		public List<User> UserList { get { return users.ToList(); } }
		public void AddUser(User u) { if (!users.Contains(u)) users.Add(u); }
		public override string ToString() { return "[Room: " + Name + ", Id: " + Id + "]"; }
	}

	public class SFSRoom : Room
	{
		public SFSRoom(int id, string name) { Id = id; Name = name; }
	}
}

namespace Sfs2X.Entities.Variables
{
	public abstract class UserVariable
	{
		public string Name { get; protected set; }
		public object Value { get; protected set; }
		public bool IsNull() { return Value == null; }
		public string GetStringValue() { return Value == null ? null : ISFSObject.To<string>(Value); }
		public int GetIntValue() { return ISFSObject.To<int>(Value); }
		public double GetDoubleValue() { return ISFSObject.To<double>(Value); }
		public override string ToString() { return "[Var: " + Name + ", Value: " + Value + "]"; }
	}

	public abstract class RoomVariable : UserVariable
	{
	}

	public class SFSUserVariable : UserVariable
	{
		public SFSUserVariable(string name, object value) { Name = name; Value = value; }
	}

	public class SFSRoomVariable : RoomVariable
	{
		public SFSRoomVariable(string name, object value) { Name = name; Value = value; }
	}
}
