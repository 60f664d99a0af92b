using UnityEngine;

/// <summary>
/// The bar over a player: health and shield as the x scale of their bars, and the icon of a
/// pickup that is in effect, for as long as it lasts.
/// </summary>
public class HealthBar : MonoBehaviour
{
	[SerializeField]
	private NetworkedPlayer player;
	[SerializeField]
	private Transform healthBar;
	[SerializeField]
	private Transform shieldBar;
	// One icon per PickupType, in the enum's order
	[SerializeField]
	private GameObject[] pickupIcons;

	private float pickupEnd = -1f;

	void Awake()
	{
		if(player == null)
			player = GetComponentInParent<NetworkedPlayer>();
	}

	void Update()
	{
		if(player != null)
		{
			SetFill(healthBar, player.health);
			SetFill(shieldBar, player.shield / NetworkedPlayer.maxShield);
		}
		if(pickupEnd >= 0f && Time.time >= pickupEnd)
			HideAllPickups();
	}

	private static void SetFill(Transform bar, float amount)
	{
		if(bar != null)
			bar.localScale = new Vector3(Mathf.Clamp01(amount), bar.localScale.y, bar.localScale.z);
	}

	public void ShowPickup(PickupType type, float seconds)
	{
		HideAllPickups();
		int i = (int)type;
		if(pickupIcons == null || i >= pickupIcons.Length || pickupIcons[i] == null)
			return;
		pickupIcons[i].SetActive(true);
		pickupEnd = Time.time + seconds;
	}

	public void HideAllPickups()
	{
		pickupEnd = -1f;
		if(pickupIcons == null)
			return;
		foreach(GameObject icon in pickupIcons)
			if(icon != null)
				icon.SetActive(false);
	}
}
