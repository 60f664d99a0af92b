using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's floor plan: where players spawn and where pickups appear. The master hands out
/// spawn points; each level scene and the tutorial has one Arena with a PhotonView.
/// </summary>
public class Arena : Photon.PunBehaviour
{
	[SerializeField]
	private SpawnPoint[] spawnPoints = new SpawnPoint[0];
	[SerializeField]
	private Transform[] pickupPoints = new Transform[0];
	[SerializeField]
	private Pickup[] pickupPrefabs = new Pickup[0];
	[SerializeField]
	private float pickupPeriod = 10f;
	// Longer than NetworkedPlayer's 2 s spawn guarantee, which then leaves the answer alone
	[SerializeField]
	private float respawnDelay = 3f;
	// A point is taken while a live player is this near or it was used this recently
	[SerializeField]
	private float clearRadius = 1.5f;
	[SerializeField]
	private float reuseTime = 2f;

	private static Arena current;

	private float[] lastUse;
	private Pickup[] pickups;
	private float nextPickup;
	private readonly HashSet<int> spawnedViews = new HashSet<int>();
	private readonly HashSet<int> pendingViews = new HashSet<int>();

	public static Arena Current()
	{
		return current;
	}

	void Awake()
	{
		current = this;
		lastUse = new float[spawnPoints.Length];
		for(int i = 0; i < lastUse.Length; i++)
			lastUse[i] = -reuseTime;
		pickups = new Pickup[pickupPoints.Length];
	}

	void Start()
	{
		nextPickup = Time.time + pickupPeriod;
	}

	[PunRPC]
	protected void RequestSpawn(int viewID)
	{
		if(!PhotonNetwork.isMasterClient || !pendingViews.Add(viewID))
			return;
		StartCoroutine(SendSpawn(viewID));
	}

	private IEnumerator SendSpawn(int viewID)
	{
		// A new player asks before it has set itself up: answer on the next frame
		yield return null;
		pendingViews.Remove(viewID);

		PhotonView view = PhotonView.Find(viewID);
		int index = FreeSpawnIndex();
		if(view == null || index < 0)
			yield break;

		double delay = spawnedViews.Add(viewID) ? 0.0 : respawnDelay;
		SpawnPoint point = spawnPoints[index];
		view.RPC("SetSpawn", view.owner, index, point.transform.position, point.Rotation(), delay, PhotonNetwork.time);
		PhotonNetwork.SendOutgoingCommands();
	}

	[PunRPC]
	protected void UseSpawn(int index)
	{
		if(index >= 0 && index < lastUse.Length)
			lastUse[index] = Time.time;
	}

	public SpawnPoint RandomSpawnPoint()
	{
		if(spawnPoints.Length == 0)
			return null;
		return spawnPoints[Random.Range(0, spawnPoints.Length)];
	}

	// A random free point, or any point when none is free; -1 without points
	private int FreeSpawnIndex()
	{
		if(spawnPoints.Length == 0)
			return -1;

		NetworkedPlayer[] players = FindObjectsOfType<NetworkedPlayer>();
		List<int> free = new List<int>();
		for(int i = 0; i < spawnPoints.Length; i++)
		{
			if(Time.time < lastUse[i] + reuseTime)
				continue;
			bool taken = false;
			foreach(NetworkedPlayer p in players)
				if(p.isAlive && (p.transform.position - spawnPoints[i].transform.position).magnitude < clearRadius)
					taken = true;
			if(!taken)
				free.Add(i);
		}
		return free.Count > 0 ? free[Random.Range(0, free.Count)] : Random.Range(0, spawnPoints.Length);
	}

	void Update()
	{
		if(Time.time < nextPickup)
			return;
		nextPickup = Time.time + pickupPeriod;

		if(!PhotonNetwork.inRoom || !PhotonNetwork.isMasterClient || pickupPrefabs.Length == 0)
			return;
		if(MatchManager.Instance() != null && MatchManager.Instance().matchState != MatchManager.MatchState.Play)
			return;

		List<int> free = new List<int>();
		for(int i = 0; i < pickups.Length; i++)
			if(pickups[i] == null)
				free.Add(i);
		if(free.Count > 0)
			photonView.RPC("SpawnPickup", PhotonTargets.All, free[Random.Range(0, free.Count)], Random.Range(0, pickupPrefabs.Length));
	}

	[PunRPC]
	protected void SpawnPickup(int pointIndex, int prefabIndex)
	{
		Transform point = pickupPoints[pointIndex];
		pickups[pointIndex] = Instantiate(pickupPrefabs[prefabIndex], point.position, point.rotation) as Pickup;
		SoundManager.PlaySoundAt(GameSound.Gameplay_Pickup_Spawn, point.position);
	}
}
