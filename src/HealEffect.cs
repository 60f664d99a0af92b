/*
 * Bobs the object vertically within plus or minus 0.5 local units; speed sets the rate of the sine
 * wave.
 */
using UnityEngine;

public class HealEffect : MonoBehaviour
{
	[SerializeField]
	private float speed;

	void Update()
	{
		transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Sin(Time.time * speed) / 2, transform.localPosition.z);
	}
}
