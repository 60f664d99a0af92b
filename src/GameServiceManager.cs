/*
 * Tracks the player's wins, kills and AI kills and saves them, together with each achievement's
 * upload state, in PlayerPrefs. It sends scores, achievement unlocks and leaderboard or
 * achievement UI requests to UM_GameServiceManager. A single instance survives scene loads and
 * restores its counters in Awake. Work requested while offline is deferred: UI requests are
 * remembered in onConnect and unlocks are marked pending. OnPlayerConnected replays them, together
 * with the current scores, once the connection event fires.
 */
using UnityEngine;

public class GameServiceManager : MonoBehaviour {

	/// <summary>
	/// Looked up once in Awake by the ids "Wins" and "Kills". Either may be null, in which case
	/// showing or submitting to that board is skipped.
	/// </summary>
	UM_Leaderboard UMLeaderboard_Wins;
	UM_Leaderboard UMLeaderboard_Kills;

	//Achievement IDs
	private const string firstKillId = "firstKillAchievement";
	private const string firstWinId = "firstWinAchievement";
	private const string kill50AIId = "kill50AIAchievement";
	private const string win10TimesId = "win10TimesAchievement";
	private const string fashionId = "fashionAchievement";

	private int wins = 0;
	private int kills = 0;
	private int aiKills = 0;

	/// <summary>
	/// Upload state per achievement, also saved in PlayerPrefs under the matching achievement id: 0
	/// means not earned, 1 means earned while offline and waiting to upload, 2 means sent to the
	/// service.
	/// </summary>
	private int firstKillAchievement = 0;
	private int firstWinAchievement = 0;
	private int kill50AIAchievement = 0;
	private int win10TimesAchievement = 0;
	private int fashionAchievement = 0;

	private static GameServiceManager _instance;

	/// <summary>
	/// Lazily finds the scene's GameServiceManager on first access and caches it; returns null if
	/// none exists yet.
	/// </summary>
	public static GameServiceManager Instance {
		get {
			if(_instance == null) {

				_instance = GameObject.FindObjectOfType<GameServiceManager>();
			}
			return _instance;
		}
	}

	//Defines operations that are done after a connection is made
	private enum OnConnectOp
	{
		DoNothing,
		ShowLeaderboards,
		ShowWins,
		ShowKills,
		ShowAchievements
	}
	
	/// <summary>
	/// Set by a Show* call made while offline. OnPlayerConnected runs the matching Show* method and
	/// then resets this, so only the most recent request is kept.
	/// </summary>
	private OnConnectOp onConnect = OnConnectOp.DoNothing;

	void Awake() {
		DontDestroyOnLoad(gameObject);

		// Restores upload states and counters so that later increments and posts continue from the
		// saved totals rather than from zero.
		LoadAchievementsState();
		LoadPlayStats();

		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

		UMLeaderboard_Wins = UltimateMobileSettings.Instance.GetLeaderboardById("Wins");
		UMLeaderboard_Kills = UltimateMobileSettings.Instance.GetLeaderboardById("Kills");
	}

	/// <summary>
	/// Connects only if the last session ended connected: hasLoggedIn is set to 1 on connect and to
	/// 0 on disconnect.
	/// </summary>
	public void TryAutoConnect() {
		if (PlayerPrefs.HasKey ("hasLoggedIn") && PlayerPrefs.GetInt ("hasLoggedIn") == 1)
						Connect ();
	}

	void OnPlayerConnected() {
		PlayerPrefs.SetInt ("hasLoggedIn", 1);
		// Replays every achievement with a non-zero state, so both pending (1) and already-sent
		// (2) entries are submitted again. The scores are then resubmitted from the local
		// counters.
		UploadPendingAchievements ();
		PostKills (kills);
		PostWins (wins);

		switch (onConnect) {
		case OnConnectOp.ShowAchievements:
			ShowAchievements();
			break;
		case OnConnectOp.ShowLeaderboards:
			ShowLeaderboards();
			break;
		case OnConnectOp.ShowKills:
			ShowKills();
			break;
		case OnConnectOp.ShowWins:
			ShowWins();
			break;
		default:
			break;
		}

		onConnect = OnConnectOp.DoNothing;
	}
	
	void OnPlayerDisconnected() {
		PlayerPrefs.SetInt ("hasLoggedIn", 0);
	}

	public void Disconnect() {
		UM_GameServiceManager.instance.Disconnect ();
	}

	public void Connect() {
		UM_GameServiceManager.instance.Connect ();
	}

	public bool IsConnected() {
		return GooglePlayConnection.CheckState ();
	}

	//Shows the leaderboard UI. Connects to Google Play first if not already connected
	public void ShowLeaderboards() {
		// When offline, records the request and connects instead; OnPlayerConnected calls this
		// method again once the connection is made.
		if(!IsConnected()) {
			onConnect = OnConnectOp.ShowLeaderboards;
			Connect();
			return;
		}

		UM_GameServiceManager.instance.ShowLeaderBoardsUI ();
	}

	public void ShowWins() {
		if(!IsConnected()) {
			onConnect = OnConnectOp.ShowWins;
			Connect();
			return;
		}

		if (UMLeaderboard_Wins == null)
			return;

		UM_GameServiceManager.instance.ShowLeaderBoardUI (UMLeaderboard_Wins);
	}

	public void ShowKills() {
		if(!IsConnected()) {
			onConnect = OnConnectOp.ShowKills;
			Connect();
			return;
		}

		if (UMLeaderboard_Kills == null)
			return;
		
		UM_GameServiceManager.instance.ShowLeaderBoardUI (UMLeaderboard_Kills);
	}

	public int Wins() {
		return wins;
	}

	public int Kills() {
		return kills;
	}

	public void ShowAchievements() {
		if(!IsConnected()) {
			onConnect = OnConnectOp.ShowAchievements;
			Connect();
			return;
		}

		UM_GameServiceManager.instance.ShowAchievementsUI ();
	}


	public void IncrWins() {
		// FIRSTWIN is checked before the increment, so it fires on the 0 to 1 transition.
		// WIN10TIMES fires only when the count lands exactly on 10, for example going from 9 to
		// 10.
		if (wins == 0)
						UnlockAchievement (AchievementType.FIRSTWIN);
		wins++;

		if (wins == 10)
						UnlockAchievement (AchievementType.WIN10TIMES);

		PostWins (wins);
	}

	public void PostWins(long wins) {
		// The total is always saved locally, narrowed to int. The leaderboard submit happens only
		// while connected; OnPlayerConnected posts the saved value later.
		PlayerPrefs.SetInt ("totalWins", (int) wins);
		if (IsConnected () && UMLeaderboard_Wins != null)
			UM_GameServiceManager.instance.SubmitScore (UMLeaderboard_Wins, wins);
	}

	public void IncrKills(int incr) {
		// FIRSTKILL fires when the count moves off zero. For example, kills 0 with incr 3 unlocks
		// it and leaves kills at 3, while an increment of 0 does not unlock it.
		if (kills == 0 && kills + incr > 0)
						UnlockAchievement (AchievementType.FIRSTKILL);
		kills += incr;
		PostKills (kills);
	}

	public void PostKills(long kills) {
		PlayerPrefs.SetInt ("totalKills", (int) kills);
		if (IsConnected () && UMLeaderboard_Kills != null)
			UM_GameServiceManager.instance.SubmitScore (UMLeaderboard_Kills, kills);
	}

	public void IncrAIKills(int incr) {
		// Unlocks when a single call crosses the 50 threshold. For example, aiKills 48 with incr 5
		// qualifies because 48 < 50 and 53 >= 50; a total already at 50 or more does not fire it
		// again.
		if (aiKills < 50 && aiKills + incr >= 50)
						UnlockAchievement (AchievementType.KILL50AI);
		aiKills += incr;
		PlayerPrefs.SetInt ("aiKills", aiKills);
	}

	public void UnlockAchievement(AchievementType achievement) {
		// Maps the enum to its service id, which is also the PlayerPrefs key for the upload state.
		// Unknown values return before anything is sent or stored.
		string longId = string.Empty;

		switch (achievement) {
		case AchievementType.FIRSTKILL:
			longId = firstKillId;
			break;
		
		case AchievementType.FIRSTWIN:
			longId = firstWinId;
			break;
		
		case AchievementType.KILL50AI:
			longId = kill50AIId;
			break;
		
		case AchievementType.WIN10TIMES:
			longId = win10TimesId;
			break;

		case AchievementType.FASHION:
			longId = fashionId;
			break;
		
		default:
			return;
		}

		int uploadState = 0;

		// An offline unlock is only recorded as pending; UploadPendingAchievements sends it again
		// after connecting.
		if (!IsConnected()) {
			const int UPLOAD_IS_PENDING = 1;
			uploadState = UPLOAD_IS_PENDING;
		}
		else {
			UM_GameServiceManager.instance.UnlockAchievement (longId);
			const int UPLOAD_IS_COMPLETE = 2;
			uploadState = UPLOAD_IS_COMPLETE;
		}

		switch (achievement) {
		case AchievementType.FIRSTKILL:
			firstKillAchievement = uploadState;
			break;
		
		case AchievementType.FIRSTWIN:
			firstWinAchievement = uploadState;
			break;
		
		case AchievementType.KILL50AI:
			kill50AIAchievement = uploadState;
			break;
		
		case AchievementType.WIN10TIMES:
			win10TimesAchievement = uploadState;
			break;

		case AchievementType.FASHION:
			fashionAchievement = uploadState;
			break;
			
		default:
			return;
		}

		// Persisting the state lets LoadAchievementsState restore pending uploads on the next
		// launch.
		PlayerPrefs.SetInt (longId, uploadState);
		Debug.Log("********** Unlocked " + longId + "(" + uploadState + ") **********"); 
	}

	void UploadPendingAchievements() {
		if (firstKillAchievement != 0)
						UnlockAchievement (AchievementType.FIRSTKILL);

		if (firstWinAchievement != 0)
			UnlockAchievement (AchievementType.FIRSTWIN);

		if (kill50AIAchievement != 0)
						UnlockAchievement (AchievementType.KILL50AI);

		if (win10TimesAchievement != 0)
						UnlockAchievement (AchievementType.WIN10TIMES);

		if (fashionAchievement != 0)
						UnlockAchievement (AchievementType.FASHION);
	}

	public void ClearChallengeStates() {
	}

	public void RecordKill() {
	}

	/// <summary>
	/// A key missing from PlayerPrefs leaves its field at 0, meaning not earned.
	/// </summary>
	private void LoadAchievementsState() {
		if (PlayerPrefs.HasKey (firstKillId))
			firstKillAchievement = PlayerPrefs.GetInt (firstKillId);

		if (PlayerPrefs.HasKey (firstWinId))
			firstWinAchievement = PlayerPrefs.GetInt (firstWinId);

		if (PlayerPrefs.HasKey (kill50AIId))
			kill50AIAchievement = PlayerPrefs.GetInt (kill50AIId);

		if (PlayerPrefs.HasKey (win10TimesId))
			win10TimesAchievement = PlayerPrefs.GetInt (win10TimesId);

		if (PlayerPrefs.HasKey (fashionId))
			fashionAchievement = PlayerPrefs.GetInt (fashionId);
	}

	private void LoadPlayStats() {
		Debug.Log ("Load play stats");
		if (PlayerPrefs.HasKey ("totalKills"))
			kills = PlayerPrefs.GetInt ("totalKills");
		else
			kills = 0;

		if (PlayerPrefs.HasKey ("totalWins"))
			wins = PlayerPrefs.GetInt ("totalWins");
		else
			wins = 0;

		if (PlayerPrefs.HasKey ("aiKills"))
			aiKills = PlayerPrefs.GetInt ("aiKills");
		else
			aiKills = 0;
	}
}
