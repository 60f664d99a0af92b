// Stand-in for PUN 1.x's small types: players, rooms, room options, targets, codes, streams, the RPC attribute and Photon's Hashtable.
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	// Photon's Hashtable: a missing key reads as null.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

public class PhotonPlayer
{
	internal int id;
	readonly string nick;
	public readonly bool isLocal;

	internal PhotonPlayer(bool local, int actorId, string name)
	{
		isLocal = local;
		id = actorId;
		nick = name;
	}

	public int ID { get { return id; } }

	// The local player's name is the saved "playerName".
	public string name
	{
		get
		{
			if (nick != null || !isLocal) return nick ?? "";
			return PlayerPrefs.HasKey("playerName") ? PlayerPrefs.GetString("playerName") : "";
		}
	}

	public override string ToString() { return "#" + id + " '" + name + "'"; }
}

public class RoomInfo
{
	internal string roomName;
	internal int max;
	internal bool isOpen = true, isVisible = true;
	internal int count;
	internal ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();

	public string name { get { return roomName; } }
	public virtual int playerCount { get { return count; } }
	public int maxPlayers { get { return max; } }
	public bool open { get { return isOpen; } }
	public bool visible { get { return isVisible; } }
	public ExitGames.Client.Photon.Hashtable customProperties { get { return props; } }

	public override string ToString() { return "Room '" + roomName + "' " + playerCount + "/" + max; }
}

// A room of the cloud (or the offline room) with its players.
public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;
	internal int lastActor;
	internal bool offline;

	public override int playerCount { get { return players.Count; } }

	internal RoomInfo Snapshot()
	{
		RoomInfo r = new RoomInfo { roomName = roomName, max = max, isOpen = isOpen, isVisible = isVisible, count = players.Count };
		foreach (KeyValuePair<object, object> kv in props) r.props[kv.Key] = kv.Value;
		return r;
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public ExitGames.Client.Photon.Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum CloudRegionCode { us }

// Marks a method that PhotonView.RPC may call.
[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

// What OnPhotonSerializeView reads or writes; nothing here serialises views (no second client).
public class PhotonStream
{
	readonly Queue<object> data = new Queue<object>();

	public bool isWriting { get { return false; } }
	public void SendNext(object o) { data.Enqueue(o); }
	public object ReceiveNext() { return data.Dequeue(); }
}

public class PhotonMessageInfo { }
