using UnityEngine;

public class FootstepZone : MonoBehaviour
{
	public SurfaceType surfaceType;
	
	public static SurfaceType defaultSurface = SurfaceType.Grass;
	
	/// <summary>
	/// Tick and tock alternate so consecutive footsteps use different samples; unlisted surfaces
	/// fall back to the default pair.
	/// </summary>
	public static GameSound SurfaceToGameSound(SurfaceType surface, bool tickTock)
	{
		switch (surface)
		{
		case SurfaceType.Grass:
			return (tickTock ? GameSound.Gameplay_Footsteps_Grass_Tick : GameSound.Gameplay_Footsteps_Grass_Tock);
		case SurfaceType.Snow:
			return (tickTock ? GameSound.Gameplay_Footsteps_Snow_Tick : GameSound.Gameplay_Footsteps_Snow_Tock);
		case SurfaceType.Sand:
			return (tickTock ? GameSound.Gameplay_Footsteps_Sand_Tick : GameSound.Gameplay_Footsteps_Sand_Tock);
		default:
			return (tickTock ? GameSound.Gameplay_Footsteps_Default_Tick : GameSound.Gameplay_Footsteps_Default_Tock);
		}
	}
}
