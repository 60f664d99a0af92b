// Test-only door into the Photon stand-in's in-process cloud: other clients' players and rooms.
using UnityEngine;

public static class PhotonCloud
{
	// A remote player joins the local room.
	public static PhotonPlayer AddPlayer(string name)
	{
		Room r = PhotonNetwork.room;
		if (r == null)
		{
			Debug.LogWarning("PhotonCloud: AddPlayer needs the local player in a room");
			return null;
		}
		PhotonPlayer p = new PhotonPlayer(false, ++r.lastActor, name);
		r.players.Add(p);
		PhotonNetwork.RoomsChanged();
		PhotonNetwork.Send("OnPhotonPlayerConnected", p);
		return p;
	}

	public static void RemovePlayer(PhotonPlayer p)
	{
		Room r = PhotonNetwork.room;
		if (r == null || !r.players.Contains(p)) r = PhotonNetwork.rooms.Find(x => x.players.Contains(p));
		if (r == null || p == null || p.isLocal) return;
		r.players.Remove(p);
		PhotonNetwork.RoomsChanged();
		bool wasMaster = r.master == p;
		if (wasMaster) r.master = PhotonNetwork.Lowest(r);
		if (r != PhotonNetwork.room)
		{
			if (r.players.Count == 0) PhotonNetwork.rooms.Remove(r);
			return;
		}
		PhotonNetwork.Send("OnPhotonPlayerDisconnected", p);
		if (wasMaster) PhotonNetwork.Send("OnMasterClientSwitched", r.master);
	}

	// A room another client made; its creator (a remote player) is in it and is its master.
	public static void AddRoom(string name, ExitGames.Client.Photon.Hashtable props, int maxPlayers, bool open = true, bool visible = true)
	{
		if (PhotonNetwork.Find(name) != null)
		{
			Debug.LogWarning("PhotonCloud: room " + name + " exists already");
			return;
		}
		Room r = PhotonNetwork.NewRoom(name, new RoomOptions { maxPlayers = maxPlayers, isOpen = open, isVisible = visible, customRoomProperties = props }, false);
		PhotonPlayer creator = new PhotonPlayer(false, ++r.lastActor, "Host of " + name);
		r.players.Add(creator);
		r.master = creator;
		PhotonNetwork.rooms.Add(r);
		PhotonNetwork.RoomsChanged();
	}

	public static void RemoveRoom(string name)
	{
		Room r = PhotonNetwork.Find(name);
		if (r == null) return;
		PhotonNetwork.rooms.Remove(r);
		PhotonNetwork.RoomsChanged();
	}
}
