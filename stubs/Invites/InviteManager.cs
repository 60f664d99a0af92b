// Stand-in for the invitation service: prints the room it invites to.
using UnityEngine;

public class InviteManager : MonoBehaviour
{
	public static bool gameHasLoaded;
	static InviteManager instance;

	static InviteManager() { EngineHost.OnReset += () => gameHasLoaded = false; }

	public static InviteManager Instance() { return instance; }

	void Awake() { instance = this; }

	public void SendInvites(string room) { Debug.Log("Invites: inviting friends to room " + room); }
}
