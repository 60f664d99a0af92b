using System.Globalization;
using UnityEngine;
using Xunit;

// The tutorial from the start menu's button to Quit, and the next launch.
[Collection("World")]
public class TutorialTests
{
	static NetworkedPlayer Me { get { return NetworkedPlayer.myPlayer; } }

	static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

	// The sticks as directions (zero: let go), then 0.1 s
	static void Sticks(Vector3 aim, Vector3 move)
	{
		aim = aim.normalized;
		move = move.normalized;
		GameWorld.Do("axis AimX " + F(aim.x), "axis AimY " + F(aim.z), "axis MoveX " + F(move.x), "axis MoveY " + F(move.z), "wait 0.1");
	}

	static Vector3 To(Component c)
	{
		Vector3 d = c.transform.position - Me.transform.position;
		d.y = 0f;
		return d;
	}

	[Fact]
	public void TheTutorialRunsFromTheStartMenuToQuitAndIsRemembered()
	{
		GameWorld.Launch();
		// A seed with which the AI comes up to the player
		Random.InitState(5);
		GameWorld.Do("wait 8");
		Assert.Contains("TutorialHint: New? Try the tutorial!", GameWorld.Screen());
		GameWorld.Do("click TutorialLevelButton OnClick", "wait 1");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.True(TutorialManager.inTutorial && Me.isAlive);
		Assert.Contains("Prompt1: Welcome", GameWorld.Screen());

		// The path is drawn to the waypoint, which goes when walked to
		GameWorld.Do("click Prompt1 SetActive false", "wait 0.6");
		GameObject waypoint = GameObject.Find("Waypoint");
		LineRenderer path = GameObject.Find("Path").GetComponent<LineRenderer>();
		Assert.True(path.enabled && path.positionCount == 2);
		Assert.Equal(waypoint.transform.position + Vector3.up, path.GetPosition(1));
		Assert.Contains("PromptText: Move to waypoint", GameWorld.Screen());
		for(int i = 0; i < 100 && waypoint.activeSelf; i++)
			Sticks(Vector3.zero, To(waypoint.transform));
		Sticks(Vector3.zero, Vector3.zero);
		Assert.False(waypoint.activeSelf || path.enabled);

		// Three practice targets, each shot away
		GameWorld.Do("wait 0.2", "click Prompt2 SetActive false", "wait 0.6");
		Assert.Contains("PromptText: Shoot each practice enemy", GameWorld.Screen());
		HologramEnemy[] targets = Object.FindObjectsOfType<HologramEnemy>();
		Assert.Equal(3, targets.Length);
		foreach(HologramEnemy target in targets)
			for(int i = 0; i < 50 && target.gameObject.activeSelf; i++)
				Sticks(To(target), Vector3.zero);
		Sticks(Vector3.zero, Vector3.zero);
		Assert.DoesNotContain(targets, t => t.gameObject.activeSelf);

		// A tracer's hit does a tenth of its damage here, and a deadly one restores the player
		Me.photonView.RPC("HitCheck", Me.photonView.owner, 2f, Me.transform.position, 0, 0.0, PhotonNetwork.time);
		Assert.Equal(0.8f, Me.health, 3);
		Me.photonView.RPC("HitCheck", Me.photonView.owner, 20f, Me.transform.position, 0, 0.0, PhotonNetwork.time);
		Assert.True(Me.isAlive && Me.health == 1f);

		// The AI, hunted down
		GameWorld.Do("wait 1.1", "click Prompt3 SetActive false", "wait 0.5");
		AIPlayer ai = Object.FindObjectOfType<AIPlayer>();
		Assert.True(ai.isAlive);
		// Behind cover: run round it (without firing); in sight: stand and fire, as the AI comes to its
		// fighting distance
		for(int i = 0; i < 600 && ai.isAlive; i++)
		{
			Vector3 d = To(ai);
			bool covered = Physics.Raycast(Me.transform.position, d.normalized, d.magnitude, 1 << 10);
			Sticks(covered ? Vector3.zero : d, covered ? Vector3.Cross(Vector3.up, d.normalized) + 0.3f * d.normalized : Vector3.zero);
		}
		Sticks(Vector3.zero, Vector3.zero);
		Assert.False(ai.isAlive);
		// Gameplay_MatchEnd on the 2D source, then the flag saved and the last prompt
		Assert.True(GameObject.Find("SoundManager").GetComponent<AudioSource>().isPlaying);
		Assert.False(PlayerPrefs.HasKey("hasDoneTutorial2"));
		GameWorld.Do("wait 2");
		Assert.Equal(1, PlayerPrefs.GetInt("hasDoneTutorial2"));
		Assert.Contains("Prompt4: Training complete!", GameWorld.Screen());

		GameWorld.Do("click Prompt4 SetActive false", "click TutorialManager Quit", "wait 0.5");
		Assert.Equal("Empty", Application.loadedLevelName);
		Assert.False(TutorialManager.inTutorial);
		Assert.Empty(Object.FindObjectsOfType<NetworkedPlayer>());
		string screen = GameWorld.Screen();
		Assert.Contains("PlayButton: Play", screen);
		Assert.DoesNotContain("TutorialHint", screen);
		Assert.DoesNotContain("Exception", GameWorld.Log());

		// The next launch reads the flag back: the hint goes
		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("wait 8");
		Assert.True(TutorialManager.hasDoneTutorial);
		Assert.Null(GameObject.Find("TutorialHint"));
		Assert.Contains("PlayButton: Play", GameWorld.Screen());
	}
}
