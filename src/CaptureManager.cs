using UnityEngine;

/// <summary>
/// A persistent singleton that holds the last screenshot and two flags that gate sharing.
/// </summary>
public class CaptureManager : MonoBehaviour {
	
	private static CaptureManager cm; //Our logic workhorse
	private static bool hasCapture = false; //Whether or not we've stored a capture to actually share
	private static bool hasGoodCapture = false; //Whether or not we've stored a good capture
	[SerializeField]
	private Texture2D lastCapture; //The actual stored capture, shareable, saveable, annihilable

	public static void Reset() { //Useful for just.. resetting things i guess
		hasCapture = hasGoodCapture = false;
	}

	public static void Captured() { //We did a regular capture
		hasCapture = true;
	}

	public static void CapturedGood() { //We did a great capture
		hasCapture = hasGoodCapture = true;
	}

	private void Awake() { //We need each object to know what its supposed to know, obviously
		DontDestroyOnLoad(gameObject);
		cm = this;
		Reset();
	}

	public static bool HasCapture() { //Let the captured target know
		return hasCapture;
	}

	public static bool HasGoodCapture() { //Let the captured target know its a good one
		return hasGoodCapture;
	}

	/// <summary>
	/// Replaces the stored texture, destroying the old one so it does not leak. It copies the
	/// render target through RenderTexture.active and then clears it.
	/// </summary>
	public static void SaveCapture(RenderTexture target) { //Store the captured target in the sock for later or for pblish
		if(cm == null || target == null) {
			return;
		}
		if(cm.lastCapture != null) {
			Destroy(cm.lastCapture); //Do the thing
		}
		cm.lastCapture = new Texture2D(target.width, target.height, TextureFormat.ARGB32, true);
		Rect rectReadPicture = new Rect(0, 0, target.width, target.height); 
		RenderTexture.active = target;
		cm.lastCapture.ReadPixels(rectReadPicture, 0, 0, true);
		cm.lastCapture.Apply();
		
		RenderTexture.active = null; 
	}

	public static void Share(ShareType shareType = ShareType.NONE) { //The whole point, amirite
		// Needs both a texture and a Captured or CapturedGood call. Reset leaves the old texture
		// but blocks sharing.
		if(cm == null || cm.lastCapture == null || !HasCapture()) { //Can only share a lastCapture if it exists
			return;
		}
		string captureLink = "https://play.google.com/store/apps/details?id=com.garsarel.bbsg";
		// Any ShareType other than these three does nothing.
		if(shareType == ShareType.NONE) {
			UM_ShareUtility.ShareMedia(
                "Block Battles: Star Guardians", //iOS Only I think
                "I just did battle in Block Battles: Star Guardians!" + System.Environment.NewLine +
				"#BlockBattles #StarGuardians #GarsaRel" + System.Environment.NewLine +
				captureLink,
				cm.lastCapture
			);
		} else if(shareType == ShareType.FACEBOOK) {
			UM_ShareUtility.FacebookShare(
				"I just did battle in Block Battles: Star Guardians!" + System.Environment.NewLine +
				"#BlockBattles #StarGuardians #GarsaRel" + System.Environment.NewLine +
				captureLink,
				cm.lastCapture
			);
		} else if(shareType == ShareType.TWITTER) {
			UM_ShareUtility.TwitterShare(
				"I just did battle in Block Battles: Star Guardians!" + System.Environment.NewLine +
				"#BlockBattles #StarGuardians #GarsaRel" + System.Environment.NewLine +
				captureLink,
				cm.lastCapture
			);
		}
	}

}
