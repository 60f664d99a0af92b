/// <summary>
/// Travels as an int in the kill RPCs: NetworkedPlayer sends 0 for a killed AI and 3 for a killed player.
/// </summary>
public enum KillType
{
	AI = 0,
	Player = 3
}
