using UnityEngine;

/// <summary>
/// Keeps this object across scene loads.
/// </summary>
public class DontDestroy : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    DontDestroyOnLoad(gameObject);
	}
	
}
