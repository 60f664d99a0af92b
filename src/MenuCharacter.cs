/*
 * Character menu that shows the preview character while open and hides it on close, unless the
 * start menu is now current, since that menu shows it too.
 */
using UnityEngine;

public class MenuCharacter : Menu {

    public GameObject menuChar;

    void Start () {
	}

    void Update() {
    }

    public override void OpenMenu()
    {
        base.OpenMenu();
        menuChar.SetActive(true);
    }

    public override void CloseMenu()
    {
        base.CloseMenu();

        if (MenusManager.Instance().GetCurMenuType() != MenuType.START)
        {
            menuChar.SetActive(false);
        }
    }
}
