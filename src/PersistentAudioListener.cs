using UnityEngine;

/// <summary>
/// The one audio listener, kept across scenes; the camera rig moves it onto the player.
/// </summary>
public class PersistentAudioListener : MonoBehaviour
{
	private static PersistentAudioListener instance;

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void Move(Vector3 pos)
	{
		if(instance != null)
			instance.transform.position = pos;
	}
}
