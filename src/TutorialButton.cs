using UnityEngine;

/// <summary>
/// A button that counts while it is held down: Press when the finger goes down, Release when it lifts.
/// </summary>
public class TutorialButton : MonoBehaviour
{
	public bool isPressed;

	public void Press()
	{
		isPressed = true;
	}

	public void Release()
	{
		isPressed = false;
	}
}
