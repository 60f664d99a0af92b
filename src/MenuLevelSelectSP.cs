/*
 * Level-select menu with empty Start and Update; all behaviour comes from Menu.
 */
using UnityEngine;

public class MenuLevelSelectSP : Menu {

    void Start () {
	}
	
	void Update () {
	}
}
