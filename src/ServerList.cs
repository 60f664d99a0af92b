using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's open games: a listing per room, made from the (hidden) listing prototype and named
/// "Server_" + the room's name.
/// </summary>
public class ServerList : MonoBehaviour
{
	[SerializeField]
	private ServerListing listingProto;

	private readonly List<ServerListing> listings = new List<ServerListing>();

	// Lists online games: a single-player match or the tutorial left the client offline
	void OnEnable()
	{
		NetworkManagerTorrinex.Instance().ExitOfflineMode();
		InitListings();
	}

	public void InitListings()
	{
		foreach(ServerListing old in listings)
		{
			if(old != null)
			{
				old.gameObject.SetActive(false);
				Destroy(old.gameObject);
			}
		}
		listings.Clear();

		foreach(RoomInfo room in PhotonNetwork.GetRoomList())
		{
			ServerListing listing = Instantiate(listingProto) as ServerListing;
			listing.name = "Server_" + room.name;
			listing.transform.SetParent(listingProto.transform.parent, false);
			listing.gameObject.SetActive(true);
			listing.SetRoom(room);
			listings.Add(listing);
		}
	}
}
