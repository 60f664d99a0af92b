/*
 * Each time it is enabled, shows "Offline Mode" when offline, or else the current Photon room
 * name, and hides itself when there is no room.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameNameScript : MonoBehaviour
{
	[SerializeField]
	private Text text;
	
	void OnEnable()
	{
		if (NetworkManagerTorrinex.IsInOfflineMode())
		{
			text.text = "Offline Mode";
			return;
		}
		Room room = PhotonNetwork.room;
		if (room == null)
		{
			gameObject.SetActive(false);
			return;
		}
		text.text = "Game: " + room.name;
	}
}
