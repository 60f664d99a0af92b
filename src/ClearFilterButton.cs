using UnityEngine;

/// <summary>
/// Does nothing.
/// </summary>
public class ClearFilterButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
