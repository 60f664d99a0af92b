/*
 * Photon connection manager. On start it connects to the us region using gameVersion, joins the
 * lobby once connected to master, and refreshes serverList on each room list update. The join and
 * create helpers only configure MatchManager and load the level; joins pass fixed false, false, 0,
 * 6, while creates pass true and !isPublic. EnterOfflineMode disconnects before switching offline,
 * and ExitOfflineMode reconnects only if offline mode was on.
 */
using UnityEngine;

public class NetworkManagerTorrinex : Photon.PunBehaviour
{

    [SerializeField]
    string gameVersion = "0.1";
    [SerializeField]
    private ServerList serverList;

    private static NetworkManagerTorrinex networkManager;

    public static NetworkManagerTorrinex Instance()
    {
        return networkManager;
    }

	void Awake () {
        networkManager = this;
    }

    void Start ()
    {
        // Survives scene loads so the Photon callbacks keep reaching this object.
        DontDestroyOnLoad(gameObject);
        Connect();
    }

    public string GameVersion()
    {
        return gameVersion;
    }

    public void Connect()
    {
        PhotonNetwork.ConnectToRegion(CloudRegionCode.us, gameVersion);
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public virtual void OnDisconnectedFromPhoton()
    {

    }

    public void OnConnectionFail()
    {

    }

    public void OnFailedToConnectToPhoton()
    {

    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
    }

    public override void OnReceivedRoomListUpdate()
    {
        serverList.InitListings();
    }

    public void TryJoinServer(ServerListing serverListing)
    {
        MatchManager.SetupMatch(serverListing.ServerName(), serverListing.GetLevel(), false, false, 0, 6);
        MatchManager.LoadLevel();
    }

    public void TryJoinServer(string serverName, Level level)
    {
        MatchManager.SetupMatch(serverName, level, false, false, 0, 6);
        MatchManager.LoadLevel();
    }

    /// <summary>
    /// Without a level argument, this overload uses LevelButton.selectedLevel.
    /// </summary>
    public void CreateAndJoinServer(string name = null, bool isPublic = true, int capacity = 0, int kills = 6)
    {
        MatchManager.SetupMatch(name, LevelButton.selectedLevel, true, !isPublic, capacity, kills);
        MatchManager.LoadLevel();
    }

    public void CreateAndJoinServer(string name, Level level, bool isPublic = true, int capacity = 0, int kills = 6)
    {
        MatchManager.SetupMatch(name, level, true, !isPublic, capacity, kills);
        MatchManager.LoadLevel();
    }

    public void EnterOfflineMode()
    {
        Disconnect();
        PhotonNetwork.offlineMode = true;
    }

    public void ExitOfflineMode()
    {
        // Returns early when already online, so Connect isn't called a second time.
        if (!PhotonNetwork.offlineMode)
        {
            return;
        }

        PhotonNetwork.offlineMode = false;
        Connect();
    }

    public static bool IsInOfflineMode()
    {
        return PhotonNetwork.offlineMode;
    }
}
