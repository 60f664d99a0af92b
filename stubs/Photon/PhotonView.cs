// Stand-in for PUN 1.x's PhotonView: a view ID, an owner, and RPCs run at once when the local player is a target.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	int id;                  // not serialised: a clone gets its own ID
	PhotonPlayer creator;    // null: a scene view, owned by the master

	public int viewID { get { return id; } }
	public PhotonPlayer owner { get { return creator ?? PhotonNetwork.masterClient; } }
	public bool isMine { get { return PhotonNetwork.offlineMode || (owner != null && owner == PhotonNetwork.player); } }

	internal void Assign(int viewId, PhotonPlayer by)
	{
		id = viewId;
		creator = by;
		PhotonNetwork.views[id] = this;
	}

	void Awake()
	{
		if (id == 0) Assign(PhotonNetwork.NextSceneViewId(), null);
	}

	void OnDestroy()
	{
		PhotonView v;
		if (PhotonNetwork.views.TryGetValue(id, out v) && (object)v == this) PhotonNetwork.views.Remove(id);
	}

	public static PhotonView Find(int viewID)
	{
		PhotonView v;
		return PhotonNetwork.views.TryGetValue(viewID, out v) && v != null ? v : null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool local = true;
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) local = false;
		else if (target == PhotonTargets.MasterClient) local = PhotonNetwork.isMasterClient;
		Send(methodName, local, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		Send(methodName, targetPlayer != null && targetPlayer == PhotonNetwork.player, parameters);
	}

	// The only client is this one: an RPC for others goes nowhere.
	void Send(string methodName, bool local, object[] args)
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.LogWarning("PhotonView " + id + ": RPC " + methodName + " is not sent outside a room");
			return;
		}
		if (local) PhotonNetwork.RunRpc(this, methodName, args ?? new object[0]);
	}
}
