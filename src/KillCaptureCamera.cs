using UnityEngine;

/// <summary>
/// A camera that is never drawn to the screen: Capture aims it, renders one picture into a
/// RenderTexture and hands it to CaptureManager for sharing.
/// </summary>
public class KillCaptureCamera : MonoBehaviour
{
	[SerializeField]
	private Camera captureCamera;
	[SerializeField]
	private int width = 512;
	[SerializeField]
	private int height = 512;

	private static KillCaptureCamera instance;

	void Awake()
	{
		instance = this;
		if(captureCamera == null)
			captureCamera = GetComponent<Camera>();
		captureCamera.enabled = false;
	}

	public static void Capture(Vector3 cameraPos, Vector3 lookAt)
	{
		if(instance == null)
			return;

		Camera cam = instance.captureCamera;
		cam.transform.position = cameraPos;
		cam.transform.LookAt(lookAt);

		RenderTexture target = new RenderTexture(instance.width, instance.height, 24);
		cam.targetTexture = target;
		cam.Render();
		cam.targetTexture = null;

		CaptureManager.SaveCapture(target);
		CaptureManager.Captured();
		Destroy(target);
	}
}
