// Stand-in for the ad service: no ad is ever available here; an interstitial request is printed.
using UnityEngine;

public class AdController : MonoBehaviour
{
	static AdController instance;

	public static AdController Instance() { return instance; }

	void Awake() { instance = this; }

	public bool IsRewardedVideoAvailable() { return false; }

	public void ShowInterstitialAd() { Debug.Log("Ads: interstitial requested"); }
}
