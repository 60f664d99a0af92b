/*
 * Refreshes the coin display on whichever match-over menu is current, multiplayer or
 * single-player, then plays the coin sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUIupdate : MonoBehaviour {

    public void UpdateCoinUI() {
        if(MenusManager.Instance().GetCurMenuType() == MenuType.MP_MATCH_OVER) {
            MenuMatchOverMP.Instance().UpdateCoinUI();
        } else {
            MenuMatchOverSP.Instance().UpdateCoinUI();
        }
        SoundManager.PlaySound2D(GameSound.Menu_Coin_Ching, 1f);
    }
}
