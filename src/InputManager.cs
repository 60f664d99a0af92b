using UnityEngine;

/// <summary>
/// The two on-screen sticks: move and attack (aim and fire), read from the input axes
/// "MoveX", "MoveY" and "AimX", "AimY". Reset lets go of both until their axes change again.
/// </summary>
public class InputManager : MonoBehaviour
{
	private static InputManager instance;

	// Where a stick was when it was let go; null while it is live
	private static Vector2? moveReleasedAt;
	private static Vector2? attackReleasedAt;

	public static InputManager Instance()
	{
		return instance;
	}

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		moveReleasedAt = attackReleasedAt = null;
	}

	public void Reset()
	{
		moveReleasedAt = Stick("MoveX", "MoveY");
		attackReleasedAt = Stick("AimX", "AimY");
	}

	public static Vector2 MoveInput()
	{
		return Read("MoveX", "MoveY", ref moveReleasedAt);
	}

	public static Vector2 AttackInput()
	{
		return Read("AimX", "AimY", ref attackReleasedAt);
	}

	private static Vector2 Read(string x, string y, ref Vector2? releasedAt)
	{
		Vector2 v = Stick(x, y);
		if(releasedAt.HasValue)
		{
			if(v == releasedAt.Value)
				return Vector2.zero;
			releasedAt = null;
		}
		return v;
	}

	private static Vector2 Stick(string x, string y)
	{
		return new Vector2(Input.GetAxis(x), Input.GetAxis(y));
	}
}
