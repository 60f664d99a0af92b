// Stand-in for PUN 1.x's Photon.MonoBehaviour and Photon.PunBehaviour (callbacks arrive by name from PhotonNetwork).
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	/// <summary>
	/// Declares only some of PUN's PunBehaviour callbacks; as in PUN, each is empty until
	/// overridden.
	/// </summary>
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
	}
}
