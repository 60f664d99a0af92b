using UnityEngine;
using static SceneKit;

/// <summary>
/// The tutorial's scene (LevelManager.SceneName(Level.Tutorial)): an arena, the camera rig and the
/// sticks as in a level, and the TutorialManager with its prompts, waypoint, path and practice
/// targets. No UIManager and no MatchManager: the tutorial runs its own room.
/// </summary>
public static class TutorialScene
{
	public static void Register()
	{
		// A practice target: the tracers hit its body's collider (on the players' layer)
		GameObject hologram = EngineHost.Prefab("HologramEnemy", go => {
			go.AddComponent<HologramEnemy>();
			GameObject body = Obj("HologramBody", go);
			body.layer = MatchPrefabs.PlayerLayer;
			body.AddComponent<SphereCollider>();
			Mesh("Mesh", body);
		});
		EngineHost.RegisterScene(LevelManager.SceneName(Level.Tutorial), () => Build(hologram));
	}

	static void Build(GameObject hologram)
	{
		// Spawns at (5.7, 5.7) and (-5.7, -5.7): the waypoint's corner is in the open from both; no pickups
		LevelScenes.Arena(8f, SurfaceType.Metal, 2).Set("pickupPrefabs", new Pickup[0]);
		LevelScenes.CameraRig();
		LevelScenes.Managers();

		GameObject waypoint = Obj("Waypoint", null, new Vector3(5.7f, 0f, -5.7f));
		waypoint.AddComponent<Waypoint>();
		Mesh("Mesh", waypoint);
		waypoint.SetActive(false);
		LineRenderer path = Add<LineRenderer>("Path");
		path.enabled = false;

		Canvas canvas = Add<Canvas>("Canvas");
		string[] prompts = { "Welcome to training! Tap to begin.", "The right stick aims and fires. Tap to go on.",
			"Now a real opponent: beat the AI! Tap to fight.", "Training complete! You're ready for battle." };
		TutorialManager manager = Add<TutorialManager>("TutorialManager").Set("promptText", Label("PromptText", canvas.gameObject))
			.Set("waypoint1", waypoint).Set("pathRenderer", path).Set("canvas", canvas).Set("hologramEnemyPrefab", hologram);
		for(int i = 1; i <= 4; i++)
			manager.Set("prompt" + i, Label("Prompt" + i, canvas.gameObject, prompts[i - 1], false).gameObject);
		Vector3[] targets = { new Vector3(2.5f, 0.5f, -6.5f), new Vector3(4f, 0.5f, -3.5f), new Vector3(7f, 0.5f, -3f) };
		for(int i = 1; i <= 3; i++)
			manager.Set("hologramSpawn" + i, Obj("HologramSpawn" + i, null, targets[i - 1]).transform);
	}
}
