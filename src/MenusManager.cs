/*
 * Persistent menu switcher that keeps one menu open at a time. OpenMenu stores the menu being left
 * in the static lastMenu, then opens the matching menu and closes every other one. CloseAllMenus
 * closes them all, stops menu music and sets the current type back to COUNT, the value used for no
 * open menu.
 */
using UnityEngine;

public class MenusManager : MonoBehaviour {

    private static MenusManager instance;

    public static MenuType lastMenu = MenuType.COUNT;

    public Menu[] menus = new Menu[8];

    private MenuType curMenu = MenuType.COUNT;
    public GameObject menuLight;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

	void Start () {
	}

    public static MenusManager Instance()
    {
        return instance;
    }

    public void OpenMenu(MenuType menuType)
    {
        if (menuType == curMenu)
        {
            return;
        }

        // lastMenu is updated before any menu opens, so each OpenMenu can see where it came from,
        // as the match-over screens do.
        lastMenu = curMenu;
        curMenu = menuType;

        foreach(Menu m in menus)
        {
            if(m.menuType == menuType)
            {
                m.OpenMenu();
            }
            else
            {
                m.CloseMenu();
            }
        }

        menuLight.SetActive(true);
    }

    public void CloseAllMenus()
    {
        foreach (Menu m in menus)
        {
            m.CloseMenu();
        }

        SoundManager.StopMenuMusic();
        curMenu = MenuType.COUNT;
        menuLight.SetActive(false);
    }

    public MenuType GetCurMenuType()
    {
        return curMenu;
    }
}
