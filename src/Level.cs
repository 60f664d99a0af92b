/// <summary>
/// The levels. Each one's scene has the same name (LevelManager.SceneName), and the value travels as
/// an int in a room's "level" property.
/// Kill limits supported (CreateGamePrompt offers 6, 8 and 10): the large levels take all three,
/// the small ones only 6.
/// </summary>
public enum Level
{
	Tutorial = 0,	// practice, offline only
	Meadow = 1,		// large, grass: 6, 8 or 10 kills
	Tundra = 2,		// large, snow: 6, 8 or 10 kills
	Dunes = 3,		// small, sand: 6 kills
	Station = 4		// small, metal: 6 kills
}
