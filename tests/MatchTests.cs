using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// A single-player match, what happens in a match, capture and share, and the
// rules they rest on: scoring and the kill limit, hearts, hits on a shield, regen timing.
[Collection("World")]
public class MatchTests
{
	static NetworkedPlayer Me { get { return NetworkedPlayer.myPlayer; } }
	static AIPlayer AI { get { return Object.FindObjectOfType<AIPlayer>(); } }

	// From the start: the single-player level select, a level, the match playing
	static MatchManager StartMatch(string wait = "1", string level = "Meadow")
	{
		GameWorld.Launch();
		Random.InitState(1);
		GameWorld.Do("wait 8", "click PlayButton OnClick", "click SP_" + level + " OnClick", "wait " + wait);
		return MatchManager.Instance();
	}

	// A match on that level with an AI that waits (as it does before the tutorial is done)
	static MatchManager StillMatch(string level)
	{
		MatchManager match = StartMatch("1", level);
		Assert.Equal(level, Application.loadedLevelName);
		TutorialScreen.hasDoneTutorial = false;
		return match;
	}

	// The two sticks (the aim stick also fires), then the commands that follow
	static void Sticks(Vector3 aim, Vector3 move, params string[] then)
	{
		float[] v = { aim.x, aim.z, move.x, move.z };
		string[] axes = { "AimX", "AimY", "MoveX", "MoveY" };
		GameWorld.Do(axes.Select((a, i) => "axis " + a + " " + v[i].ToString(CultureInfo.InvariantCulture)).Concat(then).ToArray());
	}

	// The player as a tester would play: the aim stick on the AI (which fires), the move stick after
	// it (unless standing) and around cover, every 0.1 s until done() or the time is up; then both
	// sticks let go.
	static void Hunt(float seconds, System.Func<bool> done, bool stand = false)
	{
		for(float t = 0f; t < seconds && !done(); t += 0.1f)
		{
			Vector3 d = AI.transform.position - Me.transform.position, aim = Vector3.zero, move = Vector3.zero;
			d.y = 0f;
			if(AI.isAlive && Me.isAlive)
			{
				aim = d.normalized;
				if(Physics.Raycast(Me.transform.position, aim, d.magnitude, 1 << 10))
					move = (aim + Vector3.Cross(Vector3.up, aim)).normalized;
				else if(d.magnitude > 3f && !stand)
					move = aim;
			}
			Sticks(aim, move, "wait 0.1");
		}
		Sticks(Vector3.zero, Vector3.zero);
	}

	static int AIKills(MatchManager match)
	{
		return match.ScoresList().First(s => s.player == PhotonNetwork.player).aiKills;
	}

	// A pickup of that type, spawned as the Arena does and walked over
	static void PickUp(PickupType type)
	{
		Arena.Current().photonView.RPC("SpawnPickup", PhotonTargets.All, 0, (int)type);
		Object.FindObjectsOfType<Pickup>().Last(p => p.type == type).transform.position = Me.transform.position;
		GameWorld.Do("wait 0.1");
	}

	// What a tracer sends to the owner of the player it hit
	static void HitMe(float damage)
	{
		Me.photonView.RPC("HitCheck", Me.photonView.owner, damage, Me.transform.position, 0, 0.0, PhotonNetwork.time);
	}

	[Fact]
	public void SinglePlayerMatchEndsWithCoinsPlaysAgainAndGoesBackToTheMenus()
	{
		MatchManager match = StartMatch();
		Assert.Equal(MatchManager.MatchState.Play, match.matchState);
		Assert.True(Me.isAlive && AI.isAlive);
		Vector3 start = Me.transform.position, aiStart = AI.transform.position;
		GameWorld.Do("hold W", "wait 0.5", "release W");
		Assert.True(Me.transform.position.z > start.z + 0.5f);
		Assert.NotEqual(aiStart, AI.transform.position);

		GameWorld.Do("where AIPlayer(Clone)");
		Assert.EndsWith("AIPlayer(Clone): " + AI.transform.position + "\n", GameWorld.Log());

		// Standing and aiming is enough: the AI comes to a fighting distance, not onto the player.
		// Hits hurt both ways; its deaths score until the kill limit (6)
		bool aiFired = false;
		float myLowest = 1f;
		Hunt(150f, () => {
			aiFired |= Object.FindObjectsOfType<BulletTracer>().Any(t => t.shooter is AIPlayer);
			myLowest = Mathf.Min(myLowest, Me.health);
			return match.matchState != MatchManager.MatchState.Play;
		}, true);
		Assert.Equal(MatchManager.MatchState.MatchOver, match.matchState);
		Assert.Equal(6, AIKills(match));
		Assert.True(aiFired && myLowest < 1f);

		// The coins are accepted once: the button goes with them
		GameWorld.Do("wait 2.5");
		string screen = GameWorld.Screen();
		Assert.Contains("StatsSP: Kills: 6 | Match Bonus", screen);
		Assert.Contains("TotalCoinsSP: 16", screen);
		GameWorld.Do("click AcceptCoinsSP OnPointerClick", "click AcceptCoinsSP OnPointerClick");
		Assert.Equal(256, PlayerPrefs.GetInt("NumCoins"));
		Assert.EndsWith("no active object named 'AcceptCoinsSP'\n", GameWorld.Log());

		// Play again: a fresh match; three respawns (the button takes one press each 3 s) cost the three hearts
		GameWorld.Do("click PlayAgainSP OnPointerClick", "wait 1");
		match = MatchManager.Instance();
		Assert.Equal(MatchManager.MatchState.Play, match.matchState);
		Assert.True(Me.isAlive);
		Assert.Contains("Heart3", GameWorld.Screen());
		GameWorld.Do("click RespawnButton OnPointerClick", "wait 3.5");
		Assert.True(Me.isAlive);
		Assert.DoesNotContain("Heart3", GameWorld.Screen());
		GameWorld.Do("click RespawnButton OnPointerClick", "wait 3.5", "click RespawnButton OnPointerClick", "wait 2.5");
		Assert.Equal(MatchManager.MatchState.MatchOver, match.matchState);
		Assert.Equal(256, PlayerPrefs.GetInt("NumCoins"));

		GameWorld.Do("click ContinueSP OnClick", "wait 0.5");
		Assert.Equal("Empty", Application.loadedLevelName);
		Assert.Contains("PlayButton: Play", GameWorld.Screen());
		Assert.Empty(Object.FindObjectsOfType<NetworkedPlayer>());
		Assert.DoesNotContain("Exception", GameWorld.Log());
	}

	[Fact]
	public void InAMatchGunsPickupsReportsPlayerListButtonsAndCamera()
	{
		MatchManager match = StillMatch("Meadow");
		Assert.Contains("ObjectiveMessage: Kill the enemy AI!", GameWorld.Screen());
		GameWorld.Do("wait 3");
		Assert.DoesNotContain("ObjectiveMessage", GameWorld.Screen());

		// The camera target keeps over the player (leaning toward the AI)
		Transform cam = GameObject.Find("MainCameraTarget").transform;
		float camX = cam.position.x;
		GameWorld.Do("hold D", "wait 1", "release D", "wait 0.5");
		Vector3 off = cam.position - Me.transform.position;
		Assert.True(cam.position.x > camX + 1f && new Vector2(off.x, off.z).magnitude < 5f);

		PickUp(PickupType.Shield);
		Assert.Equal(1f, Me.shield);
		Assert.True(Me.transform.Find("HealthBar/IconShield").gameObject.activeSelf);

		// Each gun's pickup arms it; its tracers fly and hit the AI
		foreach(PickupType gun in new[] { PickupType.SpreadGun, PickupType.LaserGun, PickupType.NeedleGun })
		{
			PickUp(gun);
			Assert.Equal((WeaponType)(gun - 1), Me.weaponType);
			float health = AI.health;
			int tracers = 0;
			Hunt(8f, () => {
				tracers = Mathf.Max(tracers, Object.FindObjectsOfType<BulletTracer>().Count(t => t.shooter == Me && t.name.StartsWith(Me.weaponType.ToString())));
				return AI.health < health || !AI.isAlive;
			});
			Assert.True(AI.health < health || !AI.isAlive);
			Assert.True(tracers >= (gun == PickupType.SpreadGun ? 6 : 1));
		}
		// The gun lasts 10 s
		GameWorld.Do("wait 10");
		Assert.Equal(WeaponType.Standard, Me.weaponType);
		Assert.False(Me.transform.Find("HealthBar/IconNeedleGun").gameObject.activeSelf);

		// A kill: the gibs fly, the report shows
		int kills = AIKills(match);
		Hunt(20f, () => AIKills(match) > kills);
		Assert.Contains("KillReport(Clone): " + PhotonNetwork.player.name + " destroyed an AI", GameWorld.Screen());
		Assert.NotEqual(Vector3.zero, GameObject.Find("TorsoGib").GetComponent<Rigidbody>().velocity);

		// Join and leave reports; the player list has a row each
		PhotonPlayer bob = PhotonCloud.AddPlayer("Bob");
		GameWorld.Do("click PlayerListButton OnPointerClick");
		string screen = GameWorld.Screen();
		Assert.Contains("JoinReport(Clone): Bob joined", screen);
		Assert.Contains("PlayerName: Bob", screen);
		Assert.Contains("PlayerKills: " + AIKills(match), screen);
		PhotonCloud.RemovePlayer(bob);
		screen = GameWorld.Screen();
		Assert.Contains("LeaveReport(Clone): Bob left", screen);
		Assert.DoesNotContain("PlayerName: Bob", screen);

		// Offline, there is no one to invite
		GameWorld.Do("wait 0.1");
		Assert.Null(GameObject.Find("InviteButton"));

		// Respawn, then end the match
		GameWorld.Do("click RespawnButton OnPointerClick");
		Assert.False(Me.isAlive);
		GameWorld.Do("wait 3.5");
		Assert.True(Me.isAlive);
		GameWorld.Do("click EndButton OnPointerClick", "wait 0.5");
		Assert.Equal(MatchManager.MatchState.MatchOver, match.matchState);
		Assert.NotNull(GameObject.Find("PlayAgainSP"));
		Assert.DoesNotContain("Exception", GameWorld.Log());
	}

	[Fact]
	public void TheSpawnIsCapturedThenSharedToEachService()
	{
		StartMatch("0.5");
		Assert.True(Me.isAlive);
		Assert.False(CaptureManager.HasCapture());
		GameWorld.Do("click PlayerListButton OnPointerClick", "click ShareFACEBOOKButton OnPointerClick");
		Assert.DoesNotContain("Share to", GameWorld.Log());

		GameWorld.Do("wait 1");
		Assert.True(CaptureManager.HasCapture());
		foreach(string service in new[] { "NONE", "FACEBOOK", "TWITTER" })
			GameWorld.Do("click Share" + service + "Button OnPointerClick");
		string log = GameWorld.Log();
		foreach(string service in new[] { "share sheet", "Facebook", "Twitter" })
			Assert.Matches("(?s)Share to " + service + ".*\\[picture 512x512\\]", log);
	}

	[Fact]
	public void KillsScoreBestFirstAndTheKillLimitEndsAFullMatch()
	{
		MatchManager match = StillMatch("Tundra");
		PhotonPlayer me = PhotonNetwork.player, bob = PhotonCloud.AddPlayer("Bob");
		for(int i = 0; i < 5; i++)
			match.photonView.RPC("ReportKill", PhotonTargets.All, me, null, 0);
		match.photonView.RPC("ReportKill", PhotonTargets.All, bob, me, 3);
		var scores = match.ScoresList();
		Assert.Equal(new[] { me, bob }, scores.Select(s => s.player));
		Assert.Equal((5, 0, 1), (scores[0].aiKills, scores[0].playerKills, scores[0].deaths));
		Assert.Equal((1, 0), (scores[1].playerKills, scores[1].deaths));
		Assert.Equal(MatchManager.MatchState.Play, match.matchState);

		match.photonView.RPC("ReportKill", PhotonTargets.All, me, null, 0);
		Assert.Equal(MatchManager.MatchState.MatchOver, match.matchState);
		Assert.Contains("Place1: 1st place!", GameWorld.Screen());
		// Nothing counts after the end
		match.photonView.RPC("ReportKill", PhotonTargets.All, bob, me, 3);
		Assert.Equal(1, match.ScoresList()[1].Kills());
		GameWorld.Do("wait 2.5");
		Assert.Contains("TotalCoinsSP: 16", GameWorld.Screen());
	}

	[Fact]
	public void EachDeathCostsAHeartAndTheLastEndsTheMatchWithoutTheBonus()
	{
		MatchManager match = StillMatch("Dunes");
		PhotonPlayer me = PhotonNetwork.player;
		match.photonView.RPC("ReportKill", PhotonTargets.All, me, null, 0);
		// Killed by the AI, then the respawn button
		match.photonView.RPC("ReportKill", PhotonTargets.All, null, me, 3);
		Assert.DoesNotContain("Heart3", GameWorld.Screen());
		match.photonView.RPC("ReportDeath", PhotonTargets.MasterClient, me);
		string screen = GameWorld.Screen();
		Assert.Contains("Heart1", screen);
		Assert.DoesNotContain("Heart2", screen);
		Assert.Equal(MatchManager.MatchState.Play, match.matchState);

		match.photonView.RPC("ReportKill", PhotonTargets.All, null, me, 3);
		Assert.Equal(MatchManager.MatchState.MatchOver, match.matchState);
		Assert.Equal(3, match.ScoresList()[0].deaths);
		GameWorld.Do("wait 2.5");
		screen = GameWorld.Screen();
		Assert.Contains("StatsSP: Kills: 1\n", screen);
		Assert.Contains("TotalCoinsSP: 1\n", screen);
	}

	[Fact]
	public void ANeedleFromThePoolHitsWhoeverFiredItLast()
	{
		StillMatch("Station");
		PickUp(PickupType.NeedleGun);
		Arena.Current().photonView.RPC("SpawnPickup", PhotonTargets.All, 0, (int)PickupType.NeedleGun);
		Object.FindObjectsOfType<Pickup>().Last().transform.position = AI.transform.position;
		// The player's needle, fired away from the AI, goes back to the pool
		Vector3 away = (Me.transform.position - AI.transform.position).normalized;
		Sticks(away, Vector3.zero, "wait 0.1");
		NeedleTracer needle = Object.FindObjectsOfType<NeedleTracer>().Single();
		Sticks(Vector3.zero, Vector3.zero, "wait 3.1");
		Assert.False(needle.gameObject.activeSelf);

		// The AI fires it next, at the player in front of its gun
		Transform gun = AI.GetComponentInChildren<FireEffect>().transform;
		Me.transform.position = gun.position + new Vector3(gun.forward.x, 0f, gun.forward.z).normalized * 2f;
		AI.photonView.RPC("StartFireEffect", PhotonTargets.All);
		GameWorld.Do("wait 0.1");
		AI.photonView.RPC("StopFireEffect", PhotonTargets.All);
		Assert.True(needle.gameObject.activeSelf && needle.shooter == AI);
		GameWorld.Do("wait 0.5");
		Assert.Equal(0.8f, Me.health, 3);
	}

	[Fact]
	public void AShieldTakesWholeHitsUntilItIsGone()
	{
		StillMatch("Station");
		PickUp(PickupType.Shield);
		ParticleSystem sparks = Me.transform.Find("ShieldParticles").GetComponent<ParticleSystem>();
		HitMe(0.3f);
		Assert.Equal((0.7f, 1f), (Mathf.Round(Me.shield * 100f) / 100f, Me.health));
		Assert.True(sparks.particleCount > 0);
		HitMe(0.8f);
		Assert.True(Me.shield < 0f);
		Assert.Equal(1f, Me.health);
		HitMe(0.3f);
		Assert.Equal(0.7f, Me.health, 3);
		PickUp(PickupType.Health);
		Assert.Equal(1f, Me.health);
	}

	[Fact]
	public void RegenStartsFourSecondsAfterAHitThenComesFaster()
	{
		StillMatch("Meadow");
		HitMe(0.5f);
		// +0.15 at 4 s, then after 2.5 s, 2 s and 1.5 s more, up to full
		float[] at = { 3.9f, 0.2f, 2.3f, 0.2f, 1.8f, 0.2f, 1.3f, 0.2f };
		float[] health = { 0.5f, 0.65f, 0.65f, 0.8f, 0.8f, 0.95f, 0.95f, 1f };
		for(int i = 0; i < at.Length; i++)
		{
			GameWorld.Do("wait " + at[i].ToString(CultureInfo.InvariantCulture));
			Assert.Equal(health[i], Me.health, 3);
		}
	}
}
