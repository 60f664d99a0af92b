using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prize crate: for 250 coins it unlocks a random part that is still locked and shows it.
/// </summary>
public class LootBox : MonoBehaviour
{
	private const int price = 250;

	[SerializeField]
	private Transform prizePos;
	[SerializeField]
	private Text prizeText;
	[SerializeField]
	private Text coinsText;
	[SerializeField]
	private float tadaDelay = 1f;

	private BodyPart prize;

	public void StartLootBox()
	{
		int coins = PlayerPrefs.GetInt("NumCoins");
		BodyPart part = coins >= price ? BodyPart.CreateUniqueRandom() : null;
		if(part == null)
		{
			// Not enough coins, or nothing left to unlock: nothing is spent
			prizeText.text = coins < price ? "Not enough coins" : "Everything is unlocked";
			RefreshCoins();
			return;
		}

		PlayerPrefs.SetInt("NumCoins", coins - price);
		part.Unlock();

		if(prize != null)
			Destroy(prize.gameObject);
		prize = part;
		part.StopAnimations();
		part.transform.SetParent(prizePos, false);
		part.transform.localPosition = Vector3.zero;
		part.transform.localRotation = Quaternion.identity;
		prizeText.text = "Unlocked: " + part.Id();

		SoundManager.PlaySound2D(GameSound.Menu_CrateOpen);
		if(gameObject.activeInHierarchy)
			StartCoroutine(Tada());
		else
			SoundManager.PlaySound2D(GameSound.Menu_Tada);
		RefreshCoins();
	}

	private IEnumerator Tada()
	{
		yield return new WaitForSeconds(tadaDelay);
		SoundManager.PlaySound2D(GameSound.Menu_Tada);
	}

	private void RefreshCoins()
	{
		coinsText.text = PlayerPrefs.GetInt("NumCoins").ToString();
	}
}
