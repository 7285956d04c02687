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
		public Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();
		public V GetVariable(string name) { V v; return name != null && vars.TryGetValue(name, out v) ? v : null; }
		public List<V> GetVariables() { return vars.Values.ToList(); }
		public bool ContainsVariable(string name) { return name != null && vars.ContainsKey(name); }
		public void SetVariable(V v) { if (v.IsNull()) vars.Remove(v.Name); else vars[v.Name] = v; }
		public void SetVariables(IEnumerable<V> list) { foreach (var v in list) SetVariable(v); }
	}

	public abstract class User : VariableHolder<UserVariable>
	{
		public int Id { get; protected set; }
		public string Name { get; protected set; }
		public int PlayerId { get; set; }
		public bool IsPlayer { get { return PlayerId > 0; } }
		public bool IsItMe { get; set; }
		public override string ToString() { return "[User: " + Name + ", Id: " + Id + "]"; }
	}

	public class SFSUser : User
	{
		public SFSUser(int id, string name) : this(id, name, false) { }
		public SFSUser(int id, string name, bool isItMe) { Id = id; Name = name; IsItMe = isItMe; }
	}

	public abstract class Room : VariableHolder<RoomVariable>
	{
		readonly List<User> users = new List<User>();
		int count = -1;
		public int Id { get; protected set; }
		public string Name { get; set; }
		public string GroupId { get; protected set; }
		public bool IsGame { get; set; }
		public bool IsHidden { get; set; }
		public bool IsJoined { get; set; }
		public bool IsPasswordProtected { get; set; }
		public int MaxUsers { get; set; } = 20;
		public int UserCount { get { return count >= 0 ? count : users.Count; } set { count = value; } }
		public List<User> UserList { get { return users.ToList(); } }
		public List<User> PlayerList { get { return users.Where(u => u.IsPlayer).ToList(); } }
		public void AddUser(User u) { if (!users.Contains(u)) users.Add(u); }
		public void RemoveUser(User u) { users.Remove(u); }
		public bool ContainsUser(User u) { return users.Contains(u); }
		public User GetUserByName(string name) { return users.FirstOrDefault(u => u.Name == name); }
		public User GetUserById(int id) { return users.FirstOrDefault(u => u.Id == id); }
		public override string ToString() { return "[Room: " + Name + ", Id: " + Id + ", GroupId: " + GroupId + "]"; }
	}

	public class SFSRoom : Room
	{
		public SFSRoom(int id, string name, string groupId = "default") { Id = id; Name = name; GroupId = groupId; }
	}
}

namespace Sfs2X.Entities.Variables
{
	public enum VariableType { NULL, BOOL, INT, DOUBLE, STRING, OBJECT, ARRAY }

	public abstract class UserVariable
	{
		public string Name { get; protected set; }
		public object Value { get; protected set; }
		public VariableType Type
		{
			get {
				var v = Value;
				return v == null ? VariableType.NULL : v is bool ? VariableType.BOOL : v is int || v is long ? VariableType.INT
					: v is double || v is float ? VariableType.DOUBLE : v is string ? VariableType.STRING
					: v is ISFSObject ? VariableType.OBJECT : VariableType.ARRAY;
			}
		}
		public bool IsNull() { return Value == null; }
		public string GetStringValue() { return Value == null ? null : SFSArray.To<string>(Value); }
		public int GetIntValue() { return SFSArray.To<int>(Value); }
		public double GetDoubleValue() { return SFSArray.To<double>(Value); }
		public bool GetBoolValue() { return SFSArray.To<bool>(Value); }
		public ISFSObject GetSFSObjectValue() { return Value as ISFSObject; }
		public ISFSArray GetSFSArrayValue() { return Value as ISFSArray; }
		public override string ToString() { return "[Var: " + Name + ", Type: " + Type + ", Value: " + Value + "]"; }
	}

	public abstract class RoomVariable : UserVariable
	{
		public bool IsPrivate { get; set; }
		public bool IsPersistent { get; set; }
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
