/*
 * Head body part that saves the player's chosen head and swatch in PlayerPrefs. It builds Head
 * instances from the prefabs under Prefabs/BodyParts/Heads, either a single one by id or every
 * listed one for a Carousel.
 */
using UnityEngine;

public class Head : BodyPart {

	private const string defaultHeadId = "mchead";

	[SerializeField]
	private bool skinOverride = false;

	public override bool Select() {
		// A locked head is refused and the saved selection stays unchanged.
		if (!unlocked)
			return false;

		PlayerPrefs.SetString("selectedHead", id);

		return true;
	}

	public bool DoesOverrideSkin() {
		return skinOverride;
	}

	public static string SelectedHeadId() {
		if (PlayerPrefs.HasKey ("selectedHead"))
						return PlayerPrefs.GetString ("selectedHead");
		
		return defaultHeadId;
	}

	public static int SelectedHeadSwatchId() {
		if (PlayerPrefs.HasKey ("headSwatch"))
						return PlayerPrefs.GetInt ("headSwatch");
		return 0;
	}

	/// <summary>
	/// Instantiates the first prefab whose id matches and returns null when none does; unused
	/// loaded assets are unloaded afterwards.
	/// </summary>
	public static Head Create(string id) {
		Head head = null;
		Object[] allHeads = Resources.LoadAll("Prefabs/BodyParts/Heads", typeof(Head));

		foreach (Head objectHead in allHeads) {
			if(objectHead.id == id) {
				head = GameObject.Instantiate(objectHead) as Head;
				break;
			}
		}

		Resources.UnloadUnusedAssets ();

		return head;
	}

	public static void SetSelectedHeadSwatch(int i) {
		PlayerPrefs.SetInt("headSwatch", i);
	}

	public static void PopulateScrollView(Carousel c) {
		Object[] allHeads = Resources.LoadAll("Prefabs/BodyParts/Heads", typeof(Head));
		
		foreach (Head objectHead in allHeads) {
			if(!objectHead.unlisted) {
				Head head = Head.Instantiate(objectHead) as Head;
				c.AddEntry(head);
			}
		}
	}
}
