using UnityEngine;

/// <summary>
/// The host's part: registers the scenes and prefabs, loads the launch scene and runs the frames
/// while it reads the commands.
/// </summary>
public static class GameStart
{
	public static void Main()
	{
		Launch();
		EngineHost.Run(System.Console.In);
	}

	public static void Launch()
	{
		BodyPartPrefabs.Register();
		MatchPrefabs.Register();
		LevelScenes.Register();
		TutorialScene.Register();
		EngineHost.RegisterScene("Menu", MenuScene.Build);
		EngineHost.RegisterScene("Empty", () => { });
		EngineHost.LoadScene("Menu");
		// The prompts wake with the scene, which they need to be shown later, and start hidden.
		ConnectingPrompt.Hide();
		ConnectivityPrompt.Hide();
	}
}
