/*
 * Moves the camera object to follow a player's x and z while keeping its own height. It eases
 * toward an offset that leans toward other living players when the player has no attack offset,
 * and it keeps the audio listener just above the player.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
	private NetworkedPlayer player;

	private Vector3 offset;
	
	private Vector3 playersOffset;
	
	public void SetPlayer(NetworkedPlayer po)
	{
		player = po;
		transform.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
		offset = playersOffset = Vector3.zero;
	}
	
	void LateUpdate()
	{
		if (player == null) return;
		
		Vector3 baseOffset = player.CameraOffset();
		
		if (player.AttackOffset() == Vector3.zero)
		{
			playersOffset = Vector3.zero;
			
			var playerObjs = FindObjectsOfType<NetworkedPlayer>();
			foreach (var playerObj in playerObjs)
			{
				if (playerObj == player || !player.isAlive || !playerObj.isAlive)
				{
					continue;
				}
				
				// Each term has length 1/distance, so closer players pull harder. The sum is then
				// flattened, normalized and scaled to 3 units.
				playersOffset += (playerObj.transform.position - player.transform.position) * 1 / (playerObj.transform.position - player.transform.position).sqrMagnitude;
			}
			
			playersOffset.y = 0;
			playersOffset.Normalize();
			playersOffset *= 3;
			
			baseOffset += playersOffset;
		}
		
		// The step grows with the squared gap: a 2-unit gap moves 2 units per second.
		offset = Vector3.MoveTowards(offset, baseOffset, Time.deltaTime * (baseOffset - offset).sqrMagnitude * 0.5f);
		
		transform.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z) + offset;

		PersistentAudioListener.Move(player.transform.position + Vector3.up);
	}
}
