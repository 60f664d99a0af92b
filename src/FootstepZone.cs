/*
 * Tags an area with a surface type and maps surface types to footstep sounds. tickTock selects one
 * of two variants, so flipping it on each step alternates them.
 */
using UnityEngine;

public class FootstepZone : MonoBehaviour
{
	public SurfaceType surfaceType;
	
	public static SurfaceType defaultSurface = SurfaceType.Grass;
	
	public static GameSound SurfaceToGameSound(SurfaceType surface, bool tickTock)
	{
		switch (surface)
		{
		case SurfaceType.Grass:
			return (tickTock ? GameSound.Gameplay_Step_Grass1 : GameSound.Gameplay_Step_Grass2);
		case SurfaceType.Snow:
			return (tickTock ? GameSound.Gameplay_Step_Snow1 : GameSound.Gameplay_Step_Snow2);
		case SurfaceType.Sand:
			return (tickTock ? GameSound.Gameplay_Step_Sand1 : GameSound.Gameplay_Step_Sand2);
		// Any other surface type uses the metal sounds.
		default:
			return (tickTock ? GameSound.Gameplay_Step_Metal1 : GameSound.Gameplay_Step_Metal2);
		}
	}
}
