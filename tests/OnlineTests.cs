using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Online play (lobby and server list, create, join, leave, offline and back) and the rules it
// rests on: the create prompt's game name, the MP match-over coins and rank.
[Collection("World")]
public class OnlineTests
{
	static ExitGames.Client.Photon.Hashtable LevelProp(Level level)
	{
		return new ExitGames.Client.Photon.Hashtable { { "level", (int)level } };
	}

	static void InLobby(string menu, string level)
	{
		Assert.True(PhotonNetwork.insideLobby);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(menu, MenusManager.Instance().GetCurMenuType().ToString());
	}

	[Fact]
	public void OnlineListsJoinsCreatesAndLeavesGamesAndComesBackFromOffline()
	{
		GameWorld.Launch();
		GameWorld.Do("wait 8");
		InLobby("START", "Menu");
		// The server list follows the cloud's rooms, each with its level
		foreach(string room in new[] { "Dusk", "Gone", "Full" })
			PhotonCloud.AddRoom(room, LevelProp(Level.Tundra), room == "Full" ? 1 : 4);
		GameWorld.Do("click JoinButton OnClick", "wait 0.1");
		Assert.Contains("ServerName: Dusk\nServerLevel: Tundra\nServerPlayers: 1/4\nServerName: Gone", GameWorld.Screen());

		// A room gone (its listing not yet refreshed), closed or full: back to the join menu
		PhotonCloud.RemoveRoom("Gone");
		PhotonCloud.AddRoom("Shut", LevelProp(Level.Dunes), 4, false);
		foreach(string room in new[] { "Gone", "Full", "Shut" })
		{
			if(room == "Shut")
				NetworkManagerTorrinex.Instance().TryJoinServer(room, Level.Dunes);
			else
				GameWorld.Do("click Server_" + room + " OnClick");
			GameWorld.Do("wait 0.5");
			Assert.Contains("Could not enter the game " + room, GameWorld.Log());
			InLobby("JOIN", "Empty");
		}
		string screen = GameWorld.Screen();
		Assert.True(screen.Contains("ServerName: Full") && !screen.Contains("Gone") && !screen.Contains("Shut"));

		// A listing's click joins its game on its level; leaving returns to the lobby
		// A room with no kill limit of its own plays to 6
		GameWorld.Do("click Server_Dusk OnClick", "wait 1");
		Assert.Contains("ObjectiveMessage: First to 6 wins!", GameWorld.Screen());
		GameWorld.Do("wait 3", "click PlayerListButton OnPointerClick");
		Assert.Equal("Tundra", Application.loadedLevelName);
		Assert.Equal(MatchManager.MatchState.Play, MatchManager.Instance().matchState);
		Assert.True(NetworkedPlayer.myPlayer.isAlive);
		// With no answer from the host, the spawn guarantee took the master role; a respawn that this
		// master answers at once leaves the role alone after the host takes it back
		GameWorld.Do("key X", "wait 0.1");
		Assert.True(NetworkedPlayer.myPlayer.isAlive);
		PhotonPlayer host = PhotonNetwork.otherPlayers[0];
		PhotonNetwork.SetMasterClient(host);
		GameWorld.Do("wait 2");
		Assert.Equal(host, PhotonNetwork.masterClient);
		Assert.Contains("GameName: Game: Dusk", GameWorld.Screen());
		GameWorld.Do("click InviteButton OnPointerClick");
		Assert.Contains("Invites: inviting friends to room Dusk", GameWorld.Log());
		GameWorld.Do("click EndButton OnPointerClick", "click ContinueMP OnClick", "wait 0.5");
		InLobby("START", "Empty");

		// Create: a large level offers 2 to 8 players (4 chosen), then a private 8-player game to 10 kills
		GameWorld.Do("click OnlineButton OnClick", "click MP_Meadow OnClick");
		Dropdown capacity = GameObject.Find("CapacityDropdown").GetComponent<Dropdown>();
		Assert.Equal("2 Players,4 Players,6 Players,8 Players", string.Join(",", capacity.options.Select(o => o.text)));
		Assert.Equal(1, capacity.value);
		GameWorld.Do("click CreateGamePrompt SetGameName Noob arena", "click CapacityDropdown set_value 3",
			"click KillsDropdown set_value 2", "click CreateGamePrompt SetPublicPrivate false");
		Assert.Contains("PrivateGameMessage", GameWorld.Screen());
		GameWorld.Do("click CreateGamePrompt Launch", "wait 1");
		Room created = PhotonNetwork.room;
		Assert.Matches(@"^\*\*\*\*_arena\d{3}$", created.name);
		Assert.True(created.maxPlayers == 8 && !created.visible && (int)created.customProperties["level"] == (int)Level.Meadow);
		Assert.Equal(10, created.customProperties["kills"]);
		Assert.Equal("Meadow", Application.loadedLevelName);
		screen = GameWorld.Screen();
		Assert.Contains("ObjectiveMessage: First to 10 wins!", screen);
		Assert.Contains("WaitingForPlayers", screen);
		Assert.DoesNotContain("Connecting", screen);
		// The ping, watched every 2 s: over 250 ms warns
		System.Environment.SetEnvironmentVariable("PHOTON_PING", "300");
		GameWorld.Do("wait 2");
		Assert.Contains("BadPing: Bad connection", GameWorld.Screen());
		System.Environment.SetEnvironmentVariable("PHOTON_PING", "250");
		GameWorld.Do("wait 2");
		System.Environment.SetEnvironmentVariable("PHOTON_PING", null);
		Assert.DoesNotContain("BadPing", GameWorld.Screen());

		// A second player: join report, kills both ways, the kill limit, leave report, the MP match-over menu
		MatchManager match = MatchManager.Instance();
		PhotonPlayer me = PhotonNetwork.player, bob = PhotonCloud.AddPlayer("Bob");
		Assert.Equal(MatchManager.MatchState.Play, match.matchState);
		Assert.Contains("JoinReport(Clone): Bob joined", GameWorld.Screen());
		Assert.DoesNotContain("WaitingForPlayers", GameWorld.Screen());
		match.photonView.RPC("ReportKill", PhotonTargets.All, bob, me, 3);
		for(int i = 0; i < 10; i++)
			match.photonView.RPC("ReportKill", PhotonTargets.All, me, bob, 3);
		Assert.Equal(MatchManager.MatchState.MatchOver, match.matchState);
		PhotonCloud.RemovePlayer(bob);
		Assert.Contains("LeaveReport(Clone): Bob left", GameWorld.Screen());
		GameWorld.Do("wait 2.5");
		screen = GameWorld.Screen();
		Assert.Contains("StatsMP: Kills: 10 | Deaths: 1 | AI: 0 | Match Bonus\nCoinsMP: 30 | 9 | 0 | 10\nTotalCoinsMP: 49\n", screen);
		Assert.Contains("PlaceMP: 1st", screen);
		GameWorld.Do("click MenuMatchOverMP AcceptCoins false", "click ContinueMP OnClick", "wait 0.5");
		Assert.Equal(289, PlayerPrefs.GetInt("NumCoins"));
		InLobby("START", "Empty");

		// Offline (a single-player match) and back: not yet reconnected the launch shows the prompt
		GameWorld.Do("click PlayButton OnClick", "click SP_Dunes OnClick", "wait 0.5", "click PlayerListButton OnPointerClick");
		Assert.Contains("GameName: Offline Mode", GameWorld.Screen());
		GameWorld.Do("click EndButton OnPointerClick", "click ContinueSP OnClick", "wait 0.5");
		GameWorld.Do("click OnlineButton OnClick", "click MP_Dunes OnClick", "click CreateGamePrompt Launch", "wait 0.5");
		Assert.Contains("Message: Can't reach the game servers", GameWorld.Screen());
		Assert.Equal("Empty", Application.loadedLevelName);
		Assert.True(PhotonNetwork.insideLobby && !PhotonNetwork.offlineMode);
		// A small level's default is its second capacity
		GameWorld.Do("click MP_Dunes OnClick", "click CreateGamePrompt Launch", "wait 0.5");
		Assert.Equal("Dunes", Application.loadedLevelName);
		Assert.True(PhotonNetwork.room.maxPlayers == 4 && PhotonNetwork.room.visible);
		Assert.Contains("WaitingForPlayers", GameWorld.Screen());

		// Offline again, then the Join menu: back online, it lists a game made since; its joiner
		// plays to the creator's kill limit
		GameWorld.Do("click PlayerListButton OnPointerClick", "click EndButton OnPointerClick", "click ContinueMP OnClick", "wait 0.5",
			"click PlayButton OnClick", "click SP_Meadow OnClick", "wait 0.5", "click PlayerListButton OnPointerClick",
			"click EndButton OnPointerClick", "click ContinueSP OnClick", "wait 0.5", "click JoinButton OnClick", "wait 0.5");
		ExitGames.Client.Photon.Hashtable props = LevelProp(Level.Tundra);
		props["kills"] = 10;
		PhotonCloud.AddRoom("Late", props, 4);
		GameWorld.Do("wait 0.1", "click Server_Late OnClick", "wait 1");
		Assert.False(PhotonNetwork.offlineMode);
		Assert.Equal("Late", PhotonNetwork.room.name);
		Assert.Contains("ObjectiveMessage: First to 10 wins!", GameWorld.Screen());
		MatchManager late = MatchManager.Instance();
		for(int i = 0; i < 9; i++)
			late.photonView.RPC("ReportKill", PhotonTargets.All, me, null, 0);
		Assert.Equal(MatchManager.MatchState.Play, late.matchState);
		late.photonView.RPC("ReportKill", PhotonTargets.All, me, null, 0);
		Assert.Equal(MatchManager.MatchState.MatchOver, late.matchState);
		Assert.DoesNotContain("Exception", GameWorld.Log());
	}

	[Fact]
	public void AGameNameGetsUnderscoresASuffixAndURLEscapingAndAnEmptyOneARandomName()
	{
		GameWorld.Launch();
		GameWorld.Do("wait 8", "click OnlineButton OnClick", "click MP_Dunes OnClick");
		CreateGamePrompt prompt = Object.FindObjectOfType<CreateGamePrompt>();
		Text text = GameObject.Find("PromptText").GetComponent<Text>();
		System.Func<string> shown = () => Regex.Match(text.text, "<color=#35FAD8FF>(.*)</color>").Groups[1].Value;
		const string random = "^[A-HJ-NP-Z2-9]{3}-[A-HJ-NP-Z2-9]{3}$";
		Assert.Matches(random, shown());

		for(int i = 0; i < 10; i++)
		{
			prompt.SetGameName("Tom & Jerry's den");
			Assert.Matches(@"^Tom_%26_Jerry%27s_den[1-9]\d\d$", shown());
		}
		// Nothing typed
		GameWorld.Do("click CreateGamePrompt SetGameName");
		Assert.Matches(random, shown());
	}

	// Kills x 3, 10 - deaths (not below 0) for a full match, AI kills, 10 for a full match; the
	// place from the order, past third shown as 4th
	[Theory]
	[InlineData(1, 4, 3, 2, true, 31, 2)]
	[InlineData(0, 2, 12, 1, true, 17, 1)]
	[InlineData(2, 1, 0, 5, false, 8, 3)]
	[InlineData(4, 0, 2, 1, false, 1, 4)]
	public void MatchOverPaysKillsSurvivalAIKillsAndBonusAndShowsTheRank(int ahead, int kills, int deaths, int ai, bool full, int coins, int rank)
	{
		GameWorld.Launch();
		GameWorld.Do("wait 8");
		List<ScoreboardEntry> scores = Enumerable.Range(0, ahead).Select(i => new ScoreboardEntry { playerKills = 9 }).ToList();
		scores.Add(new ScoreboardEntry(PhotonNetwork.player) { playerKills = kills, deaths = deaths, aiKills = ai });
		scores.Add(new ScoreboardEntry { deaths = 20 });
		MenusManager.Instance().OpenMenu(MenuType.MP_MATCH_OVER);
		MenuMatchOverMP.Instance().Populate(scores, true, full);
		string screen = GameWorld.Screen();
		Assert.Contains("TotalCoinsMP: " + coins + "\n", screen);
		Assert.Contains("PlaceMP: " + new[] { "1st", "2nd", "3rd", "4th" }[rank - 1], screen);
		for(int i = 1; i <= 4; i++)
			Assert.Equal(i == rank, GameObject.Find("Rank" + i) != null);
		GameWorld.Do("click MenuMatchOverMP AcceptCoins false");
		Assert.Equal(240 + coins, PlayerPrefs.GetInt("NumCoins"));
	}
}
