/*
 * Awake stores this object's Camera in a static field that Instance returns.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	private static Camera gameCamera;

	public static Camera Instance() {
		return gameCamera;
	}

	void Awake() {
		gameCamera = gameObject.GetComponent<Camera>();
	}
}
