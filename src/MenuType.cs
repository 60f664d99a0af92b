/// <summary>
/// One value per menu; COUNT comes last and means "no menu".
/// </summary>
public enum MenuType
{
	START,
	CHARACTER,
	LOOT,
	MP_MATCH_OVER,
	SP_MATCH_OVER,
	LEVEL_SELECT_SP,
	LEVEL_SELECT_MP,
	JOIN,
	COUNT
}
