/*
 * Level-select menu with empty Start and Update; all behaviour comes from Menu.
 */
using UnityEngine;

public class MenuLevelSelectMP : Menu {

    void Start () {
    }

    void Update() {
    }
}
