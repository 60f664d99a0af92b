/// <summary>
/// MatchPrefabs.Pickups and the health bar's icons are indexed by this order.
/// </summary>
public enum PickupType
{
	Health,
	Shield,
	SpreadGun,
	LaserGun,
	NeedleGun
}
