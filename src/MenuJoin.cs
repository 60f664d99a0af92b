/*
 * Menu subclass with no behaviour of its own beyond the Menu base.
 */
using UnityEngine;

public class MenuJoin : Menu
{

}
