using UnityEngine;

/// <summary>
/// A tutorial waypoint: it goes away when the local player reaches it.
/// </summary>
public class Waypoint : MonoBehaviour
{
	[SerializeField]
	private float reach = 1.5f;

	void Update()
	{
		NetworkedPlayer player = NetworkedPlayer.myPlayer;
		if(player == null || !player.isAlive)
			return;

		Vector3 d = player.transform.position - transform.position;
		d.y = 0f;
		if(d.magnitude <= reach)
		{
			SoundManager.PlaySound2D(GameSound.Tutorial_ShortBeep);
			gameObject.SetActive(false);
		}
	}
}
