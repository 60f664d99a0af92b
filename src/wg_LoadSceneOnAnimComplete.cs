/*
 * Plays the named Animation clip at a speed multiplier on Start, then opens the start menu, tries
 * to auto-connect to game services, flags the game as loaded for invites and destroys itself.
 */
using UnityEngine;

public class wg_LoadSceneOnAnimComplete : MonoBehaviour {
    public float m_AnimationTimeMulti = 1;
    public string m_AnimName = "Default Take";
	void Start () {
        Animation anim = GetComponent<Animation>();
        anim[m_AnimName].speed = m_AnimationTimeMulti;
        anim.Play(m_AnimName);
        // The scaled clip length is length divided by speed, so a 6 second clip at multiplier 2
        // plays in 3 seconds and Trigger runs 3 seconds after that.
        Invoke("Trigger", ((anim[m_AnimName].length/m_AnimationTimeMulti)+3));
    }
    public void Trigger()
    {
		MenusManager.Instance().OpenMenu(MenuType.START);
		GameServiceManager.Instance.TryAutoConnect();
        InviteManager.gameHasLoaded = true;
        Destroy(gameObject);
    }
}
