/// <summary>
/// What a footstep zone is made of; Metal is the default surface's sound.
/// </summary>
public enum SurfaceType
{
	Grass,
	Snow,
	Sand,
	Metal
}
