using UnityEngine;

/// <summary>
/// Removes the object on enable in offline mode.
/// </summary>
public class DestroyInOfflineMode : MonoBehaviour
{
    // Use this for initialization
	void OnEnable () 
    {
		if(NetworkManagerTorrinex.IsInOfflineMode())
        {
			Destroy(gameObject);
		}
	}
}
