using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// A scene for each playable level, named as the Level: the arena, the match, its screen, the camera
/// rig and the input. The pieces are public for the tutorial's scene.
/// </summary>
public static class LevelScenes
{
	// By Level: the floor's surface (the tutorial's first)
	static readonly SurfaceType[] surfaces = { SurfaceType.Metal, SurfaceType.Grass, SurfaceType.Snow, SurfaceType.Sand, SurfaceType.Metal };

	public static void Register()
	{
		// The tutorial is skipped here because its scene is built from the public pieces below.
		foreach(Level level in System.Enum.GetValues(typeof(Level)))
			if(level != Level.Tutorial)
				EngineHost.RegisterScene(LevelManager.SceneName(level), () => Build(level));
	}

	static void Build(Level level)
	{
		// The large levels take up to 8 players
		bool large = LevelManager.GetCapacities(level).Length > 2;
		// surfaces needs an entry for every Level, in the enum's order, or this index throws. A
		// large arena is 20 by 20 with 6 spawns, a small one 14 by 14 with 4.
		Arena(large ? 10f : 7f, surfaces[(int)level], large ? 6 : 4);
		Add<PhotonView>("MatchManager").gameObject.AddComponent<MatchManager>();
		UI();
		CameraRig();
		Managers();
	}

	/// <summary>Spawn points on a ring, pickup points, cover on the axes and the floor.</summary>
	public static Arena Arena(float size, SurfaceType surface, int spawns)
	{
		GameObject root = Obj("Arena");
		root.AddComponent<PhotonView>();
		GameObject floor = Obj("Floor", root);
		floor.transform.localScale = new Vector3(2f * size, 0.1f, 2f * size);
		floor.AddComponent<FootstepZone>().surfaceType = surface;
		Mesh("Mesh", floor);

		SpawnPoint[] points = new SpawnPoint[spawns];
		for(int i = 0; i < spawns; i++)
		{
			// The spawns are evenly spaced from 45°. With 4 spawns they sit at 45, 135, 225 and
			// 315°, each size units from the centre.
			Quaternion turn = Quaternion.Euler(0f, 45f + 360f * i / spawns, 0f);
			points[i] = Add<SpawnPoint>("SpawnPoint" + i, root);
			points[i].transform.position = turn * Vector3.forward * size;
			// Turned 180° from the outward direction, so every spawn faces the centre.
			points[i].transform.rotation = turn * Quaternion.Euler(0f, 180f, 0f);
		}
		// One pickup point is at the centre and two are at ±0.7·size on X, for example ±4.9 in the
		// size-7 arena.
		Transform[] pickupPoints = { Obj("PickupPoint0", root).transform, Obj("PickupPoint1", root, new Vector3(size * 0.7f, 0f, 0f)).transform,
			Obj("PickupPoint2", root, new Vector3(-size * 0.7f, 0f, 0f)).transform };
		foreach(Vector3 at in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
		{
			// Cover sits at 0.4·size on each axis and is raised 0.5, so the 1-high box rests on
			// the floor. The cover layer lets tracers hit it.
			GameObject cover = Obj("Cover", root, at * size * 0.4f + Vector3.up * 0.5f);
			cover.layer = MatchPrefabs.CoverLayer;
			cover.tag = "Cover";
			cover.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 1.5f);
			Mesh("Mesh", cover);
		}
		// MatchPrefabs.Pickups is read when the scene is built, so MatchPrefabs.Register must have
		// run by then.
		return root.AddComponent<Arena>().Set("spawnPoints", points).Set("pickupPoints", pickupPoints).Set("pickupPrefabs", MatchPrefabs.Pickups);
	}

	/// <summary>The camera target that follows the local player, the game camera on it, the capture camera.</summary>
	public static void CameraRig()
	{
		GameObject target = Obj("MainCameraTarget");
		target.AddComponent<FollowPlayer>();
		Camera cam = Add<Camera>("GameCamera", target);
		cam.tag = "MainCamera";
		// The camera is 12 up and 7 back, pitched 60°. Since atan(12/7) ≈ 59.7°, it looks almost
		// straight at the target.
		cam.transform.localPosition = new Vector3(0f, 12f, -7f);
		cam.transform.localRotation = Quaternion.Euler(60f, 0f, 0f);
		cam.gameObject.AddComponent<GameCamera>();
		// The capture camera is not parented to the target, so it stays put while the game camera
		// follows the player.
		Camera capture = Add<Camera>("KillCaptureCamera");
		capture.gameObject.AddComponent<KillCaptureCamera>().Set("captureCamera", capture);
	}

	/// <summary>The sticks and the audio listener, both kept across scenes (a second copy goes).</summary>
	public static void Managers()
	{
		Add<InputManager>("InputManager");
		Add<AudioListener>("PersistentAudioListener").gameObject.AddComponent<PersistentAudioListener>();
	}

	static LeaveJoinReport Report(string name, GameObject list, string message)
	{
		// An inactive prototype whose message keeps a {0} placeholder.
		LeaveJoinReport report = Add<LeaveJoinReport>(name, list, false);
		return report.Set("text", Add<Text>(report.gameObject)).Set("message", message);
	}

	/// <summary>The match's screen: UIManager, its Canvas, and the TutorialScreen that shows the gameplay UI.</summary>
	public static UIManager UI()
	{
		UIManager ui = Add<PhotonView>("UIManager").gameObject.AddComponent<UIManager>();
		GameObject canvas = Add<Canvas>("Canvas", ui.gameObject).gameObject;
		// The gameplay UI starts hidden.
		GameObject gameplay = Obj("GameplayUI", canvas, false);
		Button("RespawnButton", gameplay, "Respawn", ui.RespawnButtonClicked);
		GameObject hearts = Obj("Hearts", gameplay);
		for(int i = 1; i <= 3; i++)
			Label("Heart" + i, hearts, "<3");
		GameObject reports = Obj("KillReportList", gameplay);
		KillReport kill = Add<KillReport>("KillReport", reports, false);
		kill.Set("text", Add<Text>(kill.gameObject));
		GameObject badPing = Label("BadPing", gameplay, "Bad connection", false).gameObject;

		// The score list starts hidden, and the Scores button shows it.
		GameObject scroll = Obj("PlayerListScroll", canvas, false);
		scroll.AddComponent<ScrollRect>();
		Button("PlayerListButton", gameplay, "Scores", () => scroll.SetActive(true));
		PlayerList list = Add<PlayerList>("PlayerList", scroll);
		GameObject row = Obj("PlayerRow", list.gameObject, false);
		foreach(string column in new[] { "PlayerName", "PlayerKills", "PlayerDeaths" })
			Label(column, row);
		list.Set("rowProto", row);
		Button("EndButton", scroll, "End match", ui.EndGameButtonClicked);
		// The Invite button is removed in offline mode.
		Button("InviteButton", scroll, "Invite", ui.InviteButtonClicked).AddComponent<DestroyInOfflineMode>();
		Text gameName = Label("GameName", scroll);
		gameName.gameObject.AddComponent<GameNameScript>().Set("text", gameName);
		Button("ClosePlayerListButton", scroll, "Close", ui.ClosePlayerList);
		// Sharing the last capture (the one after spawning)
		foreach(ShareType share in System.Enum.GetValues(typeof(ShareType)))
			Button("Share" + share + "Button", scroll, "Share", () => CaptureManager.Share(share));

		// One label per finishing place, 1st to 4th. placeNames must be at least as long as
		// places.
		GameObject[] places = new GameObject[4];
		string[] placeNames = { "1st", "2nd", "3rd", "4th" };
		for(int i = 0; i < places.Length; i++)
			places[i] = Label("Place" + (i + 1), canvas, placeNames[i] + " place!", false).gameObject;
		ObjectiveMessage objective = Add<ObjectiveMessage>("ObjectiveMessage", canvas, false);
		objective.Set("text", Add<Text>(objective.gameObject));

		ui.Set("gameplayUI", gameplay).Set("killReportProto", kill).Set("killReportList", reports).Set("badPingObj", badPing)
			.Set("joinReportProto", Report("JoinReport", reports, "{0} joined")).Set("leaveReportProto", Report("LeaveReport", reports, "{0} left"))
			.Set("playerListScroll", scroll).Set("playerList", list).Set("placeGraphics", places).Set("heartIndicators", hearts)
			.Set("waitingForPlayersObj", Label("WaitingForPlayers", canvas, "Waiting for players...", false).gameObject)
			.Set("connectionFailureObj", Label("ConnectionFailure", canvas, "Connection lost", false).gameObject)
			.Set("spawningMessageObj", Label("SpawningMessage", canvas, "Spawning...").gameObject).Set("objectiveMessage", objective);

		// Every level's canvas gets a TutorialScreen.
		TutorialScreen screen = Add<TutorialScreen>("TutorialScreen", canvas);
		screen.Set("leftButton", Add<TutorialButton>("LeftHoldButton", screen.gameObject))
			.Set("rightButton", Add<TutorialButton>("RightHoldButton", screen.gameObject)).Set("countdownText", Label("Countdown", screen.gameObject));
		return ui;
	}
}
