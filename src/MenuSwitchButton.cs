/*
 * Button handler that opens a chosen menu. When leaveMatch is set, it also leaves the Photon room,
 * then either cleans up the MatchManager or, if none exists, destroys every NetworkedPlayer, and
 * finally loads the "Empty" scene.
 */
using UnityEngine;

public class MenuSwitchButton : MonoBehaviour {

    [SerializeField] private MenuType menuType;
    [SerializeField] private bool leaveMatch = false;

    public void OnClick()
    {
        MenusManager.Instance().OpenMenu(menuType);
        if (leaveMatch)
        {
            PhotonNetwork.LeaveRoom();
            MatchManager match = MatchManager.Instance();
            if (match != null)
            {
                match.CleanUp();
            }
            else
            {
                NetworkedPlayer[] players = GameObject.FindObjectsOfType<NetworkedPlayer>();
                foreach (NetworkedPlayer p in players)
                {
                    Destroy(p.gameObject);
                }
            }
            Application.LoadLevel("Empty");
        }
    }
}
