using UnityEngine;

/// <summary>
/// Base of the menus. Every menu starts active so that it wakes (the match-over menus set their
/// Instance() in Awake) and hides itself there; MenusManager then opens one at a time.
/// </summary>
public class Menu : MonoBehaviour
{
	public MenuType menuType;

	protected virtual void Awake()
	{
		gameObject.SetActive(false);
	}

	public virtual void OpenMenu()
	{
		gameObject.SetActive(true);
	}

	public virtual void CloseMenu()
	{
		gameObject.SetActive(false);
	}
}
