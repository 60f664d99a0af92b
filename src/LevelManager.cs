/// <summary>
/// What each level allows: the player counts a game can be created with, and its scene.
/// </summary>
public static class LevelManager
{
	private static readonly int[] largeCapacities = new int[] { 2, 4, 6, 8 };
	private static readonly int[] smallCapacities = new int[] { 2, 4 };

	public static int[] GetCapacities(Level level)
	{
		switch(level)
		{
		case Level.Meadow:
		case Level.Tundra:
			return largeCapacities;
		case Level.Tutorial:
			return new int[] { 1 };
		default:
			return smallCapacities;
		}
	}

	public static string SceneName(Level level)
	{
		return level.ToString();
	}
}
