/*
 * Drives the game through GameWorld's launches, scripted commands and log, and checks the
 * game-services layer and a set of utilities. Each test either calls the game manager directly or
 * clicks its buttons, then reads what the underlying service recorded (unlocked achievements,
 * submitted scores) or what was written to the log. Relaunching with GameWorld.PrefsPath keeps the
 * saved PlayerPrefs, which is how the tests check what survives between launches. Being in the
 * xUnit "World" collection keeps these tests from running in parallel with others that share the
 * same world.
 */
using System.Text.RegularExpressions;
using ProGrids;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Achievements and leaderboards, and the utilities.
[Collection("World")]
public class ServicesAndUtilitiesTests
{
	/// <summary>
	/// The service is only read for what was unlocked and submitted; totals are raised through Game
	/// below.
	/// </summary>
	static UM_GameServiceManager Service { get { return UM_GameServiceManager.instance; } }
	static GameServiceManager Game { get { return GameServiceManager.Instance; } }

	/// <summary>
	/// Escaping makes the text match literally. Counting the whole log rather than checking
	/// Contains is what shows an unlock happened only once.
	/// </summary>
	static int Count(string text) { return Regex.Matches(GameWorld.Log(), Regex.Escape(text)).Count; }

	[Fact]
	public void BoardsSignInFirstAndAchievementsAndTotalsGoToTheService()
	{
		GameWorld.Launch();
		GameWorld.Do("wait 8");
		// One kill before the loop, so the Kills board must show 1 and the achievements list must
		// hold firstKillAchievement.
		Game.IncrKills(1);
		// Each board button signs in first, then shows what it was asked for
		string[][] shows = {
			new[] { "ShowWins", "leaderboard Wins: 0" }, new[] { "ShowKills", "leaderboard Kills: 1" },
			new[] { "ShowLeaderboards", "leaderboard Kills: 1" }, new[] { "ShowAchievements", "achievements: firstKillAchievement" } };
		foreach(string[] show in shows)
		{
			// Disconnecting before each click means every button has to sign in again.
			GameWorld.Do("click GameServiceManager Disconnect");
			// Only the log written after this mark is searched, so an earlier sign-in can't
			// satisfy the check.
			int mark = GameWorld.Log().Length;
			GameWorld.Do("click GameServiceManager " + show[0]);
			string log = GameWorld.Log().Substring(mark);
			int signIn = log.IndexOf("signed in");
			// If the expected line is missing, IndexOf returns -1 and no sign-in index is below
			// it, so a missing line fails too.
			Assert.True(signIn >= 0 && signIn < log.IndexOf(show[1]), show[0]);
		}

		// Signed in: a first win is sent at once, with the totals
		Game.IncrWins();
		// Kills is now 2: the one before the loop plus this one.
		Game.IncrKills(1);
		Assert.Contains("firstWinAchievement", Service.UnlockedAchievements);
		Assert.Equal(1, Service.SubmittedScores["Wins"]);
		Assert.Equal(2, Service.SubmittedScores["Kills"]);

		// The default head and body are owned: eight loot-box unlocks make the ten listed parts
		for(int i = 0; i < 8; i++)
		{
			// Checked before each unlock, so the achievement can only appear after the eighth: 2
			// default parts + 8 = 10.
			Assert.DoesNotContain("fashionAchievement", Service.UnlockedAchievements);
			BodyPart.CreateUniqueRandom().Unlock();
		}
		Assert.Contains("fashionAchievement", Service.UnlockedAchievements);

		// Signed out last: no auto-connect on the next launch; the totals are kept
		GameWorld.Do("click GameServiceManager Disconnect");
		// The Disconnect just before is what keeps the next launch from connecting on its own.
		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("wait 8");
		Assert.False(GooglePlayConnection.CheckState());
		Assert.Equal(1, Game.Wins());
		Assert.Equal(2, Game.Kills());
	}

	[Fact]
	public void AchievementEarnedSignedOutStaysPendingUntilSignIn()
	{
		GameWorld.Launch();
		// A zero increment doesn't count as a first kill, so nothing is marked pending.
		Game.IncrKills(0);
		Assert.False(PlayerPrefs.HasKey("firstKillAchievement"));
		Game.IncrKills(1);
		// Here 1 marks an achievement that was earned while signed out and not yet sent.
		Assert.Equal(1, PlayerPrefs.GetInt("firstKillAchievement"));
		Assert.Empty(Service.UnlockedAchievements);
		Assert.Empty(Service.SubmittedScores);

		// Still pending on the next launch; the sign-in sends it and the totals
		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("click GameServiceManager Connect");
		// After sign-in the flag is 2, meaning sent.
		Assert.Equal(2, PlayerPrefs.GetInt("firstKillAchievement"));
		Assert.Equal(new[] { "firstKillAchievement" }, Service.UnlockedAchievements);
		Assert.Equal(1, Service.SubmittedScores["Kills"]);
		// Sign-in submits both totals, even a zero one.
		Assert.Equal(0, Service.SubmittedScores["Wins"]);
	}

	[Fact]
	public void FiftiethAIKillAcrossLaunchesUnlocksOnce()
	{
		GameWorld.Launch();
		GameWorld.Do("click GameServiceManager Connect");
		// 49 AI kills; the plain kill after them must not count toward the AI total.
		for(int i = 0; i < 49; i++)
			Game.IncrAIKills(1);
		Game.IncrKills(1);
		Assert.DoesNotContain("kill50AIAchievement", Service.UnlockedAchievements);

		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("click GameServiceManager Connect");
		// The 50th AI kill comes after a relaunch, so the AI total has to persist across launches.
		Game.IncrAIKills(1);
		Assert.Contains("kill50AIAchievement", Service.UnlockedAchievements);
		Game.IncrAIKills(1);
		// A 51st kill must not unlock it again.
		Assert.Equal(1, Count("Unlocked kill50AIAchievement"));
	}

	[Fact]
	public void TenthWinUnlocksOnce()
	{
		GameWorld.Launch();
		GameWorld.Do("click GameServiceManager Connect");
		for(int i = 0; i < 9; i++)
			Game.IncrWins();
		Assert.DoesNotContain("win10TimesAchievement", Service.UnlockedAchievements);
		// The tenth win crosses the threshold; the eleventh must not repeat it, and
		// firstWinAchievement, though every win follows the first, is logged only once.
		Game.IncrWins();
		Assert.Contains("win10TimesAchievement", Service.UnlockedAchievements);
		Game.IncrWins();
		Assert.Equal(1, Count("Unlocked win10TimesAchievement"));
		Assert.Equal(1, Count("Unlocked firstWinAchievement"));
		// The score sent is the running total, 11.
		Assert.Equal(11, Service.SubmittedScores["Wins"]);
	}

	[Fact]
	public void UtilitiesDoTheirJobs()
	{
		// Launch scene: drag threshold from the screen's density, smoothing slider, tutorial hint
		GameWorld.Launch();
		EventSystem events = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		// A high value set before the wait, so the expected 5 can only come from the launch scene
		// recomputing it.
		events.pixelDragThreshold = 40;
		GameWorld.Do("wait 8");
		Assert.Equal(5, events.pixelDragThreshold);
		Assert.Equal(0.5f, MotionSmoothing.value);
		GameWorld.Do("click MotionSmoothing OnValueChange 0.8");
		Assert.Equal(0.8f, MotionSmoothing.value);
		Assert.Contains("TutorialHint", GameWorld.Screen());
		// Setting the flag and relaunching shows the hint is hidden based on this key.
		PlayerPrefs.SetInt("hasDoneTutorial2", 1);
		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("wait 8");
		Assert.Null(GameObject.Find("TutorialHint"));

		// ProGrids and footsteps
		GameWorld.Fresh();
		Transform a = Obj("A").transform, b = Obj("B").transform;
		Assert.True(new[] { a, b }.Contains(b));
		Assert.False(new[] { a }.Contains(b));
		// The three components added together: 1 + 2 + 3.5 = 6.5.
		Assert.Equal(6.5f, new Vector3(1f, 2f, 3.5f).Sum());
		Camera cam = Add<Camera>("Cam");
		Assert.True(cam.InFrustum(new Vector3(1f, 1f, 10f)));
		// A new camera looks along +Z, so a point at z = -10 is behind it and (20, 0, 10) lies
		// outside the side of its view.
		Assert.False(cam.InFrustum(new Vector3(0f, 0f, -10f)));
		Assert.False(cam.InFrustum(new Vector3(20f, 0f, 10f)));
		cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		// After a 90° yaw it looks along +X, so (10, 0, 1) is inside.
		Assert.True(cam.InFrustum(new Vector3(10f, 0f, 1f)));
		Vector3 v = new Vector3(2f, 3f, 4f);
		// AxisMask keeps only the named axis (NegY keeps y), InverseAxisMask zeroes it, and None
		// leaves the vector whole.
		Assert.Equal(new Vector3(0f, 3f, 0f), pg_Enum.AxisMask(v, Axis.NegY));
		Assert.Equal(new Vector3(2f, 3f, 0f), pg_Enum.InverseAxisMask(v, Axis.Z));
		Assert.Equal(v, pg_Enum.AxisMask(v, Axis.None));
		// A foot is 0.3048 m.
		Assert.Equal(0.3048f, pg_Enum.SnapUnitValue(SnapUnit.Foot));
		Assert.Equal(0.01f, pg_Enum.SnapUnitValue(SnapUnit.Centimeter));
		Assert.Equal(GameSound.Gameplay_Step_Snow1, FootstepZone.SurfaceToGameSound(SurfaceType.Snow, true));
		Assert.Equal(GameSound.Gameplay_Step_Sand2, FootstepZone.SurfaceToGameSound(SurfaceType.Sand, false));
		Assert.Equal(GameSound.Gameplay_Step_Metal1, FootstepZone.SurfaceToGameSound(SurfaceType.Metal, true));
		Assert.False(Add<GraphicIgnoreRaycast>("Overlay").IsRaycastLocationValid(Vector2.zero, cam));

		// DestroyAfter, plain and pooled (back in the pool, then reused as new)
		GameObject plain = Add<DestroyAfter>("Plain").Set("after", 0.5f).gameObject;
		GameObject prefab = EngineHost.Prefab("Spark", go => go.AddComponent<DestroyAfter>().Set("pooled", true).Set("after", 0.5f));
		GameObject spark = ObjectPoolManager.CreatePooled(prefab, Vector3.zero, Quaternion.identity);
		HealEffect heal = Add<HealEffect>("Heal").Set("speed", 3f);
		heal.transform.localPosition = new Vector3(1f, 9f, 2f);
		EngineHost.Wait(0.4f);
		Assert.True(plain != null && spark.activeSelf);
		Vector3 p = heal.transform.localPosition;
		// Half the sine of the previous frame's time times the speed: amplitude 0.5 at speed 3.
		// Only y moves.
		Assert.Equal(Mathf.Sin((Time.time - EngineHost.FrameTime) * 3f) / 2f, p.y, 4);
		Assert.True(p.x == 1f && p.z == 2f && p.y != 0f);
		EngineHost.Wait(0.2f);
		// At 0.6 s the plain object is destroyed and compares equal to null; the pooled one is
		// only deactivated.
		Assert.True(plain == null && spark != null && !spark.activeSelf);
		// The pool hands back the same instance, and its timer starts again: 0.6 s later it is
		// inactive once more.
		Assert.Same(spark, ObjectPoolManager.CreatePooled(prefab, Vector3.one, Quaternion.identity));
		Assert.True(spark.activeSelf);
		EngineHost.Wait(0.6f);
		Assert.False(spark.activeSelf);

		// Gibs: coloured, thrown apart, each piece gone within 1.1 times the seconds
		PlayerGibs gibs = Add<PlayerGibs>("Gibs");
		GameObject top = Obj("Top", gibs.gameObject, Vector3.up), bottom = Obj("Bottom", gibs.gameObject, Vector3.down);
		foreach(GameObject piece in new[] { top, bottom })
		{
			piece.AddComponent<Rigidbody>();
			Mesh("Mesh", piece);
		}
		gibs.Set("topGibs", new[] { top }).Set("bottomGibs", new[] { bottom }).Set("seconds", 1f);
		gibs.SetColors(Color.red, Color.blue);
		EngineHost.Frame();
		// One frame later the gibs object is gone and its pieces are unparented but still alive.
		Assert.True(gibs == null && top != null && top.transform.parent == null);
		Assert.Equal(Color.red, top.GetComponentInChildren<Renderer>().material.color);
		Assert.Equal(Color.blue, bottom.GetComponentInChildren<Renderer>().material.color);
		Assert.NotEqual(Vector3.zero, bottom.GetComponent<Rigidbody>().velocity);
		EngineHost.Wait(1.2f);
		// 1.2 s is past 1.1 × 1 s, so both pieces are destroyed.
		Assert.True(top == null && bottom == null);

		// Offline mode: the game's name shows it and offline-only removals go
		PhotonNetwork.offlineMode = true;
		GameObject removed = Add<DestroyInOfflineMode>("OnlineOnly").gameObject;
		GameObject name = Obj("GameName", null, false);
		Text label = Label("Label", name);
		name.AddComponent<GameNameScript>().Set("text", label);
		name.SetActive(true);
		EngineHost.Frame();
		Assert.True(removed == null && label.text == "Offline Mode");
		// Online: no room hides the name; in a room it shows the room
		PhotonNetwork.offlineMode = false;
		GameObject kept = Add<DestroyInOfflineMode>("OnlineOnly").gameObject;
		name.SetActive(false);
		name.SetActive(true);
		// Reactivated with no room, the script turns its own object off again.
		Assert.False(name.activeSelf);
		PhotonNetwork.ConnectToRegion(CloudRegionCode.us, "1");
		EngineHost.Frame();
		PhotonNetwork.CreateRoom("Dusk", true, true, 4);
		EngineHost.Frame();
		name.SetActive(true);
		// Not offline, so the second removal object survives.
		Assert.True(kept != null && label.text == "Game: Dusk");

		// The tutorial screen: on its first start it passes straight to the game; shown again it
		// counts down while both buttons are held
		Add<Camera>("UICamera").tag = "UICamera";
		GameObject ui = Obj("UI", null, false);
		GameObject gameplay = Obj("GameplayUI", null, false);
		ui.AddComponent<UIManager>().Set("gameplayUI", gameplay).Set("placeGraphics", new GameObject[0]);
		ui.AddComponent<Canvas>();
		ui.SetActive(true);
		GameObject screen = Obj("TutorialScreen", null, false);
		TutorialButton left = Add<TutorialButton>("Left", screen), right = Add<TutorialButton>("Right", screen);
		Text count = Label("Countdown", screen);
		screen.AddComponent<TutorialScreen>().Set("leftButton", left).Set("rightButton", right).Set("countdownText", count);
		screen.SetActive(true);
		EngineHost.Frame();
		// On its first start the screen hands over to the gameplay UI and sets the done flag.
		Assert.True(!screen.activeSelf && gameplay.activeSelf && TutorialScreen.hasDoneTutorial);
		gameplay.SetActive(false);
		screen.SetActive(true);
		left.Press();
		right.Press();
		EngineHost.Wait(1.5f);
		// Both buttons held for 1.5 s show "2".
		Assert.Equal("2", count.text);
		right.Release();
		EngineHost.Frame();
		// Releasing either button clears the text.
		Assert.Equal("", count.text);
		right.Press();
		EngineHost.Wait(2.9f);
		// After re-pressing, 2.9 s is not enough, so the countdown started over; it finishes
		// before 3.1 s.
		Assert.True(screen.activeSelf && count.text == "1" && !gameplay.activeSelf);
		EngineHost.Wait(0.2f);
		Assert.True(!screen.activeSelf && gameplay.activeSelf);
	}
}
