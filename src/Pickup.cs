using UnityEngine;

/// <summary>
/// An item on the floor. The first live player within reach gets it (the master tells that
/// player's owner to apply it) and it goes.
/// </summary>
public class Pickup : MonoBehaviour
{
	public PickupType type;

	[SerializeField]
	private float reach = 1f;

	void Update()
	{
		foreach(NetworkedPlayer p in FindObjectsOfType<NetworkedPlayer>())
		{
			if(!p.isAlive)
				continue;
			Vector3 d = p.transform.position - transform.position;
			d.y = 0f;
			if(d.magnitude > reach)
				continue;

			if(PhotonNetwork.isMasterClient)
			{
				p.photonView.RPC("ApplyPickup", p.photonView.owner, (int)type);
				PhotonNetwork.SendOutgoingCommands();
			}
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
	}
}
