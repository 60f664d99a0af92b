/*
 * Menu that starts the attached loot box each time it is opened.
 */
using UnityEngine;

public class MenuLoot : Menu {

    [SerializeField] private LootBox lootbox;

	void Start () {
	}
	
	void Update () {
	}

    public override void OpenMenu()
    {
        base.OpenMenu();
        lootbox.StartLootBox();
    }
}
