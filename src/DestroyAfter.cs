/*
 * Removes its object after a delay, going through the object pool when pooled is set.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
	[SerializeField] private bool pooled = false;
	[SerializeField] private float after = 1.0f;

    // Use this for initialization
	void Start () {
		if(pooled) {
			ObjectPoolManager.DestroyPooled( gameObject, after );
		} else {
			Destroy(gameObject, after);
		}
	}
}
