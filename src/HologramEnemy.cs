using UnityEngine;

/// <summary>
/// A practice target of the tutorial: one hit takes it away.
/// </summary>
public class HologramEnemy : MonoBehaviour
{
	public void Hit()
	{
		SoundManager.PlaySoundAt(GameSound.Gameplay_Laser_Hurt, transform.position);
		gameObject.SetActive(false);
	}
}
