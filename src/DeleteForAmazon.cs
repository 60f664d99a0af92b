using UnityEngine;

/// <summary>
/// Does nothing.
/// </summary>
public class DeleteForAmazon : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
}
