using UnityEngine;

/// <summary>
/// A level on a level-select menu (or the tutorial's button). On the multiplayer menu its click
/// opens the create-game prompt for that level; anywhere else the level starts offline at once.
/// </summary>
public class LevelButton : MonoBehaviour
{
	public static Level selectedLevel = Level.Meadow;

	[SerializeField]
	private Level level;
	[SerializeField]
	private GameObject createGamePrompt;
	// Kill limit of a single-player match
	[SerializeField]
	private int singlePlayerKills = 6;

	public void OnClick()
	{
		selectedLevel = level;
		SoundManager.PlaySound2D(GameSound.Menu_Forward);

		if(level != Level.Tutorial && GetComponentInParent<MenuLevelSelectMP>() != null)
		{
			NetworkManagerTorrinex.Instance().ExitOfflineMode();
			createGamePrompt.SetActive(true);
			return;
		}

		NetworkManagerTorrinex.Instance().EnterOfflineMode();
		MatchManager.SetupMatch(CreateGamePrompt.RandomName(), level, true, true, 0, singlePlayerKills);
		MatchManager.LoadLevel();
	}
}
