using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One open game in the server list; clicking it joins that game.
/// </summary>
public class ServerListing : MonoBehaviour
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text levelText;
	[SerializeField]
	private Text playersText;

	private RoomInfo room;

	public void SetRoom(RoomInfo info)
	{
		room = info;
		nameText.text = info.name;
		levelText.text = GetLevel().ToString();
		playersText.text = info.playerCount + (info.maxPlayers > 0 ? "/" + info.maxPlayers : string.Empty);
	}

	public string ServerName()
	{
		return room.name;
	}

	/// <summary>
	/// The level from the room's "level" property; a room without one counts as the first level.
	/// </summary>
	public Level GetLevel()
	{
		object level = room.customProperties["level"];
		return level is System.IConvertible ? (Level)System.Convert.ToInt32(level) : Level.Meadow;
	}

	public void OnClick()
	{
		SoundManager.PlaySound2D(GameSound.Menu_Forward);
		NetworkManagerTorrinex.Instance().TryJoinServer(this);
	}
}
