using UnityEngine;

/// <summary>
/// A place where players appear, facing the way the point faces.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public Quaternion Rotation()
	{
		return transform.rotation;
	}
}
