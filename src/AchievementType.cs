/// <summary>
/// Enumerates five achievement kinds, valued 0 to 4 in declared order.
/// </summary>
public enum AchievementType
{
	FIRSTKILL,
	FIRSTWIN,
	KILL50AI,
	WIN10TIMES,
	FASHION
}
