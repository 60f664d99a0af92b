// Stand-in for PUN 1.x's PhotonNetwork: the client and an in-process cloud with one local player; answers come on a later frame.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, Master, Lobby, Joining, InRoom }

	static State state;
	static bool offline;
	static int session;                   // bumped on disconnect/reset: drops answers on their way
	static List<System.Action> pending = new List<System.Action>();
	static bool listDirty;
	static int lastSubId;
	static PhotonPlayer local;
	static Room current;
	static readonly List<GameObject> spawned = new List<GameObject>();
	internal static readonly List<Room> rooms = new List<Room>();
	internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

	static PhotonNetwork()
	{
		EngineHost.OnReset += Clear;
		EngineHost.OnFrame += Pump;
		Clear();
	}

	static void Clear()
	{
		state = State.Disconnected;
		offline = false;
		session++;
		pending.Clear();
		listDirty = false;
		lastSubId = 0;
		local = new PhotonPlayer(true, -1, null);
		current = null;
		spawned.Clear();
		rooms.Clear();
		views.Clear();
	}

	static void Pump()
	{
		if (pending.Count > 0)
		{
			List<System.Action> now = pending;
			pending = new List<System.Action>();
			foreach (System.Action a in now) a();
		}
		if (listDirty && insideLobby)
		{
			listDirty = false;
			Send("OnReceivedRoomListUpdate");
		}
	}

	// The cloud's answer, on the next frame unless a disconnect came first.
	static void Later(System.Action answer)
	{
		int s = session;
		pending.Add(() => { if (s == session) answer(); });
	}

	internal static void RoomsChanged() { listDirty = true; }

	// ---- state ----
	public static PhotonPlayer player { get { return local; } }
	public static Room room { get { return current; } }
	public static bool inRoom { get { return current != null; } }
	public static bool insideLobby { get { return !offline && state == State.Lobby; } }
	public static bool connected { get { return offline || (state != State.Disconnected && state != State.Connecting); } }
	public static bool connectedAndReady { get { return offline || state == State.Master || state == State.Lobby || state == State.InRoom; } }
	/// <summary>
	/// This is local game time in seconds since start, unlike PUN, where it is the room server's
	/// clock and is shared by all clients.
	/// </summary>
	public static double time { get { return Time.time; } }
	public static PhotonPlayer masterClient { get { return offline ? local : current == null ? null : current.master; } }
	public static bool isMasterClient { get { return masterClient == local; } }

	public static PhotonPlayer[] playerList
	{
		get
		{
			if (current == null) return new PhotonPlayer[] { local };
			List<PhotonPlayer> l = new List<PhotonPlayer>(current.players);
			l.Sort((a, b) => a.ID.CompareTo(b.ID));
			return l.ToArray();
		}
	}

	public static PhotonPlayer[] otherPlayers
	{
		get
		{
			if (current == null) return new PhotonPlayer[0];
			List<PhotonPlayer> l = new List<PhotonPlayer>(playerList);
			l.Remove(local);
			return l.ToArray();
		}
	}

	// Offline mode as PUN does it: the local player is master, rooms are local and joined at once.
	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && connected)
			{
				Debug.LogWarning("PhotonNetwork: can't start offline mode while connected");
				return;
			}
			session++;
			state = State.Disconnected;
			current = null;
			local.id = -1;
			offline = value;
			if (value) Send("OnConnectedToMaster");
		}
	}

	// The round trip in ms: PHOTON_PING when set, else 50.
	public static int GetPing()
	{
		int ping;
		return int.TryParse(System.Environment.GetEnvironmentVariable("PHOTON_PING"), out ping) ? ping : 50;
	}
	/// <summary>
	/// Both do nothing here, unlike PUN, where the first sends queued commands at once and the
	/// second asks the server for its time.
	/// </summary>
	public static void SendOutgoingCommands() { }
	public static void FetchServerTimestamp() { }

	// ---- connection ----
	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		// region and gameVersion are ignored, unlike PUN, where they choose the server region and
		// keep clients of other game versions apart.
		if (offline) offlineMode = false;
		if (state != State.Disconnected)
		{
			Debug.LogWarning("PhotonNetwork: ConnectToRegion while already connected");
			return false;
		}
		state = State.Connecting;
		Later(ToMaster);
		return true;
	}

	static void ToMaster()
	{
		state = State.Master;
		Send("OnConnectedToMaster");
	}

	public static void Disconnect()
	{
		if (!offline && state == State.Disconnected) return;
		session++;
		if (current != null) LeaveNow();
		offline = false;
		state = State.Disconnected;
		Send("OnDisconnectedFromPhoton");
	}

	public static bool JoinLobby()
	{
		if (offline || state != State.Master)
		{
			if (!offline) Debug.LogWarning("PhotonNetwork: JoinLobby needs a connection to the master");
			return false;
		}
		Later(() =>
		{
			if (state != State.Master) return;
			state = State.Lobby;
			listDirty = false;
			Send("OnJoinedLobby");
			Send("OnReceivedRoomListUpdate");
		});
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> l = new List<RoomInfo>();
		// Closed rooms are left out here, unlike PUN, whose lobby also lists visible rooms that
		// are closed.
		if (!offline && connected)
			foreach (Room r in rooms)
				if (r.visible && r.open) l.Add(r.Snapshot());
		return l.ToArray();
	}

	// ---- rooms ----
	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		return CreateRoom(roomName, new RoomOptions { isVisible = isVisible, isOpen = isOpen, maxPlayers = maxPlayers }, null);
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// typedLobby is ignored, so all rooms share one list, unlike PUN, where it picks the lobby
		// that lists the room.
		RoomOptions o = roomOptions ?? new RoomOptions();
		string name = string.IsNullOrEmpty(roomName) ? System.Guid.NewGuid().ToString() : roomName;
		if (offline)
		{
			if (!CanEnter("CreateRoom")) return false;
			Enter(NewRoom(name, o, true));
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
			return true;
		}
		State back = state;
		if (!StartJoin("CreateRoom")) return false;
		Later(() =>
		{
			if (Find(name) != null)
			{
				state = back;
				Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
				return;
			}
			Room r = NewRoom(name, o, false);
			rooms.Add(r);
			listDirty = true;
			Enter(r);
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (offline)
		{
			if (!CanEnter("JoinRoom")) return false;
			Enter(NewRoom(roomName, new RoomOptions(), true));
			Send("OnJoinedRoom");
			return true;
		}
		State back = state;
		if (!StartJoin("JoinRoom")) return false;
		Later(() =>
		{
			Room r = Find(roomName);
			if (r == null || !r.open || Full(r))
			{
				state = back;
				if (r == null) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
				else if (!r.open) Fail("OnPhotonJoinRoomFailed", 32764, "Game closed");
				else Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
				return;
			}
			Enter(r);
			listDirty = true;
			Send("OnJoinedRoom");
		});
		return true;
	}

	// Leaving: OnLeftRoom now; online the client goes back to the master (OnConnectedToMaster later).
	public static bool LeaveRoom()
	{
		if (current == null)
		{
			Debug.LogWarning("PhotonNetwork: LeaveRoom while not in a room");
			return false;
		}
		LeaveNow();
		if (!offline)
		{
			state = State.Connecting;
			Later(ToMaster);
		}
		return true;
	}

	// Any client of the room may hand the master role over (the server-side master of PUN 1.x).
	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (offline || current == null || !current.players.Contains(masterClientPlayer)) return false;
		if (current.master != masterClientPlayer)
		{
			current.master = masterClientPlayer;
			Send("OnMasterClientSwitched", masterClientPlayer);
		}
		return true;
	}

	static bool CanEnter(string what)
	{
		if (current == null) return true;
		Debug.LogWarning("PhotonNetwork: " + what + " while in a room");
		return false;
	}

	static bool StartJoin(string what)
	{
		if (!CanEnter(what)) return false;
		if (state != State.Master && state != State.Lobby)
		{
			Debug.LogWarning("PhotonNetwork: " + what + " needs a connection to the master");
			return false;
		}
		state = State.Joining;
		return true;
	}

	static bool Full(Room r) { return r.maxPlayers > 0 && r.playerCount >= r.maxPlayers; }

	internal static Room Find(string name) { return rooms.Find(r => r.name == name); }

	internal static Room NewRoom(string name, RoomOptions o, bool isOffline)
	{
		Room r = new Room { roomName = name, max = o.maxPlayers, isOpen = o.isOpen, isVisible = o.isVisible, offline = isOffline };
		if (o.customRoomProperties != null)
			foreach (KeyValuePair<object, object> kv in o.customRoomProperties) r.props[kv.Key] = kv.Value;
		return r;
	}

	static void Enter(Room r)
	{
		local.id = ++r.lastActor;
		r.players.Add(local);
		if (r.master == null) r.master = local;
		current = r;
		lastSubId = 0;
		if (!offline) state = State.InRoom;
	}

	// Leaves the room locally; like PUN, the objects this client instantiated are destroyed.
	static void LeaveNow()
	{
		Room r = current;
		current = null;
		r.players.Remove(local);
		local.id = -1;
		if (!r.offline)
		{
			if (r.players.Count == 0) rooms.Remove(r);
			else if (r.master == local) r.master = Lowest(r);
			listDirty = true;
		}
		foreach (GameObject go in spawned)
			if (go != null) Object.Destroy(go);
		spawned.Clear();
		Send("OnLeftRoom");
	}

	internal static PhotonPlayer Lowest(Room r)
	{
		PhotonPlayer best = null;
		foreach (PhotonPlayer p in r.players)
			if (best == null || p.ID < best.ID) best = p;
		return best;
	}

	static void Fail(string callback, int code, string message)
	{
		Send(callback, new object[] { new object[] { (short)code, message } });
	}

	// ---- objects ----
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (current == null)
		{
			Debug.LogWarning("PhotonNetwork: Instantiate of " + prefabName + " needs a room");
			return null;
		}
		// group is ignored, and the clone gets no OnPhotonInstantiate, unlike PUN.
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("PhotonNetwork: no prefab at Resources/" + prefabName);
			return null;
		}
		GameObject go = EngineHost.Instantiate(prefab, position, rotation, clone =>
		{
			foreach (PhotonView v in clone.GetComponentsInChildren<PhotonView>(true)) v.Assign(NextViewId(), local);
		});
		spawned.Add(go);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		// Any GameObject is destroyed, with no check that it has a PhotonView or belongs to this
		// client, unlike PUN, which logs an error and keeps such an object.
		spawned.Remove(targetGo);
		Object.Destroy(targetGo);
	}

	static int NextViewId()
	{
		int id;
		do id = local.ID * 1000 + ++lastSubId; while (views.ContainsKey(id));
		return id;
	}

	internal static int NextSceneViewId()
	{
		int id = 1;
		while (views.ContainsKey(id)) id++;
		return id;
	}

	// ---- calls by name ----
	// A callback goes to every active MonoBehaviour's method of that name, with or without the arguments.
	internal static void Send(string callback, params object[] args)
	{
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (mb == null) continue;
			foreach (MethodInfo m in Methods(mb.GetType(), callback, false))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != 0 && !Fits(ps, args)) continue;
				// like a Unity message: a failing receiver is reported and the others still get it
				try { m.Invoke(mb, ps.Length == 0 ? null : args); }
				catch (TargetInvocationException e)
				{
					System.Exception x = e.InnerException ?? e;
					string st = x.StackTrace ?? "";
					Debug.LogError(x.GetType().Name + ": " + x.Message + " " + st.Split('\n')[0].Trim());
				}
			}
		}
	}

	internal static void RunRpc(PhotonView view, string method, object[] args)
	{
		bool found = false;
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
		{
			if (mb == null) continue;
			foreach (MethodInfo m in Methods(mb.GetType(), method, true))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				object[] conv = new object[args.Length];
				for (int i = 0; i < args.Length; i++) conv[i] = Convert(args[i], ps[i].ParameterType);
				found = true;
				try { m.Invoke(mb, conv); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
			}
		}
		if (!found)
			Debug.LogWarning("PhotonView " + view.viewID + ": no [PunRPC] " + method + " taking " + args.Length + " argument(s)");
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			System.Type t = ps[i].ParameterType;
			if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}

	static object Convert(object a, System.Type t)
	{
		if (a == null) return t.IsValueType ? System.Activator.CreateInstance(t) : null;
		if (t.IsInstanceOfType(a)) return a;
		if (a is System.IConvertible)
		{
			if (t.IsEnum) return System.Enum.ToObject(t, System.Convert.ToInt64(a));
			if (t.IsPrimitive) return System.Convert.ChangeType(a, t, System.Globalization.CultureInfo.InvariantCulture);
		}
		return a;
	}

	// Methods of that name on the type and its bases (any visibility), the most derived per signature.
	static MethodInfo[] Methods(System.Type type, string name, bool rpc)
	{
		string key = type.AssemblyQualifiedName + "|" + name + "|" + rpc;
		MethodInfo[] found;
		if (methodCache.TryGetValue(key, out found)) return found;
		List<MethodInfo> l = new List<MethodInfo>();
		HashSet<string> seen = new HashSet<string>();
		const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = type; t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(f))
			{
				if (m.Name != name || m.IsGenericMethodDefinition) continue;
				if (rpc && !System.Attribute.IsDefined(m, typeof(PunRPC), true)) continue;
				string sig = "";
				foreach (ParameterInfo p in m.GetParameters()) sig += p.ParameterType.FullName + ";";
				if (seen.Add(sig)) l.Add(m);
			}
		found = l.ToArray();
		methodCache[key] = found;
		return found;
	}
}
