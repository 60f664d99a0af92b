using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a match in a level scene: enters the room that SetupMatch described, makes the players,
/// keeps the scores and ends the match when someone reaches the kill limit (offline also when the
/// local player has lost its last heart).
/// </summary>
public class MatchManager : Photon.PunBehaviour
{
	public enum MatchState
	{
		LoadLevel,			// the level is (re)loading
		Joining,			// entering the room
		WaitingForPlayers,	// online and alone in the room
		Play,
		MatchOver
	}

	private const int startHearts = 3;
	private const float pingPeriod = 2f;
	private const float matchOverDelay = 2f;
	private const float connectTimeout = 10f;

	// The match's settings, kept across the level's load
	private static string matchName;
	private static Level matchLevel = Level.Meadow;
	private static bool matchCreate = true;
	private static bool matchHidden;
	private static int matchCapacity;
	private static int matchKills = 6;
	// Playing again: a game of our name that others stayed in is joined instead
	private static bool playingAgain;

	private static MatchManager instance;

	public MatchState matchState = MatchState.LoadLevel;

	private readonly List<ScoreboardEntry> scores = new List<ScoreboardEntry>();
	private int hearts = startHearts;
	private bool matchOverShown;

	public static MatchManager Instance()
	{
		return instance;
	}

	/// <summary>
	/// Keeps the settings for the level's scene: the room's name, create it or join it, hidden
	/// from the lobby, its capacity (0: no limit) and the kills that win.
	/// </summary>
	public static void SetupMatch(string name, Level level, bool create, bool hidden, int capacity, int kills)
	{
		matchName = name;
		matchLevel = level;
		matchCreate = create;
		matchHidden = hidden;
		matchCapacity = capacity;
		matchKills = kills;
		playingAgain = false;
	}

	public static void LoadLevel()
	{
		Application.LoadLevel(LevelManager.SceneName(matchLevel));
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if(MenusManager.Instance() != null)
			MenusManager.Instance().CloseAllMenus();
		StartCoroutine(EnterRoom());
		StartCoroutine(WatchPing());
	}

	private IEnumerator EnterRoom()
	{
		ChangeMatchState(MatchState.Joining);

		// After leaving a room (play again) the client first gets back to the master
		float giveUp = Time.time + connectTimeout;
		while(PhotonNetwork.inRoom || !PhotonNetwork.connectedAndReady)
		{
			if(Time.time > giveUp)
			{
				ReturnToMenus(MenuType.START);
				yield break;
			}
			yield return null;
		}

		bool sent;
		if(PhotonNetwork.offlineMode || matchCreate)
		{
			RoomOptions options = new RoomOptions();
			options.isVisible = !matchHidden;
			options.isOpen = true;
			options.maxPlayers = matchCapacity;
			options.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
			options.customRoomProperties["level"] = (int)matchLevel;
			options.customRoomProperties["kills"] = matchKills;
			options.customRoomPropertiesForLobby = new string[] { "level" };
			sent = PhotonNetwork.CreateRoom(matchName, options, TypedLobby.Default);
		}
		else
			sent = PhotonNetwork.JoinRoom(matchName);

		if(!sent)
			ReturnToMenus(matchCreate ? MenuType.LEVEL_SELECT_MP : MenuType.JOIN);
	}

	public override void OnJoinedRoom()
	{
		ConnectingPrompt.Hide();
		scores.Clear();
		foreach(PhotonPlayer p in PhotonNetwork.playerList)
			Entry(p);
		hearts = startHearts;
		// Joiners play to the creator's kill limit
		if(PhotonNetwork.room.customProperties["kills"] is int)
			matchKills = (int)PhotonNetwork.room.customProperties["kills"];

		UIManager ui = UIManager.Instance();
		if(ui != null)
		{
			ui.ShowObjectiveMessage(matchKills);
			ui.SetHeartIndicator(hearts);
			ui.RefreshPlayerList(ScoresList());
		}

		bool alone = !PhotonNetwork.offlineMode && PhotonNetwork.otherPlayers.Length == 0;
		ChangeMatchState(alone ? MatchState.WaitingForPlayers : MatchState.Play);
	}

	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		if(matchState == MatchState.Joining)
			ReturnToMenus(MenuType.JOIN);
	}

	public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		if(matchState != MatchState.Joining)
			return;
		if(playingAgain && PhotonNetwork.JoinRoom(matchName))
			return;
		ReturnToMenus(MenuType.LEVEL_SELECT_MP);
	}

	// Back to a menu in the empty scene, leaving nothing of the match behind
	private void ReturnToMenus(MenuType menu)
	{
		Debug.Log("Could not enter the game " + matchName);
		matchState = MatchState.LoadLevel;
		ConnectingPrompt.Hide();
		CleanUp();
		if(MenusManager.Instance() != null)
			MenusManager.Instance().OpenMenu(menu);
		Application.LoadLevel("Empty");
	}

	public override void OnDisconnectedFromPhoton()
	{
		// A lost connection ends an online match for this client
		if(matchState != MatchState.WaitingForPlayers && matchState != MatchState.Play)
			return;
		if(UIManager.Instance() != null)
			UIManager.Instance().OnConnectionFail();
		else
			LocalEndMatch(false);
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		Entry(newPlayer);
		UIManager ui = UIManager.Instance();
		if(ui != null)
		{
			ui.ReportLeaveJoin(newPlayer, true);
			ui.RefreshPlayerList(ScoresList());
			ui.HideWaitingForPlayers();
		}
		if(matchState == MatchState.WaitingForPlayers)
			ChangeMatchState(MatchState.Play);
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		scores.RemoveAll(s => s.player == otherPlayer);
		UIManager ui = UIManager.Instance();
		if(ui != null)
		{
			ui.ReportLeaveJoin(otherPlayer, false);
			ui.RefreshPlayerList(ScoresList());
			if(matchState == MatchState.Play && PhotonNetwork.otherPlayers.Length == 0)
				ui.ShowWaitingForPlayers();
		}
	}

	public void ChangeMatchState(MatchState state)
	{
		matchState = state;
		UIManager ui = UIManager.Instance();
		switch(state)
		{
		case MatchState.LoadLevel:
			// Play again: leave the room, clear the players, load the level with the same settings
			if(PhotonNetwork.inRoom)
				PhotonNetwork.LeaveRoom();
			CleanUp();
			playingAgain = true;
			LoadLevel();
			break;
		case MatchState.WaitingForPlayers:
			if(ui != null)
				ui.ShowWaitingForPlayers();
			break;
		case MatchState.Play:
			if(ui != null)
				ui.HideWaitingForPlayers();
			MakePlayers();
			break;
		}
	}

	// The local player, and offline its AI opponent, made once the match can be played
	private void MakePlayers()
	{
		if(NetworkedPlayer.myPlayer != null)
			return;
		NetworkedPlayer.Create();
		if(PhotonNetwork.offlineMode)
			AIPlayer.Create();
		else if(!PhotonNetwork.isMasterClient)
			// Asked again with the guarantee: with no answer from the master it spawns itself
			NetworkedPlayer.myPlayer.RequestSpawn();
	}

	/// <summary>
	/// Sent to all by the victim's owner. killType 0: the killer destroyed an AI; 3: a player died.
	/// A null killer is an AI.
	/// </summary>
	[PunRPC]
	public void ReportKill(PhotonPlayer killer, PhotonPlayer killee, int killType)
	{
		if(matchState != MatchState.Play)
			return;

		bool playerDied = killType != (int)KillType.AI;
		ScoreboardEntry killerScore = Entry(killer);
		if(killerScore != null)
		{
			if(playerDied)
				killerScore.playerKills++;
			else
				killerScore.aiKills++;
		}
		if(playerDied && killee != null)
			Entry(killee).deaths++;

		UIManager ui = UIManager.Instance();
		if(ui != null)
		{
			ui.ReportKill(killer, killee, killType);
			ui.RefreshPlayerList(ScoresList());
		}

		if(killer != null && killer == PhotonNetwork.player && GameServiceManager.Instance != null)
		{
			if(playerDied)
				GameServiceManager.Instance.IncrKills(1);
			else
				GameServiceManager.Instance.IncrAIKills(1);
		}

		if(killerScore != null && killerScore.Kills() >= matchKills)
			EndMatch(killer);
		else if(playerDied && killee == PhotonNetwork.player)
			LoseHeart();
	}

	/// <summary>
	/// A death without a killer (the respawn button).
	/// </summary>
	[PunRPC]
	public void ReportDeath(PhotonPlayer player)
	{
		if(matchState != MatchState.Play || player == null)
			return;

		Entry(player).deaths++;
		if(UIManager.Instance() != null)
			UIManager.Instance().RefreshPlayerList(ScoresList());
		if(player == PhotonNetwork.player)
			LoseHeart();
	}

	// Offline only: the last heart lost ends the match, which then is not a full one
	private void LoseHeart()
	{
		if(!PhotonNetwork.offlineMode)
			return;
		hearts--;
		if(UIManager.Instance() != null)
			UIManager.Instance().SetHeartIndicator(hearts);
		if(hearts <= 0)
			EndMatch(null);
	}

	// With a winner the match was played out: places, the win, then the match-over menu
	private void EndMatch(PhotonPlayer winner)
	{
		ChangeMatchState(MatchState.MatchOver);
		SoundManager.PlaySound2D(GameSound.Gameplay_MatchEnd);

		if(winner != null)
		{
			List<ScoreboardEntry> list = ScoresList();
			for(int i = 0; i < list.Count; i++)
				if(list[i].player == PhotonNetwork.player && UIManager.Instance() != null)
					UIManager.Instance().ShowPlace(i + 1);
			if(winner == PhotonNetwork.player && GameServiceManager.Instance != null)
				GameServiceManager.Instance.IncrWins();
		}
		StartCoroutine(OpenMatchOverLater(winner != null));
	}

	private IEnumerator OpenMatchOverLater(bool fullMatch)
	{
		yield return new WaitForSeconds(matchOverDelay);
		OpenMatchOver(true, fullMatch);
	}

	/// <summary>
	/// Ends the match for this client only (end button, lost connection).
	/// </summary>
	public void LocalEndMatch(bool allowPlayAgain)
	{
		ChangeMatchState(MatchState.MatchOver);
		OpenMatchOver(allowPlayAgain, false);
	}

	private void OpenMatchOver(bool allowPlayAgain, bool fullMatch)
	{
		if(matchOverShown)
			return;
		matchOverShown = true;

		if(PhotonNetwork.offlineMode)
		{
			MenusManager.Instance().OpenMenu(MenuType.SP_MATCH_OVER);
			MenuMatchOverSP.Instance().Populate(ScoresList(), allowPlayAgain, fullMatch);
		}
		else
		{
			MenusManager.Instance().OpenMenu(MenuType.MP_MATCH_OVER);
			MenuMatchOverMP.Instance().Populate(ScoresList(), allowPlayAgain, fullMatch);
		}
	}

	/// <summary>
	/// Most kills first; fewer deaths first among equals.
	/// </summary>
	public List<ScoreboardEntry> ScoresList()
	{
		return scores.OrderByDescending(s => s.Kills()).ThenBy(s => s.deaths).ToList();
	}

	/// <summary>
	/// Removes the match's players, which outlive scene loads.
	/// </summary>
	public void CleanUp()
	{
		foreach(NetworkedPlayer p in FindObjectsOfType<NetworkedPlayer>())
			Destroy(p.gameObject);
		scores.Clear();
	}

	private ScoreboardEntry Entry(PhotonPlayer player)
	{
		if(player == null)
			return null;
		foreach(ScoreboardEntry s in scores)
			if(s.player == player)
				return s;
		ScoreboardEntry entry = new ScoreboardEntry(player);
		scores.Add(entry);
		return entry;
	}

	private IEnumerator WatchPing()
	{
		while(true)
		{
			yield return new WaitForSeconds(pingPeriod);
			if(!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && UIManager.Instance() != null)
				UIManager.Instance().ShowHidePingWarning(PhotonNetwork.GetPing());
		}
	}
}
