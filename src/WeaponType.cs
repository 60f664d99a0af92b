/// <summary>
/// Four weapon kinds, valued 0 to 3; Standard is the default value.
/// </summary>
public enum WeaponType
{
	Standard,
	Spread,
	Laser,
	Needle
}
