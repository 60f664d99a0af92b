/// <summary>
/// One player's score in the current match.
/// </summary>
public class ScoreboardEntry
{
	public PhotonPlayer player;
	public int playerKills;
	public int aiKills;
	public int deaths;

	public ScoreboardEntry(PhotonPlayer player = null)
	{
		this.player = player;
	}

	public int Kills()
	{
		return playerKills + aiKills;
	}
}
