/*
 * Breaks an object into loose rigidbody pieces: on Start each child piece is pushed outward, spun,
 * detached and scheduled for destruction, then the root is removed.
 */
using UnityEngine;

public class PlayerGibs : MonoBehaviour
{
    [SerializeField]
    private GameObject[] topGibs, bottomGibs;

    [SerializeField]
    private float seconds = 3;

    

    public void SetColors(Color top, Color bottom)
    {
        foreach(GameObject gib in topGibs)
            foreach (Renderer renderer in gib.GetComponentsInChildren<Renderer>())
                renderer.material.color = top;

        foreach(GameObject gib in bottomGibs)
            foreach (Renderer renderer in gib.GetComponentsInChildren<Renderer>())
                renderer.material.color = bottom;
    }

    // Add force and remove self
	void Start () 
    {
        Rigidbody[] children = GetComponentsInChildren<Rigidbody> ();
	
		foreach(Rigidbody rb in children)
        {
            rb.AddExplosionForce(250, transform.position, 2);
            rb.AddTorque(Random.rotation * Vector3.up * 150);
            // Detaching keeps each piece alive when the root is destroyed below.
            rb.transform.parent = null;
            // Lifetime scales seconds by 0.1 to 1.1, so 3 gives 0.3 to 3.3 seconds, staggering
            // removal.
            Destroy(rb.gameObject, seconds * Random.Range(0.1f, 1.1f));
        }

        Destroy(gameObject);
	}

    
	
}
